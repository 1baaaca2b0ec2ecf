// Stand-in for the Unity engine (UnityEngine.UI.Image, UnityEngine.UI.RawImage): plain headless version for this project.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public bool preserveAspect
        {
            get => m_PreserveAspect;
            set => m_PreserveAspect = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }

        public override Texture mainTexture => m_Sprite != null ? m_Sprite.texture : null;

        // The rect takes the sprite's size.
        public override void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (m_Sprite != null && rt != null)
            {
                // Unity also divides by the sprite's pixels per unit over the canvas's reference
                // value, and first sets anchorMax to anchorMin.
                rt.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get => m_Texture;
            set => m_Texture = value;
        }

        public Rect uvRect
        {
            get => m_UVRect;
            set => m_UVRect = value;
        }

        public override Texture mainTexture => m_Texture;

        // The rect takes the texture's size (times the uv rect).
        public override void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (m_Texture != null && rt != null)
            {
                // Unity first sets anchorMax to anchorMin; here the anchors stay.
                rt.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
            }
        }
    }
}
