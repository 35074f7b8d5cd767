using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorreMex.Framework.Math
{
    /// <summary>
    /// Contains a set of random-centric tools
    /// </summary>
    public static class MathTools
    {
        /// <summary>
        /// Returns a set of integers that are random and do not duplicate
        /// Uses Fisher-Yates algorithm
        /// </summary>
        /// <param name="minValue">Minimum value the generated value can take (inclusive)</param>
        /// <param name="maxValue">Maximum value the generated value can take (inclusive)</param>
        /// <param name="count">Count of distinct values</param>
        /// <param name="random">Random instance to use - uses GlobalInstance if undefined</param>
        public static List<int> GetRandomNonDuplicateInts(int minValue, int maxValue, int count, LehmerRandom random = null)
        {
            if (random == null) { random = LehmerRandom.GlobalInstance; }

            List<int> res = new List<int>(count);
            List<int> intsPool = new List<int>(maxValue - minValue + 1);
            for (int i = minValue; i <= maxValue; ++i)
            {
                intsPool.Add(i);
            }
            for (int i = 0; i < count; ++i)
            {
                int index = random.Range(0, intsPool.Count);
                res.Add(intsPool[index]);
                intsPool.RemoveAt(index);

            }

            return res;
        }
        
        /// <summary>
        /// Returns a list of distinctly random items from a given list
        /// </summary>
        /// <typeparam name="T">Type of the items</typeparam>
        /// <param name="items">List of items to pick from</param>
        /// <param name="count">Count of items to pick</param>
        /// <param name="random">Random instance to use - uses GlobalInstance if undefined</param>
        /// <returns>List of distinctly random items from the original array</returns>
        public static List<T> GetRandomNonDuplicates<T>(List<T> items, int count, LehmerRandom random = null)
        {
            if (random == null) { random = LehmerRandom.GlobalInstance; }

            // Unlike the int version, count is clamped, so an oversized request returns every item
            // in random order.
            count = Mathf.Clamp(count, 0, items.Count);
            List<T> res = new List<T>(count);
            List<T> itemsCopy = new List<T>(items);

            for (int i = 0; i < count; ++i)
            {
                int index = random.Range(0, itemsCopy.Count);
                res.Add(itemsCopy[index]);
                itemsCopy.RemoveAt(index);
            }
            return res;
        }

        /// <summary>
        /// Returns a list of distinctly random items from a given list but in Gaussian value
        /// </summary>
        /// <typeparam name="T">Type of the items</typeparam>
        /// <param name="items">List of items to pick from</param>
        /// <param name="count">Count of items to pick</param>
        /// <param name="random">Random instance to use - uses GlobalInstance if undefined</param>
        /// <returns>List of distinctly random items from the original list, Gaussian-picked</returns>
        public static List<T> GetRandomGaussianNonDuplicates<T>(List<T> items, int count, LehmerRandom random = null)
        {
            // count is not clamped here; asking for more than items.Count throws.
            if (random == null) { random = LehmerRandom.GlobalInstance; }

            List<T> res = new List<T>(count);
            List<T> itemsCopy = new List<T>(items);

            for (int i = 0; i < count; ++i)
            {
                // Low and high indices are picked less often than middle ones, so the middle items
                // of the list tend to come out first.
                int index = RandomGaussianRange(0, itemsCopy.Count, random);
                res.Add(itemsCopy[index]);
                itemsCopy.RemoveAt(index);
            }
            return res;
            
        }

        /// <summary>
        /// Gets a random number Gaussian-wise
        /// </summary>
        /// <param name="mean">Mean of the Gaussian</param>
        /// <param name="stdDev">Standard deviation of the distribution</param>
        /// <param name="random">Random instance to use - uses GlobalInstance if undefined</param>
        /// <returns>Gaussian random pick</returns>
        public static float RandomGaussian(float mean, float stdDev, LehmerRandom random = null)
        {
            if (random == null) { random = LehmerRandom.GlobalInstance; }

            // This is the Box-Muller method. When u1 is 0, Log gives -Infinity and the result is
            // infinite.
            float u1 = random.Range(0f, 1f);
            float u2 = random.Range(0f, 1f);
            float randStdNormal = Mathf.Sqrt(-2 * Mathf.Log(u1)) * Mathf.Cos(2 * Mathf.PI * u2);
            return mean + stdDev * randStdNormal;
        }

        /// <summary>
        /// Gets a random float Gaussian-wise, centered in the selected range and clamped between bounds
        /// </summary>
        /// <param name="minValue">Lower bound (->-3 Sigma)</param>
        /// <param name="maxValue">Upper bound (->+3 Sigma)</param>
        /// <param name="random">Random instance to use - uses GlobalInstance if undefined</param>
        /// <returns>Gaussian random pick between bounds</returns>
        public static float RandomGaussianRange(float minValue, float maxValue, LehmerRandom random = null)
        {
            if (random == null) { random = LehmerRandom.GlobalInstance; }

            float mean = (maxValue + minValue) / 2;
            // The range spans six sigma; values outside it are clamped onto the bounds, so they
            // pile up there.
            float stdDev = (maxValue - minValue) / 6; // -3 Sigma to + 3 Sigma

            return Mathf.Clamp(RandomGaussian(mean, stdDev, random), minValue, maxValue);
        }
        /// <summary>
        /// Gets a random int Gaussian-wise, centered in the selected range (exclusive maxValue) and clamped between bounds
        /// </summary>
        /// <param name="minValue">Lower bound (inclusive)</param>
        /// <param name="maxValue">Upper bound (exclusive)</param>
        /// <param name="random">Random instance to use - uses GlobalInstance if undefined</param>
        /// <returns>Gaussian random pick between bounds</returns>
        public static int RandomGaussianRange(int minValue, int maxValue, LehmerRandom random = null)
        {
            // The max is made exclusive by taking 1 off before rounding; 0..5 gives a value in [0,
            // 4].
            return Mathf.RoundToInt(RandomGaussianRange((float)minValue, (float)maxValue - 1, random));
        }

        /// <summary>
        /// Gets a random element from a given list, weighted
        /// Weights should be positive
        /// </summary>
        /// <typeparam name="T">Type of elements</typeparam>
        /// <param name="items">List of items to pick</param>
        /// <param name="weights">List of weights</param>
        /// <param name="random">Random instance to use - uses GlobalInstance if undefined</param>
        /// <returns>One of the items, weighted</returns>
        public static T GetRandomElementFromWeightedList<T>(T[] items, float[] weights, float sumWeight = 0f, LehmerRandom random = null)
        {
            if (random == null) { random = LehmerRandom.GlobalInstance; }
            // A sum of 0 means "compute it", so a caller cannot pass a real total of zero.
            if (sumWeight == 0f) { for (int i = 0; i < weights.Length; ++i) { sumWeight += weights[i]; } }
            float rand = random.Range(0, sumWeight);
            float globalWeight = 0;

            for (int i = 0; i < items.Length; ++i)
            {
                globalWeight += weights[i];
                // rand may equal sumWeight; a zero weight at index 0 can still win when rand is 0.
                if (rand <= globalWeight) { return items[i]; }
            }

            // Reached only when the weights add up to less than sumWeight or the arrays differ in
            // length.
            throw new Exception("Unreachable exception");
        }
    }
}
