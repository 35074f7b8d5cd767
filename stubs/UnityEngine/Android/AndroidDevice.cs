// Stand-in for the Android device side (not its makers' code): the native AndroidPrimitive plugin
// that src/Framework/NativeTools calls through AndroidJavaObject. It holds the popup, loader or
// gallery request that is open and answers it when the host or a test presses a popup button,
// picks a file or cancels, by sending the message to the GameObject by name as the plugin does.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>A native dialog as the device shows it.</summary>
    public sealed class AndroidPopup
    {
        public string title;
        public string message;
        /// <summary>The button labels, in the order of the indices PressPopupButton takes.</summary>
        public string[] buttons;
        /// <summary>The app's store id for a rate popup, null for the others.</summary>
        public string appBundleID;
    }

    public static partial class AndroidDevice
    {
        private const string c_PluginClass = "com.dorremex.androidprimitive.AndroidPrimitive";

        internal static readonly Dictionary<string, Func<string, object[], object>> s_Classes = new Dictionary<string, Func<string, object[], object>>
        {
            { c_PluginClass, PluginStatic }
        };

        /// <summary>The GameObject the plugin sends its answers to (given to Initialize).</summary>
        public static string callbackObjectName { get; private set; }
        /// <summary>The popup on screen waiting for a button, or null.</summary>
        public static AndroidPopup openPopup { get; private set; }
        /// <summary>The loader dialog on screen, or null.</summary>
        public static AndroidPopup loader { get; private set; }
        /// <summary>Whether the gallery is open waiting for a pick.</summary>
        public static bool galleryOpen { get; private set; }
        public static int maxImageSize { get; private set; }

        static AndroidDevice()
        {
            EngineLoop.OnReset += () =>
            {
                callbackObjectName = null;
                openPopup = loader = null;
                galleryOpen = false;
                maxImageSize = 0;
            };
        }

        /// <summary>The user presses button index of the open popup: it closes and the plugin
        /// sends AP_PopupCallback with the index.</summary>
        public static void PressPopupButton(int index)
        {
            if (openPopup == null) throw new InvalidOperationException("No popup is open");
            if (index < 0 || index >= openPopup.buttons.Length) throw new ArgumentOutOfRangeException(nameof(index));
            openPopup = null;
            Answer("AP_PopupCallback", index.ToString());
        }

        /// <summary>The user picks a file in the open gallery: the plugin sends
        /// AP_GalleryCallback with "path*1", or AP_GalleryCallbackError when the file can't be
        /// read.</summary>
        public static void PickFile(string path)
        {
            CloseGallery();
            string full = Path.GetFullPath(path);
            if (File.Exists(full)) Answer("AP_GalleryCallback", full + "*1");
            else Answer("AP_GalleryCallbackError", "File not found: " + full);
        }

        /// <summary>The user leaves the open gallery without a pick: the plugin sends
        /// AP_GalleryCallbackCanceled.</summary>
        public static void Cancel()
        {
            CloseGallery();
            Answer("AP_GalleryCallbackCanceled", "");
        }

        private static void CloseGallery()
        {
            if (!galleryOpen) throw new InvalidOperationException("The gallery is not open");
            galleryOpen = false;
        }

        private static void Answer(string method, string data)
        {
            GameObject target = callbackObjectName == null ? null : GameObject.Find(callbackObjectName);
            if (target == null) { Debug.LogWarning("AndroidPrimitive: no GameObject " + callbackObjectName + " for " + method); return; }
            target.SendMessage(method, data);
        }

        private static object PluginStatic(string member, object[] args)
        {
            switch (member)
            {
                case "Initialize": callbackObjectName = (string)args[0]; return null;
                case "Instance": return new AndroidJavaObject(c_PluginClass, PluginInstance);
                default: throw AndroidJavaObject.NoMethod(c_PluginClass, member);
            }
        }

        private static object PluginInstance(string method, object[] args)
        {
            switch (method)
            {
                case "Popups": return new AndroidJavaObject(c_PluginClass + "$Popups", PopupsCall);
                case "CameraAndGallery": return new AndroidJavaObject(c_PluginClass + "$CameraAndGallery", GalleryCall);
                default: throw AndroidJavaObject.NoMethod(c_PluginClass, method);
            }
        }

        private static object PopupsCall(string method, object[] a)
        {
            switch (method)
            {
                case "DisplayOneButtonPopup": Open(a, 2, null); break;
                case "DisplayTwoButtonPopup": Open(a, 2, null); break;
                case "DisplayThreeButtonPopup": Open(a, 2, null); break;
                case "DisplayRatePopup": Open(a, 3, (string)a[0]); break;
                case "DisplayLoaderDialog": loader = new AndroidPopup { title = (string)a[0], message = (string)a[1], buttons = new string[0] }; break;
                case "HideLoaderDialog": loader = null; break;
                default: throw AndroidJavaObject.NoMethod(c_PluginClass + "$Popups", method);
            }
            return null;
        }

        /// <summary>Title and message come just before the button labels, which run to the end.</summary>
        private static void Open(object[] a, int firstButton, string appBundleID)
        {
            var buttons = new string[a.Length - firstButton];
            Array.Copy(a, firstButton, buttons, 0, buttons.Length);
            openPopup = new AndroidPopup { title = (string)a[firstButton - 2], message = (string)a[firstButton - 1], buttons = buttons, appBundleID = appBundleID };
        }

        private static object GalleryCall(string method, object[] a)
        {
            switch (method)
            {
                case "AskPictureFromGallery": galleryOpen = true; break;
                case "SetMaxImageSize": maxImageSize = (int)a[0]; break;
                case "DismissTemporaryResource": break;
                default: throw AndroidJavaObject.NoMethod(c_PluginClass + "$CameraAndGallery", method);
            }
            return null;
        }
    }
}
