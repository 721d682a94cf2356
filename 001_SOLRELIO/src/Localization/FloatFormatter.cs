/*
 * Formats numeric values as rounded fixed-point text, using the caller's format pattern or, when
 * none is given, five decimals. Values whose default float text uses exponent notation switch to
 * scientific notation with nine decimals, except for the band 0.00001 to 0.00009, which stays
 * fixed-point. Text that doesn't parse as a float is returned as it stands, and null gives null.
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
    /// float formatter for fda devices
    /// </summary>
    public class FloatFormatter : FormatterBase, IValueFormatter
    {
        #region constructors

        public FloatFormatter()
        {
        }


        #endregion
        #region methods
        
     /// <summary>
     /// formatter function for floating value from unit/formattring
     /// </summary>
     /// <param name="value"></param>
     /// <param name="formatString"></param>
     /// <returns></returns>
        public string Format(object value, string formatString)
        {
            try
            {
                // The pattern is spliced into "{0:...}", so formatString is a bare pattern such as
                // "0.00"; with it, 12.345678 rounds to 12.34568 and then shows as "12.35".
                if (value != null && !String.IsNullOrEmpty(formatString))
                {
                    string formatedResult = string.Empty;
                    float testValue;

                    bool fUnitConditionOperobe = float.TryParse(value.ToString(), out testValue);
                    if (fUnitConditionOperobe)
                    {
                        // The float's own ToString decides the branch: values it prints in
                        // exponent form, such as 1E-06, take the scientific path.
                        if (testValue.ToString().Contains("e") || testValue.ToString().Contains("E"))
                        {
                            if (testValue >= 0.00001f && testValue <= 0.00009f)
                            {
                                return String.Format("{0:" + formatString.ToString() + "}", Math.Round(Convert.ToDouble(testValue), 5));
                            }
                            else
                            {
                                // For example 1E-06 gives "1.000000000e-006", because the e format
                                // pads the exponent to three digits.
                                formatedResult = testValue.ToString("e9");
                            }
                        }
                        else
                        {
                            formatedResult = String.Format("{0:" + formatString.ToString() + "}", Math.Round(Convert.ToDouble(testValue), 5));
                        }
                        return formatedResult;
                    }
                }


                // Reached with no pattern, or with a value that failed to parse above; in the
                // second case the parse fails again and the raw text is returned.
                if (value != null)
                {
                    float testValue;
                    bool tryParseOperation = float.TryParse(value.ToString(), out testValue);
                    if (tryParseOperation)
                    {
                        if (testValue.ToString().Contains("e") || testValue.ToString().Contains("E"))
                        {

                            if ((testValue >= 0.00001f) && (testValue <= 0.00009f))
                            {

                                return String.Format("{0:0.00000}", Math.Round(Convert.ToDouble(testValue), 5));

                            }

                            return testValue.ToString("e9");

                        }

                        return String.Format("{0:0.00000}", Math.Round(Convert.ToDouble(value), 5));
                    }
                    return value.ToString();
                    
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.Error("Error while formatting text", ex);
            }
            if (value != null)
            {
                return value.ToString();
            }
            return null;
        }

         #endregion

    }
}
