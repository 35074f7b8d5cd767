using System;
using UnityEngine;

namespace DorreMex.Framework.Math
{
	public class TwoDimensionalArrayTools
	{

		public enum ConvolutionMethod
		{
			/// <summary>
			/// Treat pixels on the edge as if they were zero.
			/// </summary>
			ZeroOutOfBounds = 0,
		}

		public TwoDimensionalArrayTools()
		{

		}

		public static float[,] HadamardProduct(float[,] a1, float[,] a2)
		{
			// The result takes a1's shape, so a2 must be at least as large in both dimensions.
			int w = a1.GetLength(0);
			int h = a1.GetLength(1);

			float[,] res = new float[w, h];

			for (int x = 0; x < w; x++)
			{

				for (int y = 0; y < h; y++)
				{

					res[x, y] = a1[x, y] * a2[x, y];
				}
			}

			return res;
		}

		public static void DivideInPlace(ref float[,] a, float f)
		{

			// A zero divisor leaves the array untouched and only logs an error.
			if (f != 0)
			{

				int w = a.GetLength(0);
				int h = a.GetLength(1);

				for (int x = 0; x < w; x++)
				{

					for (int y = 0; y < h; y++)
					{

						a[x, y] /= f;
					}
				}
			}
			else
			{
				Debug.LogError("Dividing by 0");
			}
		}

		public static void MultiplyInPlace(ref float[,] a, float f)
		{
			int w = a.GetLength(0);
			int h = a.GetLength(1);

			for (int x = 0; x < w; x++)
			{

				for (int y = 0; y < h; y++)
				{

					a[x, y] *= f;
				}
			}
		}

		public static void Fill(ref float[,] a, float value)
		{
			int w = a.GetLength(0);
			int h = a.GetLength(1);

			for (int x = 0; x < w; x++)
			{

				for (int y = 0; y < h; y++)
				{

					a[x, y] = value;
				}
			}
		}

		public static float Sum(float[,] a)
		{
			float res = 0;
			int w = a.GetLength(0);
			int h = a.GetLength(1);

			for (int x = 0; x < w; x++)
			{

				for (int y = 0; y < h; y++)
				{

					res += a[x, y];
				}
			}

			return res;
		}

		/// <summary>
		/// Normalize the specified a.
		/// A normalized matrix A is equal to A / ||A||
		/// The norm of A = ||A|| = sqrt(sum_{i,j}(A[i,j]^2))
		/// </summary>
		/// <param name="a">The matrix.</param>
		public static void Normalize(float[,] a, ref float[,] res)
		{

			// res must already have a's shape. It may be a itself, since the norm is complete
			// before any write and each cell is read just before it is overwritten.
			float norm = 0;
			int w = a.GetLength(0);
			int h = a.GetLength(1);

			for (int x = 0; x < w; x++)
			{

				for (int y = 0; y < h; y++)
				{

					norm += a[x, y] * a[x, y];
				}
			}

			norm = Mathf.Sqrt(norm);
			// A zero matrix stays zero rather than becoming NaN.
			if (norm == 0) { norm = 1; }

			for (int x = 0; x < w; x++)
			{

				for (int y = 0; y < h; y++)
				{

					res[x, y] = a[x, y] / norm;
				}
			}
		}

		public static float Norm(float[,] a)
		{

			float res = 0;
			int w = a.GetLength(0);
			int h = a.GetLength(1);

			for (int x = 0; x < w; x++)
			{

				for (int y = 0; y < h; y++)
				{

					res += a[x, y] * a[x, y];
				}
			}

			return Mathf.Sqrt(res);
		}

		public static float[,] ComputeWindowCenteredAtPoint(float[,] a, int windowWidth, int windowHeight, int x, int y)
		{

			// The division is already integer. The window spans offsets -x1..x1, so an odd size
			// fills it exactly, e.g. width 5 gives offsets -2..2 and indices 0..4. (x, y) must sit
			// at least x1 and y1 cells from every edge.
			int x1 = Mathf.FloorToInt(windowWidth / 2);
			int y1 = Mathf.FloorToInt(windowHeight / 2);

			float[,] res = new float[windowWidth, windowHeight];

			for (int u = -x1; u <= x1; u++)
			{

				for (int v = -y1; v <= y1; v++)
				{

					res[u + x1, v + y1] = a[x + u, y + v];
				}
			}

			return res;
		}

