using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.Localization
{
    /// <summary>
    /// Exists to avoid Text-specific classes everywhere
    /// Adds a nice layer that reads the localization file to fetch proper language strings
    /// For now, does not do HTML-enhanced text and is limited to Text objects
    /// </summary>
    public class LocalizedText : MonoBehaviour
    {
        public string m_TextID;
        public LocalizationCase m_Case;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        private Dictionary<string, string> m_Variables = new Dictionary<string, string>();

        private LocalizationManager m_Manager;
        private Text m_TextComponent;

        /// <summary>
        /// Depends on the manager instance being ready during this Awake; this registers the text
        /// and may localize it at once.
        /// </summary>
        private void Awake()
        {
            m_Manager = LocalizationManager.Instance;
            // GetComponent returns null when no Text sits on this object, and ForceText then
            // throws.
            m_TextComponent = GetComponent<Text>();
            m_Manager.RegisterText(this);
        }

        private void OnDestroy()
        {
            // Keeps the manager from calling Localize on a destroyed component.
            m_Manager.UnregisterText(this);
        }

        /// <summary>
        /// Localizes a string without relation with a LocalizationManager
        /// To be used for one-time things, e.g. non-dynamic texts
        /// For dynamic texts, you'll want to use this and set LocLoc just after
        /// </summary>
        /// <param name="text">The text to set</param>
        public void ForceText(string text) { m_TextComponent.text = text; }
        /// <summary>
        /// Recalculates localized string
        /// </summary>
        public void Localize()
        {
            if (m_Manager != null)
            {
                // The case from m_Case is applied last.
                string localizedText = m_Manager.Localize(m_TextID, m_Variables, m_Case);
                ForceText(localizedText);    
            }
        }
        /// <summary>
        /// Assigns an int value to a variable name, for later insertion
        /// </summary>
        /// <param name="variableID">Name of the variable</param>
        /// <param name="variableValue">Value of the variable</param>
        public void SetVariable(string variableID, int variableValue) { SetVariable(variableID, variableValue.ToString()); }
        /// <summary>
        /// Assigns a string value to a variable name, for later insertion
        /// </summary>
        /// <param name="variableID">Name of the variable</param>
        /// <param name="variableValue">Value of the variable</param>
        public void SetVariable(string variableID, string variableValue)
        {
            if (m_Variables.ContainsKey(variableID)) { m_Variables[variableID] = variableValue; }
            else { m_Variables.Add(variableID, variableValue); }
        }
    }
}
