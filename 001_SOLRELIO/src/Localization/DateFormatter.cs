/*
 * Shows a DateTime with the given .NET format string, or treats any other value as a count of
 * seconds after the fixed base date below. The resulting date is shown through a composite format
 * such as "{0:yyyy-MM-dd}".
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Localization;

namespace SOLRELIO.Localization
{
    /// <summary>
    /// Formats a date or a number of seconds since 1996-01-01
    /// </summary>
    public class DateFormatter : FormatterBase, IValueFormatter
    {
        #region constructors

        public DateFormatter()
        {
        }


        #endregion
        #region methods

        public string Format(object value, string formatString)
        {
            try
            {
                // DateTime values take a plain format string, while the seconds path below needs
                // the composite {0:...} form, so the two kinds of format string are not
                // interchangeable.
                if (value is DateTime)
                {
                    DateTime dateValue = Convert.ToDateTime(value);
                    return dateValue.ToString(formatString);
                }

                TimeSpan elapsed = TimeSpan.FromSeconds(Convert.ToDouble(value));
                // Convert.ToInt64 rounds, so 0.4 seconds also reads as "None"; a null value
                // converts to 0 and lands here too.
                if (Convert.ToInt64(value) == 0)
                {
                    return "None";
                }

                DateTime baseDate = new DateTime(1996, 1, 1);
                DateTime resultDate = baseDate + elapsed;
                if (string.IsNullOrEmpty(formatString))
                {
                    return "";
                }
                // For example 86400 seconds with "{0:yyyy-MM-dd}" shows the day after the base
                // date.
                return string.Format(formatString, resultDate);
            }
            catch (Exception ex)
            {
                Log.Error("Formatters :: Format : Exception Captured" + ex);
            }
            return value.ToString();
        }
        #endregion

    }
}
