/*
 * Formats a value as a whole number with the caller's pattern, or as its plain text when either
 * the value or the pattern is missing. Values that can't convert fall back to their own text.
 */
using System;


using SOLRELIO.Common;
using SOLRELIO.Network;
using SOLRELIO.Localization;


namespace SOLRELIO.Localization
{
    /// <summary>
    /// u32 int formatter
    /// </summary>
    public class IntFormatter : FormatterBase, IValueFormatter
    {
        #region constructors

        public IntFormatter()
        {
        }


        #endregion
        #region methods
        
        /// <summary>
        /// generil int formatter
        /// </summary>
        /// <param name="value"></param>
        /// <param name="formatString"></param>
        /// <returns></returns>
        public string Format(object value, string formatString)
        {
            try
            {
                if (value != null && !String.IsNullOrEmpty(formatString))
                {
                    // Convert.ToInt64 rounds half to even, so 2.5 becomes 2 before formatting;
                    // with pattern "000", 7 becomes "007".
                    string formatedResult = String.Format("{0:" + formatString.ToString() + "}", Convert.ToInt64(value));
                    return formatedResult;
                }
                else
                {
                    // String.Format turns a null value into an empty string here.
                    return String.Format("{0}", value);
                }
                
            }
            catch (Exception ex)
            {
                Log.Error("Exception Captured", ex);
            }
            if (value != null)
            {
                return value.ToString();
            }
            else
            {
                return null;
            }
        }
        #endregion

    }
}
