/*
 * Converts a whole-number count to seconds at 31.25 millionths of a second per unit and returns it
 * as default double text. Anything that doesn't convert to UInt32 gives an empty string.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Localization;

namespace SOLRELIO.Localization
{
    /// <summary>
    /// Class to format the time to seconds
    /// </summary>
    public class RetryTimeFormatter : FormatterBase, IValueFormatter
    {
        private string formatedValue = String.Empty;
        public RetryTimeFormatter()
        {
        }


        public string Format(object value, string formatString)
        {
            try
            {
                UInt32 result = Convert.ToUInt32(value);

                // For example 32000 gives 32000 × 0.00003125 = 1, shown as "1"; null converts to 0
                // and gives "0".
                double resultValue = result * (31.25 / 1000000);
                formatedValue = resultValue.ToString();
            }
            catch (Exception ex)
            {
                Log.Error("Exception Captured", ex);
                formatedValue = String.Empty;
            }
            return formatedValue;
        }
    }
}
