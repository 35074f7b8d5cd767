/*
 * Fixes the matrix at 3×3 and uses it for rotations built from Euler angles and for homogeneous
 * transforms of 2D points. Its operators cast both sides to Matrix so the base operators do the
 * arithmetic, then copy the result back through the Matrix3(Matrix) constructor. The static
 * Determinant and Inverse read the top-left 3×3 of any Matrix, which is how Matrix routes its
 * three-row cases here. GetEulerAnglesRad inverts CreateFromEulerAnglesRad, and the Deg and
 * MaxPitch variants build on it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DorreMex.Framework.Math
{
	/// <summary>
	/// Matrix3.
	/// </summary>
	public class Matrix3 : Matrix
	{

		public static readonly Matrix3 zero = new Matrix3(0f);
		public static readonly Matrix3 identity = new Matrix3(new float[, ] { { 1f, 0f, 0f }, { 0f, 1f, 0f }, { 0f, 0f, 1f } });

		public Matrix3() : base(3)
		{
		}

		public Matrix3(float value) : base(3, 3, value)
		{

		}

		public Matrix3(float[, ] values) : base(3, 3, values)
		{

		}

		/// <summary>
		/// Copies only the top-left 3×3 cells, so m needs at least three rows and three columns.
		/// </summary>
		public Matrix3(Matrix m) : base(3)
		{

			for (int i = 0; i < 3; i++)
			{

				for (int j = 0; j < 3; j++)
				{
					m_MatrixValues[i, j] = m[i, j];
				}
			}
		}

		public override float Determinant()
		{
		
			return Matrix3.Determinant(this);
		}

		public void Inverse(out Matrix3 m) {

			m = Matrix3.Inverse(this);
        }
		/// <summary>
		/// Multiplication by a vect3
		/// </summary>
		/// <param name="m">The matrix</param>
		/// <param name="v">The vector</param>
		public static Vector3 operator *(Matrix3 m, Vector3 v)
		{

			return new Vector3(
				(m[0, 0] * v.x + m[0, 1] * v.y + m[0, 2] * v.z),
				(m[1, 0] * v.x + m[1, 1] * v.y + m[1, 2] * v.z),
				(m[2, 0] * v.x + m[2, 1] * v.y + m[2, 2] * v.z)
			);
		}

		public static Matrix3 operator -(Matrix3 a, Matrix3 b)
		{

			// The casts select Matrix's operator; without them this operator would call itself.
			return new Matrix3(
				(Matrix)a - (Matrix)b
			);
		}

		public static Matrix3 operator +(Matrix3 a, Matrix3 b)
		{

			return new Matrix3(
				(Matrix)a + (Matrix)b
			);
		}
		public static Matrix3 operator *(Matrix3 a, Matrix3 b)
		{

			return new Matrix3(
				(Matrix)a * (Matrix)b
			);
		}

		public static Matrix3 operator *(Matrix3 m, float f)
		{

			return new Matrix3(
				(Matrix)m * f
			);
		}

		public static Matrix3 operator /(Matrix3 m, float f)
		{

			return new Matrix3(
				(Matrix)m / f
			);
		}

		public static float Determinant(Matrix m)
		{

			float a = m[0, 0];
			float b = m[0, 1];
			float c = m[0, 2];

			float d = m[1, 0];
			float e = m[1, 1];
			float f = m[1, 2];

			float g = m[2, 0];
			float h = m[2, 1];
			float i = m[2, 2];

			// Rule of Sarrus: the three forward diagonal products minus the three backward ones.
			// The identity gives 1·1·1 = 1.
			return ( a * e * i + b * f * g + c * d * h - c * e * g - f * h * a - i * b * d);
		}

		/// <summary>
		/// Inverse the specified m.
		/// </summary>
		/// <returns>The inverse matrix.</returns>
		/// <param name="m">The matrix to inverse.</param>
		public static Matrix3 Inverse(Matrix m)
		{
			float det = m.Determinant();

			if (det != 0)
			{

				float a = m[0, 0];
				float b = m[0, 1];
				float c = m[0, 2];

				float d = m[1, 0];
				float e = m[1, 1];
				float f = m[1, 2];

				float g = m[2, 0];
				float h = m[2, 1];
				float i = m[2, 2];

				// Adjugate over det; a diagonal [[2,0,0],[0,4,0],[0,0,5]] with det 40 maps to
				// [[0.5,0,0],[0,0.25,0],[0,0,0.2]].
				float[, ] res = new float[3, 3] { 
					{ (e*i - f*h) / det, (c*h - b*i) / det, (b*f - c*e) / det },
					{ (f*g - d*i) / det, (a*i - c*g) / det, (c*d - a*f) / det },
					{ (d*h - e*g) / det, (b*g - a*h) / det, (a*e - b*d) / det }
				};

				Matrix3 newM = new Matrix3(res);

				return newM;
			}

			return null;
		}

		public List<Vector2> TransformPoints(List<Vector2> points, float z = 1f)
		{
			var res = new List<Vector2>(points.Count);

			for (int i = 0; i < points.Count; i++)
			{
				res.Add(TransformPoint(points[i], z));
			}

			return res;
		}

		public Vector2 TransformPoint(Vector2 point, float z = 1f)
		{
			// The point is lifted to (x, y, z), multiplied and divided by the resulting z. With
			// [[1,0,5],[0,1,0],[0,0,1]], the point (1,2) becomes (6,2,1) and returns (6,2).
			Vector3 res = new Vector3(point.x, point.y, z);
			res = this * res;

			return new Vector2(res.x / res.z, res.y / res.z);
		}

		/// <summary>
		/// Gets the two possible sets of Euler angles, in radians.
		/// </summary>
		/// <returns>The euler angles Theta,Phi,Psi;</returns>
		public Vector3[] GetEulerAnglesRad()
		{

			// CreateFromEulerAnglesRad puts −sin(theta) at [2,0], so asin recovers theta in [−π/2,
			// π/2]. π − theta has the same sine and gives the second solution.
			float theta = -Mathf.Asin(m_MatrixValues[2, 0]);
			float theta2 = Mathf.PI - theta;

			// cos(π − theta) is the negative of cos(theta), so one test guards every division
			// below; when the cosine is zero the method throws.
			if (Mathf.Cos(theta) != 0f)
			{

				// In the creator's naming, [2,1] and [2,2] hold sin(psi)cos(theta) and
				// cos(psi)cos(theta), while [1,0] and [0,0] hold cos(theta)sin(phi) and
				// cos(theta)cos(phi). The local phi is thus the creator's psi and the local psi is
				// its phi, which keeps results in the creator's (theta, psi, phi) order.
				float phi = Mathf.Atan2(m_MatrixValues[2, 1] / Mathf.Cos(theta), m_MatrixValues[2, 2] / Mathf.Cos(theta));
				float phi2 = Mathf.Atan2(m_MatrixValues[2, 1] / Mathf.Cos(theta2), m_MatrixValues[2, 2] / Mathf.Cos(theta2));
				float psi = Mathf.Atan2(m_MatrixValues[1, 0] / Mathf.Cos(theta), m_MatrixValues[0, 0] / Mathf.Cos(theta));
				float psi2 = Mathf.Atan2(m_MatrixValues[1, 0] / Mathf.Cos(theta2), m_MatrixValues[0, 0] / Mathf.Cos(theta2));

				return new Vector3[] { new Vector3(theta, phi, psi), new Vector3(theta2, phi2, psi2) };
			}

			throw new NotImplementedException("Nope");
		}

		public Vector3[] GetEulerAnglesDeg() {
			var euler = GetEulerAnglesRad();

			for (int i = 0; i < euler.Length; i++) {
				euler[i] = Mathf.Rad2Deg * euler[i];
			}

			return euler;
		}

		public Vector3 GetEulerAnglesRadMaxPitch() {
			var all = GetEulerAnglesRad();

			// Picks the set whose y angle lies within ±π/2 and otherwise falls back to the second
			// set.
			if (Mathf.Abs(all[0].y) <= Mathf.PI/2f) {
				return all[0];
			}

			return all[1];
		}

		public Vector3 GetEulerAnglesDegMaxPitch() {
			var all = GetEulerAnglesDeg();

			if (Mathf.Abs(all[0].y) <= 90f) {
				return all[0];
			}

			return all[1];
        }

		public static Matrix3 CreateFromEulerAnglesDeg(float theta, float psi, float phi) {

			theta *= Mathf.Deg2Rad;
			phi *= Mathf.Deg2Rad;
			psi *= Mathf.Deg2Rad;

			return CreateFromEulerAnglesRad(theta, psi, phi);
		}

		public static Matrix3 CreateFromEulerAnglesRad(float theta, float psi, float phi) {

			var ctheta = Mathf.Cos(theta);
			var cphi = Mathf.Cos(phi);
			var cpsi = Mathf.Cos(psi);
 
			var stheta = Mathf.Sin(theta);
			var sphi = Mathf.Sin(phi);
			var spsi = Mathf.Sin(psi);

			return new Matrix3(new float[,] {
				{ ctheta*cphi, spsi*stheta*cphi - cpsi*sphi, cpsi*stheta*cphi + spsi*sphi },
				{ ctheta*sphi, spsi*stheta*sphi + cpsi*cphi, cpsi*stheta*sphi - spsi*cphi },
				{ -stheta, spsi*ctheta, cpsi*ctheta }
			});
		}

		public override string ToString() {

			var s = m_MatrixValues;

			return string.Format("{0:0.##},{1:0.##},{2:0.##}\n{3:0.##},{4:0.##},{5:0.##}\n{6:0.##},{7:0.##},{8:0.##}",
								 s[0, 0], s[0, 1], s[0, 2], s[1, 0], s[1, 1], s[1, 2], s[2, 0], s[2, 1], s[2, 2]);
		}

		public string GetInstanciationString() {

			var s = m_MatrixValues;

			// Doubled braces print literal braces, and up to seven decimals with an f suffix yield
			// C# source that rebuilds this matrix.
			return string.Format("new Matrix3(new float[,] {{ {{ {0:0.#######}f, {1:0.#######}f, {2:0.#######}f }}, {{ {3:0.#######}f, {4:0.#######}f, {5:0.#######}f }}, {{ {6:0.#######}f, {7:0.#######}f, {8:0.#######}f }} }})",
								 s[0, 0], s[0, 1], s[0, 2], s[1, 0], s[1, 1], s[1, 2], s[2, 0], s[2, 1], s[2, 2]);
		}
	}
}
