/*
 * Defines two enumeration-backed data items that show an engineering-unit label instead of a raw
 * code. BindablePVUnitDataItem matches incoming values against its enumeration, then raises Value
 * and Text change notifications. Its UpdateRelatedItem follows a related result's enumeration
 * entry to that entry's unit definition. A fixed unit's text is used directly, and a variable unit
 * is read from the device asynchronously, with the callback feeding the text back into SetValue.
 * BindableSpecialUnitDataItem formats two reserved codes by taking a special unit variable's
 * cached value, or by reading that variable from the device synchronously.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.Util;
using SOLRELIO.Client;

namespace SOLRELIO.Data
{
    /// <summary>
    /// Analog PV Current unit data item.  This stores the associated value and unit labels 
    /// for the current PV unit data item based on the PVAnalogUnit value.  
    /// It communicates with the device when calculating these values.  
    /// Anything that wants to have a current analog unit label with the value need to set it.
    /// </summary>
    public class BindablePVUnitDataItem : EnumDataItem
    {        
        public BindablePVUnitDataItem(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider)
            : base(dataItemDefinition, device, stringProvider)
        {            
        }

        /// <summary>
        /// Returns the bindable data item for the given name, as created by the device.
        /// </summary>
        /// <param name="dataItemName"></param>
        /// <returns></returns>
        private DataItem GetOrCreateBindableDataItem(string dataItemName)
        {
            // Hands back whatever the device creates for the name, with no caching or checks here,
            // so the result may be null and each caller in this class tests for that.
            DataItem bindableDataItem = _Device.CreateBindableDataItem(dataItemName);

            return bindableDataItem;
        }

        /// <summary>
        /// Sets the value for the PVUnit.  
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object value)
        {
            Guard.ArgumentNotNull(value, "value");

            // Records whether an enumeration entry was matched; it decides both whether the Bool
            // fallback runs and whether the raw value is stored at the end.
            bool valueSet = false;
            try
            {                
                // if enum data value, set to that value.
                if (value is EnumItem)
                {
                    // An EnumItem argument is adopted as the current entry, and its Value becomes
                    // the user value without searching the enumeration.
                    CurrentEnumDataValue = value as EnumItem;
                    _UserValue = CurrentEnumDataValue.Value;
                }
                else
                {
                    // see if the value variable exists int he enumeration.  If so get the EnumItem.
                    foreach (EnumItem enumItem in Enumeration)
                    {
                        // Matching compares string forms, so an int 3 matches an entry whose Value
                        // is the string "3". The first match wins.
                        if (enumItem.Value.ToString() == value.ToString())
                        {
                            CurrentEnumDataValue = enumItem;
                            _UserValue = CurrentEnumDataValue.Value;
                            valueSet = true;
                            break;
                        }
                    }

                    // if the variable is a bool then convert
                    if (!valueSet && Definition != null && (Definition.DataType == "Bool"))
                    {
                        try
                        {
                            // Only the string form "1" maps to "True"; anything else, including
                            // "true" or "2", maps to "False". The mapped text is then matched
                            // against the entries' Value strings.
                            string tempValue = "False";
                            // if 1 then set text to True, otherwise it will be set to false.
                            if (value.ToString() == "1")
                            {
                                tempValue = "True";
                            }

                            foreach (EnumItem enumItem in Enumeration)
                            {
                                if (enumItem.Value.ToString() == tempValue.ToString())
                                {
                                    CurrentEnumDataValue = enumItem;
                                    _UserValue = CurrentEnumDataValue.Value;
                                    valueSet = true;
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure in the Bool mapping is logged and swallowed, so the
                            // raw-value fallback below still runs.
                            Log.Error("SetValue Exception occured", ex);
                        }
                    }


                    // Is an enum variable and the value didn't have an associated EnumItem then set to the raw value
                    // This will not have a text value.
                    if (!valueSet)
                    {
                        // No entry matched: the raw value is kept and the current entry is
                        // cleared, so any text derived from that entry has nothing to show.
                        _UserValue = value;
                        CurrentEnumDataValue = null;
                    }                    
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error in SetValue ", ex);
            }

            // Both notifications are raised on every call, even when the value is unchanged or an
            // exception was logged above.
            OnPropertyChanged("Value");
            OnPropertyChanged("Text");
        }


        /// <summary>
        /// Call this when you want to set the related value item to the value associated 
        /// with the its EnumItem.  
        /// This is used when a dependent variable is associated with data item (e.g. PVUnit PVAnlogUnit20mA)
        /// </summary>
        public override void UpdateRelatedItem(ItemValueResult itemValueResult)
        {
            Guard.ArgumentNotNull(itemValueResult, "itemValueResult");

            // Looks for the enumeration entry whose Value string equals the result's Value string.
            // That entry's Name is then used as a variable name whose definition carries the unit
            // reference.
            foreach (EnumItem item in Enumeration)
            {
                // Any null entry value, or a null result value, aborts the whole update on the
                // first entry checked, before any matching.
                if (item.Value == null || itemValueResult.Value == null)
                {
                    Log.Error("Enumeration item value missing");
                    return;
                }

                if (item.Value.ToString() == itemValueResult.Value.ToString())
                {
                    // get the definition for the current value enum item value (this is the tag
                    VariableDefinition def = _Device.GetVariableDefinition(item.Name);
                    // A matching entry with no definition ends the update. By contrast, a missing
                    // unit definition further down only skips to the next entry.
                    if (def == null)
                    {
                        Log.Error("Not able to find the unit tag");
                        return;
                    }

                    // check the variable def to see if there is a Unit variable, if not there is not related items to update
                    if (!string.IsNullOrEmpty(def.Unit))  // analog unit value
                    {
                        // get the def for the unit as we need to determine if it is a fixed (fixedvariable) or variable (variable) type
                        VariableDefinition unitDef = _Device.GetVariableDefinition(def.Unit);

                        if (unitDef != null)
                        {
                            // create the bindable data item and set the value which is the text for the actual analog text for the data item.
                            // If the variable is fixed then get the text directly from the definition.

                            // if the definition is of type fixed then read from orc, else read from bindable data item.
                            if (unitDef.TypeOf == "FixedUnitVariable")
                            {
                                // Fixed units are created as bindable items by the device. When
                                // such an item has no text, the unit definition's name is used as
                                // the value instead.
                                DataItem fixedDataItem = GetOrCreateBindableDataItem(unitDef.Name);
                                if (fixedDataItem == null || string.IsNullOrEmpty(fixedDataItem.Text))
                                {
                                    Value = unitDef.Name;  // set the unit name (will be set to the translated name by the setter)
                                    return;
                                }
                                // The item's text is passed through the resource provider before
                                // it is stored as this item's value.
                                Value = _ResourceProvider.GetString(fixedDataItem.Text);   // set the actual unit text
                                return;
                            }
                            else // definition is of type "variable"
                            {
                                // create the bindable data item and set the value which is the text for the actual analog text for the data item.
                                // BindableDataItem(Name) = Unit(e.g. PVAnlogUnitText[0]) bindable data item

                                DataItem dataItem = GetOrCreateBindableDataItem(unitDef.Name);
                                // Variable units need a device read; only the single unit item is
                                // requested.
                                if (dataItem != null)
                                {
                                    // need to read value asynchronously, set the related items value.
                                    ItemCollection iC = new ItemCollection();
                                    iC.Add(new Item(dataItem.Name));
                                    // This method returns at once. When the response arrives, the
                                    // callback copies the read value into the unit item and passes
                                    // that item's text to SetValue, which raises the change
                                    // notifications.
                                    _Device.ReadAsync(new OperationContext(), iC,
                                        (responseResponse) =>  // callback function for response
                                        {
                                            ItemValueResultCollection result = responseResponse.ResultCollection;
                                            // The result collection is indexed by the unit item's
                                            // name, which matches the Item added to the request
                                            // above.
                                            dataItem.Value = result[dataItem.Name].Value;
                                            SetValue(dataItem.Text);  // sets the related data item's value.
                                        });
                                    return;
                                }
                                else // values don't exist.
                                {
                                    // When the device cannot create the unit item, the label is
                                    // cleared by setting an empty string, and the loop goes on to
                                    // the remaining entries.
                                    SetValue("");
                                }
                            }
                        }
                    }
                }
            }        
         }
    }

    /// <summary>
    /// Formats a unit code as text. For the codes 255 and 253 it shows a separate special unit
    /// variable instead of the enumeration label.
    /// </summary>
    internal class BindableSpecialUnitDataItem : EnumDataItem
    {
        public BindableSpecialUnitDataItem(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider)
            : base(dataItemDefinition, device, stringProvider)
        {         
        }

        /// <summary>
        /// Returns empty for a null value. Codes 255 and 253 try the special unit variable's cached
        /// value first and then a synchronous device read. Every other case, or a special lookup
        /// that yields nothing, falls through to the base formatting.
        /// </summary>
        public override string GetFormatedText()
        {
            string spUnit = string.Empty;
            if (Value == null) return string.Empty;

            // The check compares string forms, so both an int 255 and the string "255" take this
            // branch.
            if (Value.ToString() == "255" || Value.ToString() == "253")
            {
                // get the def for the unit as we need to determine if it is a fixed (fixedvariable) or variable (variable) type
                VariableDefinition dataItemDefinition = _Device.GetVariableDefinition(Name);

                // The definition is looked up by this item's own name, because that definition
                // names the special unit variable.
                if (dataItemDefinition == null) return string.Empty;

                IVariable specialUnitItem = _Device.GetOrCreateVariable(dataItemDefinition.SpecialUnit);

                // There is already a variable specified with the sepecial variable name.  
                // use this value.
                if (specialUnitItem.Value != null)
                {
                    // spUnit is set only for the debug log; the return reads the variable's value
                    // again.
                    spUnit = specialUnitItem.Value.ToString();
                    Log.Debug(" Special Unit for " + dataItemDefinition.SpecialUnit + " is : " + spUnit);
                    return specialUnitItem.Value.ToString();
                }
                else
                {
                    // variable hasnt been read so we need to read from the device.                    
                    ItemCollection itemList = new ItemCollection(); ;
                    itemList.Add(new Item(dataItemDefinition.SpecialUnit));

                    DiagnosticInfoCollection diagInfo;
                    // Blocks until the device answers, with Priority set to 1 on the operation
                    // context. Diagnostic info is received but not examined.
                    ItemValueResultCollection result = _Device.ReadSync(new OperationContext() { Priority = 1 }, itemList, out diagInfo);

                    // A null result, or a null value for the special unit, drops through to the
                    // base formatting below.
                    if (result != null && result[dataItemDefinition.SpecialUnit].Value != null)
                    {
                        spUnit = result[dataItemDefinition.SpecialUnit].Value.ToString();
                        Log.Debug(" Read Special unit from device. Special Unit for " + dataItemDefinition.SpecialUnit + " is : " + spUnit);
                        return spUnit;
                    }
                }
            }
            
            return base.GetFormatedText();
        }
    }
}
