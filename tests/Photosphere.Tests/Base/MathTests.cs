using System;
using System.Collections.Generic;
using System.Linq;
using DorreMex.Framework.Math;
using UnityEngine;
using Xunit;

namespace Photosphere.Tests.Base;

public class ExpressionEvaluatorTests
{
    [Fact]
    public void Evaluate_ComputesFormulaWithPrecedenceAndVariables()
    {
        Assert.Equal(14f, ExpressionEvaluator.Evaluate("2+3*4"));
        Assert.Equal(7f, ExpressionEvaluator.Evaluate("{0}*{1}+1", 2f, 3f));
    }

    [Fact]
    public void Evaluate_FollowsAssociativityParenthesesAndDecimals()
    {
        Assert.Equal(3f, ExpressionEvaluator.Evaluate("8-3-2"));
        Assert.Equal(512f, ExpressionEvaluator.Evaluate("2^3^2"));
        Assert.Equal(20f, ExpressionEvaluator.Evaluate("(2+3)*4"));
        Assert.Equal(2.5f, ExpressionEvaluator.Evaluate(" 10 / 4 "));
        Assert.Equal(3f, ExpressionEvaluator.Evaluate("1.5*{0}", 2f));
        Assert.Equal(7f, ExpressionEvaluator.Evaluate("2*3\"cm\"+1"));
    }

    [Fact]
    public void Evaluate_RejectsMismatchedParenthesesMissingVariablesAndUnaryMinus()
    {
        Assert.Equal("Mismatched parentheses", Assert.Throws<Exception>(() => ExpressionEvaluator.Evaluate("(2+3")).Message);
        Assert.Equal("Mismatched parentheses", Assert.Throws<Exception>(() => ExpressionEvaluator.Evaluate("2+3)")).Message);
        Assert.Throws<IndexOutOfRangeException>(() => ExpressionEvaluator.Evaluate("{1}+1", 5f));
        Assert.Throws<InvalidOperationException>(() => ExpressionEvaluator.Evaluate("-2"));
    }
}

public class EquationSolverTests
{
    [Fact]
    public void Solve_QuadraticAndLinearSystem()
    {
        float[] roots;
        EquationSolver.SolveSecondDegree(new[] { 1f, -3f, 2f }, out roots);
        Assert.Equal(new[] { 1f, 2f }, roots);
        EquationSolver.SolveSecondDegree(new[] { 1f, 2f, 1f }, out roots);
        Assert.Equal(new[] { -1f }, roots);
        EquationSolver.SolveSecondDegree(new[] { 1f, 0f, 1f }, out roots);
        Assert.Empty(roots);

        bool ok;
        float[] solution;
        EquationSolver.SolveLinearSystem(new Matrix(2, 3, new float[,] { { 2, 1, 5 }, { 1, -1, 1 } }), out ok, out solution);
        Assert.True(ok);
        Assert.Equal(new[] { 2f, 1f }, solution);

        EquationSolver.SolveLinearSystem(new Matrix(2, 3, new float[,] { { 1, 1, 1 }, { 1, 1, 2 } }), out ok, out solution);
        Assert.False(ok);
    }

    [Fact]
    public void SolveLinearSystem_SwapsRowsForAZeroPivotAndKeepsTheCallerMatrixWithUseCopy()
    {
        var m = new Matrix(2, 3, new float[,] { { 0, 1, 2 }, { 1, 1, 3 } });
        bool ok;
        float[] solution;
        EquationSolver.SolveLinearSystem(m, out ok, out solution, true);
        Assert.True(ok);
        Assert.Equal(new[] { 1f, 2f }, solution);
        Assert.Equal(new float[,] { { 0, 1, 2 }, { 1, 1, 3 } }, m.GetArray());

        EquationSolver.SolveLinearSystem(m, out ok, out solution);
        Assert.Equal(new float[,] { { 1, 0, 1 }, { 0, 1, 2 } }, m.GetArray());
    }
}

public class MatrixTests
{
    private static void AssertNear(Matrix expected, Matrix actual)
    {
        for (int i = 0; i < expected.RowCount; i++)
            for (int j = 0; j < expected.ColumnCount; j++)
                Assert.True(Mathf.Abs(expected[i, j] - actual[i, j]) < 1e-4f, "[" + i + "," + j + "] " + actual[i, j]);
    }

