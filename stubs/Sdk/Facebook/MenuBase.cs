// Stand-in for the Facebook SDK for Unity's examples (Facebook.Unity.Example.MenuBase): an example
// menu that draws its own GUI and keeps the last answer of an FB call.
using System;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : ConsoleBase
    {
        protected string LastResponse { get; set; }

        protected abstract void GetGui();

        protected void OnGUI()
        {
            GetGui();
        }

        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                LastResponse = "Null Response";
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                LastResponse = "Error Response: " + result.Error;
            }
            else if (result.Cancelled)
            {
                LastResponse = "Cancelled Response: " + result.RawResult;
            }
            else
            {
                LastResponse = "Success Response: " + result.RawResult;
            }
            Console.Error.WriteLine("[Facebook] " + LastResponse);
        }
    }
}
