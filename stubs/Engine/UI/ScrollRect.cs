// Stand-in for the Unity engine (UnityEngine.UI.ScrollRect): plain headless version for this project.
// Nothing moves: the normalized positions are kept as set, and setting one raises onValueChanged. A scroll view
// always has its content in a scene or prefab; one made deeper than the builder wires gets a "Content" child.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum ScrollbarVisibility
        {
            Permanent = 0,
            AutoHide = 1,
            AutoHideAndExpandViewport = 2,
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private ScrollbarVisibility m_VerticalScrollbarVisibility;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        /// <summary>
        /// Starts at the top left and is only stored; Unity works the normalized position out from
        /// where the content sits in the viewport.
        /// </summary>
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        protected ScrollRect()
        {
        }

        public RectTransform content
        {
            get
            {
                if (Object.IsNull(m_Content) && !Object.IsNull(this))
                {
                    var child = new GameObject("Content");
                    child.transform.AttachTo(transform);
                    m_Content = (RectTransform)child.transform;
                }
                return m_Content;
            }
            set => m_Content = value;
        }

        public bool horizontal
        {
            get => m_Horizontal;
            set => m_Horizontal = value;
        }

        public bool vertical
        {
            get => m_Vertical;
            set => m_Vertical = value;
        }

        public ScrollbarVisibility verticalScrollbarVisibility
        {
            get => m_VerticalScrollbarVisibility;
            set => m_VerticalScrollbarVisibility = value;
        }

        public ScrollRectEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public Vector2 velocity { get; set; }

        public Vector2 normalizedPosition
        {
            get => m_NormalizedPosition;
            set
            {
                if (m_NormalizedPosition == value)
                {
                    return;
                }
                m_NormalizedPosition = value;
                // Raised at once here; Unity raises onValueChanged from LateUpdate after the
                // content has moved.
                m_OnValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => m_NormalizedPosition.x;
            set => normalizedPosition = new Vector2(value, m_NormalizedPosition.y);
        }

        public float verticalNormalizedPosition
        {
            get => m_NormalizedPosition.y;
            set => normalizedPosition = new Vector2(m_NormalizedPosition.x, value);
        }

        public virtual void StopMovement() => velocity = Vector2.zero;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
