/*
 * Unit data item whose formatted text is empty while no value is set; otherwise it uses the base
 * DataItem formatting.
 */
using SOLRELIO.Common;
using SOLRELIO.Localization;
using SOLRELIO.Network;
namespace SOLRELIO.Data
{
  public class BindableUnitDataItem : DataItem
  {
    public BindableUnitDataItem(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider) : base(dataItemDefinition, device, stringProvider)
    {
    }

    public override string GetFormatedText()
    {
      if (Value == null)
      {
        return string.Empty;
      }

      return base.GetFormatedText();
    }
  }
}
