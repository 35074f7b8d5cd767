// Stand-in for the Unity engine (not Unity's code): Toggle and ToggleGroup. A click flips isOn;
// in a group, turning one toggle on turns the group's other active toggles off, and the last one
// on cannot be turned off, so exactly one stays on once any is.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public partial class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get { return m_Group; } set { m_Group = value; } }

        /// <summary>Setting a new value fires onValueChanged with it (see the class note for groups).</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                ToggleGroup g = m_Group != null && IsActive() ? m_Group : null;
                if (!value && g != null && g.OnlyOneOn(this)) return;
                m_IsOn = value;
                if (value && g != null) g.TurnOthersOff(this);
                onValueChanged.Invoke(m_IsOn);
            }
        }

        /// <summary>A left click on an active, interactable toggle flips isOn.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (AcceptsClick(eventData)) isOn = !isOn;
        }

        /// <summary>The group turns this off for another one.</summary>
        internal void ForceOff()
        {
            m_IsOn = false;
            onValueChanged.Invoke(false);
        }
    }

    public partial class ToggleGroup : UIBehaviour
    {
        private List<Toggle> Members()
        {
            var list = new List<Toggle>();
            foreach (Object o in FindObjectsOfType(typeof(Toggle)))
            {
                var t = (Toggle)o;
                if (t.group == this && t.IsActive()) list.Add(t);
            }
            return list;
        }

        internal bool OnlyOneOn(Toggle toggle)
        {
            foreach (Toggle t in Members()) if (t != toggle && t.isOn) return false;
            return true;
        }

        internal void TurnOthersOff(Toggle toggle)
        {
            foreach (Toggle t in Members()) if (t != toggle && t.isOn) t.ForceOff();
        }
    }
}
