/*
 * Holds a localized screen label as its value, set from the definition's label when built and
 * reloaded by OnCultureChanged.
 */
using SOLRELIO.Common;
using SOLRELIO.Localization;
using SOLRELIO.Network;
namespace SOLRELIO.Data
{
  public class BindableScreenLabelDataItem : DataItem
  {
    public BindableScreenLabelDataItem(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider) : base(dataItemDefinition, device, stringProvider)
    {
      Value = stringProvider.GetString(dataItemDefinition.Label);
    }

    public override void OnCultureChanged(string culture)
    {
      Value = _ResourceProvider.GetString(Definition.Label);
    }
  }
}
