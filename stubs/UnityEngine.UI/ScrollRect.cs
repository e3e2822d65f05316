// Stand-in for UnityEngine.UI's ScrollRect and the layout groups (LayoutGroup and its kinds). No layout is
// computed here: they hold their settings; a ScrollRect holds its normalized position and raises onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_Elasticity = 0.1f;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] Scrollbar m_HorizontalScrollbar;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 m_Normalized = new Vector2(0, 1);
        [EngineState] Vector2 m_Velocity;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public MovementType movementType { get => m_MovementType; set => m_MovementType = value; }
        public float elasticity { get => m_Elasticity; set => m_Elasticity = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public float decelerationRate { get => m_DecelerationRate; set => m_DecelerationRate = value; }
        public float scrollSensitivity { get => m_ScrollSensitivity; set => m_ScrollSensitivity = value; }
        public Scrollbar horizontalScrollbar { get => m_HorizontalScrollbar; set => m_HorizontalScrollbar = value; }
        public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set => m_VerticalScrollbar = value; }
        /// <summary>
        /// Stored only: no scrollbar is hidden and the viewport never grows here, unlike Unity,
        /// which hides an AutoHide scrollbar when the content fits.
        /// </summary>
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public void StopMovement() => m_Velocity = Vector2.zero;

        /// <summary>0 = left/bottom, 1 = right/top.</summary>
        public Vector2 normalizedPosition
        {
            get => m_Normalized;
            set => SetNormalized(new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)));
        }
        public float horizontalNormalizedPosition { get => m_Normalized.x; set => SetNormalized(new Vector2(Mathf.Clamp01(value), m_Normalized.y)); }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => SetNormalized(new Vector2(m_Normalized.x, Mathf.Clamp01(value))); }

        void SetNormalized(Vector2 v)
        {
            if (v == m_Normalized) return;
            m_Normalized = v;
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.SetValueWithoutNotify(v.x);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.SetValueWithoutNotify(v.y);
            m_OnValueChanged.Invoke(v);
        }

        RectTransform ViewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;
        /// <summary>Content size beyond the view, per axis (0 when the content fits).</summary>
        Vector2 Hidden
        {
            get
            {
                if (m_Content == null || ViewRect == null) return Vector2.zero;
                var c = m_Content.rect.size; var v = ViewRect.rect.size;
                return new Vector2(Math.Max(0, c.x - v.x), Math.Max(0, c.y - v.y));
            }
        }

        /// <summary>The content moves by these pixels (right/up positive): the view shows less of the left/top.</summary>
        void MoveBy(Vector2 pixels)
        {
            var h = Hidden;
            var n = m_Normalized;
            if (m_Horizontal && h.x > 0) n.x = Mathf.Clamp01(n.x - pixels.x / h.x);
            if (m_Vertical && h.y > 0) n.y = Mathf.Clamp01(n.y - pixels.y / h.y);
            SetNormalized(n);
        }

        /// <summary>The wheel moves the content by scrollDelta × scrollSensitivity pixels (up = towards the top).</summary>
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive()) return;
            var d = data.scrollDelta;
            if (m_Vertical && !m_Horizontal) { if (Math.Abs(d.x) > Math.Abs(d.y)) d.y = d.x; d.x = 0; }
            if (m_Horizontal && !m_Vertical) { if (Math.Abs(d.y) > Math.Abs(d.x)) d.x = d.y; d.y = 0; }
            MoveBy(new Vector2(d.x, -d.y) * m_ScrollSensitivity);
        }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => m_Velocity = Vector2.zero;
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// A drag moves the position by the pointer delta and stops hard at the ends whatever
        /// movementType, elasticity or inertia hold, and nothing keeps moving after the drag,
        /// unlike Unity, where Elastic content overshoots and springs back and inertia carries it
        /// on by velocity.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { if (IsActive()) MoveBy(eventData.delta); }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }


    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
        public bool childScaleWidth { get; set; }
        public bool childScaleHeight { get; set; }
        public bool reverseArrangement { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }





}
