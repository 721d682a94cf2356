/*
 * Number formats for the values read back from the project database. Values are written as the
 * log files hold them, with '.' as the decimal mark; a value holding ',' comes from a log written
 * under a locale whose decimal mark is ','.
 */
using System.Globalization;

namespace ProcessViz.Infrastructure
{
    public static class AssignFormatter
    {
        /// <summary>
        /// Format for values with '.' as the decimal mark.
        /// </summary>
        public static CultureInfo AssignIFormatter()
        {
            return CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Format for values with ',' as the decimal mark and '.' between digit groups.
        /// </summary>
        public static CultureInfo AssignFormatterForChangedLocale()
        {
            CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ",";
            culture.NumberFormat.NumberGroupSeparator = ".";
            return culture;
        }
    }
}
