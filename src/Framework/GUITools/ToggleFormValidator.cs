/*
 * Validates a Toggle as a FormValidator: it is valid when the toggle state matches
 * m_ValidationType, and the base ValidateInput runs each time the value changes.
 */
using UnityEngine;
using UnityEngine.UI;


namespace DorreMex.Framework.GUITools
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleFormValidator : FormValidator
    {
        public enum ValidationType
        {
            Checked,
            Unchecked,
        }

        public ValidationType m_ValidationType;

        private Toggle m_Toggle;

        public void Awake()
        {
            m_Toggle = GetComponent<Toggle>();
            m_Toggle.onValueChanged.AddListener( ValidateInput );
        }

        public override bool IsValid()
        {
            bool isOn = m_Toggle.isOn;
            return ( isOn && m_ValidationType == ValidationType.Checked )
                || ( !isOn && m_ValidationType == ValidationType.Unchecked );
        }

        /// <summary>
        /// Adapter for onValueChanged's bool signature; IsValid reads isOn itself.
        /// </summary>
        private void ValidateInput( bool b )
        {
            ValidateInput();
        }
    }
}
