// Stand-in for the Unity engine (not Unity's code): Random.
using System;

namespace UnityEngine
{
    public static partial class Random
    {
        private static readonly object s_Lock = new object();
        private static System.Random s_Rng = new System.Random();

        private static double NextDouble()
        {
            lock (s_Lock) return s_Rng.NextDouble();
        }

        // In [0, 1].
        public static float value => (float)NextDouble();

        // In [min, max].
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;
    }
}
