using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRELIO.Feature
{
    /// <summary>
    /// Parses feature expressions into prefix notation
    /// </summary>
    public class ExpressionParser
    {
        #region Fields

        /// <summary>
        /// Stores the parsing condition
        /// </summary>
        private string _expression;

        /// <summary>
        /// Stores the list of features
        /// </summary>
        private List<string> _FeatureList;

        protected String[] _PrefixArray;
        #endregion

        #region Properties

        /// <summary>
        /// Gets and Stores the prefix configuration
        /// </summary>
        public string[] PrefixArray
        {
            get
            {
                return _PrefixArray;
            }
        }

        /// <summary>
        /// Gets and Stores the feature list
        /// </summary>
        public List<string> FeatureList
        {
            get
            {
                return _FeatureList;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor for ExpressionParser class
        /// </summary>
        public ExpressionParser()
        {

        }

        /// <summary>
        /// Parametrop=ized Constructor for ExpressionParser class
        /// </summary>
        /// <param name="expression"></param>
        public ExpressionParser(string expression)
        {
            this._expression = expression;

            Parse();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Parses the expression
        /// </summary>
        internal void Parse()
        {
            _FeatureList = new List<string>();


            //Step 1: Format the input string
            _expression = _expression.Replace("(", " ( ");
            _expression = _expression.Replace(")", " ) ");
            string[] inputStringArray = _expression.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Array.Reverse(inputStringArray);
            Stack<string> stackItem = new Stack<string>();
            List<string> prefixString = new List<string>();

            //Step 3: Read the input string from right to left
            foreach (string inputString in inputStringArray)
            {
                switch (inputString)
                {
                    //Step 3(a) : If it is Operand, then add the operand to the prefix expression
                    default:
                        _FeatureList.Add(inputString);
                        prefixString.Add(inputString);
                        break;

                    //Step 3(b) : Else if there is a closed parenthesis ")" then, push it onto the stack.
                    case ")":
                        stackItem.Push(inputString);
                        break;

                    //Step 3(c): Else If there is a Not function, then add it to the prefix expression: read from
                    //           right to left, its operand is already there.
                    case "Not":
                        prefixString.Add(inputString);
                        break;

                    //Step 3(d): Else if there is a And function and the operator found in the 
                    //           top of the stack is Not function then pop out the stack value 
                    //           and add the value to the string and finally push the 
                    //           And function to the stack.
                    case "And":
                        if (stackItem.Count > 0)
                        {
                            if (stackItem.Peek() == "Not")
                            {
                                string popedValue = stackItem.Pop();
                                prefixString.Add(popedValue);
                            }
                        }

                        stackItem.Push(inputString);
                        break;

                    //Step3(e) : Else if there is a operator "Or"
                    //  l. While the operator found in the top of the stack is
                    //      "And" or "Not", then pop the operator and add it to the string.
                    //m. Finally, push the operator "Or" to the stack.
                    case "Or":
                        while (stackItem.Count > 0 && (stackItem.Peek() == "And" || stackItem.Peek() == "Not"))
                        {
                            if (stackItem.Peek() == "And" || stackItem.Peek() == "Not")
                            {
                                string popedValue = stackItem.Pop();
                                prefixString.Add(popedValue);

                            }
                        }
                        stackItem.Push(inputString);
                        break;

                    //Step3(f) : Else if  open parenthesis "(" then pop the operators and
                    //add them to the string until a closed parenthesis ")" is popped.
                    //The popped closed parenthesis is not added.

                    case "(":
                        while (stackItem.Count > 0)
                        {
                            string popedValue = stackItem.Pop();
                            if (popedValue == ")")
                            {
                                break;
                            }
                            prefixString.Add(popedValue);
                        }
                        break;
                }
            }

            // Clean the stack after the loop is completed
            for (; stackItem.Count != 0; )
            {
                string popedValue = stackItem.Pop();
                prefixString.Add(popedValue);
            }

            // prepare the prefix string array
            this._PrefixArray = prefixString.ToArray();
            Array.Reverse(_PrefixArray);
        }  // End of Parse


        #endregion

    }  // End of class
}
