using UnityEngine;

namespace DorreMex.Framework.Math
{
    /// <summary>
    /// A simple RNG, short period but suitable for visual effects
    /// </summary>
    public class LehmerRandom
    {
        #region PrivateConstFields
        /// <summary>
        /// Multiplier and modulus of the Lehmer step, applied to m_Current.
        /// </summary>
        private const uint c_RNG_NP1 = 279470273;
        private const uint c_RNG_NP2 = 4294967291;
        #endregion

        /// <summary>
        /// Seed of this RNG-tracker
        /// </summary>
        private uint m_Seed;

        /// <summary>
        /// Current state of the tracker
        /// </summary>
        private uint m_Current;

        #region Constructors
        /// <summary>
        /// Seeds with time
        /// </summary>
        public LehmerRandom()
        {
            SetSeedFromTime();
        }
        /// <summary>
        /// Seeds with given value
        /// </summary>
        /// <param name="seed">Value to seed with</param>
        public LehmerRandom(uint seed)
        {
            SetSeed(seed);
        }
        #endregion

        #region UserMethods


        /// <summary>
        /// Manually seeds the RNG tracker with a new value
        /// </summary>
        /// <param name="seed">Seed value</param>
        public void SetSeed(uint seed)
        {
            // A seed of 0 fixes the generator at 0 forever.
            m_Seed = seed;
            m_Current = seed;
        }

        /// <summary>
        /// Manually seeds the RNG tracker with a new value from the ticks value of time at execution time
        /// </summary>
        public void SetSeedFromTime()
        {
            SetSeed((uint)System.DateTime.Now.Ticks);
        }

        /// <summary>
        /// Manually sets the current tracker value
        /// </summary>
        /// <param name="current">Tracker value</param>
        public void SetCurrent(uint current)
        {
            m_Current = current;
        }
        #endregion

        #region UserProperties
        /// <summary>
        /// Gets a psuedo-uniform [0,1) distributed random value + updates tracker value accordingly
        /// Takes the top 24 bits, which a float holds exactly, so the value never rounds up to 1
        /// </summary>
        public float Value { get { m_Current = GetRandomUInt(); return (m_Current >> 8) / 16777216f; } }
        /// <summary>
        /// Gets seed value of this tracker
        /// </summary>
        public uint Seed { get { return m_Seed; } }
        /// <summary>
        /// Gets tracker's current value
        /// </summary>
        public uint Current { get { return m_Current; } }

        #endregion

        /// <summary>
        /// Returns an int between two values
        /// </summary>
        /// <param name="min">Minimum possible value, included</param>
        /// <param name="max">Maximum possible value, not included</param>
        /// <returns>Random number</returns>
        public int Range(int min, int max)
        {
            float rand = Value;
            // Floor keeps the max excluded; a negative span yields values between max and min.
            int res = Mathf.FloorToInt(rand * (max - min));
            res += min;

            return res;
        }
        /// <summary>
        /// Returns a float between two values
        /// </summary>
        /// <param name="min">Minimum possible value, included</param>
        /// <param name="max">Maximum possible value, not included</param>
        /// <returns>Random number</returns>
        public float Range(float min, float max)
        {
            float rand = Value;
            float res = rand * (max - min);
            res += min;
            return res;
        }

        /// <summary>
        /// Actual Lehmer methods
        /// </summary>
        /// <returns></returns>
        private uint GetRandomUInt()
        {
            // The multiply is done in 64 bits so that it does not wrap before the modulo is taken.
            return (uint)((ulong)m_Current * c_RNG_NP1 % c_RNG_NP2);
        }

        /// <summary>
        /// Default instance plugged on time, for a simpler interface
        /// </summary>
        public static LehmerRandom GlobalInstance = new LehmerRandom();
    }
}
