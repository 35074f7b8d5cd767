/*
 * Declares a memberless marker attribute that may be applied only to properties.
 */
using System;
using UnityEngine;

namespace DorreMex.Framework.EditorTools
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ExposePropertyAttribute : Attribute { }
}
