// Stand-in for the Unity engine (UnityEngine.Input, KeyCode, Touch, TouchPhase): plain headless version for this project.
// No touches or mouse; the host's `back` command makes Escape go down for one frame.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        Z = 122,
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        // The frame in which Escape is down (set by the host's `back` command).
        internal static int escapeFrame = -1;

        public static bool multiTouchEnabled = true;
        public static bool compensateSensors = true;

        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && Time.frameCount == escapeFrame;

        // The frame in which the screen is pressed (the host's `tap Name` on an object without a Button).
        internal static int mouseDownFrame = -1;

        public static bool GetMouseButtonDown(int button) => button == 0 && Time.frameCount == mouseDownFrame;

        public static Touch GetTouch(int index) => new Touch();

        public static int touchCount => 0;

        public static Vector3 mousePosition => Vector3.zero;

        public static Vector3 acceleration => Vector3.zero;

        public static int accelerationEventCount => 0;

        public static AccelerationEvent[] accelerationEvents => new AccelerationEvent[0];

        public static DeviceOrientation deviceOrientation => DeviceOrientation.Portrait;

        public static bool anyKey => Time.frameCount == escapeFrame;

        public static bool anyKeyDown => Time.frameCount == escapeFrame;

        public static string inputString => "";
    }
}
