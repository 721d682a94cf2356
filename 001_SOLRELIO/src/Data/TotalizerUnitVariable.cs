/*
 * Shows a totalizer unit as localized text, driven by a unit code read from the device. The
 * constructor subscribes a named subscription to the variable given by the definition's HARTUnit
 * element. Each event carrying that variable stores the code, and UpdateHARTUnit turns it into
 * text: for code 253 from a device string variable chosen by GetSpecialUnit, otherwise from a unit
 * enumeration's labels. GetFormatedText returns the last text computed, empty until the first
 * event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using SOLRELIO.Localization;
using SOLRELIO.Network;
namespace SOLRELIO.Data
{
  public class TotalizerUnitVariable : DataItem
  {
    private readonly VariableDefinition _DataItemDef;
    private int _TotalizerUnitvalue;
    public string OldUnitdataItemName = string.Empty;
    public string NewUnitdataItemName = string.Empty;
    private readonly DataItem _UnitdataItem;
    private readonly Dictionary<string, DataItem> _DataItemDictionary = new Dictionary<string, DataItem>();
    private string FormattedText = string.Empty;

    public TotalizerUnitVariable(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider) : base(dataItemDefinition, device, stringProvider)
    {
      _DataItemDef = dataItemDefinition;
      var unitDataSubscription = device.GetOrCreateSubscription("TotalizerunitCodeSubscription");
      if (unitDataSubscription != null)
      {
        unitDataSubscription.DeviceSubscriptionEvent += UnitDataSubscription_DeviceSubscriptionEvent;
        // Without a HARTUnit element the handler is attached but Subscribe is not called here.
        if (_DataItemDef.GetElement("HARTUnit") is ElementDefinition propertyTotDef)
        {
          // The item is added only if the subscription lacks it, so repeated construction does not
          // add it twice.
          if (!unitDataSubscription.ContainsItem(propertyTotDef.Value))
          {
            unitDataSubscription.AddItem(new Item(propertyTotDef.Value));
          }

          unitDataSubscription.Subscribe();
        }
      }
    }
    public override string GetFormatedText()
    {
      return FormattedText;
    }
    private void UpdateHARTUnit()
    {
      if (_TotalizerUnitvalue == 253)
      {
        // Special Enum. for corresponding uint based on the device variables
        FormattedText = GetSpecialUnit();
        // The same text is pushed as the device value and set as Text, so bound views show it.
        ForceSetDeviceValue(FormattedText);
        Text = FormattedText;
      }
      else
      {
        var enumeration = _Device.FDADeviceConfiguration.GetEnumeration("TotalizerUnitCodeHartEnumeration");
        if (enumeration == null)
        {
          return;
        }

        // The first item whose value, converted to Int16, equals the code wins; if none matches,
        // FormattedText keeps its previous text.
        foreach (EnumItemDefinition item in enumeration.Children.OfType<EnumItemDefinition>())
        {
          if (Convert.ToInt16(item.Value) == _TotalizerUnitvalue)
          {
            FormattedText = _Device.ResourceProvider.GetString(item.Label);
            ForceSetDeviceValue(FormattedText);
            Text = FormattedText;
            break;
          }
        }
      }
    }

    private string GetSpecialUnit()
    {
      string SpecialEnumVar = string.Empty;
      string unit = string.Empty;
      // The reading of the variable named by SpecialUnit picks which string variable holds the
      // unit text. For example, 5 reads SpecialVolumeTotalOrInventUnit_Str8, and any unlisted
      // reading leaves unit empty.
      switch (_Device.ReadValue<short>(_DataItemDef.SpecialUnit))
      {
        case 0:
        case 26:
        case 219:
          SpecialEnumVar = "SpecialMassTotalOrInventUnit_Str8";
          break;
        case 5:
        case 16:
        case 23:
        case 29:
          SpecialEnumVar = "SpecialVolumeTotalOrInventUnit_Str8";
          break;
        case 62:
          SpecialEnumVar = "SpecialGSVTotalOrInventUnit_Str8";
          break;
      }

      if (!string.IsNullOrWhiteSpace(SpecialEnumVar))
      {
        unit = _Device.ReadValue<string>(SpecialEnumVar);
      }

      return unit;
    }
    private void UnitDataSubscription_DeviceSubscriptionEvent(object sender, SubscriptionEventArgs eventArgs)
    {
      if (eventArgs != null && eventArgs.Response != null && eventArgs.Response.ResultCollection != null)
      {
        // The HARTUnit variable is looked up in the results by name; events without it are
        // ignored.
        if (!(_DataItemDef.GetElement("HARTUnit") is ElementDefinition deviceFlowRateDef))
          return;

        if (eventArgs.Response.ResultCollection.Contains(deviceFlowRateDef.Value))
        {
          var result = eventArgs.Response.ResultCollection[deviceFlowRateDef.Value];
          _TotalizerUnitvalue = Convert.ToInt16(result.Value);
          UpdateHARTUnit();
        }
      }
    }
    private void DeviceDataSubscription_DeviceSubscriptionEvent(object sender, SubscriptionEventArgs eventArgs)
    {
      // The null-conditional checks make any missing part of the event count as no match. The
      // result under NewUnitdataItemName is converted to Int16 and passed to _UnitdataItem's
      // SetUserValue when that item exists.
      if (eventArgs?.Response?.ResultCollection?.Contains(NewUnitdataItemName) == true)
      {
        ItemValueResult valueResult = eventArgs.Response.ResultCollection[NewUnitdataItemName];
        int oldTotUnit = Convert.ToInt16(valueResult.Value);
        _UnitdataItem?.SetUserValue(oldTotUnit);
      }
    }
  }
}
