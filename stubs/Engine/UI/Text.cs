// Stand-in for the Unity engine (UnityEngine.UI.Text): plain headless version for this project.
// The preferred size is plain: each character is fontSize wide, each line fontSize x lineSpacing high;
// with Wrap, lines longer than the rect's width wrap.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        /// <summary>
        /// Any text between angle brackets is dropped as a tag. Unity hides only the tags it knows,
        /// such as b, i, size and color, and shows any other tag as typed.
        /// </summary>
        private static readonly Regex RichTextTag = new Regex("<[^<>]*>");

        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private int m_MinSize = 10;
        [SerializeField] private int m_MaxSize = 40;
        [SerializeField] protected string m_Text = "";

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }

        public Font font
        {
            get => m_Font;
            set => m_Font = value;
        }

        public int fontSize
        {
            get => m_FontSize;
            set => m_FontSize = value;
        }

        public FontStyle fontStyle
        {
            get => m_FontStyle;
            set => m_FontStyle = value;
        }

        public TextAnchor alignment
        {
            get => m_Alignment;
            set => m_Alignment = value;
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get => m_HorizontalOverflow;
            set => m_HorizontalOverflow = value;
        }

        public VerticalWrapMode verticalOverflow
        {
            get => m_VerticalOverflow;
            set => m_VerticalOverflow = value;
        }

        public float lineSpacing
        {
            get => m_LineSpacing;
            set => m_LineSpacing = value;
        }

        public bool supportRichText
        {
            get => m_RichText;
            set => m_RichText = value;
        }

        public bool resizeTextForBestFit
        {
            get => m_BestFit;
            set => m_BestFit = value;
        }

        public int resizeTextMinSize
        {
            get => m_MinSize;
            set => m_MinSize = value;
        }

        public int resizeTextMaxSize
        {
            get => m_MaxSize;
            set => m_MaxSize = value;
        }

        /// <summary>
        /// Always null here, whereas Unity's Text gives the texture of its font's material.
        /// </summary>
        public override Texture mainTexture => null;

        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines())
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * (float)m_FontSize;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                string[] lines = Lines();
                if (lines.Length == 1 && lines[0].Length == 0)
                {
                    return 0f;
                }
                float width = 0f;
                RectTransform rt = rectTransform;
                if (m_HorizontalOverflow == HorizontalWrapMode.Wrap && rt != null)
                {
                    width = rt.rect.width;
                }
                int count = 0;
                foreach (string line in lines)
                {
                    float lineWidth = line.Length * (float)m_FontSize;
                    // Wraps by character count, not at word breaks as Unity does. With width 100
                    // and fontSize 14, a 10-character line is 140 wide and counts as 2 lines.
                    count += width > 0f && lineWidth > width ? (int)Math.Ceiling(lineWidth / width) : 1;
                }
                return count * m_FontSize * m_LineSpacing;
            }
        }

        private string[] Lines()
        {
            string shown = m_RichText ? RichTextTag.Replace(m_Text ?? "", "") : (m_Text ?? "");
            return shown.Split('\n');
        }
    }
}
