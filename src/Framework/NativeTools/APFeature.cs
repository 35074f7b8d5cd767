/*
 * Base class for native feature components: Initialize gets the feature's Java object by calling
 * the method named by m_FeatureName on the core instance.
 */
using UnityEngine;

namespace DorreMex.Framework.NativeTools
{
    public abstract class APFeature : MonoBehaviour
    {
        protected AndroidJavaObject m_Object;
        public abstract string m_FeatureName { get; }

        public void Initialize(AndroidJavaObject coreInstance)
        {
            m_Object = coreInstance.Call<AndroidJavaObject>(m_FeatureName);
        }
    }
}
