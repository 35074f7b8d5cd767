/*
 * Evaluates arithmetic formulae given as strings in three stages. Tokenize splits the text into
 * numerals, {n} variable references, quoted strings, parentheses and the operators ^ * / + -.
 * PostFix reorders those tokens into postfix order with the shunting-yard method, using each
 * operator's precedence and associativity from m_Tokens. Evaluate then runs the postfix queue on a
 * float stack, reading variables from its args by index. Nothing is kept between calls apart from
 * the static operator table.
 */
using DorreMex.Framework.Extensions;
using System.Collections.Generic;

namespace DorreMex.Framework.Math
{
    /// <summary>
    /// Object able to evaluate raw stringed formulae and return an actual value
    /// Supports standard mathematical operations, () for grouping, "" for actual strings, {} for variables
    /// </summary>
    public class ExpressionEvaluator
    {
        /// <summary>
        /// Evaluates a formula
        /// If the formula contains variables, you'll want to pass them in args, in the right order
        /// </summary>
        /// <param name="formula">Formula to evaluate</param>
        /// <param name="args">Variables, in the right order</param>
        /// <returns>Evaluation of the formula</returns>
        public static float Evaluate(string formula, params float[] args)
        {
            Queue<ExpressionToken> postFixed = ShuntingYardAlgorithm.PostFix(formula);
            Stack<float> resultStack = new Stack<float>();

            while (postFixed.Count > 0)
            {
                ExpressionToken cur = postFixed.Dequeue();
                if (cur.TokenType == ExpressionTokenType.Numeral)
                {
                    resultStack.Push(cur.RawValue.ToFloat());
                }
                else if (cur.TokenType == ExpressionTokenType.Variable)
                {
                    // A variable token's RawValue is the digit string written between braces, used
                    // as an index into args; for "2*{1}" with args 5, 7 the queue is 2, {1}, * and
                    // the result is 2 * 7 = 14.
                    resultStack.Push(args[cur.RawValue.ToInt()]);
                }
                else if (cur.TokenType == ExpressionTokenType.Operator)
                {
                    // The right operand was pushed last, so it is popped first; for "8-3" the
                    // queue 8, 3, - gives left 8 and right 3, hence 5, not -5.
                    float right = resultStack.Pop();
                    float left = resultStack.Pop();
                    resultStack.Push(cur.Operator.Value.m_Operation(left, right));
                }
            }

            return resultStack.Pop();
        }
    }
    /// <summary>
    /// Describes one binary operator: its symbol, its precedence (higher binds tighter), its
    /// associativity and the delegate that computes left op right.
    /// </summary>
    internal struct ExpressionOperator
    {
        public string m_Op;
        public int m_Precedence;
        public ExpressionOperatorAssociativity m_Associativity;
        public Operation m_Operation;

        public ExpressionOperator(string op, int precedence, ExpressionOperatorAssociativity asso, Operation operation)
        {
            m_Op = op;
            m_Precedence = precedence;
            m_Associativity = asso;
            m_Operation = operation;
        }
    }
    internal struct ExpressionToken
    {
        public ExpressionTokenType TokenType;
        public string RawValue;
        /// <summary>
        /// Set only by the third constructor, for Operator tokens; PostFix and Evaluate read
        /// Operator.Value only on tokens of that type.
        /// </summary>
        public ExpressionOperator? Operator;

        public ExpressionToken(ExpressionTokenType tokenType)
        {
            TokenType = tokenType;
            RawValue = "0";
            Operator = null;
        }
        public ExpressionToken(ExpressionTokenType tokenType, string value)
        {
            TokenType = tokenType;
            RawValue = value;
            Operator = null;
        }
        public ExpressionToken(ExpressionTokenType tokenType, ExpressionOperator op)
        {
            TokenType = tokenType;
            RawValue = "0";
            Operator = op;
        }
    }
    public class ShuntingYardAlgorithm
    {
        /// <summary>
        /// Operator table shared by Tokenize and PostFix: ^ binds tightest and is
        /// right-associative, * and / come next, + and - last, and those four are left-associative.
        /// </summary>
        private static Dictionary<string, ExpressionOperator> m_Tokens = new Dictionary<string, ExpressionOperator>()
        {
            {"^", new ExpressionOperator("^", 4, ExpressionOperatorAssociativity.Right, Power) },
            {"*", new ExpressionOperator("*", 3, ExpressionOperatorAssociativity.Left, Multiply) },
            {"/", new ExpressionOperator("/", 3, ExpressionOperatorAssociativity.Left, Divide) },
            {"+", new ExpressionOperator("+", 2, ExpressionOperatorAssociativity.Left, Add) },
            {"-", new ExpressionOperator("-", 2, ExpressionOperatorAssociativity.Left, Substract) },
        };

