// Stand-in for the Facebook SDK for Unity's examples (Facebook.Unity.Example.ConsoleBase): the base
// behaviour of the example menus, with the two GUI helpers they call. Headless: nothing is drawn,
// no button is pressed, no text is typed.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public class ConsoleBase : MonoBehaviour
    {
        protected bool Button(string label)
        {
            return false;
        }

        protected void LabelAndTextField(string label, ref string text)
        {
        }
    }
}
