/*
 * On Awake, initializes the Android plugin class with this GameObject's name and gets its static
 * Instance. It then adds each feature as a component on this same object, passing that instance so
 * each feature fetches its own Java object. The properties expose those components through the
 * feature interfaces.
 */
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.Framework.NativeTools
{
    public class AndroidPrimitive : MonoBehaviour, IPrimitiveNativePlatform
    {
        public IPN_CameraAndGallery CameraAndGallery => m_CameraAndGalleryFeature;
        public IPN_Popups Popups => m_PopupsFeature;

        private AP_CameraAndGallery m_CameraAndGalleryFeature;
        private AP_Popups m_PopupsFeature;

        private const string c_PluginPackage = "com.dorremex.androidprimitive.AndroidPrimitive";

        private AndroidJavaClass m_Class;
        private AndroidJavaObject m_NativeInstance;

        private void Awake()
        {
            m_Class = new AndroidJavaClass(c_PluginPackage);
            m_Class.CallStatic("Initialize", gameObject.name);
            m_NativeInstance = m_Class.GetStatic<AndroidJavaObject>("Instance");

            m_CameraAndGalleryFeature = CreateFeature<AP_CameraAndGallery>();
            m_PopupsFeature = CreateFeature<AP_Popups>();
        }

        private T CreateFeature<T>() where T : APFeature
        {
            // The feature is added to this GameObject, which holds its private AP_ handler
            // methods.
            var feat = gameObject.AddComponent<T>();
            feat.Initialize(m_NativeInstance);
            return feat;
        }
    }
}
