// Stand-in for the Unity engine (not Unity's code): LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Layers: "Default" = 0, "UI" = 5; any other name gets the next free number
    // from 8 to 31 the first time it is asked for, and keeps it; -1 once all are taken.
    [Serializable]
    public partial struct LayerMask
    {
        private static readonly object s_Lock = new object();
        private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int> { { "Default", 0 }, { "UI", 5 } };
        private static int s_NextLayer = 8;

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_Lock)
            {
                if (s_Layers.TryGetValue(layerName, out int layer)) return layer;
                if (s_NextLayer > 31) return -1;
                layer = s_NextLayer++;
                s_Layers[layerName] = layer;
                return layer;
            }
        }
    }
}
