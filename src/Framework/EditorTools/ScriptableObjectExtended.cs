using UnityEngine;

namespace DorreMex.Framework.EditorTools
{
    /// <summary>
    /// ScriptableObject base of the project's assets; it adds no members of its own.
    /// </summary>
    public class ScriptableObjectExtended : ScriptableObject
    {
    }
}