		/// <summary>
		/// Sets the window values centered at point (x,y) of the 2dim. array.
		/// !! No bounds checks to ensure we do not go beyond the array
		/// </summary>
		/// <param name="a">A.</param>
		/// <param name="window">Window.</param>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public static void SetWindowValuesCenteredAtPoint(ref float[,] a, float[,] window, int x, int y)
		{

			int x1 = Mathf.FloorToInt(window.GetLength(0) / 2);
			int y1 = Mathf.FloorToInt(window.GetLength(1) / 2);

			for (int u = -x1; u <= x1; u++)
			{

				for (int v = -y1; v <= y1; v++)
				{
					a[x + u, y + v] = window[u + x1, v + y1];
				}
			}
		}

		/// <summary>
		/// Determines whether the point (x,y) is <strong>inside the array
		/// including an edge of the specified xDistance and yDistance</strong>.
		/// </summary>
		/// <returns><c>true</c> if this instance is point inside enough 
		/// the specified a x y xDistance yDistance; oth.</returns>
		/// <param name="a">The matrix.</param>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="xDistance">X distance.</param>
		/// <param name="yDistance">Y distance.</param>
		public static bool IsPointInsideEnough(float[,] a, int x, int y, int xDistance, int yDistance)
		{

			// True when at least xDistance cells lie on each side in x, and yDistance cells in y.
			// For a length of 10 and a distance of 2, x may run from 2 to 7.
			return ((x > (xDistance - 1)) && (x < (a.GetLength(0) - xDistance)) && (y > (yDistance - 1)) && (y < (a.GetLength(1) - yDistance)));
		}

		public static float Convolute(float[,] a, float[,] kernel, TwoDimensionalArrayTools.ConvolutionMethod method, int x, int y)
		{

			float res = 0;

			int w = Mathf.FloorToInt(kernel.GetLength(0) / 2);
			int h = Mathf.FloorToInt(kernel.GetLength(1) / 2);

			if (method == ConvolutionMethod.ZeroOutOfBounds)
			{

				// This is the same test as IsPointInsideEnough with the kernel half-sizes. A point
				// whose kernel would reach past the array returns 0 as a whole.
				if (x > (w - 1) && y > (h - 1) && x < (a.GetLength(0) - w) && y < (a.GetLength(1) - h))
				{

					for (int u = -w; u <= w; u++)
					{

						for (int v = -h; v <= h; v++)
						{

							// kernel[0, 0] pairs with the neighbour a[x - w, y - h]; the kernel is
							// not flipped.
							res += a[x + u, y + v] * kernel[u + w, v + h];
						}
					}
				}
			}

			return res;
		}

		/// <summary>
		/// res must have a's shape and be a separate array, because every output reads neighbours
		/// of a that earlier iterations would otherwise already have overwritten.
		/// </summary>
		public static void Convolute(float[,] a, float[,] kernel, TwoDimensionalArrayTools.ConvolutionMethod method, ref float[,] res)
		{
			int width = a.GetLength(0);
			int height = a.GetLength(1);

			for (int x = 0; x < width; x++)
			{

				for (int y = 0; y < height; y++)
				{

					res[x, y] = Convolute(a, kernel, method, x, y);
				}
			}
		}

		public static bool IsSquare(float[,] a)
		{
			return a.GetLength(0) == a.GetLength(1);
		}

		public static float[,] Transpose(float[,] a)
		{ 
			
			int x = a.GetLength(0);
			int y = a.GetLength(1);

			float[,] res = new float[y, x];

			for (int u = 0; u < y; u++)
			{ 
				
				for (int v = 0; v < x; v++)
				{

					res[u, v] = a[v, u];
				}
			}

			return res;
		}
	}
}
