// Stand-in for the Unity engine (UnityEngine.Event, UnityEngine.EventType): plain headless version for this project.
// No GUI events happen headless: the current event is always a Layout event.
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
    }

    public class Event
    {
        private static readonly Event layoutEvent = new Event();

        public EventType type = EventType.Layout;
        public KeyCode keyCode = KeyCode.None;

        public static Event current => layoutEvent;
    }
}
