// Stand-in for the Unity engine (not Unity's code): Random.
using System;

namespace UnityEngine
{
    public static partial class Random
    {
        private static readonly object s_Lock = new object();
        private static System.Random s_Rng = new System.Random();

        public static void InitState(int seed)
        {
            lock (s_Lock) s_Rng = new System.Random(seed);
        }

        private static double NextDouble()
        {
            lock (s_Lock) return s_Rng.NextDouble();
        }

        // In [0, 1].
        public static float value => (float)NextDouble();

        // In [min, max].
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // In [min, max); returns min when min == max. With min > max, in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            lock (s_Lock)
            {
                if (minInclusive < maxExclusive) return s_Rng.Next(minInclusive, maxExclusive);
                if (minInclusive == maxExclusive) return minInclusive;
                return minInclusive - (int)s_Rng.NextInt64((long)minInclusive - maxExclusive);
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2f * Mathf.PI;
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = value * 2f * Mathf.PI;
                float r = Mathf.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);

        public static Quaternion rotation
        {
            get
            {
                // Uniform random unit quaternion from three uniform numbers.
                float u1 = value, u2 = value * 2f * Mathf.PI, u3 = value * 2f * Mathf.PI;
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }
    }
}
