// Stand-in for the Unity engine (UnityEngine.GUI, GUILayout, GUIStyle, GUIStyleState): plain headless version for this project.
// Immediate-mode GUI draws nothing: buttons are never pressed and text fields return their text unchanged.
namespace UnityEngine
{
    public static class GUI
    {
        public static void BeginGroup(Rect position)
        {
        }

        public static void EndGroup()
        {
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;

        public static void EndScrollView()
        {
        }

        public static void Box(Rect position, string text)
        {
        }

        public static bool Button(Rect position, string text) => false;

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static string TextArea(Rect position, string text) => text;

        public static string TextField(Rect position, string text) => text;

        public static string TextField(Rect position, string text, int maxLength) => text;

        public static void SetNextControlName(string name)
        {
        }

        // Nothing ever has the focus headless.
        public static string GetNameOfFocusedControl() => "";
    }

    public static class GUILayout
    {
        public static void Space(float pixels)
        {
        }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public string name = "";
        public int fontSize;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            if (other != null)
            {
                name = other.name;
                fontSize = other.fontSize;
                alignment = other.alignment;
                normal = new GUIStyleState { textColor = other.normal.textColor };
            }
        }

        // The built-in skin styles ("label", "box", ...) are plain default styles here.
        public static implicit operator GUIStyle(string str) => new GUIStyle { name = str ?? "" };
    }
}
