/*
 * Shows a numeric version stored in tenths with one decimal, so 123 gives "12.3". Blank or
 * non-numeric values come back as their own text, and null as an empty string.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Localization;

namespace SOLRELIO.Localization
{
    /// <summary>
    /// Formats a software version stored as tenths
    /// </summary>
    public class TwoDecimalSoftwareVersionFormatter : FormatterBase, IValueFormatter
    {
        #region constructors

        public TwoDecimalSoftwareVersionFormatter()
        {
        }


        #endregion
        #region methods

        public string Format(object value, string formatString)
        {
            try
            {
                if (value != null && !string.IsNullOrWhiteSpace(value.ToString()))
                {
                    return string.Format("{0:0.0}", Convert.ToDouble(value) / 10d);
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
            return string.Empty;
        }
        #endregion

    }
}
