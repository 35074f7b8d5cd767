using UnityEngine;
using System;

/// <summary>
/// This file defines the EnumActionAttribute class, which is part of the Editor Extension Functionality.
/// </summary>
namespace DorreMex.Framework.EditorTools
{
    /// <summary>
    /// This property is used to specify the enum values in the drop-down when calling a method, in the editor.
    /// </summary>
    ///
    /// <example>
    /// <code>
    /// <para>[EnumAction(typeof(MyEnum))]</para>
    /// <para>public void MyMethod(int action) {}</para>
    /// </code>
    /// </example>
    [AttributeUsage(AttributeTargets.Method)]
    public class EnumActionAttribute : PropertyAttribute
    {
        /// <summary>
        /// The decorated method takes an int and receives the enum's underlying value, as
        /// UIFlowScreen.ApplyTransition does before casting it back.
        /// </summary>
        public Type enumType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DorreMex.Framework.EditorTools.EnumActionAttribute"/> class.
        /// </summary>
        /// <param name="enumType">The type of the enum that will be used to populate the methods drop down</param>
        public EnumActionAttribute(Type enumType)
        {
            this.enumType = enumType;
        }
    }
}
