/*
 * Prefixes a value's hexadecimal form with 0x. Values the X specifier can't handle fall back to
 * their plain text, and null gives an empty string.
 */
using System;


using SOLRELIO.Common;

using SOLRELIO.Network;
using SOLRELIO.Data;
using SOLRELIO.Localization;


namespace SOLRELIO.Localization
{
    /// <summary>
    /// hexa formatter
    /// </summary>
    public class HexaFormatter : FormatterBase, IValueFormatter
    {
        #region constructors

        public HexaFormatter()
        {
        }


        #endregion
        #region methods
        
        /// <summary>
        /// method to format the hexa value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="formatString"></param>
        /// <returns></returns>

        public string Format(object value, string formatString)
        {
            try
            {
                if (value != null)
                {
                    string formatedResult = string.Empty;
                    // Integers format as uppercase hex, so 255 gives "0xFF". A string ignores the
                    // specifier, so "255" gives "0x255". A double makes X throw, and the catch
                    // returns its plain text.
                    formatedResult = "0x" + String.Format("{0:X}", value);

                    return formatedResult;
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
                return "";
            }
        }
        #endregion

    }
}
