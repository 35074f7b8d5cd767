namespace DorreMex.Framework.Math
{
    /// <summary>
    /// Side an operator groups from when precedences are equal: "8-3-2" is (8-3)-2 (Left),
    /// "2^3^2" is 2^(3^2) (Right).
    /// </summary>
    public enum ExpressionOperatorAssociativity
    {
        Left,
        Right
    }
}
