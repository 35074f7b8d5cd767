/*
 * Validates the text of the InputField on the same GameObject as a FormValidator and calls the
 * base ValidateInput whenever editing ends. IsValid can first turn the input into a number, either
 * parsed from the text, parsed from a FormattedInputField's raw Value, or supplied by a custom
 * UnityEvent through SetNumeralValue. It then compares the text or that number with
 * m_ValidationValue according to m_ValidationType. The ordering checks read the stored number, so
 * they depend on a number having been set.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace DorreMex.Framework.GUITools
{
    [RequireComponent(typeof(InputField))]
    public class InputFieldFormValidator : FormValidator
    {
        public enum ValidationType
        {
            NotEmpty,
            Email,
            NotEqual,
            Equal,
            MoreOrEqual,
            More,
            LessOrEqual,
            Less
        }

        public enum ValidationValueComputationMethod
        {
            None,
            Numeral,
            FormattedFieldNumeral,
            CustomMethod
        }

        [Serializable]
        public class CustomValueComputationMethod : UnityEvent<InputFieldFormValidator>
        {

        }

        public ValidationType                   m_ValidationType;
        public ValidationValueComputationMethod m_ValueComputationMethodType;
        /// <summary>
        /// This is the comparison operand. For numeric checks it goes through float.Parse with the
        /// current culture on every call, so it must be a number in that format.
        /// </summary>
        public string                           m_ValidationValue;
        /// <summary>
        /// Invoked with this validator so that a listener can compute a number and pass it back
        /// through SetNumeralValue.
        /// </summary>
        public CustomValueComputationMethod      m_CustomComputationMethod;

        private InputField m_InputField;

        private float m_NumeralValue;
        /// <summary>
        /// Never cleared once set; while it is true, Equal and NotEqual compare numbers instead of
        /// text.
        /// </summary>
        private bool  m_NumeralValueSet = false;

        public void Awake()
        {
            m_InputField = GetComponent<InputField>();
            m_InputField.onEndEdit.AddListener( ValidateInput );
        }

        public override bool IsValid()
        {
            var value = m_InputField.text;

            // The value is computed first so the comparisons below can use it. Empty or
            // non-numeric text is invalid.
            switch ( m_ValueComputationMethodType )
            {
                case ValidationValueComputationMethod.Numeral:
                    // Parses with the current culture, unlike the invariant-culture branch below.
                    if ( !float.TryParse( value, out m_NumeralValue ) )
                        return false;
                    m_NumeralValueSet = true;
                    break;

                case ValidationValueComputationMethod.FormattedFieldNumeral:
                    // The cast throws unless the InputField is actually a FormattedInputField,
                    // whose raw Value is written with a decimal point.
                    if ( !float.TryParse( ( (FormattedInputField)m_InputField ).Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out m_NumeralValue ) )
                        return false;
                    m_NumeralValueSet = true;
                    break;

                case ValidationValueComputationMethod.CustomMethod:
                    // No number is parsed here; the comparisons use whatever SetNumeralValue or an
                    // earlier parse last stored.
                    m_CustomComputationMethod.Invoke(this);
                    break;
            }

            switch ( m_ValidationType )
            {
                case ValidationType.NotEmpty:
                    // NotEmpty and Email always test the raw text, whatever the computation type.
                    return value != string.Empty;

                case ValidationType.Email:
                    return ValidateEmail( value );

                case ValidationType.NotEqual:
                    if ( m_NumeralValueSet )
                    {
                        // Uses exact float equality, so "0.1" parsed on both sides matches but a
                        // value produced by arithmetic may not.
                        return !( m_NumeralValue == float.Parse( m_ValidationValue ) );
                    }
                    else
                    {
                        // Without a number this is ordinal string equality, so "1.0" and "1"
                        // differ.
                        return ( value != m_ValidationValue );
                    }

                case ValidationType.Equal:
                    if ( m_NumeralValueSet )
                    {
                        return m_NumeralValue == float.Parse( m_ValidationValue );
                    }
                    else
                    {
                        return ( value == m_ValidationValue );
                    }

                case ValidationType.MoreOrEqual:
                    // The ordering checks have no text fallback; if no number was ever set they
                    // compare the default 0.
                    return m_NumeralValue >= float.Parse( m_ValidationValue );

                case ValidationType.More:
                    return m_NumeralValue > float.Parse( m_ValidationValue );

                case ValidationType.LessOrEqual:
                    return m_NumeralValue <= float.Parse( m_ValidationValue );

                case ValidationType.Less:
                    return m_NumeralValue < float.Parse( m_ValidationValue );
                default:
                    throw new Exception("Unknown validation type");
            }
        }

        /// <summary>
        /// Adapter for onEndEdit's string signature; the text passed in is ignored and IsValid
        /// reads it again.
        /// </summary>
        private void ValidateInput( string s )
        {
            ValidateInput();
        }

        /// <summary>
        /// Gives custom computation listeners access to the unparsed text.
        /// </summary>
        public string GetRawValue()
        {
            return m_InputField.text;
        }

        /// <summary>
        /// Lets a CustomMethod listener supply the number, and also switches Equal and NotEqual to
        /// numeric comparison.
        /// </summary>
        public void SetNumeralValue( float value )
        {
            m_NumeralValue    = value;
            m_NumeralValueSet = true;
        }

        private bool ValidateEmail( string v )
        {
            // Case-insensitive match anchored at both ends: a local part of allowed characters in
            // dot-separated runs, an @, then one or more dot-terminated labels and a final label,
            // each label starting and ending with a letter or digit.
            return Regex.IsMatch(
                v,
                @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
                RegexOptions.IgnoreCase
            );
        }
    }
}
