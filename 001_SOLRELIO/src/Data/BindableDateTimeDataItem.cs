/*
 * Turns a data item's value into display text. A DateTime value is cut to its date part (time at
 * midnight) and shown with default ToString. Any other value is taken as seconds, added to a fixed
 * base date and formatted with the definition's format string.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Localization;
using SOLRELIO.Network;
namespace SOLRELIO.Data
{
  public class BindableDateTimeDataItem : DataItem
  {
    private readonly string _Format;
    public BindableDateTimeDataItem(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider) : base(dataItemDefinition, device, stringProvider)
    {
      _Format = dataItemDefinition.FormatString;
    }

    public override string GetFormatedText()
    {
      try
      {
        if (Value is DateTime)
        {
          DateTime dtValue = Convert.ToDateTime(Value);
          DateTime dt1 = dtValue.Date;
          return dt1.ToString();
        }

        // The value counts seconds from the base date. For example, 90 gives the base date plus 1
        // minute 30 seconds, which is passed to string.Format as argument {0}.
        TimeSpan duration = TimeSpan.FromSeconds(Convert.ToDouble(Value));
        // A zero value shows as "None" before the format string is consulted.
        if (Convert.ToInt32(Value) == 0)
        {
          return "None";
        }

        DateTime baseDate = new DateTime(1996, 1, 1);
        DateTime d = baseDate + duration;
        if (string.IsNullOrEmpty(_Format))
        {
          return "";
        }

        return string.Format(_Format, d);
      }
      catch (Exception ex)
      {
        Log.Error("Unable to Set Formatted Date Time", ex);
      }

      return string.Empty;
    }
  }
}
