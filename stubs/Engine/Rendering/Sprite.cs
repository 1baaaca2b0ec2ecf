// Stand-in for the Unity engine (UnityEngine.Sprite): plain headless version for this project.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;

        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;

        // A blank sprite still has a (1x1) texture, as in the engine every sprite has one.
        public Texture2D texture
        {
            get => m_Texture ?? (m_Texture = new Texture2D(1, 1));
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { m_Texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
    }
}
