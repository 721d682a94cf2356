/*
 * Strips a value's text down to letters, digits and spaces, and also drops an s that directly
 * follows an apostrophe or double quote. If the stripping throws, the error is logged and the
 * value is shown as a number with five decimals instead.
 */
using SOLRELIO.Common;
using SOLRELIO.Localization;
using System;
using System.Text.RegularExpressions;

namespace SOLRELIO.Localization
{
    /// <summary>
    /// alphanumeric formatter to strip off the chars
    /// </summary>
    public class AlphaNumericFormatter : FormatterBase, IValueFormatter
    {
        #region constructors

        public AlphaNumericFormatter()
        {
        }


        #endregion
        #region methods
        
        /// <summary>
        /// general alphanumeric format
        /// </summary>
        /// <param name="value"></param>
        /// <param name="formatString"></param>
        /// <returns></returns>
        public string Format(object value, string formatString)
        {
            try
            {
                // The lookbehind tests the original input, so "Tom's #1" loses the apostrophe, the
                // s after it and the hash, which gives "Tom 1".
                Regex rgx = new Regex("(?:[^a-z0-9 ]|(?<=['\"])s)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
                return rgx.Replace(Convert.ToString(value) ?? string.Empty, string.Empty);
            }
            catch (Exception ex)
            {
                Log.Error("Exception Captured", ex);
            }
            return String.Format("{0:0.00000}", Convert.ToDouble(value));
        }
        #endregion

    }
}
