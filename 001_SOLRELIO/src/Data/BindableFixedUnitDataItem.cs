/*
 * Shows a fixed, localized label in place of a device value. The label text is put into Value when
 * the item is built, and again whenever the resource provider reports a language change. The
 * formatted text is always read fresh from the label. Dispose detaches the language handler.
 */
using SOLRELIO.Common;
using SOLRELIO.Localization;
using SOLRELIO.Network;
namespace SOLRELIO.Data
{
  public class BindableFixedUnitDataItem : DataItem
  {
    public BindableFixedUnitDataItem(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider) : base(dataItemDefinition, device, stringProvider)
    {
      Value = stringProvider.GetString(dataItemDefinition.Label);
      stringProvider.LanguageChanged += stringProvider_LanguageChanged;
    }

    private void stringProvider_LanguageChanged(string culture)
    {
      Value = _ResourceProvider.GetString(Definition.Label);
    }

    public override string GetFormatedText()
    {
      return _ResourceProvider.GetString(Definition.Label);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        _ResourceProvider.LanguageChanged -= stringProvider_LanguageChanged;
      }

      base.Dispose(disposing);
    }
  }
}
