/*
 * Holds a dense float matrix in a two-dimensional array indexed [row, column], with row and column
 * counts kept in separate fields that every loop uses as its bounds. The arithmetic operators and
 * Transpose build new matrices, while the InPlace methods rewrite this one. DivideRowInPlace,
 * SwapRowsInPlace and SubstractRowInPlace are the steps that ApplyGaussianElimination chains to
 * reduce the matrix in place. Determinant, EigenValues and Inverse pick a Matrix2 or Matrix3
 * static helper by size and throw NotImplementedException for other sizes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DorreMex.Framework.Math;

namespace DorreMex.Framework.Math
{
	/// <summary>
	/// Matrix.
	/// </summary>
	[Serializable]
	public class Matrix
	{
		#region FIELDS

		//--------------
		// FIELDS
		//--------------
		protected float[, ] m_MatrixValues;
		protected int m_RowCount;
		protected int m_ColumnCount;
		#endregion

		#region CONSTRUCTORS

		//-------------------
		// CONSTRUCTORS
		//-------------------
		public Matrix(int rows, int columns)
		{
			m_MatrixValues = new float[rows, columns];
			m_RowCount = rows;
			m_ColumnCount = columns;
		}

		public Matrix(int size) : this(size, size)
		{

		}

		public Matrix(int rows, int columns, float value) : this(rows, columns)
		{

			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					m_MatrixValues[i, j] = value;
				}
			}
		}
		public Matrix(int size, float value) : this(size, size, value)
		{

		}

		/// <summary>
		/// Keeps the caller's array itself in place of the one the chained constructor allocated,
		/// so later writes through the caller's array show up here. The given rows and columns are
		/// not checked against the array's size.
		/// </summary>
		public Matrix(int rows, int columns, float[, ] values) : this(rows, columns)
		{
			m_MatrixValues = values;
		}

		public Matrix(int size, float[, ] values) : this(size, size, values)
		{

		}

		/// <summary>
		/// Array.Copy walks a multidimensional array in row-major order, so copying
		/// RowCount*ColumnCount elements reproduces the source cell for cell in this matrix's own
		/// array.
		/// </summary>
		public Matrix(Matrix m) : this(m.RowCount, m.ColumnCount)
		{
			Array.Copy(m.m_MatrixValues, 0, m_MatrixValues, 0, m_MatrixValues.Length);
		}
		#endregion

		#region PROPERTIES

		//-------------------
		// PROPERTIES
		//-------------------
		/// <summary>
		/// Gets the row count.
		/// </summary>
		/// <value>The row count.</value>
		public int RowCount { get { return m_RowCount; } }
		/// <summary>
		/// Gets the column count.
		/// </summary>
		/// <value>The column count.</value>
		public int ColumnCount { get { return m_ColumnCount; } }

		/// <summary>
		/// Indices go straight to the array, so one outside it throws IndexOutOfRangeException;
		/// GetClampedValue is the read that tolerates out-of-range indices.
		/// </summary>
		public float this[int i, int j]
		{
			get { return m_MatrixValues[i, j]; }
			set { m_MatrixValues[i, j] = value; }
		}
		#endregion

		#region METHODS

		//-------------------
		// METHODS
		//-------------------
		public float GetClampedValue(int i, int j)
		{
			// Reads outside the bounds yield 0 instead of throwing; for example, (-1, 0) or
			// (RowCount, 0) returns 0f.
			if (i >= 0 && i < m_RowCount && j >= 0 && j < m_ColumnCount)
			{
				return this[i, j];
			}
			return 0f;
		}
		/// <summary>
		/// Gets the row content.
		/// </summary>
		/// <returns>The row.</returns>
		/// <param name="i">The index.</param>
		public float[] GetRow(int i)
		{

			var row = new float[m_ColumnCount];

			for (int j = 0; j < m_ColumnCount; j++)
			{
				row[j] = m_MatrixValues[i, j];
			}

			return row;
		}

		/// <summary>
		/// Gets the column content.
		/// </summary>
		/// <returns>The column.</returns>
		/// <param name="j">The index.</param>
		public float[] GetColumn(int j)
		{

			var column = new float[m_RowCount];

			for (int i = 0; i < m_RowCount; i++)
			{
				column[i] = m_MatrixValues[i, j];
			}

			return column;
		}

		/// <summary>
		/// Returns the backing array, not a copy, so writes to it change this matrix.
		/// </summary>
		public float[, ] GetArray()
		{
			return m_MatrixValues;
		}
		#endregion

		#region OPERATORS

		//-------------------
		// OPERATORS
		//-------------------
		public static Matrix operator +(Matrix m1, Matrix m2)
		{
			// The result takes m1's shape and m2 is read at the same indices, so m2 must be at
			// least as large as m1 or the indexer throws; the same holds for subtraction.
			var res = new Matrix(m1.RowCount, m1.ColumnCount);

			for (int i = 0; i < m1.RowCount; i++)
			{
				for (int j = 0; j < m1.ColumnCount; j++)
				{
					res[i, j] = m1[i, j] + m2[i, j];
				}
			}

			return res;
		}

		public static Matrix operator -(Matrix m1, Matrix m2)
		{

			var res = new Matrix(m1.RowCount, m1.ColumnCount);

			for (int i = 0; i < m1.RowCount; i++)
			{
				for (int j = 0; j < m1.ColumnCount; j++)
				{
					res[i, j] = m1[i, j] - m2[i, j];
				}
			}

			return res;
		}

		public static Matrix operator *(Matrix m1, Matrix m2)
		{

			// An R×K m1 times a K×C m2 gives R×C, where each cell sums K products of row i of m1
			// and column j of m2. For example, 2×3 times 3×1 yields 2×1, and m2 needs at least
			// m1.ColumnCount rows.
			var res = new Matrix(m1.RowCount, m2.ColumnCount);

			for (int i = 0; i < res.RowCount; i++)
			{
				for (int j = 0; j < res.ColumnCount; j++)
				{
					float tmpSum = 0;
					for (int k = 0; k < m1.ColumnCount; k++)
					{

						tmpSum += m1[i, k] * m2[k, j];
					}

					res[i, j] = tmpSum;
				}
			}

			return res;
		}

		public static Matrix operator *(Matrix m, float f)
		{

			var res = new Matrix(m.RowCount, m.ColumnCount);

			for (int i = 0; i < m.RowCount; i++)
			{
				for (int j = 0; j < m.ColumnCount; j++)
				{
					res[i, j] = m[i, j] * f;
				}
			}

			return res;
		}

		public static Matrix operator /(Matrix m, float f)
		{
			var res = new Matrix(m.RowCount, m.ColumnCount);

			for (int i = 0; i < m.RowCount; i++)
			{
				for (int j = 0; j < m.ColumnCount; j++)
				{
					res[i, j] = m[i, j] / f;
				}
			}

			return res;
		}

		public void DivideInPlace(float f)
		{
			for (int i = 0; i < m_RowCount; i++)
			{
				for (int j = 0; j < m_ColumnCount; j++)
				{
					m_MatrixValues[i, j] /= f;
				}
			}
		}

		public void DivideRowInPlace(int rowIndex, float f)
		{

			for (int i = 0; i < m_ColumnCount; i++)
			{

				m_MatrixValues[rowIndex, i] /= f;
			}
		}

		public void SwapRowsInPlace(int rowIndex1, int rowIndex2)
		{

			for (int j = 0; j < m_ColumnCount; j++)
			{

				float tmp = m_MatrixValues[rowIndex1, j];
				m_MatrixValues[rowIndex1, j] = m_MatrixValues[rowIndex2, j];
				m_MatrixValues[rowIndex2, j] = tmp;
			}
		}

		public void SubstractRowInPlace(int rowDestinationIndex, int rowSourceIndex, float factor)
		{

			for (int i = 0; i < m_ColumnCount; i++)
			{
				m_MatrixValues[rowDestinationIndex, i] -= m_MatrixValues[rowSourceIndex, i] * factor;
			}
		}

		#endregion

		#region Matrix Methods

		//------------------------
		// Matrix Methods
		//------------------------
		public float Trace()
		{
			float ret = 0;

			for (int i = 0; i < m_RowCount; i++)
			{
				for (int j = 0; j < m_ColumnCount; j++)
				{
					// Only cells with equal indices are added, so for a 2×3 matrix the trace is
					// [0,0] + [1,1].
					if (i == j)
					{
						ret += m_MatrixValues[i, j];
					}
				}
			}

			return ret;
		}

		public virtual float Determinant()
		{

			// Only the row count chooses the helper, which reads just the top-left 2×2 or 3×3
			// cells.
			if (m_RowCount == 2)
			{
				return Matrix2.Determinant(this);
			}

			if (m_RowCount == 3)
			{
				return Matrix3.Determinant(this);
			}

			throw new NotImplementedException();
		}

		public virtual float[] EigenValues()
		{

			if (m_RowCount == 2 && m_ColumnCount == 2)
			{
				return Matrix2.EigenValues(this);
			}

			throw new System.NotImplementedException();
		}

		public void Inverse(out Matrix m)
		{

			// m can come back null, because both helpers return null when the determinant is zero.
			if (m_RowCount == 2)
			{
				m = Matrix2.Inverse(this);

			}
			else if (m_RowCount == 3)
			{
				m = Matrix3.Inverse(this);

			}
			else
			{
				throw new NotImplementedException();
			}
		}

		public Matrix Transpose()
		{
			Matrix M = new Matrix(m_ColumnCount, m_RowCount);

			for (int i = 0; i < m_RowCount; i++)
			{
				for (int j = 0; j < m_ColumnCount; j++)
				{
					M[j, i] = m_MatrixValues[i, j];
				}
			}

			return M;
		}

		/// <summary>
		/// Apply the gauss pivot operation to the matrix.
		/// This routine is particularly useful when computing the solutions of a system
		/// of linear algebraic equations
		/// </summary>
		public void ApplyGaussianElimination(out List<int> pivotIndices, out List<float> pivotValues)
		{

			// h is the row of the latest pivot, with -1 meaning none yet, and the outer loop ends
			// once h reaches the last row. For [[2,4],[1,3]], column 0 takes pivot 2 in row 0,
			// giving rows [1,2] and [0,1]. Column 1 then takes pivot 1 in row 1 and clears row 0
			// to [1,0]. The result is the identity, with pivotIndices {0,1} and pivotValues {2,1}.
			int h = -1;

			pivotIndices = new List<int>();
			pivotValues = new List<float>();

			//explore all columns
			for (int i = 0; i < m_ColumnCount && h < m_RowCount - 1; i++)
			{

				//search max magnitude in the column
				float maxValue = Single.NegativeInfinity;
				// maxValue starts at negative infinity, so the first candidate row is always
				// taken. A column that is zero in every remaining row therefore leaves a zero
				// value, fails the test below and is skipped without using up a row.
				int maxIndex = 0;

				// Only rows below the latest pivot are searched, so rows already holding a pivot
				// are never picked again.
				for (int k = h + 1; k < m_RowCount; k++)
				{
					if (Mathf.Abs(m_MatrixValues[k, i]) > maxValue)
					{
						maxValue = Mathf.Abs(m_MatrixValues[k, i]);
						maxIndex = k;
					}
				}

				//if an element has been found that is not 0
				if (m_MatrixValues[maxIndex, i] != 0f)
				{

					//keep the pivot index for other treatments
					h++;

					// Records the pivot's column index and the pivot value as it was before the
					// row is divided by it.
					pivotIndices.Add(i);
					pivotValues.Add(m_MatrixValues[maxIndex, i]);

					//divide all elements of the row maxIndex by m_MatrixValues[maxIndex, i]
					DivideRowInPlace(maxIndex, m_MatrixValues[maxIndex, i]);

					//swap rows if necessary
					if (maxIndex != h)
					{
						// The row was normalized before it moves, so row h now holds 1 in column
						// i.
						SwapRowsInPlace(maxIndex, h);
					}

					//for all rows except row h
					for (int q = 0; q < m_RowCount; q++)
					{
						// Every other row, above and below, has column i cleared by subtracting
						// m[q,i] times row h, so each pivot column ends with a single 1.
						if (q != h)
						{
							//substract row h multiplied by m_MatrixValues[q, i] from row q
							SubstractRowInPlace(q, h, m_MatrixValues[q, i]);
						}
					}
				}
			}
		}


		public override string ToString()
		{

			var s = "Matrix(" + m_RowCount + "," + m_ColumnCount + ")\n";

			for (int i = 0; i < m_RowCount; i++)
			{
				s += "(";
				for (int j = 0; j < m_ColumnCount; j++)
				{
					s += m_MatrixValues[i, j] + ",";
				}
				s += ")\n";
			}

			return s;
		}

		private bool IsSquare()
		{
			return m_RowCount == m_ColumnCount;
		}
		#endregion
	}
}
