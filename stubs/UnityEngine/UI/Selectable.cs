// Stand-in for the Unity engine (not Unity's code): Selectable and Button. Nothing is drawn; a
// host or a test clicks a control by calling OnPointerClick (or ExecuteEvents.Execute with
// ExecuteEvents.pointerClickHandler), and the control acts only while it is active and
// interactable, its own flag and every enclosing CanvasGroup allowing it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

        /// <summary>Its own flag, then each enabled CanvasGroup from this object up: one that is not
        /// interactable blocks, and one that ignores parent groups ends the search.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    stop |= g.ignoreParentGroups;
                }
                if (stop) break;
            }
            return true;
        }

        /// <summary>Makes this the event system's selected object, when there is an event system.</summary>
        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>Whether a left click should act on this control.</summary>
        internal bool AcceptsClick(PointerEventData eventData)
        {
            return eventData.button == PointerInputButton.Left && IsActive() && IsInteractable();
        }
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public partial class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>A left click on an active, interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (AcceptsClick(eventData)) m_OnClick.Invoke();
        }
    }
}
