/*
 * Base class for form checks. A subclass supplies IsValid, and ValidateInput runs it and, with the
 * Checkmark option, shows the OK or NOK sprite. It validates each time it is enabled.
 * FormCheckValidation also calls IsValid on submit, skipping validators flagged as sub validators.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    public abstract class FormValidator : MonoBehaviour
    {
        //_____________________________________________________
        public enum ValidationCallback
        {
            DoNothing,
            Checkmark
        }
        
        //_____________________________________________________
        public ValidationCallback       m_ValidationCallback;
        
        /// <summary>
        /// Only read with Checkmark, which needs it set.
        /// </summary>
        public Image                    m_ValidationGraphic;
        public Sprite                   m_ValidationOKSprite;
        public Sprite                   m_ValidationNOKSprite;

        /// <summary>
        /// Appended, with a newline, to the message FormCheckValidation reports when this check
        /// fails.
        /// </summary>
        public string                   m_ErrorMessage;
        
        public bool m_IsSubValidator;

        //_____________________________________________________
        public void OnEnable()
        {
            // IsValid is called here, so a subclass must be ready by OnEnable, which Unity runs
            // right after Awake.
            ValidateInput();
        }

        //_____________________________________________________
        public abstract bool IsValid();

        //_____________________________________________________
        protected void ValidateInput()
        {
            bool isValid = IsValid();
            
            switch (m_ValidationCallback)
            {
                case ValidationCallback.Checkmark:
                    m_ValidationGraphic.sprite = isValid ? m_ValidationOKSprite : m_ValidationNOKSprite;
                    break;
            }
        }
    }
}
