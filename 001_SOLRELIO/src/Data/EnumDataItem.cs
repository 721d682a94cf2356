/*
 * Binds a device variable to a list of choices built from an enumeration definition and keeps a
 * selected item in step with the value. The constructor attaches the named enumeration and
 * subscribes to language changes. AttachEnumeration clears the list, stores the definition and
 * calls the overridable RefreshEnumItems. Values from the device, the user or code are matched to
 * items by comparing ToString forms, and the match becomes CurrentEnumDataValue. PropertyChanged
 * notices for Value, Text and Enumeration tell bound views to refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.Util;
namespace SOLRELIO.Data
{
  public class EnumDataItem : DataItem
  {
    /// <summary>
    /// Set by AttachEnumeration; it stays null when the definition names no enumeration, and then
    /// RefreshEnumItems adds nothing.
    /// </summary>
    protected EnumerationDefinition _EnumerationDefinition;
    private EnumItem _CurrentEnumDataValue;
    public EnumDataItem(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider) : base(dataItemDefinition, device, stringProvider)
    {
      // Created before attaching, so RefreshEnumItems always has a list to add to, even when no
      // enumeration is named.
      Enumeration = new Enumeration();
      if (!string.IsNullOrEmpty(Definition.Enum))
      {
        _ResourceProvider.LanguageChanged += ResourceProvider_LanguageChanged;
        AttachEnumeration(_Device.FDADeviceConfiguration.GetEnumeration(Definition.Enum));
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        _ResourceProvider.LanguageChanged -= ResourceProvider_LanguageChanged;
        if (Enumeration != null)
        {
          Enumeration.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    public virtual void AttachEnumeration(EnumerationDefinition enumerationDefinition)
    {
      // Old items are cleared, and the selection reset, before the definition is swapped. Then the
      // list is rebuilt and views are told Enumeration changed.
      RemoveAllEnumItems();
      _EnumerationDefinition = enumerationDefinition;
      RefreshEnumItems();
      OnPropertyChanged("Enumeration");
    }

    private void ResourceProvider_LanguageChanged(string culture)
    {
      // Rebuilding creates new EnumItem objects with freshly localized text and clears the
      // selection, so the selection is found again by matching Value's string form.
      AttachEnumeration(_EnumerationDefinition);
      if (Value != null)
      {
        CurrentEnumDataValue = Enumeration.FirstOrDefault(i => i.Value != null && i.Value.ToString() == Value.ToString());
      }
    }

    public Enumeration Enumeration { get; set; }

    public override string GetFormatedText()
    {
      if (Value == null)
      {
        return string.Empty;
      }

      // Returns the text of the first item whose value string equals Value's string; for example,
      // Value 2 matches an item with value 2. With no match, Value.ToString() is returned. An
      // exception while comparing is logged and also ends in that fallback.
      try
      {
        foreach (EnumItem item in Enumeration)
        {
          if (item.Value.ToString() == Value.ToString())
          {
            return item.Text;
          }
        }
      }
      catch (Exception ex)
      {
        Log.Error("Error while formatting", ex);
      }

      return Value.ToString();
    }

    public override void SetValue(object value)
    {
      Guard.ArgumentNotNull(value, "value");
      bool found = false;
      try
      {
        // An EnumItem argument is selected as given, without checking that it is in Enumeration.
        if (value is EnumItem)
        {
          CurrentEnumDataValue = value as EnumItem;
          // OldValue keeps the previous _UserValue before it is replaced by the item's value.
          OldValue = _UserValue;
          _UserValue = CurrentEnumDataValue.Value;
        }
        else
        {
          foreach (EnumItem item in Enumeration)
          {
            if (item.Value.ToString() == value.ToString())
            {
              CurrentEnumDataValue = item;
              OldValue = _UserValue;
              _UserValue = CurrentEnumDataValue.Value;
              found = true;
              break;
            }
          }

          // For Bool variables, an unmatched value is retried as "True" when its text is "1" and
          // "False" otherwise. For example, 0 becomes "False" and matches an item whose value is
          // false.
          if (!found && Definition.DataType == "Bool")
          {
            try
            {
              string s = "False";

              if (value.ToString() == "1")
              {
                s = "True";
              }

              foreach (EnumItem item in Enumeration)
              {
                if (item.Value.ToString() == s.ToString())
                {
                  CurrentEnumDataValue = item;
                  OldValue = _UserValue;
                  _UserValue = CurrentEnumDataValue.Value;
                  found = true;
                  break;
                }
              }
            }
            catch (Exception er)
            {
              Log.Error("SetValue Exception occured", er);
            }
          }

          // No match clears both the user value and the selection, with the old user value kept in
          // OldValue.
          if (!found)
          {
            OldValue = _UserValue;
            _UserValue = null;
            CurrentEnumDataValue = null;
          }
        }
      }
      catch (Exception ex)
      {
        Log.Error("Error in SetValue ", ex);
      }

      // These notifications are raised even after a logged exception.
      OnPropertyChanged("Value");
      OnPropertyChanged("Text");
    }

    /// <summary>
    /// Unlike SetValue, this assigns the Value property and sets IsHot as requested, and a hot item
    /// ignores device updates in SetDeviceValue. When nothing matches, Value is cleared but IsHot
    /// is left unchanged.
    /// </summary>
    public void SetManualValue(object value, bool setHot)
    {
      Guard.ArgumentNotNull(value, "value");
      bool found = false;
      if (value is EnumItem)
      {
        CurrentEnumDataValue = value as EnumItem;
        OldValue = _UserValue;
        Value = CurrentEnumDataValue.Value;
        IsHot = setHot;
        return;
      }

      foreach (EnumItem item in Enumeration)
      {
        if (item.Value.ToString() == value.ToString())
        {
          CurrentEnumDataValue = item;
          OldValue = _UserValue;
          Value = CurrentEnumDataValue.Value;
          IsHot = setHot;
          found = true;
          break;
        }
      }

      if (!found)
      {
        CurrentEnumDataValue = null;
        OldValue = _UserValue;
        Value = null;
      }
    }

    public override void SetUserValue(object value)
    {
      Guard.ArgumentNotNull(value, "value");
      bool found = false;
      try
      {
        float number1 = 0;
        // A string that does not parse as a float is matched against item Text or Name, such as a
        // displayed label. Numbers, numeric strings and other objects go to the value match below.
        if (value is string && !float.TryParse(value as string, out number1))
        {
          // An unmatched text leaves the current selection and user value untouched.
          foreach (EnumItem item in Enumeration)
          {
            if (item.Text.ToString() == value.ToString() || item.Name.ToString() == value.ToString())
            {
              CurrentEnumDataValue = item;
              OldValue = _UserValue;
              // The base SetUserValue receives the item's value, not the text that was entered.
              base.SetUserValue(CurrentEnumDataValue.Value);
              found = true;
              break;
            }
          }
        }
        else
        {
          if (value is EnumItem)
          {
            CurrentEnumDataValue = value as EnumItem;
            OldValue = _UserValue;
            base.SetUserValue(CurrentEnumDataValue.Value);
          }
          else
          {
            foreach (EnumItem item in Enumeration)
            {
              if (value != null && item.Value.ToString() == value.ToString())
              {
                CurrentEnumDataValue = item;
                OldValue = _UserValue;
                base.SetUserValue(CurrentEnumDataValue.Value);
                found = true;
                break;
              }
            }
          }

          if (!found)
          {
            CurrentEnumDataValue = null;
            OldValue = _UserValue;
            _UserValue = null;
          }
        }
      }
      catch (Exception ex)
      {
        Log.Error("error while setting user value ", ex);
      }

      OnPropertyChanged("Value");
      OnPropertyChanged("Text");
    }


    /// <summary>
    /// Stores a raw value without matching it: a new EnumItem named after the value's string
    /// becomes the selection, even though it is not in Enumeration. The value must not be null,
    /// since ToString is called on it.
    /// </summary>
    public void SetDataItemValue(object value)
    {
      OldValue = _UserValue;
      _UserValue = value;
      CurrentEnumDataValue = new EnumItem(value.ToString(), value);
      OnPropertyChanged("Value");
    }
    public override void SetDeviceValue(ItemValueResult itemValueResult)
    {
      Guard.ArgumentNotNull(itemValueResult, "itemValueResult");

      // Dont allow to update hot pending value from device
      if (IsHot)
      {
        return;
      }

      try
      {
        ForceSetDeviceValue(itemValueResult);
      }
      catch (Exception ex)
      {
        Log.Error("Exception in SetDeviceValue", ex);
      }
    }

    public void SetCurrentEnumItem()
    {
      if (Value == null)
      {
        return;
      }

      // An exact string match is tried first. Only then is each item compared again through an
      // Int32 conversion; for example, a Value of "02" matches an item with value 2 only in the
      // second pass.
      EnumItem exactItem = Enumeration.FirstOrDefault(i => i.Value != null && i.Value.ToString() == Value.ToString());
      if (exactItem != null)
      {
        SetCurrentDataItem(exactItem);
        return;
      }

      foreach (EnumItem item in Enumeration)
      {
        try
        {
          if (item.Value.ToString() == Value.ToString() || Convert.ToInt32(item.Value) == Convert.ToInt32(Value))
          {
            SetCurrentDataItem(item);
            return;
          }
        }
        catch (Exception err)
        {
          // An item whose value cannot convert to Int32 is logged and the loop moves on to the
          // next item.
          Log.Error("Exception Captured in SetCurrentEnumItem()", err);
        }
      }
    }

    public override void ForceSetDeviceValue(ItemValueResult itemValueResult)
    {
      Guard.ArgumentNotNull(itemValueResult, "itemValueResult");
      // A null device value is ignored entirely. Otherwise SetValue picks a matching item, and
      // SetDeviceValueInternal stores the device value. SetCurrentEnumItem then reselects from the
      // resulting Value, which also allows the Int32 fallback match.
      if (itemValueResult.Value != null)
      {
        try
        {
          SetValue(itemValueResult.Value);
        }
        catch (Exception err)
        {
          Value = null;
          Log.Error("Exception Captured in " + err.Message ?? "", err);
        }

        SetDeviceValueInternal(itemValueResult.Value);
        SetCurrentEnumItem();
        OnPropertyChanged("Value");
      }
    }


    /// <summary>
    /// Returns the variable named by a StandardUnit property when the definition has one, otherwise
    /// this item's own definition; RefreshEnumItems converts item values by its DataType.
    /// </summary>
    protected VariableDefinition GetAssociatedDataItemDefinition()
    {
      VariableDefinition dataItemDefinitionReference = Definition;
      if (dataItemDefinitionReference.ContainsElement("StandardUnit"))
      {
        var stdUnitProperty = dataItemDefinitionReference.GetElement("StandardUnit") as PropertyDefinition;
        if (stdUnitProperty != null)
        {
          dataItemDefinitionReference = _Device.FDADeviceConfiguration.GetDataItemTag(stdUnitProperty.Value);
        }
      }

      return dataItemDefinitionReference;
    }

    /// <summary>
    /// The write carries Value under this item's Name, not the selected item's text.
    /// </summary>
    public override ItemValue GetWritableValue()
    {
      ItemValue itemValue = new ItemValue(new ItemIdentifier(Name));
      itemValue.Value = Value;
      return itemValue;
    }

    public override Item GetItemToRead()
    {
      Item item = null;
      item = new Item(new ItemIdentifier(Name));
      return item;
    }


    public virtual void RefreshEnumItems()
    {
      if (_EnumerationDefinition != null)
      {
        foreach (EnumItemDefinition useItemDef in _EnumerationDefinition.Children.OfType<EnumItemDefinition>())
        {
          if (string.IsNullOrEmpty(useItemDef.IncludeIf) || _Device.IsFeatureSetMatch(useItemDef.IncludeIf))
          {
            VariableDefinition dataItemDefinition = GetAssociatedDataItemDefinition();

            object itemValue = useItemDef.Value;
            // Raw string values are converted to the associated data type. For Bool, a
            // one-character value is true only if it is "1", and longer values go through
            // bool.TryParse, giving false on failure. Integer types and the default case parse as
            // int, Float parses as float, and both leave 0 on failure. An empty value is kept as
            // the raw string.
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

            // The item text is the localized prefix and delimiter, when a prefix is set, followed
            // by the localized label.
            string tmpLabel = string.Empty;
            if (!string.IsNullOrWhiteSpace(useItemDef.PrefixLabel))
            {
              tmpLabel += _ResourceProvider.GetString(useItemDef.PrefixLabel);
              tmpLabel += useItemDef.Delimiter;
            }

            tmpLabel += _ResourceProvider.GetString(useItemDef.Label);

            EnumItem item = new EnumItem(useItemDef.Name, itemValue, tmpLabel);
            item.EnumItemDefinition = useItemDef;
            AddEnumItem(item);
          }
        }
      }

      // A selection not contained in the rebuilt list is dropped. AttachEnumeration has already
      // cleared it, so this matters when RefreshEnumItems is called on its own.
      if (CurrentEnumDataValue != null && !Enumeration.Contains(CurrentEnumDataValue))
      {
        CurrentEnumDataValue = null;
      }

      // Each item, taken in text order, is moved to the end of the list; after every item has
      // moved once, the list is in text order. OrderBy buffers the whole sequence on its first
      // read, so the loop does not enumerate the list it is changing.
      if (Definition.IsSort)
      {
        var sortedList = Enumeration.OrderBy(variable => variable.Text);
        foreach (EnumItem item in sortedList)
        {
          Enumeration.Remove(item);
          Enumeration.Add(item);
        }
      }
    }

    /// <summary>
    /// Addes an enumItem to  Enum Collection.
    /// All Public Add Functions of this class use this function to add an enumItme. You can overwrite this method in derived classes for special cases. 
    /// </summary>
    /// <param name="enumItem"></param>
    public void AddEnumItem(string Item)
    {
      // The name is looked up in the current Enumeration with GetEnumItem, and the result is
      // passed to the Guard check before being added and watched.
      EnumItem dataValue = GetEnumItem(Item);
      Guard.ArgumentNotNull(dataValue, "dataValue");
      Enumeration.Add(dataValue);
      dataValue.PropertyChanged += dataValue_PropertyChanged;
    }


    public void AddEnumItem(EnumItem dataValue)
    {
      Guard.ArgumentNotNull(dataValue, "dataValue");
      Enumeration.Add(dataValue);
      // Each added item is watched so that a change to its Visible property raises an Enumeration
      // change.
      dataValue.PropertyChanged += dataValue_PropertyChanged;
    }

    private void dataValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "Visible")
      {
        OnPropertyChanged("Enumeration");
      }
    }

    /// <summary>
    /// The selected EnumItem For this Variable.
    /// </summary>
    public EnumItem CurrentEnumDataValue
    {
      get
      {
        return _CurrentEnumDataValue;
      }

      set
      {
        _CurrentEnumDataValue = value;
      }
    }

    /// <summary>
    /// Gets the current selected EnumItem.
    /// </summary>
    /// <returns>The EnumItem currently Selected or Null if non is currently Selected</returns>
    public EnumItem GetCurrentDataItem()
    {
      return _CurrentEnumDataValue;
    }

    /// <summary>
    /// Sets the currently selected EnumItem.
    /// </summary>
    /// <param name="selectedDataItem"></param>
    public void SetCurrentDataItem(EnumItem selectedDataItem)
    {
      Guard.ArgumentNotNull(selectedDataItem, "selectedDataItem");
      CurrentEnumDataValue = selectedDataItem;
      // This goes through the Value property setter, whereas SetValue writes _UserValue.
      Value = selectedDataItem.Value;
      OnPropertyChanged("Value");
    }

    /// <summary>
    /// Sets the currently selected EnumItem by index.
    /// </summary>
    /// <param name="index"></param>
    public void SetCurrentDataItem(int index)
    {
      EnumItem item = GetEnumItem(index);
      SetCurrentDataItem(item);
    }

    /// <summary>
    /// Sets the currently selected EnumItem by name.
    /// </summary>
    /// <param name="name"></param>
    public void SetCurrentDataItem(string name)
    {
      EnumItem item = GetEnumItem(name);
      SetCurrentDataItem(item);
    }

    public void SetEnumCurrentDataItem(string value)
    {
      // Finds the item definition whose value matches the string, then selects the list item that
      // has that definition's name.
      EnumItemDefinition itemDefinition = _EnumerationDefinition.GetItemMatchingValue(value);
      SetCurrentDataItem(itemDefinition.Name);
    }

    /// <summary>
    /// Check whether the item name is the currently selected EnumItem
    /// </summary>
    /// <param name="item"></param>
    /// <returns>True if selected enum item is given one otherwise falls</returns>
    public bool IsSelectedEnumItem(string enumItem)
    {
      Guard.StringNotNullOrEmpty(enumItem, "enumItem");
      bool val = false;
      if (CurrentEnumDataValue != null && enumItem.Equals(CurrentEnumDataValue.Name))
      {
        val = true;
      }

      return val;
    }

    public EnumItem GetEnumItem(int index)
    {
      return Enumeration[index];
    }

    /// <summary>
    /// Remove the EnumItem with the corespnding Index.
    /// </summary>
    /// <param name="index"></param>
    public void RemoveEnumItem(int index)
    {
      EnumItem enumItem = Enumeration[index];
      RemoveEnumItem(enumItem);
    }

    public void RemoveAllEnumItems()
    {
      Enumeration.Clear();
      CurrentEnumDataValue = null;
    }

    public void RemoveEnumItem(EnumItem enumItem)
    {
      Guard.ArgumentNotNull(enumItem, "enumItem");

      // Removal by item raises an Enumeration change itself; RemoveAllEnumItems does not, and
      // leaves that to callers such as AttachEnumeration.
      Enumeration.Remove(enumItem);
      OnPropertyChanged("Enumeration");
    }

    public void RemoveEnumItem(string name)
    {
      EnumItem item = GetEnumItem(name);
      if (item != null)
      {
        RemoveEnumItem(item);
      }
    }


    public void ShowItem(int index)
    {
      EnumItem item = GetEnumItem(index);
      ShowItem(item);
    }

    public void ShowItem(string name)
    {
      EnumItem item = GetEnumItem(name);
      ShowItem(item);
    }

    public void ShowItem(EnumItem enumItem)
    {
      Guard.ArgumentNotNull(enumItem, "enumItem");
      enumItem.Visible = true;
    }


    public void HideItem(int index)
    {
      EnumItem item = GetEnumItem(index);
      HideItem(item);
    }

    public void HideItem(string name)
    {
      EnumItem item = GetEnumItem(name);
      HideItem(item);
    }

    public void HideItem(EnumItem enumItem)
    {
      Guard.ArgumentNotNull(enumItem, "enumItem");
      // Hidden items stay in Enumeration but are left out by ToArray.
      enumItem.Visible = false;
    }


    /// <summary>
    /// Gets the EnumItem with the corresponding name or null if no item is found.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public EnumItem GetEnumItem(string name)
    {
      return Enumeration.GetEnumItem(name);
    }

    public void Refresh()
    {
      OnPropertyChanged("Enumeration");
    }

    public EnumItem[] ToArray()
    {
      List<EnumItem> items = new List<EnumItem>();
      foreach (EnumItem item in Enumeration)
      {
        if (item.Visible)
        {
          items.Add(item);
        }
      }

      return items.ToArray();
    }

    public override void OnCultureChanged(string culture)
    {
      Guard.StringNotNullOrEmpty(culture, "culture");
      foreach (EnumItem item in Enumeration)
      {
        // Each item's text is rewritten in place from its stored definition, in the same prefix,
        // delimiter and label order as RefreshEnumItems; items without a definition keep their
        // text. The selected item's new text is also copied to Text.
        if (item.EnumItemDefinition != null)
        {
          string tmpLabel = string.Empty;
          if (!string.IsNullOrWhiteSpace(item.EnumItemDefinition.PrefixLabel))
          {
            tmpLabel += _ResourceProvider.GetString(item.EnumItemDefinition.PrefixLabel);
            tmpLabel += item.EnumItemDefinition.Delimiter;
          }

          tmpLabel += _ResourceProvider.GetString(item.EnumItemDefinition.Label);
          item.Text = tmpLabel;
          if (item == CurrentEnumDataValue)
          {
            Text = tmpLabel;
          }
        }
      }

      OnPropertyChanged("Enumeration");
      OnPropertyChanged("Value");
    }
  }
}
