/*
 * Puts a validation gate in front of a Button on the same object. Start moves the button's
 * existing click event aside and installs a new one. A click then runs every FormValidator under
 * m_FormRoot. If all pass, it invokes the original event; if any fail, it raises m_NOKEvent with
 * the collected error messages.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    [RequireComponent(typeof(Button))]
    public class FormCheckValidation : MonoBehaviour
    {
        //_____________________________________________________
        [System.Serializable]
        public class ErrorCallback : UnityEvent<string> { }

        //_____________________________________________________
        public Transform                m_FormRoot;
        public ErrorCallback            m_NOKEvent;

        private string                  m_LatestErrorMessage;
        
        /// <summary>
        /// Holds the listeners present before Start, which run only when the form is valid.
        /// Listeners added to onClick after Start land on the new event and run on every click.
        /// </summary>
        private Button.ButtonClickedEvent m_BaseButtonEvent;

        //_____________________________________________________
        public void Start()
        {
            Button button = GetComponent<Button>();
            m_BaseButtonEvent = button.onClick;
            Button.ButtonClickedEvent newEvent = new Button.ButtonClickedEvent();
            newEvent.AddListener(NewOnClick);
            button.onClick = newEvent;
        }

        //_____________________________________________________
        private void NewOnClick()
        {
            if (CheckValidation())
            {
                m_BaseButtonEvent.Invoke();
            }
            else
            {
                m_NOKEvent.Invoke(m_LatestErrorMessage);
            }
        }

        //_____________________________________________________
        private bool CheckValidation()
        {
            m_LatestErrorMessage = string.Empty;
            bool isFormValid = true;
            
            // Without includeInactive, validators on inactive objects are skipped.
            FormValidator[] validators = m_FormRoot.GetComponentsInChildren<FormValidator>();
            foreach (var validator in validators)
            {
                // Sub validators are left out here. Every remaining validator is checked, not just
                // those up to the first failure, so all the messages are gathered.
                if (!validator.m_IsSubValidator && !validator.IsValid())
                {
                    isFormValid = false;
                    // Example: two failing validators with messages "A" and "B" give "A\nB\n".
                    m_LatestErrorMessage += validator.m_ErrorMessage + "\n";
                }
            }
            
            return isFormValid;
        }
    }
}
