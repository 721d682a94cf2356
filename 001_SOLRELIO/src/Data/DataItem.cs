/*
 * Models one bindable process variable, holding the value the user sees and edits, the last value
 * read from the device, and status flags that the setters keep in step. User edits enter through
 * SetUserValue, either directly or via Text and UserValue. It converts the input to the
 * definition's data type, records the validation state and marks the item hot when the result
 * differs from the device value. Device reads enter through SetDeviceValue or ForceSetDeviceValue,
 * which record the device value and replace the user value only when the code allows it.
 * DateDataItem overrides formatting to render dates, and DataItemCollection indexes items by name.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Core;
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.Util;

#endregion

namespace SOLRELIO.Data
{
    public class DataItem : DataItemBase, IDataItem, ILocalizable, IDataErrorInfo
    {
        #region Events

        public event DataItemEventArgs.DataItemHiddenEventDelegate DataItemHidden
        {
            add { _DataItemHidden += value; }
            remove { _DataItemHidden -= value; }
        }

        public event DataItemEventArgs.DataItemVisibleEventDelegate DataItemVisible
        {
            add { _DataItemVisible += value; }
            remove { _DataItemVisible -= value; }
        }

        public event DataItemEventArgs.DataItemEnabledEventDelegate DataItemEnabled
        {
            add { _DataItemEnabled += value; }
            remove { _DataItemEnabled -= value; }
        }

        public event DataItemEventArgs.DataItemDisabledEventDelegate DataItemDisabled
        {
            add { _DataItemDisabled += value; }
            remove { _DataItemDisabled -= value; }
        }

        #endregion Events

        #region Fields

        /// <summary>
        /// Backing delegates for the four events; each stays null until a handler is added, and the
        /// raisers below check for that before invoking.
        /// </summary>
        private DataItemEventArgs.DataItemHiddenEventDelegate _DataItemHidden;
        private DataItemEventArgs.DataItemVisibleEventDelegate _DataItemVisible;
        private DataItemEventArgs.DataItemEnabledEventDelegate _DataItemEnabled;
        private DataItemEventArgs.DataItemDisabledEventDelegate _DataItemDisabled;

        #endregion Fields

        #region Constructor

        ///<summary>Data Item Constructor.</summary>
        ///<param name="dataItemDefinition">Definition of the data item.</param>
        ///<param name="device">device.</param>
        ///<param name="stringProvider">IStringProvider.</param>
        public
        DataItem(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider)
            : base(dataItemDefinition, device, stringProvider)
        { }

        #endregion Constructor

        #region Properties

        ///<summary>
        ///Gets the formatted string value for the data item. 
        /// This property is useful for services implementing 
        /// text based protocols such as the IMTP protocol so the caller
        /// does not need to know about how to format the text.
        ///</summary>
        public virtual string Text
        {
            // Formatting failures are logged and turned into an empty string, so a bound control
            // receives text instead of an exception.
            get
            {
                try
                {
                    return GetFormatedText();
                }
                catch (Exception ex)
                {
                    Log.Error("error while format text", ex);
                }

                return string.Empty;
            }
            set
            {
                try
                {
                    // _TextChangeNotify starts false and is false until the first SetValue
                    // finishes; SetValue also clears it while raising its notifications. A write
                    // to Text before any value was set, or during those notifications, is
                    // therefore ignored instead of re-entering SetUserValue.
                    if (_TextChangeNotify)
                    {
                        SetUserValue(value);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Error in set user value ", ex);
                }
            }
        }

        /// <summary>
        /// UserValue and Value read the same field, but writing UserValue runs the full conversion
        /// and validation of SetUserValue, whereas writing Value only stores the value through
        /// SetValue.
        /// </summary>
        public object UserValue
        {
            get { return _UserValue; }
            set { SetUserValue(value); }
        }

        /// <summary>
        /// Holds the user value as it was before the most recent SetValue call.
        /// </summary>
        public object OldValue { get; set; }

        #endregion Properties

        #region DataItem Methods

        ///<summary>
        ///Gets the formatted string value for the data item. 
        /// This property is useful for services implementing 
        /// text based protocols such as the IMTP protocol so the caller
        /// does not need to know about how to format the text.
        ///</summary>
        public virtual string GetFormatedText()
        {
            // A null value formats as an empty string.
            if (Value == null)
                return string.Empty;

            if (Definition != null && Definition.IsAvoidNaN)
            {
                // With IsAvoidNaN set, a value whose text is NaN renders as empty text, because
                // removing NaN from that text leaves nothing.
                if (Value.ToString() == "NaN")
                {
                    try
                    {
                        return Value.ToString().Replace("NaN", string.Empty);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Error while formatting text", ex);
                    }
                }
            }

            string formattedItemValue;
            // In a culture that uses a dot, a Float item below 100000 shows five decimals, so 3.5
            // becomes 3.50000. At 100000 and above it uses exponent form with nine decimals, so
            // 123456 gives 1.234560000e+005, because the 0.00000 format is applied to the text
            // already produced and leaves it unchanged. Only the upper bound is checked, so
            // -200000 still takes the fixed form.
            if (Definition.DataType == "Float")
            {
                try
                {
                    var curValue = Convert.ToDouble(Value);
                    formattedItemValue = curValue >= 100000 ? String.Format("{0:0.00000}", curValue.ToString("e9").Trim('\0')) : String.Format("{0:0.00000}", Convert.ToDouble(Value));
                    return formattedItemValue;
                }
                catch (Exception ex)
                {
                    // When the conversion fails, the error is logged and the generic numeric path
                    // below is tried instead of returning.
                    Log.Error("Error while formatting text", ex);
                }
            }
            try
            {
                double value;
                var valResult = double.TryParse(Value.ToString(), out value);
                // Types other than String whose text parses as a double use the same 100000
                // threshold without fixed decimals, so an Int of 42 stays 42. Any other value is
                // returned as its text. NUL characters at either end are trimmed in every branch
                // here.
                if (valResult && Definition.DataType != "String")
                {
                    var curValue = Convert.ToDouble(Value);
                    formattedItemValue = curValue >= 100000 ? curValue.ToString("e9").Trim('\0') : Value.ToString().Trim('\0');
                    return formattedItemValue;
                }

                return Value.ToString().Trim('\0');
            }
            catch (Exception ex)
            {
                Log.Error("Error while formatting text ",ex);
            }

            return string.Empty;
        }

        ///<summary>
        ///Sets the value of the data item. This method is used only for data items
        /// defined in application.
        ///The location of storage of the data item (Device, Application or Screen) 
        /// is determined by Source attribute of data items.
        ///</summary>
        ///<param name="value">The value to assign.</param>
        public virtual void SetUserValue(object value)
        {
            try
            {
                // Any exception in these steps, including from this guard, is logged by the catch,
                // and the user-changed event is still raised after it.
                Guard.ArgumentNotNull(value, "value");
                // Empty input is ignored for every type except String. This return leaves the
                // method entirely, so the previous value stays and no event is raised.
                if (string.IsNullOrEmpty(value.ToString()) && Definition.DataType != "String")
                {
                    return;
                }
                // The raw input is stored first, so when conversion fails the item keeps showing
                // what the user typed while it is flagged invalid.
                Value = value;

                object curValue;
                // On success the converted native value replaces the raw input and the error is
                // cleared. On failure ValidationError holds res_InputStringNotCorrectFormat for
                // the IDataErrorInfo indexer.
                var isResult = SystemLanguageConvertor.ConvertValueToNativeType(Definition.DataType, value, out curValue);
                if (isResult)
                {
                    Value = curValue;
                    IsInvalidData = false;
                    ValidationError = null;
                }
                else
                {
                    IsInvalidData = true;
                    ValidationError = "res_InputStringNotCorrectFormat";
                }
                // IsHot is set after IsInvalidData because its setter reads that flag. A valid
                // value that differs from the device value gives Status Edit, an invalid one gives
                // Error, and a value equal to the device value clears the hot state.
                ValueComparer valueComparer = new ValueComparer(Definition.DataType);
                IsHot = valueComparer.Comapre(_DeviceValue, Value) != 0;
            }
            catch (Exception ex)
            {
                Log.Error("Exception Occured while setting the UserValue to the DataItem", ex);
            }

            OnUserValueChanged(this, new DataItemEventArgs(this));
        }

        /// <summary>
        /// Protected raisers for subclasses; each passes this item in new event args and does
        /// nothing when no handler is attached.
        /// </summary>
        protected void OnDataItemHidden()
        {
            if (_DataItemHidden != null)
            {
                _DataItemHidden(this, new DataItemEventArgs(this));
            }
        }

        protected void OnDataItemVisible()
        {
            if (_DataItemVisible != null)
            {
                _DataItemVisible(this, new DataItemEventArgs(this));
            }
        }

        protected void OnDataItemEnabled()
        {
            if (_DataItemEnabled != null)
            {
                _DataItemEnabled(this, new DataItemEventArgs(this));
            }
        }

        protected void OnDataItemDisabled()
        {
            if (_DataItemDisabled != null)
            {
                _DataItemDisabled(this, new DataItemEventArgs(this));
            }
        }

        /// <summary>
        /// Overrides the plain base store, so every value write, whether from the Value setter or
        /// from SetUserValue, records OldValue and raises notifications for Value, Text and
        /// UserValue. Setting the notify flag back to true at the end is also what first enables
        /// the Text setter.
        /// </summary>
        public override void SetValue(object value)
        {
            try
            {
                _TextChangeNotify = false; 
                OldValue = _UserValue;
                _UserValue = value;
                OnPropertyChanged("Value");
                OnPropertyChanged("Text");
                OnPropertyChanged("UserValue");
                _TextChangeNotify = true;
            }
            catch (Exception ex)
            {
                Log.Error("Error while setting value", ex);
            }
        }


        ///<summary>
        ///Returns a string representation of the current object.
        ///</summary>
        public override string ToString()
        {
            // Uses the formatted Text, so a Float item named Temp holding 3.5 gives "Temp =
            // 3.50000".
            return Name + " = " + Text;
        }

        public virtual void SetDeviceValue(ItemValueResult itemValueResult)
        {
            try
            {
                // The device value is always recorded and its events are raised. While the item is
                // hot, the pending user edit is kept and the device value is not applied; IsHot
                // itself is not recalculated here.
                SetDeviceValueInternal(itemValueResult.Value);
                if (IsHot)
                    return;

                Value = itemValueResult.Value;
            }
            catch (Exception ex)
            {
                Log.Error("Error while setting device value ", ex);
            }
        }

        /// <summary>
        /// DeviceValueChanged is raised before DeviceValue is assigned, so its handlers still read
        /// the previous device value. ReadCompleted follows on every call, whether or not the value
        /// changed.
        /// </summary>
        protected void SetDeviceValueInternal(object value)
        {
            try
            {
                ValueComparer valueComparer = new ValueComparer(Definition.DataType);
                if (valueComparer.Comapre(_DeviceValue, value) != 0)
                {
                    OnDeviceValueChanged(this, new DataItemEventArgs(this));
                    DeviceValue = value;
                }
                OnReadCompleted(this, new DataItemEventArgs(this));
            }
            catch (Exception ex)
            {
                Log.Error("Error on setting device value", ex);
            }
        }

        public virtual void ForceSetDeviceValue(ItemValueResult itemValueResult)
        {
            // Anything this guard throws is not caught here and reaches the caller; the object
            // overload below has no such check.
            Guard.ArgumentNotNull(itemValueResult, "itemValueResult");
            try
            {
                // Unlike SetDeviceValue, both overloads replace the user value even while the item
                // is hot, and they leave IsHot as it was.
                Value = itemValueResult.Value;
                SetDeviceValueInternal(itemValueResult.Value);
            }
            catch (Exception ex)
            {
                Log.Error("Exception in ForceSetDeviceValue", ex);
            }
        }

        public virtual void ForceSetDeviceValue(object itemValueResult)
        {
            try
            {
                Value = itemValueResult;
                SetDeviceValueInternal(itemValueResult);
            }
            catch (Exception ex)
            {
                Log.Error("Exception in ForceSetDeviceValue", ex);
            }
        }

        /// <summary>
        /// Packages the current user value under the definition name for a write; GetItemToRead
        /// carries only the name.
        /// </summary>
        public virtual ItemValue GetWritableValue()
        {
            ItemValue itemValue = new ItemValue(new ItemIdentifier(Definition.Name));
            itemValue.Value = Value;
            return itemValue;
        }

        public virtual Item GetItemToRead()
        {
            Item item = new Item(new ItemIdentifier(Definition.Name));
            return item;
        }

        public virtual void OnCultureChanged(string culture)
        {
        }

        #endregion

        #region IDataErrorInfo

        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// The error is returned only for the UserValue column and only while the item is hot. Once
        /// the value matches the device value again, no error is reported, even if ValidationError
        /// is still set.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string error = null;
 
                if (columnName == "UserValue" && this.IsHot)
                {
                    error = ValidationError;
                }
                return error;
            }
        }

        /// <summary>
        /// SetUserValue stores res_InputStringNotCorrectFormat here when conversion fails and null
        /// when it succeeds.
        /// </summary>
        public string ValidationError { get; set; }

        #endregion

    }

    /// <summary>
    /// Items are keyed by Name, so each name can be present once; KeyedCollection throws
    /// ArgumentException when a duplicate key is added.
    /// </summary>
    public class DataItemCollection : KeyedCollection<string, IDataItem>, IDisposable
    {

        protected override string GetKeyForItem(IDataItem item)
        {
            return item.Name;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing only empties the collection; the items themselves are not disposed
                // here.
                this.ClearItems();
            }
        }

        #endregion
    }

    /// <summary>
    /// Shows its value either as a DateTime or as a count of seconds after 1 January 1996,
    /// formatted with the definition's FormatString.
    /// </summary>
    public class DateDataItem : DataItem
    {
        private readonly string _Format;
        public DateDataItem(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider)
            : base(dataItemDefinition, device, stringProvider)
        {
            // Read once at construction; an empty or null format makes every seconds-based value
            // render as empty text.
            _Format = dataItemDefinition.FormatString;
        }

        private DateTime currentDate;

        public void SetCurrentDataItem(DateTime date)
        {
            currentDate = date;
        }

        public override string GetFormatedText()
        {
            string dateText;
            try
            {
                // A DateTime value shows only its date part, through DateTime.ToString in the
                // current culture with the time at midnight.
                if (Value is DateTime)
                {
                    var tempDateTime = Convert.ToDateTime(Value);
                    var date = tempDateTime.Date;
                    dateText = date.ToString();
                }
                else
                {
                    // Any other value is taken as seconds: 86400 gives 2 January 1996 00:00, which
                    // is passed as argument 0 to the format string. Zero gives "None", as do
                    // values that round to zero such as 0.4 and a null value, which Convert turns
                    // into 0. Values too large for TimeSpan or DateTime throw, are logged and give
                    // empty text.
                    var timeSpan = TimeSpan.FromSeconds(Convert.ToDouble(Value));
                    if (Convert.ToInt32(Value) == 0)
                    {
                        dateText = "None";
                        return dateText;
                    }
                    var date = new DateTime(1996, 1, 1);
                    DateTime time = date + timeSpan;
                    if (string.IsNullOrEmpty(_Format))
                    {
                        dateText = string.Empty;
                        return dateText;
                    }
                    dateText = string.Format(_Format, time);
                }
            }
            catch(Exception ex)
            {
                Log.Error("Unable to Set Formatted Date Time", ex);
                return string.Empty;
            }
            return dateText;
        }

        public override void SetUserValue(object value)
        {
            // Only DateTime input is accepted; any other value is ignored with no log entry or
            // event. Value is announced once more after the base call.
            if (value is DateTime)
            {
                currentDate = Convert.ToDateTime(value);
                base.SetUserValue(currentDate);
                OnPropertyChanged("Value");
            }
        }
    }
}
