/*
 * Base type for a layout that positions its children when CustomLayoutSystem calls ApplyLayout,
 * one per GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(BaseCustomLayoutHelper))]
    public abstract class BaseCustomLayout : MonoBehaviour
    {
        public abstract void ApplyLayout();

    }
}
