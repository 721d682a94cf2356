/*
 * Holds the state and notification code that data items share: the definition, the owning device,
 * the user and device values, and flags such as hot, invalid, dynamic, visible and enabled. The
 * Value setter delegates to the virtual SetValue, so subclasses decide how a value is stored.
 * Status is derived rather than set on its own: the IsHot, IsInvalidData and IsDynamicData setters
 * each overwrite it, so whichever of them runs last decides it. BindablePVDataItem and
 * BindablePVLabelDataItem map device results onto enumeration entries, either by reading a linked
 * variable from the device or by showing a localized entry name.
 */
#region

using System;
using System.Linq;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Core;

using SOLRELIO.Localization;
using SOLRELIO.Network;

using SOLRELIO.Util;

#endregion

namespace SOLRELIO.Data
{
    public abstract class DataItemBase : SOLRELIOBase
    {
        /// <summary>
        /// Resolved through the device on every access, so a device must be present whenever it is
        /// used.
        /// </summary>
        protected IResourceProvider _ResourceProvider
        {
            get { return _Device.ResourceProvider; }
        }

        protected IDevice _Device;

        #region Events

        public event
            DataItemEventArgs.DataItemValueChangedEventDelegate
            UserChangedDataItem
        {
            add { _UserChangedDataItem += value; }
            remove { _UserChangedDataItem -= value; }
        }

        public event
            DataItemEventArgs.DataItemValueChangedEventDelegate
            DeviceValueChanged
        {
            add { _DeviceValueChanged += value; }
            remove { _DeviceValueChanged -= value; }
        }

        public event
            DataItemEventArgs.DataItemReadEventDelegate
            ReadCompleted
        {
            add { _ReadCompleted += value; }
            remove { _ReadCompleted -= value; }
        }

        #endregion Events

        #region Events dispatching

        private DataItemEventArgs.DataItemValueChangedEventDelegate _UserChangedDataItem;
        private DataItemEventArgs.DataItemValueChangedEventDelegate _DeviceValueChanged;
        private DataItemEventArgs.DataItemReadEventDelegate _ReadCompleted;


        /// <summary>
        /// These raisers always pass this item as sender, whatever sender argument they receive.
        /// </summary>
        protected void OnDeviceValueChanged(object sender, DataItemEventArgs e)
        {
            if (_DeviceValueChanged != null)
            {
                _DeviceValueChanged(this, e);
            }
        }

        protected void OnReadCompleted(object sender, DataItemEventArgs e)
        {
            if (_ReadCompleted != null)
            {
                _ReadCompleted(this, e);
            }
        }

        protected void OnUserValueChanged(object sender, DataItemEventArgs e)
        {
            if (_UserChangedDataItem != null)
            {
                _UserChangedDataItem(this, e);
            }
        }

        #endregion Events dispatching

        #region internal data

        /// <summary>
        /// _DeviceValue is the last value read from the device and _UserValue the value shown and
        /// edited; DataItem marks the item hot when the two differ.
        /// </summary>
        protected object _DeviceValue;
        protected object _UserValue;
        protected bool _IsChecked;
        /// <summary>
        /// Status starts as Good, and visible and enabled start as true; every other flag starts
        /// false.
        /// </summary>
        private IOStatus _Status = IOStatus.Good;
        protected bool _IsHot;
        protected bool _TextChangeNotify;

        protected bool _IsVisible = true;
        private bool _isHighlight;
        private string _label = string.Empty;
        protected bool _IsEnabled = true;
        protected bool _IsInvalidData;
        protected bool _IsDynamicData;

        #endregion internal data

        #region Constructor

        protected
        DataItemBase(VariableDefinition dataItemDefinition, IDevice device,
                     IResourceProvider stringProvider)
        {
            Definition = dataItemDefinition;
            _Device = device;
        }

        #endregion Constructor

        #region Properties

        public VariableDefinition Definition { get; protected set; }

       
        /// <summary>
        /// True unless Source is exactly Application or Screen, so a null source, Device or any
        /// other source counts as a device item.
        /// </summary>
        public bool IsDeviceItem
        {
            get
            {
                return (Definition.Source == "Device" ||
                         (Definition.Source != "Application" && Definition.Source != "Screen"));
            }
        }

        public bool IsStaticItem
        {
            get { return Definition.StorageType == "Static"; }
        }

        public object DeviceValue
        {
            get { return _DeviceValue; }
            set
            {
                _DeviceValue = value;
                OnPropertyChanged("DeviceValue");
            }
        }

        /// <summary>
        /// Writes go through the virtual SetValue; if it throws, the error is logged and the value
        /// is reset to null.
        /// </summary>
        public object Value
        {
            get { return _UserValue; }
            set
            {
                try
                {
                    SetValue(value);
                }
                catch (Exception ex)
                {
                    Log.Error("Terminal Image Could not found", ex);
                    _UserValue = null;
                }
            }
        }

