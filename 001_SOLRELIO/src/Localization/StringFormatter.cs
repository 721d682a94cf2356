/*
 * Returns the value's own text, with an empty string for null. An exception from the value's
 * ToString is logged and also yields an empty string.
 */
using System;


using SOLRELIO.Common;
using SOLRELIO.Network;
using SOLRELIO.Data;
using SOLRELIO.Localization;


namespace SOLRELIO.Localization
{
    /// <summary>
    /// Default value formatter
    /// </summary>
    public class StringFormatter : FormatterBase, IValueFormatter
    {
        #region constructors

        public StringFormatter()
        {
        }


        #endregion
        #region methods
        
        /// <summary>
        /// General format for Strings
        /// </summary>
        /// <param name="value"></param>
        /// <param name="formatString"></param>
        /// <returns></returns>
        public string Format(object value, string formatString)
        {
            try
            {
                // formatString plays no part in the result; the value's ToString output is
                // returned as it is.
                if (value!=null)
                {
                    return value.ToString().ToString();
                }
                else
                {
                    return "";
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
