/*
 * A non-generic, serializable subclass of SerializableDictionary that maps string keys to string
 * values.
 */
using System;
using UnityEngine;

namespace DorreMex.Framework.PatternsAndStructures
{
    [Serializable]
    public class StringStringDictionary : SerializableDictionary<string, string> { }
}