        public bool Checked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("Checked");
            }
        }


        public IOStatus Status
        {
            get { return _Status; }
            set
            {
                _Status = value;
                OnPropertyChanged("Status");
            }
        }

        public bool IsHot
        {
            get { return _IsHot; }
            set
            {
                _IsHot = value;
                OnPropertyChanged("IsHot");
                // Setting the hot flag gives Edit, or Error when the data is invalid; clearing it
                // gives OnDynamicRead for dynamic items and Good otherwise. IsInvalidData must
                // already be current here, which is why SetUserValue sets it first.
                if (value)
                {
                    if (!(_IsInvalidData))
                    {
                        Status = IOStatus.Edit;
                    }
                    else
                    {
                        Status = IOStatus.Error;
                    }
                }
                else
                {
                    if (_IsDynamicData)
                        Status = IOStatus.OnDynamicRead;
                    else
                        Status = IOStatus.Good;
                }
            }
        }

        public bool IsInvalidData
        {
            get { return _IsInvalidData; }
            set
            {
                _IsInvalidData = value;
                OnPropertyChanged("IsInvalidData");
                // Unlike IsHot, clearing the invalid flag always returns Status to Good, even for
                // a hot or dynamic item, until another of these setters runs.
                if (value)
                {
                    Status = IOStatus.Error;
                }
                else
                {
                    Status = IOStatus.Good;
                }
            }
        }

        public bool IsDynamicData
        {
            get { return _IsDynamicData; }
            set
            {
                _IsDynamicData = value;
                OnPropertyChanged("IsDynamicData");
                // Setting the dynamic flag gives OnDynamicRead, or Error for invalid data.
                // Clearing it always gives Good, even while the item is hot.
                if (value)
                {
                    if (!(_IsInvalidData))
                    {
                        Status = IOStatus.OnDynamicRead;
                    }
                    else
                    {
                        Status = IOStatus.Error;
                    }
                }
                else
                {
                    Status = IOStatus.Good;
                }
            }
        }

        public bool Visible
        {
            get { return _IsVisible; }
            set
            {
                _IsVisible = value;
                OnPropertyChanged("Visible");
            }
        }

        public bool Enabled
        {
            get { return _IsEnabled; }
            set
            {
                _IsEnabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        public string Name
        {
            get { return Definition.Name; }
        }

        public bool IsHighlight
        {
            get { return _isHighlight; }
            set
            {
                _isHighlight = value;
                OnPropertyChanged("IsHighlight");
            }
        }

        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        #endregion Properties

        /// <summary>
        /// Hides the base raiser and logs and swallows any exception from a handler, so the setters
        /// above carry on after it. It raises the event through the base class's _PropertyChanged
        /// field.
        /// </summary>
        protected new void OnPropertyChanged(string propertyName)
        {
            try
            {
                if (_PropertyChanged != null)
                    _PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
            catch (Exception ex)
            {
                Log.Error("Property changed", ex);
            }
        }

        #region Methods

        /// <summary>
        /// Builds a name-only Item for each GroupItemDefinition child of the definition's
        /// RelatedItems element. A missing element, an element that is not a group, or a group with
        /// no children yields an empty collection.
        /// </summary>
        public virtual ItemCollection GetRelatedDataItems()
        {
            SOLRELIO.Data.ItemCollection itemCollection = new SOLRELIO.Data.ItemCollection();
            if (Definition.ContainsElement("RelatedItems"))
            {
                SOLRELIO.Common.GroupDefinition groupDefinition = Definition.GetElement("RelatedItems") as SOLRELIO.Common.GroupDefinition;
                if (groupDefinition != null)
                {
                    if (groupDefinition.Children != null)
                    {
                        var reletedItemDefinitions = groupDefinition.Children.OfType<SOLRELIO.Common.GroupItemDefinition>();
                        foreach (SOLRELIO.Common.GroupItemDefinition def in reletedItemDefinitions)
                        {
                            SOLRELIO.Data.Item item = new Item();
                            item.Name = def.Name;
                            itemCollection.Add(item);
                        }
                    }
                }
            }
            return itemCollection;
        }

        /// <summary>
        /// Does nothing here; the Bindable subclasses override it to react to the read result of a
        /// related item.
        /// </summary>
        public virtual void UpdateRelatedItem(ItemValueResult itemValueResult)
        { }

        ///<summary>
        /// Set the value of the data item. 
        ///</summary>

        public virtual void SetValue(object value)
        {
            // Plain store with no notification; DataItem and the Bindable subclasses override it
            // to raise change events.
            _UserValue = value;
        }

        #endregion Methody

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // After disposal Definition is null, so Name, IsDeviceItem and the other members
                // that read it can no longer be used.
                Definition = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Shows the value of another device variable chosen through the enumeration: the entry whose
    /// value matches the related item's result names the variable to read.
    /// </summary>
    public class BindablePVDataItem : EnumDataItem
    {
        public BindablePVDataItem(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider)
            : base(dataItemDefinition, device, stringProvider)
        { }

        private DataItem GetOrCreateBindableDataItem(string dataItemName)
        {
            return _Device.CreateBindableDataItem(dataItemName);
        }

        public override void UpdateRelatedItem(ItemValueResult itemValueResult)
        {
            Guard.ArgumentNotNull(itemValueResult, "itemValueResult");

            // The loop stops at the first entry or result without a value, and at a matching entry
            // whose variable has no definition. A matching entry whose read fails or returns null
            // lets the search continue.
            foreach (EnumItem enumItem in Enumeration)
            {
                if (enumItem.Value == null || itemValueResult.Value == null)
                {
                    Log.Error("Enumeration item value missing");
                    return;
                }

                if (enumItem.Value.ToString() == itemValueResult.Value.ToString())
                {
                    VariableDefinition vaiableDefinition = _Device.GetVariableDefinition(enumItem.Name);
                    if (vaiableDefinition == null)
                    {
                        Log.Error("Not able to find the unit tag");
                        return;
                    }

                    object value = null;
                    // For an entry named Flow with value 2 and a result of 2, Flow is read from
                    // the device and stored in a bindable item obtained from the device. That
                    // item's formatted Text then becomes this item's Value.
                    var statusCode = _Device.Read(enumItem.Name, out value);
                    if (StatusCode.IsGood(statusCode) && value != null)
                    {
                        DataItem linkedDataItem = GetOrCreateBindableDataItem(enumItem.Name);
                        if (linkedDataItem != null)
                        {
                            linkedDataItem.Value = value;
                            Value = linkedDataItem.Text;
                        }
                        break;
                    }
                }
            }
        }

        public override void SetValue(object value)
        {
            // Anything this guard throws is not caught here and reaches the caller; through the
            // Value setter, that means a logged error and a null value.
            Guard.ArgumentNotNull(value, "value");

            bool isCurrentValueSetAsEnum = false;
            try
            {
                // An EnumItem is unwrapped to its value. Any other input is matched by text
                // against each entry's value, so 2 matches an entry whose value prints as 2.
                if (value is EnumItem)
                {
                    CurrentEnumDataValue = value as EnumItem;
                    _UserValue = CurrentEnumDataValue.Value;
                }
                else
                {
                    foreach (EnumItem enumItem in Enumeration)
                    {
                        if (enumItem.Value.ToString() == value.ToString())
                        {
                            CurrentEnumDataValue = enumItem;
                            _UserValue = CurrentEnumDataValue.Value;
                            isCurrentValueSetAsEnum = true;
                            break;
                        }
                    }

                    // For Bool items with no direct match, "1" is looked up as the entry "True",
                    // and every other input, including "0" or "abc", is looked up as "False".
                    if (!isCurrentValueSetAsEnum && Definition.DataType == "Bool")
                    {
                        try
                        {
                            string boolVal = "False";
                            if (value.ToString() == "1")
                            {
                                boolVal = "True";
                            }
                            foreach (EnumItem enumItem in Enumeration)
                            {
                                if (enumItem.Value.ToString() == boolVal.ToString())
                                {
                                    CurrentEnumDataValue = enumItem;
                                    _UserValue = CurrentEnumDataValue.Value;
                                    isCurrentValueSetAsEnum = true;
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error("SetValue Exception occured", ex);
                        }
                    }

                    // Unmatched input is stored as it is and the current entry is cleared. An
                    // entry with a null value makes the comparison throw, which the outer catch
                    // logs; the Value and Text notifications are raised in every case.
                    if (!isCurrentValueSetAsEnum)
                    {
                        _UserValue = value;
                        CurrentEnumDataValue = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error in SetValue ", ex);
            }

            OnPropertyChanged("Value");
            OnPropertyChanged("Text");
        }
    }

    /// <summary>
    /// Shows the localized name of the enumeration entry that matches the related item's result.
    /// </summary>
    public class BindablePVLabelDataItem : EnumDataItem
    {
        public BindablePVLabelDataItem(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider)
            : base(dataItemDefinition, device, stringProvider)
        { }

        public override void UpdateRelatedItem(ItemValueResult itemValueResult)
        {
            Guard.ArgumentNotNull(itemValueResult, "itemValueResult");

            foreach (EnumItem enumItem in Enumeration)
            {
                if (enumItem.Value == null || itemValueResult.Value == null)
                {
                    Log.Error("Enumeration item value missing");
                    return;
                }

                // The result is parsed on every pass, and text that is not numeric parses as 0. A
                // result of 251 sets the localized None text, but the loop continues, so an entry
                // whose value is also 251 replaces it with that entry's name.
                int valInt = 0;
                int.TryParse(itemValueResult.Value.ToString(), out valInt);

                if (valInt == 251)
                {
                    Value = _ResourceProvider.GetString("None");
                }

                // Returns at the first match; with no match, Value stays as it was, or as None for
                // 251.
                if (enumItem.Value.ToString() == itemValueResult.Value.ToString())
                {
                    Value = _ResourceProvider.GetString(enumItem.Name);
                    return;
                }
            }
        }
    }
}
