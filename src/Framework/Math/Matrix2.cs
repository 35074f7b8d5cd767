/*
 * Fixes the matrix at 2×2; its instance methods forward to static helpers that accept any Matrix
 * and read only its top-left 2×2 cells, which is also how Matrix routes its two-row cases here.
 * Determinant is ad − bc, Inverse divides the adjugate by it, and EigenValues solves the
 * characteristic quadratic.
 */
using UnityEngine;
using System;

namespace DorreMex.Framework.Math
{
    /// <summary>
    /// Matrix 2.
    /// </summary>
    public class Matrix2 : Matrix
    {

        /// <summary>
        /// These are shared instances, and the indexer can still write into them, which changes
        /// them for every user.
        /// </summary>
        public static readonly Matrix2 zero = new Matrix2(0f);
        public static readonly Matrix2 identity = new Matrix2(new float[, ] { { 1f, 0f }, { 0f, 1f } });


        public Matrix2() : base(2) { }
        public Matrix2(float value) : base(2, 2, value) { }

        public Matrix2(float[, ] values) : base(2, 2, values) { }

        public override float Determinant()
        {
            return Matrix2.Determinant(this);
        }

        public override float[] EigenValues()
        {
            return Matrix2.EigenValues(this);
        }

        public void Inverse(out Matrix2 m) {
            m = Matrix2.Inverse(this);
        }

        /// <summary>
        /// Multiplication by a vect2
        /// </summary>
        /// <param name="m">The matrix</param>
        /// <param name="v">The vector</param>
        public static Vector2 operator *(Matrix2 m, Vector2 v)
        {

            return new Vector2(
                m[0, 0] * v.x + m[0, 1] * v.y,
                m[1, 0] * v.x + m[1, 1] * v.y
            );
        }

        public static float[] EigenValues(Matrix m)
        {

            float a = m[0, 0];
            float b = m[0, 1];
            float c = m[1, 0];
            float d = m[1, 1];

            // Coefficients of x² − (a+d)x + (ad − bc); for [[2,0],[0,3]] they are {1,−5,6}, whose
            // roots are 2 and 3.
            float[] coefficients = new float[] { 1f, -a - d, a*d - b*c };
            float[] x;

            EquationSolver.SolveSecondDegree(coefficients, out x);

            return x;
        }

        public static float Determinant(Matrix m)
        {

            return m[0, 0] * m[1, 1] - m[0, 1] * m[1, 0];
        }

        /// <summary>
        /// Inverse the specified m.
        /// </summary>
        /// <returns>The inverse matrix.</returns>
        /// <param name="m">The matrix to inverse.</param>
        public static Matrix2 Inverse(Matrix m)
        {
            // Determinant is virtual, so a plain Matrix with two rows still reaches the 2×2
            // formula. For [[4,7],[2,6]], det is 10 and the result is [[0.6,−0.7],[−0.2,0.4]].
            float det = m.Determinant();

            if (det != 0)
            {
				
                float[, ] res = new float[2, 2] { 
					{ m[1,1]/det, -m[0,1]/det },
					{ -m[1,0]/det, m[0,0]/det }
				};

                Matrix2 newM = new Matrix2(res);

                return newM;
            }

            return null;
        }

    }
}