    [Fact]
    public void Matrices_DeterminantInverseEigenvaluesAndEulerAngles()
    {
        var m2 = new Matrix2(new float[,] { { 4, 7 }, { 2, 6 } });
        Matrix2 inv2;
        m2.Inverse(out inv2);
        Assert.Equal(10f, m2.Determinant(), 4);
        AssertNear(new Matrix2(new float[,] { { 0.6f, -0.7f }, { -0.2f, 0.4f } }), inv2);
        Assert.Equal(new[] { 1f, 3f }, new Matrix2(new float[,] { { 2, 1 }, { 1, 2 } }).EigenValues());

        var m3 = new Matrix3(new float[,] { { 2, 0, 1 }, { 1, 3, 2 }, { 1, 1, 2 } });
        Matrix3 inv3;
        m3.Inverse(out inv3);
        Assert.Equal(6f, m3.Determinant(), 4);
        AssertNear(Matrix3.identity, m3 * inv3);

        Matrix3 deg = Matrix3.CreateFromEulerAnglesDeg(30f, 20f, 10f);
        AssertNear(Matrix3.CreateFromEulerAnglesRad(30f * Mathf.Deg2Rad, 20f * Mathf.Deg2Rad, 10f * Mathf.Deg2Rad), deg);
        Vector3 angles = deg.GetEulerAnglesDeg()[0];
        Assert.True((angles - new Vector3(30f, 20f, 10f)).magnitude < 1e-3f, angles.ToString());
    }

    [Fact]
    public void Inverse_IsNullForSingularMatrices()
    {
        Matrix2 inv2;
        new Matrix2(new float[,] { { 1, 2 }, { 2, 4 } }).Inverse(out inv2);
        Assert.Null(inv2);
        Assert.Null(Matrix3.Inverse(new Matrix3(new float[,] { { 2, 0, 1 }, { 1, 3, 2 }, { 1, 1, 1 } })));
    }

    [Fact]
    public void GenericMatrix_DispatchesBySizeAndRejectsLargerOnes()
    {
        var m = new Matrix(3, new float[,] { { 2, 0, 1 }, { 1, 3, 2 }, { 1, 1, 2 } });
        Assert.Equal(6f, m.Determinant(), 4);
        Matrix inv;
        new Matrix(2, new float[,] { { 4, 7 }, { 2, 6 } }).Inverse(out inv);
        AssertNear(new Matrix2(new float[,] { { 0.6f, -0.7f }, { -0.2f, 0.4f } }), inv);

        var big = new Matrix(4, 1f);
        Assert.Throws<NotImplementedException>(() => big.Determinant());
        Assert.Throws<NotImplementedException>(() => big.Inverse(out inv));
    }
}

public class IntegerGeometryTests
{
    [Fact]
    public void IntRect_InclusiveEdgesIntersectionAndCentre()
    {
        var r = new IntRect(2, 3, 3, 4);
        Assert.Equal(4, r.xMax);
        Assert.Equal(new IntVector2(3, 4), r.Center);
        IntRect i = r.Intersect(new IntRect(4, 0, 5, 5));
        Assert.Equal(new IntVector2(4, 3), i.BottomLeftCorner);
        Assert.Equal(new IntVector2(4, 4), i.TopRightCorner);
    }

    [Fact]
    public void IntRect_ContainsUnionAndDisjointIntersection()
    {
        var r = new IntRect(2, 3, 3, 4);
        Assert.True(r.Contains(new IntVector2(4, 6)));
        Assert.False(r.Contains(5, 6));
        Assert.Equal(IntRect.EmptyRect, r.Intersect(new IntRect(5, 3, 2, 2)));
        IntRect u = new IntRect(0, 0, 1, 1).Union(new IntRect(3, 3, 1, 1));
        Assert.Equal(16, u.Area);
    }
}

public class RandomnessTests
{
    private static List<float> Draw(LehmerRandom r, int n)
    {
        var l = new List<float>();
        for (int i = 0; i < n; i++) l.Add(r.Value);
        return l;
    }

    [Fact]
    public void SeededRandom_RepeatsAndPicksWithoutDuplicates()
    {
        Assert.Equal(Draw(new LehmerRandom(42), 5), Draw(new LehmerRandom(42), 5));
        Assert.NotEqual(Draw(new LehmerRandom(42), 5), Draw(new LehmerRandom(43), 5));

        List<int> picks = MathTools.GetRandomNonDuplicateInts(1, 10, 10, new LehmerRandom(7));
        Assert.Equal(Enumerable.Range(1, 10), picks.OrderBy(x => x));

        var r = new LehmerRandom(99);
        var seen = new HashSet<int>();
        for (int i = 0; i < 200; i++) { seen.Add(r.Range(3, 7)); }
        Assert.Equal(new[] { 3, 4, 5, 6 }, seen.OrderBy(x => x));
        Assert.Equal(9, new LehmerRandom(2478990611).Range(0, 10));
    }

