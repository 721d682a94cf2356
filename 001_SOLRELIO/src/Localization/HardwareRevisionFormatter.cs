/*
 * Shows a hardware revision as its text, replacing the value "0" with the device's localized
 * NotAvailable string; null gives an empty string.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Localization;

namespace SOLRELIO.Localization
{
    /// <summary>
    /// Formats the hardware revision, showing a localized text when it is not available
    /// </summary>
    internal class HardwareRevisionFormatter : FormatterBase, IValueFormatter
    {
        #region constructors

        public HardwareRevisionFormatter()
        {
        }


        #endregion
        #region methods

        public string Format(object value, string formatString)
        {
            try
            {
                if (value != null)
                {
                    if (value.ToString() == "0")
                    {
                        // Needs Device and its resource provider set; if either is missing, the
                        // exception is logged and the fallback below returns "0" unchanged. A key
                        // missing from the resources comes back as the key itself.
                        return Device.ResourceProvider.GetString("NotAvailable");
                    }
                    return value.ToString();
                }
            }
            catch (Exception ex)
            {
                Log.Error("HardwareRevisionFormatter Exception Captured", ex);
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
