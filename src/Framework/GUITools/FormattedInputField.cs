/*
 * An InputField that keeps a raw numeric string in Value and shows it formatted. Ending an edit
 * routes the typed text through UpdateValue. That method can strip leading zeros, stores Value,
 * and writes the formatted number with the chosen group separator and a comma as the decimal mark.
 * Clicking the field shows the raw Value again for editing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Globalization;
using UnityEngine.EventSystems;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    public class FormattedInputField : InputField
    {
        //_____________________________________________________
        public string               Value;
        /// <summary>
        /// A composite format string applied to the parsed float, such as "{0:N2}".
        /// </summary>
        public string               Format;
        public string               NumberGroupSeparator;
        public bool                 RemoveTrailingZeros;
        public bool                 ClearOnClick;

        //_____________________________________________________
        protected override void Awake()
        {
            base.Awake();
            onEndEdit.AddListener(UpdateValue);
        }

        //_____________________________________________________
        public override void OnPointerClick(PointerEventData eventData)
        {
            if (ClearOnClick)
            {
                // Nothing is reformatted here; the empty value is formatted only when the edit
                // ends.
                Value = string.Empty;
            }

            if (interactable)
            {
                // Swaps the formatted text for the raw one, so the user edits the number itself.
                text = Value;
            }

            base.OnPointerClick(eventData);
            // Selecting everything lets typing replace the old value.
            SelectAll();
        }

        //_____________________________________________________
        public void UpdateValue(string value)
        {
            UpdateValue(value, false);
        }
        
        //_____________________________________________________
        public void UpdateValue(string value, bool triggerEvent)
        {
            if (RemoveTrailingZeros)
            {
                // This loop drops zeros at the start of the string: "0012.5" becomes "12.5", and
                // "0.5" becomes ".5", which still parses as 0.5. A string of only zeros, such as
                // "000", is kept as it is.
                int trimIndex = value.Length;
                
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] != '0')
                    {
                        trimIndex = i;
                        break;
                    }
                }
                
                if (trimIndex != value.Length)
                {
                    value = value.Substring(trimIndex);
                }
            }
            
            Value = value;
            
            NumberFormatInfo infos = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
            infos.NumberGroupSeparator = NumberGroupSeparator;
            infos.NumberDecimalSeparator = ",";

            // Value keeps the empty string; only the display uses 0.
            if ( value == string.Empty )
            {
                value = "0";
            }
            
            // The raw value is read with a decimal point whatever the device culture; non-numeric
            // text throws. With Format "{0:N2}" and separator " ", 1234.5 shows as "1 234,50".
            text = string.Format(infos, Format, float.Parse(value, CultureInfo.InvariantCulture));

            if (triggerEvent)
            {
                // The event carries the stripped string, or "0" when it was empty. UpdateValue is
                // itself a listener, so it runs again with triggerEvent false, which ends the
                // chain.
                onEndEdit.Invoke(value);
            }
        }

        //_____________________________________________________
        public float GetFloatValue(string dummy)
        {
            // The argument is never read. An empty Value makes float.Parse throw.
            return float.Parse(Value, CultureInfo.InvariantCulture);
        }
    }
}
