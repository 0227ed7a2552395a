// Stand-in for UnityEngine.UI.ScrollRect (engine UI): normalized positions, drag velocity with inertia, onValueChanged, elastic return of the content into the view; no content layout.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic }
        [System.Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        const float DecelerationRate = 0.135f, Elasticity = 0.1f;
        ScrollRectEvent m_OnValueChanged;
        Vector2 m_Position = new Vector2(0f, 1f), m_PrevPosition = new Vector2(0f, 1f);
        Vector2 m_DragDelta;
        bool m_Dragging, m_Moved;

        public RectTransform content { get; set; }
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get { return UnityEventBase.Own(ref m_OnValueChanged, this); } set { m_OnValueChanged = value; } }
        /// <summary>
        /// Setting either position only stores the number; the engine also moves the content so
        /// that it shows that part of the view.
        /// </summary>
        public float horizontalNormalizedPosition { get { return m_Position.x; } set { m_Position.x = value; } }
        public float verticalNormalizedPosition { get { return m_Position.y; } set { m_Position.y = value; } }

        public virtual void OnBeginDrag(PointerEventData eventData) { velocity = Vector2.zero; m_Dragging = true; }
        /// <summary>
        /// The drag delta only feeds the velocity in LateUpdate; the content does not follow the
        /// pointer as it does in the engine.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { m_DragDelta += eventData.delta; m_Moved = true; }
        public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }
        /// <summary>
        /// Scrolling only marks a change for onValueChanged; the engine also moves the content by
        /// the scroll delta.
        /// </summary>
        public virtual void OnScroll(PointerEventData eventData) { m_Moved = true; }

        void LateUpdate()
        {
            float dt = Time.deltaTime;
            if (dt <= 0f) return;
            Vector2 v = velocity;
            if (m_Position.x != m_PrevPosition.x || m_Position.y != m_PrevPosition.y) m_Moved = true;
            if (m_Dragging)
            {
                // Velocity follows the drag the way the engine smooths content movement.
                v += (m_DragDelta / dt - v) * Mathf.Clamp01(dt * 10f);
                m_DragDelta = Vector2.zero;
            }
            else
            {
                if (v.x != 0f || v.y != 0f) m_Moved = true;
                // Velocity decays as in the engine but never moves the content or the normalized
                // position here, while the engine adds velocity times dt to the content's
                // position.
                v *= Mathf.Pow(DecelerationRate, dt);
                if (Mathf.Abs(v.x) < 1f) v.x = 0f;
                if (Mathf.Abs(v.y) < 1f) v.y = 0f;
                if (movementType != MovementType.Unrestricted)
                {
                    m_Position = new Vector2(Mathf.Clamp01(m_Position.x), Mathf.Clamp01(m_Position.y));
                    ReturnContent(dt);
                }
            }
            velocity = v;
            if (m_Moved) onValueChanged.Invoke(m_Position);
            m_PrevPosition = m_Position;
            m_Moved = false;
        }

        // Elastic movement: content beyond the view's edges (or, when smaller, not filling it) springs
        // back over about Elasticity seconds, in the view's local space.
        void ReturnContent(float dt)
        {
            var view = transform as RectTransform;
            if (content == null || view == null || content == view) return;
            Vector3 scale = content.lossyScale, viewScale = view.lossyScale;
            Vector2 size = new Vector2(content.sizeDelta.x * scale.x / viewScale.x, content.sizeDelta.y * scale.y / viewScale.y);
            Vector3 centre = view.InverseTransformPoint(content.position);
            Vector2 offset = new Vector2(Offset(centre.x, size.x, view.sizeDelta.x), Offset(centre.y, size.y, view.sizeDelta.y));
            if (offset.x == 0f && offset.y == 0f) return;
            if (Mathf.Abs(offset.x) > 0.5f || Mathf.Abs(offset.y) > 0.5f) offset *= Mathf.Clamp01(dt / Elasticity);
            content.position = view.TransformPoint(centre + new Vector3(offset.x, offset.y, 0f));
            m_Moved = true;
        }

        // Content [c - s/2, c + s/2] against the view [-v/2, v/2], content smaller than the view taken at the view's size.
        static float Offset(float c, float s, float v)
        {
            float half = Mathf.Max(s, v) / 2f, min = -v / 2f - (c - half), max = v / 2f - (c + half);
            return min < -0.001f ? min : max > 0.001f ? max : 0f;
        }
    }
}
