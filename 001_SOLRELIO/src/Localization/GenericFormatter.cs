/*
 * Returns the value's own text, or an empty string for null. If the value's ToString throws, the
 * error is logged and an empty string comes back.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Localization;

namespace SOLRELIO.Localization
{
    /// <summary>
    /// Generic formatter returning the value as text
    /// </summary>
    public class GenericFormatter : FormatterBase, IValueFormatter
    {
        #region constructors

        public GenericFormatter()
        {
        }


        #endregion
        #region methods

        public string Format(object value, string formatString)
        {
            try
            {
                // Null skips straight to the empty result.
                if (value != null)
                {
                    return value.ToString();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Exception Captured", ex);
            }
            return string.Empty;
        }
        #endregion

    }
}
