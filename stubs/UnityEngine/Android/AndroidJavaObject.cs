// Stand-in for the Unity engine (not Unity's code): AndroidJavaObject and AndroidJavaClass, the
// bridge to Java. There is no Java here: a call reaches the device side (AndroidDevice) that
// plays the Java class named, or throws when no such class or method is known.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AndroidJavaObject
    {
        internal readonly string m_ClassName;
        internal readonly Func<string, object[], object> m_Calls;

        internal AndroidJavaObject(string className, Func<string, object[], object> calls)
        {
            m_ClassName = className;
            m_Calls = calls;
        }

        public void Call(string methodName, params object[] args) { m_Calls(methodName, args); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return (ReturnType)m_Calls(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Statics()(methodName, args); }
        public FieldType GetStatic<FieldType>(string fieldName) { return (FieldType)Statics()(fieldName, null); }

        private Func<string, object[], object> Statics()
        {
            if (!AndroidDevice.s_Classes.TryGetValue(m_ClassName, out var statics))
                throw new InvalidOperationException("java.lang.ClassNotFoundException: " + m_ClassName);
            return statics;
        }

        internal static Exception NoMethod(string className, string methodName)
        {
            return new InvalidOperationException("java.lang.NoSuchMethodError: no method " + methodName + " in " + className);
        }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, (m, a) => { throw NoMethod(className, m); }) { }
    }
}
