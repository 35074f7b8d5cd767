/*
 * A form validator for a Dropdown on the same object. Its only rule, NonZero, treats the first
 * option as "nothing chosen" and fails while that option is selected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    [RequireComponent(typeof(Dropdown))]
    public class DropdownFormValidator : FormValidator
    {
        //_____________________________________________________
        public enum ValidationType
        {
            NonZero
        }

        //_____________________________________________________
        public ValidationType           m_ValidationType;

        private Dropdown                m_Dropdown;

        //_____________________________________________________
        public void Awake()
        {
            // Awake runs before the base OnEnable, which calls IsValid, so the dropdown is found
            // in time.
            m_Dropdown = GetComponent<Dropdown>();
        }

        //_____________________________________________________
        public override bool IsValid()
        {
            switch (m_ValidationType)
            {
                case ValidationType.NonZero:
                // Any other value falls back to the NonZero check.
                default:
                    return (m_Dropdown.value != 0);
            }
        }
    }
}
