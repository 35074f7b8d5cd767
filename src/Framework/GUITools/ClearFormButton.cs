/*
 * A Button that, when clicked, resets every InputField, Dropdown and FormattedInputField under
 * m_RootObjectToReset, inactive ones included. Awake records each dropdown's starting value so
 * ResetForm can restore it. Text fields go back to empty and formatted fields to "0". Each reset
 * also fires the control's own change event, so listeners see the new value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    public class ClearFormButton : Button
    {
        //_____________________________________________________
        public Transform                m_RootObjectToReset;

        /// <summary>
        /// Starting value of each dropdown, keyed by instance and filled once in Awake.
        /// </summary>
        private Dictionary<Dropdown, int>  m_DropdownValues;

        //_____________________________________________________
        protected override void Awake()
        {
            base.Awake();
            onClick.AddListener(ResetForm);

            m_DropdownValues = new Dictionary<Dropdown, int>();
            // m_RootObjectToReset must be set before Awake runs, since it is read here.
            Dropdown[] children = m_RootObjectToReset.GetComponentsInChildren<Dropdown>(true);
            foreach (var child in children)
            {
                m_DropdownValues[child] = child.value;
            }
        }

        //_____________________________________________________
        public void ResetForm()
        {
            // FormattedInputField derives from InputField, so formatted fields are first emptied
            // here and then set to "0" by the last loop.
            foreach( InputField f in m_RootObjectToReset.GetComponentsInChildren<InputField>(true))
            {
                ResetInputField(f);
            }
            
            foreach( Dropdown d in m_RootObjectToReset.GetComponentsInChildren<Dropdown>(true))
            {
                // A dropdown added under the root after Awake has no recorded value and goes back
                // to 0.
                int value;
                m_DropdownValues.TryGetValue(d, out value);
                ResetDropdown(d, value);
            }
            
            foreach ( FormattedInputField f in m_RootObjectToReset.GetComponentsInChildren<FormattedInputField>(true))
            {
                ResetFormattedInputField(f);
            }
        }

        //_____________________________________________________
        private void ResetInputField ( InputField f )
        {
            f.text = string.Empty;
            f.onEndEdit.Invoke(string.Empty);
        }

        //_____________________________________________________
        private void ResetDropdown ( Dropdown d, int val = 0 )
        {
            d.value = val;
            // Setting value already notifies listeners when it changes; this call makes them hear
            // it even when the value stayed the same.
            d.onValueChanged.Invoke(d.value);
        }

        //_____________________________________________________
        private void ResetFormattedInputField ( FormattedInputField f )
        {
            f.UpdateValue("0");
            // The field's own UpdateValue is one of its onEndEdit listeners, added in its Awake,
            // so formatting runs once more here with "0".
            f.onEndEdit.Invoke("0");
        }
    }
}
