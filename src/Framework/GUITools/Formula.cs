/*
 * Evaluates an expression string over a list of formatted input fields. EvaluateFormula reads each
 * field's raw Value into a float array in list order and passes it, with m_Formula, to
 * ExpressionEvaluator. AddListener subscribes a callback to every field's end of edit, so a caller
 * can recompute when any input changes.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using DorreMex.Framework.Extensions;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    public class Formula : MonoBehaviour
    {
        //_____________________________________________________
        public List<FormattedInputField>        m_Variables;
        public string                           m_Formula;

        //_____________________________________________________
        public float EvaluateFormula()
        {
            // Index i in this array corresponds to m_Variables[i].
            float[] values = new float[m_Variables.Count];

            for (int i = 0; i < m_Variables.Count; i++)
            {
                // Empty fields count as 0, so the formula can run before every field is filled. A
                // null entry, which AddListener skips, counts as 0 too.
                if (m_Variables[i] == null || m_Variables[i].Value == string.Empty)
                {
                    values[i] = 0.0f;
                }
                else
                {
                    // Parsed with a decimal point, as the field keeps it; non-numeric text throws.
                    values[i] = float.Parse(m_Variables[i].Value, CultureInfo.InvariantCulture);
                }
            }
            
            return Math.ExpressionEvaluator.Evaluate(m_Formula, values);
        }
        
        //_____________________________________________________
        public void AddListener ( UnityAction<string> listener)
        {
            // Listeners accumulate, so calling this twice subscribes the same callback twice.
            for (int i = 0; i < m_Variables.Count; i++)
            {
                FormattedInputField variable = m_Variables[i];
                if (variable != null)
                {
                    variable.onEndEdit.AddListener(listener);
                }
                else
                {
                    // A missing field is logged, but the remaining fields are still wired.
                    Debug.LogError("Variable #" + i + " on formula input field " + transform.GetPath() + " is null" );
                }
            }
        }
    }
}
