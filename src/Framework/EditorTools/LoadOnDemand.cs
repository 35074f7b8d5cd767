using UnityEngine;
using System;

/// <summary>
/// This file defines the LoadOnDemand class
/// </summary>
namespace DorreMex.Framework.EditorTools
{
    /// <summary>
    /// This Attribute is used to show a button to load a field at click. It can be used to prevent overserializing a field (for example a prefab that is gigantic)
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Field)]
    public class LoadOnDemand : Attribute
    {
        /// <summary>
        /// Set once in the constructor and only readable afterwards. It holds a field name as text,
        /// so renaming that field requires updating the attribute argument.
        /// </summary>
        private string m_FieldName;

        /// <summary>
        /// Initializes a new instance of the <see cref="DorreMex.Framework.EditorTools.LoadOnDemand"/> class.
        /// </summary>
        /// <param name="fieldName">The field name to set after loading</param>
        public LoadOnDemand(string fieldName)
        {
            m_FieldName = fieldName;
        }

        /// <summary>
        /// The field name to set after loading
        /// </summary>
        public string FieldName
        {
            get
            {
                return m_FieldName;
            }
        }
    }
}
