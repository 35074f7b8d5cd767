/*
 * Supplies the Read and Write that the PlayerPrefsField base calls, mapping the bool onto
 * PlayerPrefs int storage.
 */
using UnityEngine;

namespace DorreMex.Framework.Save
{
    /// <summary>
    /// A bool kept in PlayerPrefs as the int 1 or 0.
    /// </summary>
    public class BoolPlayerPrefsField : PlayerPrefsField<bool>
    {
        public BoolPlayerPrefsField(string key, bool defaultValue, MergeMethod mergeMethod)
            : base(key, defaultValue, mergeMethod)
        {
        }

        protected override bool Read()
        {
            // Any non-zero int reads as true.
            return PlayerPrefs.GetInt(m_Key) != 0;
        }

        protected override void Write(bool value)
        {
            PlayerPrefs.SetInt(m_Key, value ? 1 : 0);
        }
    }
}
