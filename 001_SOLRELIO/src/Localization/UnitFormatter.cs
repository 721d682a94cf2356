/*
 * Reduces a unit string to the part before its first slash, skipping empty pieces. Null, blank or
 * slash-only input gives an empty string.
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
    /// general unit formatter
    /// </summary>
    public class UnitFormatter : FormatterBase, IValueFormatter
    {
        #region constructors

        public UnitFormatter()
        {
        }


        #endregion
        #region methods
        
        /// <summary>
        /// general format for units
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

                    string formattedResultSingle = value.ToString();
                    if (!string.IsNullOrWhiteSpace(formattedResultSingle))
                    {
                        // For example "mm/s" gives "mm" and "/s" gives "s". "/" splits into no
                        // pieces, so the indexing throws and the catch returns an empty string. A
                        // whitespace-only first piece such as " /s" also ends with an empty
                        // string.
                        string[] multiValueString = formattedResultSingle.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                        if (!string.IsNullOrWhiteSpace(multiValueString[0]))
                        {
                            return multiValueString[0];
                        }
                    }
                    
                   
                }
            }
            catch (Exception ex)
            {
                Log.Error("Terminal Image Could not found", ex);
            }
            return string.Empty;
           
       }
        #endregion

    }
}
