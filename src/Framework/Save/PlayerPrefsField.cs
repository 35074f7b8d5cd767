using UnityEngine;

namespace DorreMex.Framework.Save
{
    /// <summary>
    /// A value kept in PlayerPrefs under a key: read when the field is created (the default when
    /// the key was never saved), changed with SetValue and written back with Save.
    /// </summary>
    public abstract class PlayerPrefsField<T>
    {
        /// <summary>
        /// How a value set on the field meets the stored one; Replace overwrites it.
        /// </summary>
        public enum MergeMethod
        {
            Replace
        }

        protected readonly string m_Key;
        protected readonly MergeMethod m_MergeMethod;
        protected T m_Value;

        protected PlayerPrefsField(string key, T defaultValue, MergeMethod mergeMethod)
        {
            m_Key = key;
            m_MergeMethod = mergeMethod;
            m_Value = PlayerPrefs.HasKey(key) ? Read() : defaultValue;
        }

        public T GetValue()
        {
            return m_Value;
        }

        public void SetValue(T value)
        {
            m_Value = value;
        }

        /// <summary>
        /// Writes the value under its key; flush also writes PlayerPrefs to disk at once.
        /// </summary>
        public void Save(bool flush)
        {
            Write(m_Value);
            if (flush)
            {
                PlayerPrefs.Save();
            }
        }

        protected abstract T Read();
        protected abstract void Write(T value);
    }
}
