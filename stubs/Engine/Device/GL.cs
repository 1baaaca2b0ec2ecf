// Stand-in for the Unity engine (UnityEngine.GL): plain headless version for this project. Draws nothing.
namespace UnityEngine
{
    /// <summary>
    /// Every method has an empty body, so no matrix stack, viewport or vertex list is kept, unlike
    /// Unity's GL.
    /// </summary>
    public static class GL
    {
        public const int TRIANGLES = 4;
        public const int TRIANGLE_STRIP = 5;
        public const int QUADS = 7;
        public const int LINES = 1;
        public const int LINE_STRIP = 2;

        public static void Begin(int mode)
        {
        }

        public static void End()
        {
        }

        public static void Color(Color c)
        {
        }

        public static void Vertex(Vector3 v)
        {
        }

        public static void LoadOrtho()
        {
        }

        public static void LoadPixelMatrix()
        {
        }

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void Viewport(Rect pixelRect)
        {
        }
    }
}
