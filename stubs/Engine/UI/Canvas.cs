// Stand-in for the Unity engine (UnityEngine.UI.CanvasScaler, UnityEngine.UI.GraphicRaycaster): plain headless version for this project.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        protected CanvasScaler()
        {
        }

        public Vector2 referenceResolution
        {
            get => m_ReferenceResolution;
            set => m_ReferenceResolution = value;
        }
    }

    public class GraphicRaycaster : UIBehaviour
    {
        protected GraphicRaycaster()
        {
        }
    }
}
