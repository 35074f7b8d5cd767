/*
 * Holds the text of one language as a serialized id-to-string dictionary that can be reset, filled
 * entry by entry and queried by id.
 */
using DorreMex.Framework.PatternsAndStructures;
using System;
using UnityEngine;

namespace DorreMex.Framework.Localization
{
    /// <summary>
    /// Specific Scriptable object to contain a 2-string dictionary to store text by string test and language
    /// </summary>
    public class LocalizationFile : ScriptableObject
    {
        [SerializeField]
        private DorreMex.Framework.PatternsAndStructures.StringStringDictionary m_Dictionary = Framework.PatternsAndStructures.SerializableDictionary<string, string>
                .New<DorreMex.Framework.PatternsAndStructures.StringStringDictionary>();
        /// <summary>
        /// Resets by assigning a fresh dictionary rather than clearing the current one.
        /// </summary>
        public void EmptyDictionary() { m_Dictionary = Framework.PatternsAndStructures.SerializableDictionary<string,string>
                .New<DorreMex.Framework.PatternsAndStructures.StringStringDictionary>(); }
        public void AddDictionaryEntry(string id, string value) { m_Dictionary.Add(id, value); }
        public string GetStringByID(string id)
        {
            if (m_Dictionary.ContainsKey(id))
            {
                string result = m_Dictionary[id];
                // Stored text may hold a backslash followed by n; each lookup turns it into a real
                // line break.
                result = result.Replace("\\n", "\n");
                return result;
            }
            // A missing id throws instead of falling back, so every requested id must exist in the
            // loaded file.
            throw new System.Exception("Could not find entry with id " + id);
        }
    }
}
