using System;
using System.Collections.Generic;
using SOLRELIO.Client;

namespace SOLRELIO.Feature
{
    /// <summary>
    /// Evaluates a feature expression such as "FeatureA And Not ( FeatureB Or FeatureC )": each
    /// operand is a feature name, true when the feature manager reports it enabled.
    /// </summary>
    public class FeatureExpression : IExpression
    {
        #region Fields
        private readonly IFeatureManager _FeatureManager;
        #endregion

        #region Constructors
        public FeatureExpression(IFeatureManager featureManager)
        {
            _FeatureManager = featureManager;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Parses the expression into prefix notation with ExpressionParser and evaluates it from
        /// right to left. An empty or malformed expression evaluates to false.
        /// </summary>
        public bool Evaluate(string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
            {
                return false;
            }
            string[] prefixArray = new ExpressionParser(expression).PrefixArray;
            Stack<bool> operands = new Stack<bool>();
            for (int i = prefixArray.Length - 1; i >= 0; i--)
            {
                string token = prefixArray[i];
                switch (token)
                {
                    case "Not":
                        if (operands.Count < 1) return false;
                        operands.Push(!operands.Pop());
                        break;
                    case "And":
                    case "Or":
                        if (operands.Count < 2) return false;
                        bool left = operands.Pop();
                        bool right = operands.Pop();
                        operands.Push(token == "And" ? left && right : left || right);
                        break;
                    default:
                        operands.Push(_FeatureManager.IsFeatureEnabled(token));
                        break;
                }
            }
            return operands.Count == 1 && operands.Pop();
        }
        #endregion
    }
}
