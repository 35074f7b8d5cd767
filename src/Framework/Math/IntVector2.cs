using System;
using UnityEngine;

namespace DorreMex.Framework.Math
{
    [Serializable]
    public struct IntVector2 : IEquatable<IntVector2>
    {
        public static readonly IntVector2 zero = new IntVector2(0, 0);
        public static readonly IntVector2 one = new IntVector2(1, 1);
        public static readonly IntVector2 left = new IntVector2(-1, 0);
        public static readonly IntVector2 right = new IntVector2(1, 0);
        public static readonly IntVector2 down = new IntVector2(0, -1);
        public static readonly IntVector2 up = new IntVector2(0, 1);
        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// The cast truncates toward zero, so -1.5 becomes -1.
        /// </summary>
        public IntVector2(Vector2 v)
        {
            x = (int)v.x;
            y = (int)v.y;
        }

        /// <summary>
        /// Swaps x and y; it does not negate them.
        /// </summary>
        public void ReverseInPlace()
        {
            int x = this.x;
            this.x = y;
            this.y = x;
        }

        public static IntVector2 operator +(IntVector2 v1, IntVector2 v2)
        {
            return new IntVector2(v1.x + v2.x, v1.y + v2.y);
        }

        public static IntVector2 operator -(IntVector2 v1, IntVector2 v2)
        {
            return new IntVector2(v1.x - v2.x, v1.y - v2.y);
        }

        public static IntVector2 operator -(IntVector2 v)
        {
            return new IntVector2(-v.x, -v.y);
        }

        public static IntVector2 operator *(IntVector2 v, int i)
        {
            return new IntVector2(v.x * i, v.y * i);
        }

        public static bool operator ==(IntVector2 v1, IntVector2 v2)
        {
            return v1.x == v2.x && v1.y == v2.y;
        }

        public static bool operator !=(IntVector2 v1, IntVector2 v2)
        {
            return v1.x != v2.x || v1.y != v2.y;
        }

        public Vector2 normalized { get { return new Vector2(x, y).normalized; } }

        public override string ToString()
        {
            return "IntVector2(" + x + "," + y + ")";
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(IntVector2 other)
        {
            return other.x == this.x && other.y == this.y;
        }

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <returns>
        /// true if <paramref name="obj"/> and this instance are the same type and represent the same value; otherwise, false.
        /// </returns>
        /// <param name="obj">Another object to compare to. </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            // base.Equals on a struct compares field values by reflection, which gives the same
            // result as Equals(IntVector2) but runs slower.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer that is the hash code for this instance.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Computes the SQUARE distance between two vectors
        /// Faster than directly using distance
        /// </summary>
        /// <param name="other">Other vector to compute from</param>
        /// <returns>Squared distance</returns>
        public float SquareDistance(IntVector2 other)
        {
            // Computed in int and can overflow before it is widened to float.
            return (other.x - x) * (other.x - x) + (other.y - y) * (other.y - y);
        }
    }
}
