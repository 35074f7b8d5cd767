using System;
using System.Collections.Generic;
using System.IO;
using DorreMex.Framework.Ads;
using DorreMex.Framework.NativeTools;
using DorreMex.Framework.Save;
using UnityEngine;

namespace Photosphere.Tests.Services
{
    /// <summary>A fresh engine with its own data folder, and the ad scene AdManager expects.</summary>
    internal static class ServiceScene
    {
        public static void Fresh()
        {
            EngineLoop.Reset();
            Debug.printToConsole = false;
            Application.platform = RuntimePlatform.Android;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "photosphere-tests", Guid.NewGuid().ToString());
        }

        /// <summary>The profile, the native bridge and an AdManager over HeyzapPlatform, set up as
        /// a scene would before they wake.</summary>
        public static AdManager Ads(Action<AdManager> setup)
        {
            BasePlayerProfile.Instance.Initialize();
            new GameObject("Native").AddComponent<PrimitiveNative>();
            var go = new GameObject("Ads");
            go.SetActive(false);
            go.AddComponent<HeyzapPlatform>();
            AdManager ads = go.AddComponent<AdManager>();
            ads.m_NoAdsElements = new List<GameObject>();
            ads.m_TimeBetweenFullScreenAds = -1f;
            setup(ads);
            go.SetActive(true);
            return ads;
        }
    }
}
