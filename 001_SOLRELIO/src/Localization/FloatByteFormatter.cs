/*
 * Formatter that turns every value, whatever its type or format string, into an empty string.
 */
using SOLRELIO.Common;
using SOLRELIO.Localization;

namespace SOLRELIO.Localization
{
    public class FloatByteFormatter : FormatterBase, IValueFormatter
    {
        #region constructors

        public FloatByteFormatter()
        {
        }


        #endregion
        #region methods

        public string Format(object value, string formatString)
        {
            return string.Empty;
        }
        #endregion

    }
}
