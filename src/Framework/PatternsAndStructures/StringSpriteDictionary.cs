/*
 * A non-generic, serializable subclass of SerializableDictionary that maps string keys to Sprites.
 */
using UnityEngine;

namespace DorreMex.Framework.PatternsAndStructures
{
    [System.Serializable]
    public class StringSpriteDictionary : SerializableDictionary<string, Sprite>
    {
    }
}
