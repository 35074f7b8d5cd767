namespace DorreMex.Framework.Math
{
    /// <summary>
    /// A binary operator of the ExpressionEvaluator, applied as left op right.
    /// </summary>
    public delegate float Operation(float left, float right);
}
