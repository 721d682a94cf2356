/*
 * Turns a numeric reading into text with three decimals by dividing it by 32 and then by 1000.
 * Text that doesn't parse as a float gives an empty string.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Localization;

namespace SOLRELIO.Localization
{
    /// <summary>
    /// Formats the burst trigger update rate to seconds
    /// </summary>
    public class BurstTriggerUpdateRateFormatter : FormatterBase, IValueFormatter
    {
        /// <summary>
        /// Holds the result across calls; Format resets it first so one call's text never carries
        /// into the next.
        /// </summary>
        private string formatedValue = String.Empty;

        #region constructors

        public BurstTriggerUpdateRateFormatter()
        {
        }


        #endregion
        #region methods

        public string Format(object value, string formatString)
        {
            formatedValue = String.Empty;
            try
            {
                float rate;
                if (value != null && float.TryParse(value.ToString(), out rate))
                {
                    // For example 32000 becomes 32000 / 32 / 1000 = 1, shown as "1.000"; the
                    // multiplication by 1 leaves the value unchanged.
                    rate = rate / 32f * 1f / 1000f;
                    formatedValue = string.Format("{0:0.000}", rate);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Failed to format the value in SensorFailureTimeoutFormatter", ex);
                if (value != null)
                {
                    formatedValue = value.ToString();
                }
            }
            return formatedValue;
        }
        #endregion

    }
}
