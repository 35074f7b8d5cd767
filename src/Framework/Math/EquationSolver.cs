using System.Collections.Generic;
using UnityEngine;

namespace DorreMex.Framework.Math
{
    /// <summary>
    /// Static class to solve equations of the first and second degree
    /// </summary>
    public class EquationSolver
    {
        /// <summary>
        /// Solves a second-degree equation
        /// </summary>
        /// <param name="factors">Array of factors</param>
        /// <param name="solves">Array of solution if any</param>
        public static void SolveSecondDegree(float[] factors, out float[] solves)
        {
            float a = factors[0];
            float b = factors[1];
            float c = factors[2];
            float d = b * b - 4 * a * c;

            if (d < 0)
            {
                // No real solutions
                solves = new float[0];
            }
            else if(d == 0)
            {
                // One solution
                solves = new float[1];
                solves[0] = -b / (2 * a);
            }
            else
            {
                // Two solutions
                float rootOfD = Mathf.Sqrt(d);
                solves = new float[2];
                // With a > 0 the smaller root comes first; for 1, -3, 2 the result is {1, 2}.
                solves[0] = (-b - rootOfD) / (2 * a);
                solves[1] = (-b + rootOfD) / (2 * a);
            }
        }

        /// <summary>
        /// Solves a linear system using Gauss method
        /// </summary>
        /// <param name="m">Matrix suitable for solving : coefficients, eventually other matrices, and then solutions</param>
        /// <param name="hasSolution">Whether this system has a solution</param>
        /// <param name="solution">Solutions of the systems</param>
        /// <param name="useCopy">Whether a copy of the system should be used - keeps initial state if true</param>
        public static void SolveLinearSystem(Matrix m, out bool hasSolution, out float[] solution, bool useCopy = false)
        {
            // With useCopy false the caller's matrix is changed in place by the elimination.
            Matrix mat = m;
            if (useCopy) { mat = new Matrix(m); }

            List<int> indices;
            List<float> solutions;

            mat.ApplyGaussianElimination(out indices, out solutions);

            // A pivot in the last (augmented) column means an inconsistent system, so there is no
            // solution.
            hasSolution = !indices.Contains(mat.ColumnCount - 1);
            solution = new float[mat.ColumnCount - 1];
            
            if (hasSolution)
            {                
                // Pivot row i gives the value of variable indices[i]; variables with no pivot stay
                // 0.
                for (int i = 0; i < indices.Count; ++i)
                {
                    solution[indices[i]] = mat[i, mat.ColumnCount - 1];
                }
            }
        }
    }
}
