// Stand-in for UnityEngine.UI (ScrollRect): written from the game's calls, not Unity's code.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    // Nothing scrolls: the normalized position (0 bottom/left, 1 top/right) is kept; a change fires onValueChanged.
    public class ScrollRect : MonoBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        private ScrollRectEvent m_OnValueChanged;

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new ScrollRectEvent()); } set { m_OnValueChanged = value; } }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                if (m_NormalizedPosition == value) return;
                m_NormalizedPosition = value;
                // Fires at once here; Unity's ScrollRect fires in its next LateUpdate.
                onValueChanged.Invoke(value);
            }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
        }
    }
}
