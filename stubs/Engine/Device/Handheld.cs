// Stand-in for the Unity engine (UnityEngine.Handheld): plain headless version for this project. Does nothing.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate()
        {
        }
    }
}
