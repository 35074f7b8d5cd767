namespace DorreMex.Framework.Math
{
    /// <summary>
    /// Kinds of token the ShuntingYardAlgorithm reads from a formula.
    /// </summary>
    public enum ExpressionTokenType
    {
        Numeral,
        Variable,
        Operator,
        OpenParentheses,
        CloseParentheses,
        String
    }
}
