/*
 * Shows a numeric version with two decimals, dividing it by 100, or by 10 when the device reports
 * the IsSimulation feature. Blank or non-numeric values come back as their own text, and null as
 * an empty string.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Localization;

namespace SOLRELIO.Localization
{
    /// <summary>
    /// Formats a version with two decimals
    /// </summary>
    public class ThreeDecimalVersionFormatter : FormatterBase, IValueFormatter
    {
        #region constructors

        public ThreeDecimalVersionFormatter()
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
                    // For example 123 gives "1.23", or "12.30" in simulation; without a Device the
                    // exception is logged and "123" is returned.
                    if (Device.IsFeatureEnabled("IsSimulation"))
                    {
                        return string.Format("{0:0.00}", Convert.ToDouble(value) / 10d);
                    }
                    return string.Format("{0:0.00}", Convert.ToDouble(value) / 100d);
                }
            }
            catch (Exception ex)
            {
                Log.Error("ThreeDecimalVersionFormatter Exception Captured", ex);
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
