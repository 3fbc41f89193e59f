// Stand-in for Unity's UnityEngine.UI scrolling and layout (ScrollRect, LayoutElement, layout groups) and
// RectTransformUtility: nothing is drawn; they hold their values, a scroll view keeps its normalized position.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [System.Serializable]
    public class RectOffset
    {
        public int bottom { get; set; }
    }

    public static class RectTransformUtility
    {
        // Plain maths: screen pixels are world units; the point is taken into the rectangle's own space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Neither cam nor the rectangle's scale is used, and any point on a non-null rect
            // gives true; Unity projects the point through the camera and returns false when it
            // misses the rectangle's plane.
            localPoint = Vector2.zero;
            if (rect == null)
            {
                return false;
            }
            localPoint = Quaternion.Inverse(rect.rotation) * ((Vector3)screenPoint - rect.position);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [System.Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private RectTransform m_Content;
        private bool m_Horizontal = true;
        private bool m_Vertical = true;
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 position = new Vector2(0f, 1f);

        public ScrollRectEvent onValueChanged => m_OnValueChanged;

        // A scroll view always has its content; one built in code gets an empty "Content" child.
        protected override void Awake()
        {
            base.Awake();
            // Unity's ScrollRect leaves content null until it is set.
            if (m_Content == null)
            {
                m_Content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
                m_Content.SetParent(transform, false);
            }
        }

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return position; }
            set
            {
                Vector2 p = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (p == position)
                {
                    return;
                }
                position = p;
                m_OnValueChanged.Invoke(p);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return position.x; }
            set { normalizedPosition = new Vector2(value, position.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return position.y; }
            set { normalizedPosition = new Vector2(position.x, value); }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        // Dragging the content by a delta moves the view by that many pixels of the part that overflows the view.
        public virtual void OnDrag(PointerEventData eventData)
        {
            // There is no inertia, elasticity or movement type here: the position changes only by
            // drags and setters, clamped to 0..1, and the begin and end drag handlers do nothing.
            if (m_Content == null || !IsActive())
            {
                return;
            }
            Rect view = ((RectTransform)transform).rect, all = m_Content.rect;
            Vector2 p = position;
            if (m_Horizontal && all.width > view.width)
            {
                p.x -= eventData.delta.x / (all.width - view.width);
            }
            if (m_Vertical && all.height > view.height)
            {
                p.y -= eventData.delta.y / (all.height - view.height);
            }
            normalizedPosition = p;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }

    public class LayoutElement : UIBehaviour
    {
        private float m_MinWidth = -1f;
        private float m_MinHeight = -1f;

        public float minWidth
        {
            get { return m_MinWidth; }
            set { m_MinWidth = value; }
        }

        public float minHeight
        {
            get { return m_MinHeight; }
            set { m_MinHeight = value; }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset m_Padding = new RectOffset();
        private TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        private bool m_ChildForceExpandWidth = true;
        private bool m_ChildForceExpandHeight = true;

        public bool childForceExpandWidth
        {
            get { return m_ChildForceExpandWidth; }
            set { m_ChildForceExpandWidth = value; }
        }

        public bool childForceExpandHeight
        {
            get { return m_ChildForceExpandHeight; }
            set { m_ChildForceExpandHeight = value; }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
