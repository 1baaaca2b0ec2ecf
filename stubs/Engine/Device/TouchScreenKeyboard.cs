// Stand-in for the Unity engine (UnityEngine.TouchScreenKeyboard, TouchScreenKeyboardType): plain headless version for this project.
// There is no on-screen keyboard: Open returns a keyboard that is already done, holding the text it was given.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0,
        ASCIICapable = 1,
        NumbersAndPunctuation = 2,
        URL = 3,
        NumberPad = 4,
        PhonePad = 5,
        NamePhonePad = 6,
        EmailAddress = 7,
    }

    public class TouchScreenKeyboard
    {
        public string text;
        public bool active;
        public bool done = true;
        public bool wasCanceled;

        public TouchScreenKeyboard(string text)
        {
            this.text = text ?? "";
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) => new TouchScreenKeyboard(text);
    }
}
