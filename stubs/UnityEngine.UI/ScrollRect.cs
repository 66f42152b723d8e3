// Stand-in for UnityEngine.UI.ScrollRect: the normalized scroll position raises onValueChanged when it changes; no scrolling is simulated.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public float verticalNormalizedPosition
        {
            get => m_NormalizedPosition.y;
            // Raises onValueChanged at once; Unity moves the content and raises it on its next
            // LateUpdate.
            set
            {
                if (m_NormalizedPosition.y == value) return;
                m_NormalizedPosition = new Vector2(m_NormalizedPosition.x, value);
                m_OnValueChanged.Invoke(m_NormalizedPosition);
            }
        }
    }
}
