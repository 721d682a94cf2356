/*
 * Fills the enumeration from the first enumeration group whose condition the device reports as
 * valid. Group conditions are collected in definition order and tested one by one with
 * IsConditionValid. Only the first valid group's item definitions become EnumItems; later groups
 * are ignored even if their conditions also hold. Unlike the base version, it neither drops a
 * stale selection nor sorts.
 */
using System.Collections.Generic;
using System.Linq;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Localization;
using SOLRELIO.Network;
namespace SOLRELIO.Data
{
  public class ConditionalEnumDataItem : EnumDataItem
  {
    public ConditionalEnumDataItem(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider) : base(dataItemDefinition, device, stringProvider)
    {
    }

    public override void RefreshEnumItems()
    {
      List<string> conditionNameList = new List<string>();
      // With no child definitions the list stays as the caller left it, which is empty after
      // AttachEnumeration.
      if (_EnumerationDefinition.Children != null && _EnumerationDefinition.Children.Count > 0)
      {
        foreach (EnumGroupDefinition eachEnumGroup in _EnumerationDefinition.Children.OfType<EnumGroupDefinition>())
        {
          conditionNameList.Add(eachEnumGroup.Condition);
        }

        foreach (string eachCondition in conditionNameList)
        {
          bool check = _Device.IsConditionValid(eachCondition);
          if (check)
          {
            // GetEnumGroup returns the first group with that condition text, so duplicate
            // conditions resolve to the earliest group.
            var enumRefDef = GetEnumGroup(eachCondition);
            foreach (EnumItemDefinition useItemDef in enumRefDef.Children.OfType<EnumItemDefinition>())
            {
              if (!string.IsNullOrEmpty(useItemDef.IncludeIf) && !_Device.IsFeatureSetMatch(useItemDef.IncludeIf))
                continue;

              VariableDefinition dataItemDefinition = GetAssociatedDataItemDefinition();

              object itemValue = useItemDef.Value;
              // Values are converted as in EnumDataItem.RefreshEnumItems: "1" or a parsed "True"
              // gives a Bool, and int or float parsing leaves 0 on failure.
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

              // The text is the localized prefix, then the delimiter, then the localized label.
              // For example, prefix "Tank", delimiter " - " and label "Full" give "Tank - Full"
              // when those strings localize to themselves.
              string tmpLabel = string.Empty;
              if (!string.IsNullOrWhiteSpace(useItemDef.PrefixLabel))
              {
                tmpLabel += _ResourceProvider.GetString(useItemDef.PrefixLabel);
                tmpLabel += useItemDef.Delimiter;
              }

              tmpLabel += _ResourceProvider.GetString(useItemDef.Label);

              EnumItem item = new EnumItem(useItemDef.Name, itemValue, tmpLabel);
              // Keeping the definition on the item lets OnCultureChanged rebuild its text later.
              item.EnumItemDefinition = useItemDef;
              AddEnumItem(item);
            }

            break;
          }
        }
      }
    }

    /// <summary>
    /// Linear search by condition text; returns null when no group matches.
    /// </summary>
    private EnumGroupDefinition GetEnumGroup(string conditionName)
    {
      foreach (EnumGroupDefinition eachEnumGroup in _EnumerationDefinition.Children.OfType<EnumGroupDefinition>())
      {
        if (eachEnumGroup.Condition == conditionName)
          return eachEnumGroup;
      }

      return null;
    }
  }
}
