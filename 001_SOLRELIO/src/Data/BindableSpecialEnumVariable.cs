/*
 * Builds the choice list for an enumeration whose item texts can come from device variables rather
 * than resource strings. RefreshEnumItems first reads the remembered item from the device. It then
 * adds one EnumItem per item definition that passes its feature-set filter, converting each raw
 * value to the associated data type. It drops a selection that is no longer listed, and finally
 * writes the remembered value back to the device asynchronously.
 */
using System.Linq;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using SOLRELIO.Localization;
using SOLRELIO.Network;
namespace SOLRELIO.Data
{
  public class BindableSpecialEnumVariable : EnumDataItem
  {
    public BindableSpecialEnumVariable(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider) : base(dataItemDefinition, device, stringProvider)
    {
    }

    public override void RefreshEnumItems()
    {
      // The value read here is the one written back to the device once the list is built; it stays
      // null when no remembered item is named.
      object rememberableItemValue = null;
      if (_EnumerationDefinition != null && !string.IsNullOrEmpty(_EnumerationDefinition.RememberableItem))
      {
        _Device.Read(_EnumerationDefinition.RememberableItem, out rememberableItemValue);
      }

      if (_EnumerationDefinition != null)
      {
        foreach (EnumItemDefinition useItemDef in _EnumerationDefinition.Children.OfType<EnumItemDefinition>())
        {
          // Items with an IncludeIf expression are skipped unless the device's feature set matches
          // it.
          if (!string.IsNullOrEmpty(useItemDef.IncludeIf) && !_Device.IsFeatureSetMatch(useItemDef.IncludeIf))
            continue;

          VariableDefinition dataItemDefinition = GetAssociatedDataItemDefinition();

          object itemValue = useItemDef.Value;
          // The raw string is converted by the data type of the associated definition, which may
          // be a StandardUnit target. For example, a Bool value "1" becomes true, "True" is
          // parsed, and a failed int or float parse leaves 0. An empty value stays as the raw
          // string.
          switch (dataItemDefinition.DataType)
          {
            case "Bool":
              if (!string.IsNullOrEmpty(useItemDef.Value))
              {
                bool val = false;

                if (useItemDef.Value.Length > 1)
                  bool.TryParse(useItemDef.Value, out val);
                else
                  val = (useItemDef.Value == "1");

                itemValue = val;
              }
              break;
            case "Int":
            case "Int32":
            case "Byte":
            case "UInt16":
            case "UInt32":
              if (!string.IsNullOrEmpty(useItemDef.Value))
              {
                int val = 0;
                int.TryParse(useItemDef.Value, out val);
                itemValue = val;
              }
              break;
            case "String":
              itemValue = useItemDef.Value;
              break;
            case "Float":
              if (!string.IsNullOrEmpty(useItemDef.Value))
              {
                float val = 0.0f;
                float.TryParse(useItemDef.Value, out val);
                itemValue = val;
              }
              break;
            default:
              if (!string.IsNullOrEmpty(useItemDef.Value))
              {
                int val = 0;
                int.TryParse(useItemDef.Value, out val);
                itemValue = val;
              }
              break;
          }

          string displayText = string.Empty;
          // A SpecialEnumName names a device variable whose current value becomes the display
          // text; otherwise the item's label is localized.
          if (!string.IsNullOrEmpty(useItemDef.SpecialEnumName))
          {
            object obj;
            _Device.Read(useItemDef.SpecialEnumName, out obj);
            displayText = System.Convert.ToString(obj);
          }
          else
          {
            displayText = _ResourceProvider.GetString(useItemDef.Label);
          }

          // prefix the Special enum only if it includes the prefix.
          if (!string.IsNullOrEmpty(useItemDef.PrefixLabel))
            displayText = useItemDef.PrefixLabel + " " + displayText;

          EnumItem item = new EnumItem(useItemDef.Name, itemValue, displayText);
          AddEnumItem(item);
        }
      }

      if (CurrentEnumDataValue != null && !Enumeration.Contains(CurrentEnumDataValue))
      {
        CurrentEnumDataValue = null;
      }

      if (_EnumerationDefinition != null && !string.IsNullOrEmpty(_EnumerationDefinition.RememberableItem))
      {
        ItemValueCollection itemValuecollection = new ItemValueCollection();
        itemValuecollection.Add(new ItemValue(_EnumerationDefinition.RememberableItem, rememberableItemValue));
        _Device.WriteAsync(new OperationContext(), itemValuecollection, writeResponse =>
        {
        });
      }
    }
  }
}