        /// <summary>
        /// Numerals and variables go straight to the output; operators and open parentheses wait on
        /// operatorStack until precedence or a closing parenthesis releases them.
        /// </summary>
        internal static Queue<ExpressionToken> PostFix(string formula)
        {
            List<ExpressionToken> tokenized = Tokenize(formula);
            Queue<ExpressionToken> postFixed = new Queue<ExpressionToken>();
            Stack<ExpressionToken> operatorStack = new Stack<ExpressionToken>();

            for (int i = 0; i < tokenized.Count; ++i)
            {
                ExpressionToken t = tokenized[i];
                switch (t.TokenType)
                {

                    case ExpressionTokenType.Variable:
                    case ExpressionTokenType.Numeral:
                        postFixed.Enqueue(t);
                        break;
                    case ExpressionTokenType.Operator:
                        // Pops stacked operators that must apply before t: a left-associative t
                        // yields to equal or higher precedence, a right-associative t only to
                        // strictly higher. "8-3-2" becomes 8 3 - 2 -, which is 3; "2^3^2" becomes
                        // 2 3 2 ^ ^, which is 2^9 = 512. The loop also stops at an open
                        // parenthesis, so operators never cross a group boundary.
                        while (operatorStack.Count > 0 &&
                            operatorStack.Peek().TokenType == ExpressionTokenType.Operator)
                        {
                            ExpressionOperator thisOperator = t.Operator.Value;
                            ExpressionOperator peekOperator = operatorStack.Peek().Operator.Value;
                            if ((thisOperator.m_Associativity == ExpressionOperatorAssociativity.Left &&
                                thisOperator.m_Precedence <= peekOperator.m_Precedence) ||
                                (thisOperator.m_Associativity == ExpressionOperatorAssociativity.Right &&
                                thisOperator.m_Precedence < peekOperator.m_Precedence))
                            {
                                postFixed.Enqueue(operatorStack.Pop());
                            }
                            else
                            {
                                break;
                            }
                        }
                        operatorStack.Push(t);
                        break;
                    case ExpressionTokenType.OpenParentheses:
                        operatorStack.Push(t);
                        break;
                    // Moves the group's operators to the output, then drops the matching open
                    // parenthesis; emptying the stack first means a ) had no matching (.
                    case ExpressionTokenType.CloseParentheses:
                        while (operatorStack.Count > 0 && operatorStack.Peek().TokenType != ExpressionTokenType.OpenParentheses)
                        {
                            postFixed.Enqueue(operatorStack.Pop());
                        }
                        if (operatorStack.Count == 0) { throw new System.Exception("Mismatched parentheses"); }
                        operatorStack.Pop();
                        break;
                    default:
                        break;
                }
            }
            // Remaining operators are flushed in stack order; an open parenthesis still stacked
            // here had no closing one.
            while (operatorStack.Count > 0)
            {
                ExpressionToken popped = operatorStack.Pop();
                if (popped.TokenType == ExpressionTokenType.OpenParentheses || popped.TokenType == ExpressionTokenType.CloseParentheses)
                {
                    throw new System.Exception("Mismatched parentheses");
                }
                postFixed.Enqueue(popped);
            }
            return postFixed;
        }

        private static List<ExpressionToken> Tokenize(string formula)
        {
            // Spaces are removed up front, so "1 + 2" and "1+2" give the same tokens; this also
            // removes spaces inside quoted strings.
            formula = formula.Replace(" ", string.Empty);

            List<ExpressionToken> res = new List<ExpressionToken>();

            string tmpOperatorString = string.Empty;
            string toNumeral = string.Empty;
            string string4me = string.Empty;
            bool inString = false;
            bool isVariable = false;

            // The loop runs one step past the end with a sentinel that is neither a digit nor '.',
            // so a numeral that ends the formula is still flushed.
            for (int i = 0; i <= formula.Length; ++i)
            {
                char c;
                if (i < formula.Length)
                {
                    c = formula[i];
                }
                else
                {
                    c = 'µ';
                }

                // Outside quotes, digits and dots accumulate in toNumeral until another character
                // arrives; inside quotes they go to the string instead.
                if (!inString)
                {
                    if (char.IsDigit(c) || c == '.')
                    {
                        toNumeral += c;
                        continue;
                    }
                }

                if (toNumeral != string.Empty)
                {
                    // The pending digits are flushed before a closing brace clears isVariable, so
                    // "{12}" becomes one Variable token with RawValue "12".
                    if (isVariable)
                    {
                        res.Add(new ExpressionToken(ExpressionTokenType.Variable, toNumeral));
                    }
                    else
                    {
                        res.Add(new ExpressionToken(ExpressionTokenType.Numeral, toNumeral));
                    }
                    toNumeral = string.Empty;
                }

                if (c == '"')
                {
                    if (inString)
                    {
                        inString = false;
                        // The evaluator ignores string tokens.
                        res.Add(new ExpressionToken(ExpressionTokenType.String, string4me));
                        string4me = string.Empty;
                    }
                    else
                    {
                        inString = true;
                    }
                }
                else if (inString)
                {
                    string4me += c;
                }
                else if (c == '{')
                {
                    isVariable = true;
                }
                else if (c == '}')
                {
                    isVariable = false;
                }
                else if (c == '(')
                {
                    res.Add(new ExpressionToken(ExpressionTokenType.OpenParentheses));
                }
                else if (c == ')')
                {
                    res.Add(new ExpressionToken(ExpressionTokenType.CloseParentheses));
                }
                else
                {
                    // Any other character is appended to tmpOperatorString and emitted once the
                    // buffer matches an entry of m_Tokens, after which the buffer restarts.
                    tmpOperatorString += c;
                    if (m_Tokens.ContainsKey(tmpOperatorString))
                    {
                        res.Add(new ExpressionToken(ExpressionTokenType.Operator, m_Tokens[tmpOperatorString]));
                        tmpOperatorString = string.Empty;
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// These receive the left operand first; Divide follows float rules, so dividing by zero
        /// gives an infinity or NaN instead of throwing.
        /// </summary>
        static float Add(float f1, float f2) { return f1 + f2; }
        static float Substract(float f1, float f2) { return f1 - f2; }
        static float Multiply(float f1, float f2) { return f1 * f2; }
        static float Divide(float f1, float f2) { return f1 / f2; }
        static float Power(float f1, float f2) { return UnityEngine.Mathf.Pow(f1, f2); }
    }
}
