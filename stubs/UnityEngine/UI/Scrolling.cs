// Stand-in for the Unity engine (not Unity's code): Dropdown, Scrollbar and ScrollRect. Nothing is
// drawn: a host picks a dropdown option or moves a scrollbar by setting its value, and drags a
// scroll view through its drag handlers, which move the content with the pointer.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class Dropdown : Selectable
    {
        [Serializable]
        public partial class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>The chosen option's index; a new value fires onValueChanged.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value) return;
                m_Value = value;
                m_OnValueChanged.Invoke(m_Value);
            }
        }
    }

    public partial class Scrollbar : Selectable
    {
        [Serializable]
        public partial class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>The handle's position, 0 to 1; a new value fires onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp01(value);
                if (m_Value == value) return;
                m_Value = value;
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>The handle's share of the bar, 0 to 1.</summary>
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
    }

    public partial class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;

        [NonSerialized] private bool m_Dragging;
        [NonSerialized] private Vector2 m_PointerStart;
        [NonSerialized] private Vector2 m_ContentStart;

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerInputButton.Left || !IsActive() || content == null) return;
            m_Dragging = true;
            m_PointerStart = eventData.position;
            m_ContentStart = content.anchoredPosition;
        }

        /// <summary>The content follows the pointer on the allowed axes.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive()) return;
            Vector2 d = eventData.position - m_PointerStart;
            if (!horizontal) d.x = 0;
            if (!vertical) d.y = 0;
            content.anchoredPosition = m_ContentStart + d;
        }

        public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }
    }
}
