using System;
using System.Collections.Generic;

namespace DorreMex.Framework.PatternsAndStructures
{
    /// <summary>
    /// Dictionary base for the closed types (StringStringDictionary, StringSpriteDictionary...)
    /// that assets keep as fields.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// Creates an empty dictionary of the closed type T.
        /// </summary>
        public static T New<T>() where T : SerializableDictionary<TKey, TValue>, new()
        {
            return new T();
        }
    }
}
