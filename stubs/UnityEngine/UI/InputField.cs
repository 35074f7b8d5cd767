// Stand-in for the Unity engine (not Unity's code): InputField. There is no keyboard: a host or a
// test clicks the field (OnPointerClick focuses it, as ActivateInputField does), types with the
// stand-in-only TypeText, and ends the edit with the stand-in-only EndEdit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class InputField : Selectable, IPointerClickHandler
    {
        [Serializable]
        public partial class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public partial class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] private bool m_AllSelected;

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>Whether the field is being edited (the keyboard is open for it).</summary>
        public bool isFocused { get; private set; }

        /// <summary>A new text fires onValueChanged with it; onEndEdit is not fired.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>Starts editing, if the field is active and interactable.</summary>
        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable()) isFocused = true;
        }

        /// <summary>Selects the whole text, so that the next typed character replaces it.</summary>
        public void SelectAll() { m_AllSelected = true; }

        /// <summary>A left click on an active, interactable field starts editing it.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (AcceptsClick(eventData)) ActivateInputField();
        }

        /// <summary>Stand-in only: the keyboard. Each character is typed into the focused field as a
        /// key press would be ('\b' erases the last one), replacing a whole-text selection, and
        /// fires onValueChanged; an unfocused field ignores it. Returns whether the field took it.</summary>
        public bool TypeText(string typed)
        {
            if (!isFocused) return false;
            foreach (char c in typed)
            {
                string t = m_AllSelected ? "" : m_Text;
                m_AllSelected = false;
                text = c == '\b' ? t.Substring(0, Math.Max(0, t.Length - 1)) : t + c;
            }
            return true;
        }

        /// <summary>Stand-in only: the user closes the keyboard (done, or a tap elsewhere). Ends the
        /// edit of a focused field and fires onEndEdit with its text.</summary>
        public void EndEdit()
        {
            if (!isFocused) return;
            isFocused = false;
            m_AllSelected = false;
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