    [Fact]
    public void NonDuplicates_ClampsTheCountButTheGaussianPickThrowsPastIt()
    {
        var items = new List<string> { "a", "b", "c" };
        List<string> all = MathTools.GetRandomNonDuplicates(items, 10, new LehmerRandom(5));
        Assert.Equal(items, all.OrderBy(x => x));
        Assert.Equal(3, MathTools.GetRandomGaussianNonDuplicates(items, 3, new LehmerRandom(5)).Distinct().Count());
        Assert.Throws<ArgumentOutOfRangeException>(() => MathTools.GetRandomGaussianNonDuplicates(items, 4, new LehmerRandom(5)));
    }

    [Fact]
    public void Gaussian_CentresInItsRangeAndWeightedPickSkipsZeroWeights()
    {
        var r = new LehmerRandom(11);
        float sum = 0f;
        for (int i = 0; i < 500; i++)
        {
            float g = MathTools.RandomGaussianRange(10f, 20f, r);
            Assert.InRange(g, 10f, 20f);
            sum += g;
            Assert.InRange(MathTools.RandomGaussianRange(0, 5, r), 0, 4);
        }
        Assert.InRange(sum / 500f, 14.5f, 15.5f);

        for (int i = 0; i < 50; i++)
            Assert.Equal("b", MathTools.GetRandomElementFromWeightedList(new[] { "a", "b", "c" }, new[] { 0f, 1f, 0f }, 0f, r));
        Assert.Equal("Unreachable exception", Assert.Throws<Exception>(
            () => MathTools.GetRandomElementFromWeightedList(new[] { "a" }, new[] { 1f }, 1000f, new LehmerRandom(3))).Message);
    }
}

public class TwoDimensionalArrayToolsTests
{
    [Fact]
    public void Convolute_SumsTheKernelInsideAndZeroesTheEdges()
    {
        var a = new float[4, 4];
        TwoDimensionalArrayTools.Fill(ref a, 1f);
        var kernel = new float[3, 3];
        TwoDimensionalArrayTools.Fill(ref kernel, 1f);
        var res = new float[4, 4];
        TwoDimensionalArrayTools.Convolute(a, kernel, TwoDimensionalArrayTools.ConvolutionMethod.ZeroOutOfBounds, ref res);
        Assert.Equal(new float[,] { { 0, 0, 0, 0 }, { 0, 9, 9, 0 }, { 0, 9, 9, 0 }, { 0, 0, 0, 0 } }, res);
    }

    [Fact]
    public void Windows_CopyOutAndBackAndTranspose()
    {
        var a = new float[,] { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 9 } };
        float[,] w = TwoDimensionalArrayTools.ComputeWindowCenteredAtPoint(a, 3, 3, 1, 1);
        Assert.Equal(a, w);
        var b = new float[5, 5];
        TwoDimensionalArrayTools.SetWindowValuesCenteredAtPoint(ref b, w, 2, 2);
        Assert.Equal(5f, b[2, 2]);
        Assert.Equal(45f, TwoDimensionalArrayTools.Sum(b));
        Assert.True(TwoDimensionalArrayTools.IsPointInsideEnough(b, 1, 1, 1, 1));
        Assert.False(TwoDimensionalArrayTools.IsPointInsideEnough(b, 4, 2, 1, 1));

        Assert.Equal(new float[,] { { 1, 4 }, { 2, 5 }, { 3, 6 } }, TwoDimensionalArrayTools.Transpose(new float[,] { { 1, 2, 3 }, { 4, 5, 6 } }));
    }

    [Fact]
    public void DivideInPlace_ByZeroLogsAndLeavesTheArray()
    {
        var a = new float[,] { { 2, 4 } };
        TwoDimensionalArrayTools.DivideInPlace(ref a, 0f);
        Assert.Equal(new float[,] { { 2, 4 } }, a);
        Assert.Equal("Dividing by 0", Debug.messages[Debug.messages.Count - 1].Value);
        TwoDimensionalArrayTools.DivideInPlace(ref a, 2f);
        TwoDimensionalArrayTools.MultiplyInPlace(ref a, 3f);
        Assert.Equal(new float[,] { { 3, 6 } }, a);
    }
}
