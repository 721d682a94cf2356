/*
 * Shows a product code as its text, except that empty or whitespace-only text becomes the device's
 * localized EmptyID string; null gives an empty string.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Localization;

namespace SOLRELIO.Localization
{
    /// <summary>
    /// Formats the product code, showing a localized text when it is empty
    /// </summary>
    public class OrionProductCodeFormatter : FormatterBase, IValueFormatter
    {
        private string formatedValue = String.Empty;

        #region constructors

        public OrionProductCodeFormatter()
        {
        }


        #endregion
        #region methods

        public string Format(object value, string formatString)
        {
            try
            {
                if (value != null && string.IsNullOrWhiteSpace(value.ToString()))
                {
                    // Needs Device and its resource provider; without them the exception is logged
                    // and the blank text itself is returned.
                    formatedValue = Device.ResourceProvider.GetString("EmptyID");
                    return formatedValue;
                }
            }
            catch (Exception ex)
            {
                Log.Error("OrionProductCodeFormatter Exception captured", ex);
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
