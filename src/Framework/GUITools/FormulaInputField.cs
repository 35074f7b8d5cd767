/*
 * A formatted field whose value is computed. In Start it subscribes to the end of edit of each
 * variable in the Formula on the same object, and each time one ends it recomputes and displays
 * the result.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    [RequireComponent(typeof(Formula))]
    public class FormulaInputField : FormattedInputField 
    {
        //_____________________________________________________
        private Formula             m_Formula;

        //_____________________________________________________
        protected override void Awake()
        {
            base.Awake();
            m_Formula = GetComponent<Formula>();
        }
        
        //_____________________________________________________
        protected override void Start()
        {
            base.Start();
            m_Formula.AddListener(Evaluate);
        }

        //_____________________________________________________
        private void Evaluate(string v = "")
        {
            // Passes the result with a decimal point, the form UpdateValue parses. It also fires
            // this field's own onEndEdit, so another formula that uses this field recomputes in
            // turn.
            UpdateValue(m_Formula.EvaluateFormula().ToString(CultureInfo.InvariantCulture), true);
        }
    }
}
