// Stand-in for the Unity engine (UnityEngine.UI.Graphic, UnityEngine.UI.MaskableGraphic): plain headless version for this project.
// Nothing is drawn: the values are kept and marking a graphic dirty does nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public static Material defaultGraphicMaterial =>
            s_DefaultMaterial ?? (s_DefaultMaterial = new Material(Shader.Find("UI/Default")));

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            // Unity's setter also adds or removes the graphic from raycasting, but this stub only
            // stores the flag.
            set => m_RaycastTarget = value;
        }

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultGraphicMaterial;
            set => m_Material = value;
        }

        /// <summary>
        /// Unity returns a white texture here when the graphic has none, but this stub returns
        /// null.
        /// </summary>
        public virtual Texture mainTexture => null;

        public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        public virtual void SetAllDirty()
        {
        }

        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetMaterialDirty()
        {
        }

        public virtual void SetNativeSize()
        {
        }

        // The engine calls this to build the mesh; headless nothing calls it. The default is the rect's quad.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }
}
