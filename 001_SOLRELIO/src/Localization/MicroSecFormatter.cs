/*
 * Converts a value in seconds to microseconds and formats it with the caller's pattern. When that
 * fails it falls back to five decimals of the original value, and to null when the value is null
 * or isn't numeric.
 */
using System;
using System.Windows;
using SOLRELIO.Common;
using SOLRELIO.Network;

using SOLRELIO.Data;
using SOLRELIO.Localization;

namespace SOLRELIO.Localization
{
    /// <summary>
    /// Microsecond formatter for all the fda devices with unit/microsec
    /// </summary>
    public class MicroSecFormatter : FormatterBase, IValueFormatter
    {
        #region constructors

        public MicroSecFormatter()
        {
        }


        #endregion
        #region methods
        
        /// <summary>
        /// Microsecond fomatter 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="formatString"></param>
        /// <returns></returns>

        public string Format(object value, string formatString)
        {
            
            try
            {
                float itemDefault;
                // A null value throws here; the catch logs it and the null check below returns
                // null.
                if (float.TryParse(value.ToString(), out itemDefault))
                {
                    // For example 0.0025 seconds with pattern "0.0" gives 2500 microseconds, shown
                    // as "2500.0".
                    itemDefault = itemDefault * 1000000;

                    string formattedResult = String.Format("{0:" + formatString + "}", itemDefault);
                    return formattedResult;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Exception Captured", ex);
            }
            double parsedValue;
            if (value != null && double.TryParse(value.ToString(), out parsedValue))
            {
                return String.Format("{0:0.00000}", parsedValue);
            }
            return null;
        }
        #endregion

    }
}
