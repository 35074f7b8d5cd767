/*
 * Scene entry point: Awake stores this object in the static Instance and adds an AndroidPrimitive
 * component. The two properties forward to that component's features, so they are usable only
 * after Awake.
 */
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.Framework.NativeTools
{
    public class PrimitiveNative : MonoBehaviour, IPrimitiveNativePlatform
    {
        public static PrimitiveNative Instance;
        [Header("Common settings")]

        private IPrimitiveNativePlatform m_PrimitiveNativePlatform;

        public void Awake()
        {
            Instance = this;

            m_PrimitiveNativePlatform = gameObject.AddComponent<AndroidPrimitive>();
        }

        public IPN_CameraAndGallery CameraAndGallery => m_PrimitiveNativePlatform.CameraAndGallery;
        public IPN_Popups Popups => m_PrimitiveNativePlatform.Popups;
     
    }
}
