// Stand-in for the Unity engine (UnityEngine.Camera): plain headless version for this project.
// Nothing is rendered; screen and world points are the same.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        public float orthographicSize = 5f;
        public float depth;

        // The first camera in the scene; one is made when there is none.
        public static Camera main
        {
            get
            {
                Camera camera = Object.FindObjectOfType<Camera>();
                if (camera == null)
                {
                    camera = new GameObject("Main Camera").AddComponent<Camera>();
                }
                return camera;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;

        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }
}
