/*
 * Wraps a data source as a client device: synchronous and asynchronous reads and writes go through
 * it, and each result also updates a cache of named variables. Initialize loads the configurations
 * and then starts two loops that share the _Isstopped flag. A BackgroundWorker drains
 * PublishChangeNotificationQueue and fires value-changed events through ReportProgress, and it
 * also refreshes a DeviceCommunicationStatus variable every 4000 ms. A dedicated thread polls the
 * registered subscriptions and executes each active, expired one. Controls whose EnableIf,
 * VisibleIf or IncludeIf rules name features are indexed by feature name, so a feature change
 * reaches only those controls. Formatters and validators are built from configuration by type name
 * and looked up by element name.
 */
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using SOLRELIO.Data;
using SOLRELIO.DataAccess;
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.Util;
using SOLRELIO.Validators;
using Wintellect.PowerCollections;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using IContainer = SOLRELIO.UI.IDPIContainer;
using InversionOfControl;
using SOLRELIO.Feature;
using SOLRELIO.UI;
using SOLRELIO.Windows;


namespace SOLRELIO.Client
{
    /// <summary>
    /// Device class is the main class that provides most of the public APIs 
    /// for the modules to utilize. This class provides access to Configuration, 
    /// dataacess module, UI controller. 
    /// </summary>
    public class ClientFdaDevice : Device, IDevice, IDisposable
    {
        /// <summary>
        /// Guards _SubscriptionCollection in the add, remove, get-or-create, pause-all, resume-all
        /// and snapshot paths; Monitor locks are reentrant, so a method that holds it can call
        /// another that takes it again.
        /// </summary>
        private readonly Object _SubscriptionLock = new object();
        /// <summary>
        /// Read on every pass of the notification worker and the subscription thread, and set true
        /// by Stop and Dispose. It is volatile so that both loops see the change and exit on their
        /// next check.
        /// </summary>
        protected volatile bool _Isstopped;
        private string _DisplayName = string.Empty;
        /// <summary>
        /// Defaults to 1000. This class only stores the value and raises PropertyChanged for it.
        /// </summary>
        private int _Keepaliveinterval = 1000;
        /// <summary>
        /// Maps a feature name to the controls whose EnableIf expression mentions that feature, so
        /// one control can sit under several keys. The false argument tells the Wintellect
        /// MultiDictionary not to allow duplicate values under a key.
        /// </summary>
        private MultiDictionary<string, IControl> _EnableIfdictionary;
        /// <summary>
        /// Same shape as _EnableIfdictionary, built from the controls' VisibleIf expressions.
        /// </summary>
        private MultiDictionary<string, IControl> _VisibleIfdictionary;
        /// <summary>
        /// Same shape as _EnableIfdictionary, built from IncludeIf expressions;
        /// RegisterControlWithIncludeRule also adds to it.
        /// </summary>
        private MultiDictionary<string, IControl> _IncludeIfdictionary;
        /// <summary>
        /// Created by InitializeSubscriptionThread, and stopped and released in Dispose.
        /// </summary>
        protected BackgroundWorker _VariableChangeNotifyWorker;
        /// <summary>
        /// Only subscriptions added here are executed by SubscriptionThread; the CreateSubscription
        /// overloads do not add to it.
        /// </summary>
        private DeviceDataSubscriptionCollection _SubscriptionCollection;
        /// <summary>
        /// Keyed by the configuration element name. GetFormatter falls back to the entry named
        /// "Generic".
        /// </summary>
        private Dictionary<string, IValueFormatter> _Formatters;
        private Dictionary<string, IValidator> _Validators;
        /// <summary>
        /// Cache of variables keyed by name, filled lazily by GetOrCreateVariable from reads,
        /// writes and the status refresh.
        /// </summary>
        private VariableCollection _VariableCollection;
        private IFeatureManager _FeatureManager;
        private DeviceConfiguration _Deviceconfiguration;
        private string _WidgetSetName = string.Empty;
        protected string _DeviceName;
        protected string _DeviceConfigurationPath;
        private int _Opmode;
        /// <summary>
        /// Variables waiting for a value-changed notification. The worker dequeues one per pass and
        /// hands it to ProgressChanged.
        /// </summary>
        private Queue<IVariable> _PublishChangeNotificationQueue;
        /// <summary>
        /// Set by SubscriptionThread as its first statement; InitializeSubscriptionThread waits on
        /// it before returning.
        /// </summary>
        private bool _SubscriptionStarted;

        #region Constructors

        /// <summary>
        /// Every collection is created empty here, so lookups, registration and widget calls work
        /// before Initialize. No thread runs until Initialize or InitializeSubscriptionThread is
        /// called.
        /// </summary>
        public ClientFdaDevice(IContainer container, IDataSource dataSource)
            : base(container, dataSource)
        {
            this.WidgetCollection = new DeviceWidgetCollection();
            this._PublishChangeNotificationQueue = new Queue<IVariable>();
            this._EnableIfdictionary = new MultiDictionary<string, IControl>(false);
            this._VisibleIfdictionary = new MultiDictionary<string, IControl>(false);
            this._IncludeIfdictionary = new MultiDictionary<string, IControl>(false);
            this._SubscriptionCollection = new DeviceDataSubscriptionCollection();
            this._Formatters = new Dictionary<string, IValueFormatter>();
            this._Validators = new Dictionary<string, IValidator>();
            this._VariableCollection = new VariableCollection();
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// When this is null, IsConditionValid logs an error and returns false; Dispose disposes it
        /// and sets it back to null.
        /// </summary>
        public virtual SOLRELIO.Common.IConditionManager ConditionManager
        {
            get;
            set;
        }
        /// <summary>
        /// This property hold the instance of the feature manager, where the currently set
        /// features are managed.
        /// </summary>
        public virtual IFeatureManager FeatureManager
        {
            get
            {
                return this._FeatureManager;
            }
            set
            {
                // Goes through the field so that the lazy creation in IsFeatureEnabled,
                // IsFeatureSetMatch and InitializeFeatures also raises PropertyChanged.
                this._FeatureManager = value;
                this.OnPropertyChanged("FeatureManager");
            }
        }

        /// <summary>
        /// This property sets the display name, which maybe required by the UI to represent
        /// a label for the device.
        /// </summary>
        public String DisplayName
        {
            get
            {
                return this._DisplayName;
            }
            protected set
            {
                // Only this class and derived classes can assign it; subscribers get
                // PropertyChanged for each assignment.
                this._DisplayName = value;
                this.OnPropertyChanged("DisplayName");
            }
        }


        /// <summary>
        /// This property gets and sets the device configuration which holds 
        /// information about the device like UI controls, M&T charts etc.
        /// </summary>
        public DeviceConfiguration DeviceConfiguration
        {
            get
            {
                // Filled by InitializeUIConfiguration from DeviceConfigurationPath.
                // DeviceInformation and GetSnippetDefinition read sections from it, and
                // InitializeFormatters prefers it to FDADeviceConfiguration.
                return this._Deviceconfiguration;
            }
            set
            {
                this._Deviceconfiguration = value;
                this.OnPropertyChanged("DeviceConfiguration");
            }
        }

        /// <summary>
        /// This property holds the user defined device name that is specified 
        /// in the device configuration file.
        /// </summary>
        public String DeviceName
        {
            get
            {
                // No setter exists; derived classes assign _DeviceName directly.
                return this._DeviceName;
            }
        }

        /// <summary>
        /// This property represents the configuration file path. 
        /// </summary>
        public String DeviceConfigurationPath
        {
            get
            {
                return this._DeviceConfigurationPath;
            }
            set
            {
                // Must be set before Initialize, because InitializeUIConfiguration loads the
                // configuration from this path.
                this._DeviceConfigurationPath = value;
                this.OnPropertyChanged("DeviceConfigurationPath");
            }
        }

        /// <summary>
        /// The following property holds the operating modes like Normal, Simulation etc.
        /// This maybe require by the apps/plugins to act accordingly.
        /// </summary>
        public int OpMode
        {
            get
            {
                return this._Opmode;
            }
            set
            {
                this._Opmode = value;
                this.OnPropertyChanged("OpMode");
            }
        }

        /// <summary>
        /// This property represents the time interval to carry out
        /// an keepalive ping request.
        /// </summary>
        public Int32 KeepAliveInterval
        {
            get
            {
                return this._Keepaliveinterval;
            }
            set
            {
                this._Keepaliveinterval = value;
                this.OnPropertyChanged("KeepAliveInterval");
            }
        }

        /// <summary>
        /// This property returns the number of subscriptions held by the device.
        /// </summary>
        public Int32 SubscriptionCount
        {
            get
            {
                // Counts only subscriptions added through AddSubscription or
                // GetOrCreateSubscription; ones made by CreateSubscription are not included until
                // added.
                return this._SubscriptionCollection.Count;
            }
        }

        public string WidgetSetName
        {
            get
            {
                return _WidgetSetName;
            }
            set
            {
                _WidgetSetName = value;
                OnPropertyChanged("WidgetSetName");
            }
        }

        #endregion Properties

        #region Methods

        public EnumerationDefinition GetEnumeration(string name)
        {
            // Looks the name up in FDADeviceConfiguration, not in the UI DeviceConfiguration.
            return this.FDADeviceConfiguration.GetEnumeration(name);
        }

        /// <summary>
        /// Does nothing in this class; it is virtual so derived devices can supply the behaviour.
        /// </summary>
        public virtual void CloseWidgetSet()
        {

        }

        /// <summary>
        /// No-op here; derived devices may override it to act on the launcher name.
        /// </summary>
        public virtual void LaunchLauncher(String launcherName)
        {

        }

        /// <summary>
        /// Gets the Device Icon
        /// </summary>
        public object DeviceIcon
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the Comm Icon
        /// </summary>
        public object ConnectionTypeIcon
        {
            get;
            protected set;
        }
       
        /// <summary>
        /// Returns the hash code of the base device.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash comes from the base device, while equality below is decided by DeviceID.
            return base.GetHashCode();
        }

        /// <summary>
        /// Overrides the Equals method to compare two ClientFdaDevice Ids.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equal only when obj is a ClientFdaDevice with the same DeviceID; null or any other
            // type gives false.
            ClientFdaDevice other = obj as ClientFdaDevice;
            if (other != null && other.DeviceID == this.DeviceID)
                return true;
            return false;
        }

        /// <summary>
        /// This method removes all the widgets and their references associated with this device.
        /// </summary>
        public void RemoveAllWidgets()
        {
            // Empties the collection that GetWidget, AddWidget and RemoveWidget use; later lookups
            // by name return null.
            this.WidgetCollection.Clear();
        }

        public virtual void PrepareToMainWindowClose(ref ObservableCollection<string> statusCollection)
        {

        }

        /// <summary>
        /// This module takes in the feature name and returns the feature enabled or not.
        /// </summary>
        public virtual Boolean IsFeatureEnabled(String name)
        {
            // Creates the feature manager on first use, so callers need not call
            // InitializeFeatures before asking about a feature.
            if (this.FeatureManager == null)
            {
                this.FeatureManager = new FeatureManager(this);
            }
            return _FeatureManager.IsFeatureEnabled(name);
        }
        /// <summary>
        /// This method takes in the expression as string and checks whether the expression is 
        /// satisfied according the current features.
        /// </summary>
        public virtual Boolean IsFeatureSetMatch(String expressionString)
        {
            // Same lazy creation as IsFeatureEnabled; RefreshControl and FeatureChanged evaluate
            // every control rule through here.
            if (FeatureManager == null)
            {
                FeatureManager = new FeatureManager(this);
            }
            return _FeatureManager.IsFeatureSetMatch(expressionString);
        }

        public virtual SOLRELIO.Common.DPIMessageBoxResults ShowUserDialog(string msgContent, string title, SOLRELIO.Common.DPIMessageBoxButtons msgBoxBtn, System.Windows.MessageBoxImage msgImage, DPIMessageBoxDefaultButton defaultBtn,bool localizedString = false)
        {
            DPIMessageBoxResults dialogResult;
            // With localizedString true, msgContent is treated as already localized and shown
            // unchanged; the title is looked up through ResourceProvider in both cases.
            if (localizedString)
                dialogResult = DPIMessageBox.Show(msgContent, ResourceProvider.GetString(title), msgBoxBtn, msgImage);
            else
                dialogResult = DPIMessageBox.Show(ResourceProvider.GetString(msgContent), ResourceProvider.GetString(title), msgBoxBtn, msgImage);

            return dialogResult;
        }

        public VariableDefinition GetVariableDefinition(string name)
        {
            // Throws through Guard on a null or empty name, before the configuration is checked.
            Guard.StringNotNullOrEmpty(name, "name");

            // Returns null when there is no FDA configuration, when it has no "variableSection",
            // or when the element found there is not a VariableDefinition.
            if (_FDADeviceConfiguration == null)
            {
                return null;
            }

            SOLRELIO.Configuration.Section variableSection = FDADeviceConfiguration.GetSection("variableSection");
            if (variableSection != null)
            {
                IConfigurationElement element = variableSection.GetElement(name);
                if (element is VariableDefinition)
                {
                    return element as VariableDefinition;
                }
            }
            return null;
        }

        public T ConvertTo<T>(Object sourceValue) where T : IConvertible
        {
            // Convert.ChangeType goes through IConvertible. For example, ConvertTo<int>("42")
            // gives 42 and ConvertTo<int>(3.7) gives 4, because the conversion rounds. Inputs that
            // cannot be converted throw InvalidCastException, FormatException or
            // OverflowException.
            return (T)Convert.ChangeType(sourceValue, typeof(T));
        }

        public T ReadValue<T>(string itemName) where T :IConvertible
        {
            Guard.StringNotNullOrEmpty(itemName, "itemName");

            object value = null;
            // Runs the single-item Read below, which also updates the cached variable for this
            // item.
            StatusCode status = this.Read(itemName, out value);

            // A bad status and a null value are handled the same way: the result is 0 converted to
            // T. That gives 0 for int, false for bool and "0" for string, so callers cannot tell a
            // failed read from a real zero.
            if (StatusCode.IsGood(status) && value != null)
            {
                return this.ConvertTo<T>(value);
            }
            else
                return this.ConvertTo<T>(0);            
        }

        public bool IsDeviceValueEqualsTo<T>(string itemName, T value) where T : IConvertible, IComparable
        {
            // Compares the argument against the device value read through ReadValue. A failed read
            // compares against the converted 0.
            return (0 == value.CompareTo(this.ReadValue<T>(itemName)));
        }

        public bool IsDeviceValueGreaterThan<T>(string itemName, T value) where T : IConvertible, IComparable
        {
            // The argument is on the left of CompareTo, so this is true when the device value is
            // larger. For example, with a device reading of 10 and value 5, 5.CompareTo(10) is
            // negative, and 0 > negative gives true.
            return (0 > value.CompareTo(this.ReadValue<T>(itemName)));
        }

        public bool IsDeviceValueLessorThan<T>(string itemName, T value) where T : IConvertible, IComparable
        {
            // True when the device value is smaller than the argument. For example, with a device
            // reading of 3 and value 5, 5.CompareTo(3) is positive, so the result is true.
            return (0 < value.CompareTo(this.ReadValue<T>(itemName)));
        }

        public bool IsDeviceValueGreaterThanOrEqualTo<T>(string itemName, T value) where T : IConvertible, IComparable
        {
            // True when the device value is at least the argument; a reading equal to value gives
            // CompareTo 0, which passes.
            return (0 >= value.CompareTo(this.ReadValue<T>(itemName)));
        }

        public bool IsDeviceValueLessorThanOrEqualTo<T>(string itemName, T value) where T : IConvertible, IComparable
        {
            // True when the device value is at most the argument, including equality.
            return (0 <= value.CompareTo(this.ReadValue<T>(itemName)));
        }

        /// <summary>
        /// This method stops the !is stopped flag internally and cleans up the subscriptions.
        /// </summary>
        public void Stop()
        {
            // Setting the flag first makes the worker loop and the subscription thread exit on
            // their next check. It also stops SubscriptionThread from executing further
            // subscriptions in a pass already under way.
            this._Isstopped = true;
            RemoveAllSubscription();
        }

        /// <summary>
        /// This method registers the control along with the feature within the device's feature
        /// set. This happens when the feature defined in the control maybe altered at runtime.
        /// </summary>
        /// <param name="control"></param>
        public void RegisterControl(IControl control)
        {
            // A control with no Definition is not indexed. For each non-empty rule,
            // ExpressionParser supplies the feature names, and the control is added under each
            // one.
            if (control.Definition != null)
            {
                if (!String.IsNullOrEmpty(control.Definition.EnableIf))
                {
                    ExpressionParser parser = new ExpressionParser(control.Definition.EnableIf);
                    // The Where filter runs lazily as each feature is enumerated, after earlier
                    // Adds. A feature named twice in one expression is therefore added only once,
                    // and registering the same control again adds nothing.
                    foreach (String feature in parser.FeatureList.Cast<string>().Where(featureName => !_EnableIfdictionary.Contains(featureName, control)))
                    {
                        _EnableIfdictionary.Add(feature, control);
                    }
                }
                if (!String.IsNullOrEmpty(control.Definition.VisibleIf))
                {
                    ExpressionParser parser = new ExpressionParser(control.Definition.VisibleIf);
                    foreach (String feature in parser.FeatureList.Cast<string>().Where(featureName => !_VisibleIfdictionary.Contains(featureName, control)))
                    {
                        _VisibleIfdictionary.Add(feature, control);
                    }
                }
                if (!String.IsNullOrEmpty(control.Definition.IncludeIf))
                {
                    ExpressionParser parser = new ExpressionParser(control.Definition.IncludeIf);
                    foreach (String feature in parser.FeatureList.Cast<string>().Where(featureName => !_IncludeIfdictionary.Contains(featureName, control)))
                    {
                        _IncludeIfdictionary.Add(feature, control);
                    }
                }
            }
        }

        public void RegisterControlWithIncludeRule(IControl parentControl)
        {
            // Indexes only the IncludeIf rule, by the same steps as the IncludeIf branch of
            // RegisterControl, for a parent control whose other rules are not tracked.
            if ((parentControl.Definition != null) && !String.IsNullOrEmpty(parentControl.Definition.IncludeIf))
            {
                var parser = new ExpressionParser(parentControl.Definition.IncludeIf);
                foreach (string feature in parser.FeatureList)
                {
                    if (!_IncludeIfdictionary.Contains(feature, parentControl))
                    {
                        _IncludeIfdictionary.Add(feature, parentControl);
                    }
                }
            }
        }
        /// <summary>
        /// This method is called if something really changes and the control's 
        /// visibility/enable property changes.
        /// </summary>
        public void RefreshControl()
        {
            // Values yields each control once per feature key it is stored under, so a control
            // mentioned by two features is evaluated twice, with the same result.
            foreach (IControl control in _EnableIfdictionary.Values)
            {
                if (!string.IsNullOrEmpty(control.Definition.EnableIf))
                    control.Enabled = this.IsFeatureSetMatch(control.Definition.EnableIf);
            }
            // IncludeIf sets Visible before the VisibleIf loop runs, so for a control that has
            // both rules, the VisibleIf result is the one that remains.
            foreach (IControl control in _IncludeIfdictionary.Values)
            {
                if (!string.IsNullOrEmpty(control.Definition.IncludeIf))
                    control.Visible = this.IsFeatureSetMatch(control.Definition.IncludeIf);
            }
            foreach (IControl control in _VisibleIfdictionary.Values)
            {
                if (!string.IsNullOrEmpty(control.Definition.VisibleIf))
                    control.Visible = this.IsFeatureSetMatch(control.Definition.VisibleIf);
            }
        }

        /// <summary>
        /// This module is called when the status of one or more features changes. This
        /// module then loops through the feature name list and refreshes the control
        /// according to the flag(s) set.
        /// </summary>
        public void FeatureChanged(List<string> features)
        {
            // Only controls indexed under the changed feature names are touched. A control indexed
            // under two changed features is processed once for each.
            foreach (String feature in features)
            {
                if (_EnableIfdictionary.ContainsKey(feature))
                {
                    // The indexer returns the control collection for the key; the cast lets the
                    // LINQ filter skip controls whose rule string is now empty.
                    foreach (IControl control in ((IEnumerable<IControl>)_EnableIfdictionary[feature]).Where(control => (!string.IsNullOrEmpty(control.Definition.EnableIf))))
                    {
                        try
                        {
                            // Each control is updated inside its own try, so one failing control
                            // is logged and the rest of the list is still processed.
                            control.Enabled = this.IsFeatureSetMatch(control.Definition.EnableIf);
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Exception while setting control Enabled based on Feature", ex);
                        }
                    }
                }
                if (_VisibleIfdictionary.ContainsKey(feature))
                {
                    foreach (IControl control in ((IEnumerable<IControl>)_VisibleIfdictionary[feature]).Where(control => (!string.IsNullOrEmpty(control.Definition.VisibleIf))))
                    {
                        try
                        {
                            control.Visible = this.IsFeatureSetMatch(control.Definition.VisibleIf);
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Exception while setting control Visible based on Feature", ex);
                        }
                    }
                }
                if (_IncludeIfdictionary.ContainsKey(feature))
                {
                    foreach (IControl control in ((IEnumerable<IControl>)_IncludeIfdictionary[feature]).Where(control => (!string.IsNullOrEmpty(control.Definition.IncludeIf))))
                    {
                        try
                        {
                            // Unlike RefreshControl, which sets Visible, an IncludeIf control here
                            // is reinitialized to take the change into account.
                            control.Initialize();
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Exception Includeif Initialization", ex);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// This module removes the control feature from the set when the device is disposed 
        /// or traversed back to the main menu.
        /// </summary>
        public void RemoveControl(IControl control)
        {
            // Re-parses the control's current rule strings, so it removes exactly the entries that
            // registration created only if EnableIf, VisibleIf and IncludeIf are unchanged since
            // RegisterControl.
            if (_EnableIfdictionary.Values.Contains(control) && control.Definition != null &&
                !String.IsNullOrEmpty(control.Definition.EnableIf))
            {
                ExpressionParser parser = new ExpressionParser(control.Definition.EnableIf);

                // The Contains filter means only existing feature-control pairs are passed to
                // Remove.
                foreach (String feature in parser.FeatureList.Cast<string>().Where(featureName => _EnableIfdictionary.Contains(featureName, control)))
                {
                    _EnableIfdictionary.Remove(feature, control);
                }
            }
            if (_VisibleIfdictionary.Values.Contains(control) && control.Definition != null &&
                !String.IsNullOrEmpty(control.Definition.VisibleIf))
            {
                ExpressionParser parser = new ExpressionParser(control.Definition.VisibleIf);

                foreach (String feature in parser.FeatureList.Cast<string>().Where(featureName => _VisibleIfdictionary.Contains(featureName, control)))
                {
                    _VisibleIfdictionary.Remove(feature, control);
                }
            }
            if (_IncludeIfdictionary.Values.Contains(control) && control.Definition != null &&
               !String.IsNullOrEmpty(control.Definition.IncludeIf))
            {
                ExpressionParser parser = new ExpressionParser(control.Definition.IncludeIf);
                foreach (String feature in parser.FeatureList.Cast<string>().Where(featureName => _IncludeIfdictionary.Contains(featureName, control)))
                {
                    _IncludeIfdictionary.Remove(feature, control);
                }
            }
        }
        /// <summary>
        /// This module creates a device based dataitem instead of a generic one. 
        /// The element is looked up in the config and then type is instantiated 
        /// via compactcontainer.
        /// </summary>
        /// <param name="dataItemName"></param>
        /// <returns></returns>
        public DataItem CreateBindableDataItem(String dataItemName)
        {
            // Returns null for a null or whitespace name, for a name with no VariableDefinition,
            // when resolving the type fails, and when the resolved item is not a DataItem.
            if (!String.IsNullOrWhiteSpace(dataItemName))
            {
                IDataItem dataItem = null;

                VariableDefinition definition = GetVariableDefinition(dataItemName);
                if (definition != null)
                {

                    // The definition's TypeOf names the configured item type;
                    // FDADeviceConfiguration maps that name to a Type.
                    Type itemType = FDADeviceConfiguration.GetConfigElementType(definition.TypeOf);

                    // The definition, this device and the resource provider are registered under
                    // fixed names, and IDataItem is mapped to the configured type, so the
                    // container can supply them when it builds that type.
                    CompactContainer container = new CompactContainer();
                    container.AddComponentInstance("dataItemDefinition", typeof(VariableDefinition), definition);
                    container.AddComponentInstance("device", typeof(IDevice), this);
                    container.AddComponentInstance("stringProvider", typeof(IResourceProvider), ResourceProvider);
                    container.AddComponent("IBindableDataItem", typeof(IDataItem), itemType);

                    try
                    {
                        // A resolution failure is logged with the item name and leaves dataItem
                        // null instead of throwing to the caller.
                        dataItem = container.Resolve<IDataItem>();
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Error while creating BindableDataItem: " + dataItemName, ex);
                        
                    }

                    return dataItem as DataItem;
                }
                else
                {
                    Log.Error("Could not found data item definition for " + dataItemName);
                }
            }
            return null;
        }

        /// <summary>
        /// This module instantiates the feature manager
        /// </summary>
        public void InitializeFeatures()
        {
            // Creates the manager if needed and then asks it to initialize, so this may run before
            // or after the lazy creation in IsFeatureEnabled.
            if (this.FeatureManager == null)
            {
                this.FeatureManager = new FeatureManager(this);
            }
            _FeatureManager.InitializeFeatures();
        }

        /// <summary>
        /// This module checks whether the features are initialized.
        /// </summary>
        public Boolean IsFeatureInitialized()
        {
            // Reports true while no feature manager exists yet; only an existing manager can
            // report false.
            Boolean status = true;
            if (_FeatureManager != null)
            {
                status = _FeatureManager.IsFeatureInitialized();
            }
            return status;
        }

        public DeviceInformationDefinition DeviceInformation
        {
            get
            {
                // Reads the "DeviceInformation" element of "deviceInformationSection". The result
                // is null when the section is missing or the element has another type.
                SOLRELIO.Configuration.Section section = this.DeviceConfiguration.GetSection("deviceInformationSection");
                if (section != null)
                {
                    DeviceInformationDefinition deviceInformation = section.GetElement("DeviceInformation") as DeviceInformationDefinition;
                    return deviceInformation;
                }
                return null;
            }
        }

        public ControlDefinition GetSnippetDefinition(String name)
        {
            // Snippets are looked up by name in "snippetsSection"; a missing section or an element
            // that is not a ControlDefinition yields null.
            SOLRELIO.Configuration.Section snippetssection = this.DeviceConfiguration.GetSection("snippetsSection");
            if (snippetssection != null)
            {
                return snippetssection.GetElement(name) as ControlDefinition;
            }
            return null;
        }

        public virtual void Initialize()
        {
            // The order matters. Both configurations are loaded first, because
            // InitializeFormatters and InitializeValidators read sections from them.
            // InitializeSubscriptionThread blocks until the polling thread is running.
            InitializeDeviceConfiguration();
            InitializeUIConfiguration();
            InitializeSubscriptionThread();
            InitializeFormatters();
            InitializeValidators();
        }

        public virtual void InitializeUIConfiguration()
        {
            try
            {
                // The new instance is stored before Load, so a failed load leaves a non-null
                // DeviceConfiguration, and InitializeFormatters will still read its sections.
                // Assigning the field raises no PropertyChanged.
                this._Deviceconfiguration = new DeviceConfiguration();
                Log.Info("Loading Device Configuration " + _DeviceConfigurationPath);
                this._Deviceconfiguration.Load(this._DeviceConfigurationPath);
            }
            catch (System.Exception e)
            {
                // Load errors are logged and not rethrown, so Initialize continues with the
                // remaining steps.
                Log.Error("Failed to load device application configuration file" + _DeviceConfigurationPath, e);
            }
        }
        /// <summary>
        /// This module starts the subscription thread.
        /// </summary>
        public virtual void InitializeSubscriptionThread()
        {
            // Clearing the flag lets the loops run again after an earlier Stop.
            this._Isstopped = false;
            this._VariableChangeNotifyWorker = new BackgroundWorker();
            this._VariableChangeNotifyWorker.WorkerSupportsCancellation = true;
            // ReportProgress throws InvalidOperationException unless WorkerReportsProgress is
            // true, and DoWork depends on it.
            this._VariableChangeNotifyWorker.WorkerReportsProgress = true;
            this._VariableChangeNotifyWorker.DoWork += new DoWorkEventHandler(_VariableChangeNotifyWorker_DoWork);
            this._VariableChangeNotifyWorker.ProgressChanged += new ProgressChangedEventHandler(_VariableChangeNotifyWorker_ProgressChanged);
            // RunWorkerAsync captures the caller's SynchronizationContext, so ProgressChanged, and
            // with it FireValueChanged, runs on the UI thread when Initialize is called from that
            // thread.
            this._VariableChangeNotifyWorker.RunWorkerAsync();
            // The thread is left as a foreground thread, so it keeps the process alive until
            // _Isstopped is set. The Guid in its name makes each device's thread distinguishable.
            Thread s = new Thread(new System.Threading.ThreadStart(this.SubscriptionThread));
            s.Name = "Subscription Thread:" + Guid.NewGuid().ToString();
            s.Start();

            /// The subscription start used in the subscription thread, and setting the flag after the subscription thread - fix for scenarios when the
            /// thread start is delayed by the underlying environment causing null references again and again.
            while (!_SubscriptionStarted)
                Thread.Sleep(5);
        }
        /// <summary>
        /// This module loads the widget if configured. This maybe overriden by specific device.
        /// </summary>
        public virtual void LoadWidget()
        {
        }
        /// <summary>
        /// This property queues up the variable to notify the value change event. This is
        /// required as the value changed maybe fired from another thread, which maybe required
        /// to be marshalled on the UIThread.
        /// </summary>
        public Queue<IVariable> PublishChangeNotificationQueue
        {
            get
            {
                // The worker reads this property on every pass, so assigning a new queue redirects
                // it without a restart.
                return this._PublishChangeNotificationQueue;
            }
            set
            {
                this._PublishChangeNotificationQueue = value;
                this.OnPropertyChanged("PublishChangeNotificationQueue");
            }
        }

        /// <summary>
        /// This module continuously dequeues the variable to fire the change notification event.
        /// </summary>
        protected virtual void _VariableChangeNotifyWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Each pass does one of two things. If the queue holds items, it dequeues one and
            // reports it; otherwise it checks the 4000 ms timer and sleeps 3 ms. The loop ends
            // only when _Isstopped becomes true and never checks CancellationPending.
            HiPerfTimer _Timer = new HiPerfTimer();
            int _Delaytime = 4000; // 4000 milliseconds
            _Timer.Start(_Delaytime);

            while (!_Isstopped)
            {
                if ((PublishChangeNotificationQueue != null) && (PublishChangeNotificationQueue.Count > 0))
                {
                    IVariable variable = PublishChangeNotificationQueue.Dequeue();

                    // Hands the variable to ProgressChanged, so the event fires on the captured
                    // context and not on this worker thread.
                    this._VariableChangeNotifyWorker.ReportProgress(0, variable);
                    Thread.Sleep(1);
                }
                else
                {
                    // The status refresh runs only on a pass that finds the queue empty, so a
                    // queue that stays busy delays it beyond 4000 ms.
                    if (_Timer.IsExpired)
                    {
                        if (DataSource != null)
                        {
                            var commStatus = DataSource.GetCommunicationStatus();

                            //update DeviceCommunicationStatus to variable collection that is based on data source 
                            //regardless if any one is reading it or not
                            IVariable variable = GetOrCreateVariable("DeviceCommunicationStatus");
                            if (variable != null)
                            {
                                // The status value is set and its event fired on this worker
                                // thread directly, without ReportProgress.
                                variable.UpdateValue(commStatus);
                                variable.FireValueChanged();
                            }                           
                        }
                        // Restarting the timer after each refresh spaces refreshes by at least the
                        // delay, even if the data source call was slow.
                        _Timer.Start(_Delaytime);
                    }
                    Thread.Sleep(3);
                }
            }
        }

        private void _VariableChangeNotifyWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Ignores any progress report whose state is not an IVariable.
            if ((e != null) && (e.UserState != null) && (e.UserState is IVariable))
            {
                IVariable variable = e.UserState as IVariable;
                variable.FireValueChanged();
            }
        }

        protected void InitializeFormatters()
        {

            // The UI DeviceConfiguration is used whenever an instance exists, even if its load
            // failed; FDADeviceConfiguration is consulted only when it is null.
            var formatsel = this._Deviceconfiguration != null ? this._Deviceconfiguration.GetSection("formatterSection") : this._FDADeviceConfiguration.GetSection("formatterSection");
            if (formatsel != null)
            {
                foreach (IConfigurationElement element in formatsel.Children)
                {
                    try
                    {
                        // Children that are not FormatterDefinition are skipped. A type that
                        // cannot be loaded, or that does not implement IValueFormatter, adds no
                        // entry.
                        if (element is FormatterDefinition)
                        {
                            FormatterDefinition formatterDefinition = element as FormatterDefinition;
                            var formatterType = TypeLoader.LoadType(formatterDefinition.Type);
                            if (formatterType != null)
                            {
                                IValueFormatter formatter = Activator.CreateInstance(formatterType) as IValueFormatter;
                                if (formatter != null)
                                {
                                    // Device and Definition are set before Initialize, so the
                                    // formatter can read both while initializing.
                                    formatter.Device = this;
                                    formatter.Definition = formatterDefinition;
                                    formatter.Initialize();
                                    // Stored under the element name, so a later element with the
                                    // same name replaces the earlier formatter.
                                    this._Formatters[element.Name] = formatter;
                                }
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        // Caught per element, so one bad formatter is logged and the others are
                        // still built.
                        Log.Error("Error in initializing formatter ", e);
                    }
                }
            }
        }

        protected void InitializeValidators()
        {
            SOLRELIO.Configuration.Section validatorSection = null;
            // Validators come only from FDADeviceConfiguration; if it is null, none are created
            // and GetValidator returns null for every name.
            if (this._FDADeviceConfiguration != null)
            {
                validatorSection = this._FDADeviceConfiguration.GetSection("validatorSection");
            }
            if (validatorSection != null)
            {
                foreach (ElementDefinition element in validatorSection.Children.OfType<ElementDefinition>())
                {
                    try
                    {
                        if (element is ValidatorDefinition)
                        {
                            ValidatorDefinition definition = element as ValidatorDefinition;
                            var validatorType = TypeLoader.LoadType(definition.Type);
                            if (validatorType != null)
                            {
                                IValidator validator = Activator.CreateInstance(validatorType) as IValidator;
                                if (validator != null)
                                {
                                    // SetDevice is called before InitializeValidator so the
                                    // validator has the device while initializing; it is then
                                    // stored under the element name.
                                    validator.SetDevice(this);
                                    validator.InitializeValidator();
                                    this._Validators[element.Name] = validator;
                                }
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        Log.Error("Error in initializing formatter ", e);
                    }
                }
            }
        }

        public StatusCode ReadUnitValueForDataItem(OperationContext context, Item item, out ItemValueResult value, out DiagnosticInfo diagnosticInfo)
        {
            Guard.ArgumentNotNull(item, "item");

            // The item's tag may carry a "Unit" property whose Value names a second item. For
            // example, if "X" has Unit "X_Unit", the read is of "X_Unit".
            FDAVariableDefinition fdaVariableDefinition = FDADeviceConfiguration.GetDataItemTag(item.Name);

            if (fdaVariableDefinition != null && fdaVariableDefinition.ContainsElement("Unit"))
            {
                PropertyDefinition unitPropertyDefinition = fdaVariableDefinition.GetElement("Unit") as PropertyDefinition;
                return this.ReadUnitItem(context, new Item(unitPropertyDefinition.Value), out value, out diagnosticInfo);
            }

            // No tag, or no Unit on it, yields Bad with a null value and an empty DiagnosticInfo.
            value = null;
            diagnosticInfo = new DiagnosticInfo();
            return StatusCode.Bad;
        }

        public StatusCode ReadUnitEnumItemForDataItem(OperationContext context, Item item, out EnumItem enumDataValue, out DiagnosticInfo diagnosticInfo)
        {
            Guard.ArgumentNotNull(item, "item");
            enumDataValue = null;
            diagnosticInfo = null;
            StatusCode status;
            ItemValueResult value = null;

            FDAVariableDefinition fdaVariableDefinition = FDADeviceConfiguration.GetDataItemTag(item.Name);
            // The unit value is read first; its status is the method's result whether or not an
            // enum item is found.
            status = ReadUnitValueForDataItem(context, item, out value, out diagnosticInfo);

            if (fdaVariableDefinition != null && fdaVariableDefinition.ContainsElement("Unit"))
            {
                PropertyDefinition unitPropertyDefinition = fdaVariableDefinition.GetElement("Unit") as PropertyDefinition;
                // Follows the same chain, from Unit to the unit item's tag, then its "Enum"
                // property to an EnumVariableDefinition.
                FDAVariableDefinition unitDataItemTag = FDADeviceConfiguration.GetDataItemTag(unitPropertyDefinition.Value);
                if (unitDataItemTag != null && unitDataItemTag.ContainsElement("Enum"))
                {
                    PropertyDefinition enumProperty = unitDataItemTag.GetElement("Enum") as PropertyDefinition;
                    EnumVariableDefinition enumDataItemTag = FDADeviceConfiguration.GetDataItemTag(enumProperty.Value) as EnumVariableDefinition;
                    if (enumDataItemTag != null)
                    {
                        ElementDefinition enumItem = null;
                        // Matches on the string form of the read value. For example, a unit
                        // reading of 2 picks the child whose Value is "2". With no match,
                        // enumDataValue stays null.
                        enumItem = enumDataItemTag.Children.OfType<ElementDefinition>().FirstOrDefault(enumItemDefinition => enumItemDefinition.Value == value.Value.ToString());
                        if (enumItem != null)
                        {
                            enumDataValue = new EnumItem(enumItem.Name, enumItem.Value, enumItem.Label);
                        }
                    }
                }
            }

            return status;
        }

        public StatusCode ReadUnitItem(OperationContext context, Item item, out ItemValueResult value, out DiagnosticInfo diagnosticInfo)
        {
            Guard.ArgumentNotNull(item, "item");

            // Applies no unit logic of its own; it is the general Read for one item.
            return this.Read(context, item, out value, out diagnosticInfo);
        }

        public virtual StatusCode Write(OperationContext context, ItemValueCollection itemsToWrite, out ItemResultCollection results, out DiagnosticInfoCollection diagnosticInfo)
        {
            // The results and diagnostics are copied in the order the data source returns them,
            // with null entries included.
            diagnosticInfo = new DiagnosticInfoCollection();

            results = new ItemResultCollection();

            StatusCode status = StatusCode.Good;
            ItemResult[] tempResults = new ItemResult[itemsToWrite.Count];
            DiagnosticInfo[] tempDiagnosticInfo = new DiagnosticInfo[itemsToWrite.Count];
            // The caller's context object is changed in place; its Priority stays 1 after the
            // call.
            context.Priority = 1; //For External Write Operation
            status = _DataSource.Write(context, itemsToWrite, ref tempResults, ref tempDiagnosticInfo);

            foreach (var result in tempResults)
            {
                results.Add(result);
            }

            // The cache is updated only after the results are collected, and only for successful
            // items; see UpdateVariableCollection.
            UpdateVariableCollection(itemsToWrite, results);

            foreach (var diagnostic in tempDiagnosticInfo)
            {
                diagnosticInfo.Add(diagnostic);
            }

            return status;
        }

        public StatusCode Read(OperationContext context, ItemCollection itemsToRead, out ItemValueResultCollection values, out DiagnosticInfoCollection diagnosticInfo)
        {
            StatusCode status = StatusCode.Good;
            values = new ItemValueResultCollection();
            diagnosticInfo = new DiagnosticInfoCollection();

            // The arrays are sized to the request. The data source's out parameters may replace
            // them.
            ItemValueResult[] results = new ItemValueResult[itemsToRead.Count];
            DiagnosticInfo[] tempDiagnosticInfo = new DiagnosticInfo[itemsToRead.Count];
            try
            {
                // An exception here becomes a Bad status plus a log entry. Any results assigned
                // before the exception are still processed below.
                status = _DataSource.Read(context, itemsToRead, out results, out tempDiagnosticInfo);              
            }
            catch (Exception ex)
            {
                status = StatusCode.Bad;
                Log.Error("Error _DataSource.Read " + itemsToRead.ToString(), ex);
            }

            foreach (var value in results)
            {
                // Update VariableCollection
                if (value != null && !String.IsNullOrWhiteSpace(value.Name))
                {
                    IVariable variable = GetOrCreateVariable(value.Name);
                    if (variable != null)
                    {
                        // The cached variable is created if needed and updated, but no
                        // value-changed event is fired from here.
                        variable.UpdateValue(value);
                    }
                    values.Add(value);
                }
            }

            // Diagnostics are appended one for one, including null entries.
            diagnosticInfo.AddRange(tempDiagnosticInfo.Cast<DiagnosticInfo>().Select(di => di as DiagnosticInfo));

            return status;
        }

        /// <summary>
        /// Reads the items at once, as Read does, and returns their values.
        /// </summary>
        public ItemValueResultCollection ReadSync(OperationContext context, ItemCollection itemsToRead, out DiagnosticInfoCollection diagnosticInfoCollection)
        {
            ItemValueResultCollection values;
            // The status from Read is discarded; a failed read shows up only as missing or absent
            // values.
            Read(context, itemsToRead, out values, out diagnosticInfoCollection);
            return values;
        }

        /// <summary>
        /// This is a wrapper for Read method and takes the FDA name as the first argument. 
        /// The second argument will contain the value if the addressitem's value is read 
        /// successfully by the read call. The return value indicates whether the read request
        /// was successful or not. 
        /// </summary>
        public StatusCode Read(String FDAName, out Object value)
        {
            Guard.StringNotNullOrEmpty(FDAName, "FDAName");
            DiagnosticInfoCollection diagnosticInfo;
            ItemValueResultCollection values;
            ItemCollection itemsToRead = new ItemCollection();
            value = null;
            StatusCode status;

            try
            {
                Item item = new Item();
                item.Name = FDAName;
                itemsToRead.Add(item);
                value = null;

                // Uses a fresh OperationContext with default settings for each call.
                status = this.Read(new OperationContext(), itemsToRead, out values, out diagnosticInfo);
                // value is set only when the status is good and the first result exists; otherwise
                // it stays null.
                if (StatusCode.IsGood(status) && (values != null) && (values[0] != null))
                {
                    value = values[0].Value;
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // An ArgumentOutOfRangeException is reported as status code 5102; every other
                // exception becomes StatusCode.Bad. Both are logged with the item name.
                status = new StatusCode(5102);
                Log.Error("Error while reading items " + itemsToRead.ToString(), ex);              

            }
            catch (System.Exception ex)
            {
                status = StatusCode.Bad;
                Log.Error("Error while reading items " + itemsToRead.ToString(), ex);
            }
            return status;
        }

        /// <summary>
        /// This module  gets the FDA name, object value and datype and raises a write request 
        /// based on the arguments provided. The resultant write status is returned.
        /// </summary>
        public StatusCode Write(String FDAName, Object value)
        {
            Guard.StringNotNullOrEmpty(FDAName, "FDAName");
            ItemValueCollection itemsToWrite = new ItemValueCollection();
            ItemResultCollection results;
            DiagnosticInfoCollection diagnosticInfo;
            StatusCode status;
            ItemValue item = new ItemValue();
            item.Name = FDAName;
            item.Value = value;
            itemsToWrite.Add(item);
            // Passes priority 1 explicitly, although the collection Write sets the same value
            // anyway.
            status = this.Write(new OperationContext { Priority = 1 }, itemsToWrite, out results, out diagnosticInfo);
            // The first item's own status replaces the overall status, so a per-item failure is
            // reported even when the batch call returned good.
            if (results.Count > 0)
                status = (StatusCode)results[0].StatusCode;
            return status;
        }

        public void Disconnect()
        {
            // The data source is disconnected before the cache is released. Subscriptions and the
            // worker threads are not stopped here; Stop does that.
            if (_DataSource != null)
                _DataSource.Disconnect();

            this.ShutDown();
        }

        public virtual void ShutDown()
        {
            // Each cached variable is closed and then disposed. Clearing afterwards means later
            // GetOrCreateVariable calls build fresh instances.
            foreach (IVariable variable in _VariableCollection)
            {
                variable.Close();
                variable.Dispose();
            }

            _VariableCollection.Clear();
            if (_FeatureManager != null)
                _FeatureManager.Clear();
        }

        /// <summary>
        /// This module raises a read request and calls back the registered callback 
        /// indicating the completion of read request.
        /// </summary>
        public System.IAsyncResult ReadAsync(OperationContext context, ItemCollection itemsToRead, DeviceReadCallback deviceReadcallback)
        {
            // The completion lambda updates the variable cache before invoking the caller's
            // callback, so the callback sees a cache that already holds these results.
            var daReadRequest = _DataSource.ReadAsync(context, itemsToRead, readResponse =>
                {
                    UpdateVariableCollection(readResponse.ResultCollection);
                    deviceReadcallback(readResponse);
                });
            return daReadRequest;
        }

        public void UpdateVariableCollection(ItemValueResultCollection resultCollection)
        {
            // Mirrors the update loop in the synchronous Read. It updates values without firing
            // events and skips null or unnamed results.
            foreach (ItemValueResult value in resultCollection)
            {
                // Update VariableCollection
                if ((value != null) && !String.IsNullOrWhiteSpace(value.Name))
                {
                    IVariable variable = GetOrCreateVariable(value.Name);
                    if (variable != null)
                    {
                        variable.UpdateValue(value);
                    }
                }
            }
        }

        /// <summary>
        /// This module cancels the outstanding async read/write requests, based on the session ID
        /// provided by the device when uniquely creating the context.
        /// </summary>
        public void CancelRequests(Guid sessionID)
        {
            // Delegates cancellation to the data source, which matches requests by the session ID
            // carried in their context.
            _DataSource.CancelRequests(sessionID);
        }

        /// <summary>
        /// This module raises a write request and calls back the registered callback 
        /// indicating the completion of write request.
        /// </summary>
        public System.IAsyncResult WriteAsync(OperationContext context, ItemValueCollection itemsToWrite, DeviceWriteCallback deviceWriteCallback)
        {
            // As in the synchronous Write, the caller's context is set to priority 1 before the
            // request is sent.
            context.Priority = 1;
            var daWriteRequest = _DataSource.WriteAsync(context, itemsToWrite, writeResponse =>
                {
                    // The cache update runs before the caller's callback; it receives the written
                    // items so it can copy their values.
                    UpdateVariableCollection(itemsToWrite, writeResponse.ResultCollection);
                    deviceWriteCallback(writeResponse);
                });
            return daWriteRequest;
        }

        public void UpdateVariableCollection(ItemValueCollection itemsToWrite, ItemResultCollection results)
        {
            foreach (ItemResult result in results)
            {
                // Only good results count. The name must also have a VariableDefinition, so items
                // written but not configured leave the cache untouched.
                if (result != null && StatusCode.IsGood(result.StatusCode))
                {
                    VariableDefinition definition = GetVariableDefinition(result.Name);
                    if (definition != null)
                    {
                        IVariable variable = GetOrCreateVariable(result.Name);
                        if (variable != null)
                        {
                            // The cache takes the value that was sent, not a value read back, and
                            // fires ValueChanged at once on the calling thread. For example, a
                            // successful write of 5 to "X" sets X to 5 and notifies. Null values
                            // are skipped.
                            if (itemsToWrite.Contains(result.Name) && (itemsToWrite[result.Name].Value != null))
                            {
                                variable.UpdateValue(itemsToWrite[result.Name].Value);
                                variable.FireValueChanged();
                            }
                        }
                    }
                }
            }
        }

        public IDeviceDataSubscription CreateSubscription()
        {
            // The name is a new Guid string. The subscription is not added to the collection, so
            // it is not polled until AddSubscription is called.
            return CreateSubscription(Guid.NewGuid().ToString());
        }

        public IDeviceDataSubscription CreateSubscription(string name)
        {
            // Returns an unregistered DeviceDataIntervalSubscription bound to this device.
            DeviceDataIntervalSubscription subscription = new DeviceDataIntervalSubscription(name, this);

            return subscription;
        }

        public IDeviceDataSubscription CreateSubscription(string name, Guid SessionID)
        {
            // Same as the named overload, but the subscription is also given the supplied session
            // ID.
            DeviceDataIntervalSubscription subscription = new DeviceDataIntervalSubscription(name, this, SessionID);

            return subscription;
        }

        /// <summary>
        /// Create a subscription if not exists or return the exisiting one matched by its name
        /// </summary>
        /// <param name="name">Subsription unique name</param>
        /// <returns></returns>
        public IDeviceDataSubscription GetOrCreateSubscription(string name)
        {
            // The lock makes the check-and-add atomic, so two callers asking for the same name get
            // the same instance. AddSubscription re-enters the lock without deadlocking.
            lock (_SubscriptionLock)
            {
                if (_SubscriptionCollection.Contains(name))
                {
                    return GetSubscription(name);
                }
                IDeviceDataSubscription subscription = new DeviceDataIntervalSubscription(name, this);
                AddSubscription(subscription);
                return subscription;
            }
        }

        public void AddSubscription(IDeviceDataSubscription subscription)
        {

            lock (_SubscriptionLock)
            {
                // A subscription already in the collection is not added again.
                if (!_SubscriptionCollection.Contains(subscription))
                {
                    _SubscriptionCollection.Add(subscription);
                }
            }
        }

        public IDeviceDataSubscription GetSubscription(string name)
        {
            if (_SubscriptionCollection.Contains(name))
            {
                return _SubscriptionCollection[name];
            }
            return null;
        }

        public void RemoveSubscription(IDeviceDataSubscription subscription)
        {
            lock (_SubscriptionLock)
            {
                // Removes the subscription from the polling set first and then unsubscribes it;
                // any failure is logged and not rethrown.
                try
                {
                    _SubscriptionCollection.Remove(subscription);
                    subscription.Unsubscribe();
                }
                catch (Exception ex)
                {
                    Log.Error("error while removing subscription", ex);
                }
            }

        }

        public void RemoveSubscription(string subscriptionId)
        {
            // An unknown ID is ignored.
            IDeviceDataSubscription subscription = GetSubscription(subscriptionId);
            if (subscription != null)
            {
                RemoveSubscription(subscription);
            }
        }


        public void PauseSubscription(IDeviceDataSubscription subscription)
        {
            // The subscription stays in the collection, so ResumeAllSubscription can subscribe it
            // again; this overload takes no lock.
            subscription.Unsubscribe();
        }

        public void PauseSubscription(string subscriptionId)
        {
            IDeviceDataSubscription subscription = GetSubscription(subscriptionId);
            if (subscription != null)
            {
                subscription.Unsubscribe();
            }
        }


        public void RemoveAllSubscription()
        {
            // This lock is on the collection object, not _SubscriptionLock. Iterating the snapshot
            // from GetSubscriptions lets RemoveSubscription change the real collection during the
            // loop.
            lock (_SubscriptionCollection)
            {
                foreach (IDeviceDataSubscription subscription in GetSubscriptions())
                {
                    RemoveSubscription(subscription);
                }
            }
        }

        public void PauseAllSubscription()
        {
            lock (_SubscriptionLock)
            {
                // Unsubscribes each subscription but keeps it registered, as PauseSubscription
                // does.
                foreach (IDeviceDataSubscription subscription in _SubscriptionCollection)
                {
                    subscription.Unsubscribe();
                }
            }
        }

        public void ResumeAllSubscription()
        {
            lock (_SubscriptionLock)
            {
                foreach (IDeviceDataSubscription subscription in _SubscriptionCollection)
                {
                    subscription.Subscribe();
                }
            }
        }

        private DeviceDataSubscriptionCollection GetSubscriptions()
        {
            // Copies the collection under the lock, so callers can iterate, and SubscriptionThread
            // can run slow Execute calls, without holding the lock. Changes made after the copy do
            // not affect it.
            DeviceDataSubscriptionCollection copyList = new DeviceDataSubscriptionCollection();
            lock (_SubscriptionLock)
            {
                foreach (IDeviceDataSubscription subscription in _SubscriptionCollection)
                {
                    copyList.Add(subscription);
                }
            }
            return copyList;
        }

        /// <summary>
        /// This module is the continuous polling subscription thread. All the private
        /// members specific to this thread is declared here.
        /// </summary>
        private void SubscriptionThread()
        {
            // Setting this first is what releases the wait in InitializeSubscriptionThread.
            this._SubscriptionStarted = true;
            while (!_Isstopped)
            {
                try
                {
                    // A subscription removed after this snapshot is taken may still be visited in
                    // the current pass.
                    foreach (IDeviceDataSubscription subscription in GetSubscriptions())
                    {
                        // Skips only update-once subscriptions that have already run. For example,
                        // with isUpdateOnce true and UpdatedOnce false it passes; once UpdatedOnce
                        // is true it is skipped.
                        if (!subscription.isUpdateOnce || !subscription.UpdatedOnce)
                        {
                            try
                            {
                                if (subscription.IsActive)
                                {
                                    if (subscription.IsExpired)
                                    {
                                        // Re-checking the flag before each Execute lets Stop take
                                        // effect in the middle of a pass.
                                        if (!_Isstopped)
                                        {
                                            subscription.Execute();
                                        }
                                    }
                                }
                            }
                            catch (System.Exception e)
                            {
                                // Caught per subscription, so one failure does not skip the rest
                                // of the pass.
                                Log.Error("Terminal Image Could not found", e);
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    Log.Error("Exception Captured in Subscription Thread", e);
                }
                finally
                {
                    // Sleeping in finally keeps a 5 ms gap between passes even when a pass throws,
                    // so errors cannot spin the loop.
                    Thread.Sleep(5);
                }
            }
        }

        /// <summary>
        /// This module returns the specific formatter to the controls. If requested
        /// formatter is not available, a generic one is assigned.
        /// </summary>
        public IValueFormatter GetFormatter(String name)
        {
            if (_Formatters == null)
            {
                // After Dispose the dictionary is null and every lookup returns null.
                return null;
            }
            if (_Formatters.ContainsKey(name))
            {
                return _Formatters[name];
            }
            // When neither the name nor "Generic" is configured, the Dictionary indexer throws
            // KeyNotFoundException.
            return _Formatters["Generic"];
        }

        /// <summary>
        /// This module returns the specific validator to the controls, or null if the
        /// requested validator is not available.
        /// </summary>
        public IValidator GetValidator(String name)
        {
            // Returns null for unknown names, with no fallback such as the formatters have.
            if (_Validators != null && _Validators.ContainsKey(name))
            {
                return _Validators[name];
            }
            return null;
        }

        /// <summary>
        /// This module creates/gets the variable from local cache for a given variablename
        /// </summary>
        public IVariable GetOrCreateVariable(String name)
        {
            // Returns the cached instance when one exists. Otherwise it builds, initializes and
            // caches a new one, so every caller of a name shares one variable.
            if (HasVariable(name))
            {
                return GetVariable(name);
            }
            IVariable variable = new Variable(name, this);
            variable.Initialize();
            // After Dispose the collection is null, so the new variable is returned but not
            // cached.
            AddVariable(variable);
            return variable;
        }

        /// <summary>
        /// This module adds the variable to the local cache, whereby others can reuse and access it rather the duplication the instance.
        /// </summary>
        public void AddVariable(IVariable variable)
        {
            // The first variable stored under a name wins; a later instance with the same name is
            // ignored without notice.
            if (!HasVariable(variable.Name))
            {
                if (_VariableCollection != null)
                    _VariableCollection.Add(variable);
            }
        }

        /// <summary>
        /// This module returns the variable from the local cache when needed
        /// </summary>
        public IVariable GetVariable(String name)
        {
            if (_VariableCollection != null && _VariableCollection.Contains(name))
            {
                // Returns null when the name is not cached or the cache has been released by
                // Dispose.
                return _VariableCollection[name];
            }
            return null;
        }

        /// <summary>
        /// This module checks if the variable is available in the local cache.
        /// </summary>
        public Boolean HasVariable(String name)
        {
            if (_VariableCollection != null && _VariableCollection.Contains(name))
            {
                return true;
            }
            return false;
        }

        public virtual Boolean PrepareToClose()
        {
            // Always true in this class; derived devices can override it to return false.
            return true;
        }

        public virtual void Close()
        {

        }

        public virtual void Print()
        {
        }

        public virtual Boolean LaunchUseCase(String useCaseName)
        {
            // Returns true without acting; derived devices supply the real behaviour.
            return true;
        }

        public virtual void LaunchUseCase(MenuItemDefinition menuDefinition)
        {
        }
        public List<IOBuffer> GetChannelTrafficData(int position, int count)
        {
            if (_DataSource != null)
            {
                // Two int arguments select this position and count overload; passing long tick
                // values selects the time-range overload below.
                return _DataSource.GetChannelTrafficData(position, count);
            }
            // Without a data source the result is an empty list, never null.
            return Enumerable.Empty<IOBuffer>().ToList();
        }

        public List<IOBuffer> GetChannelTrafficData(long startTicks, long endTicks)
        {
            if (_DataSource != null)
            {
                return _DataSource.GetChannelTrafficData(startTicks, endTicks);
            }
            // Same empty-list fallback as the position-based overload.
            return Enumerable.Empty<IOBuffer>().ToList();
        }

        /// <summary>
        /// This property holds the direct connectionservice
        /// </summary>
        public INetworkService ConnectionService { get; set; }

        /// <summary>
        /// This property represents the widget set that is currently loaded by the device.
        /// </summary>
        public DeviceWidgetCollection WidgetCollection { get; private set; }

        /// <summary>
        /// This method returns the widget controller reference that is instantiated and
        /// loaded by the device. The calling module needs to downcast to proper widget
        /// controller type.
        /// </summary>
        public IWidgetController GetWidget(String name)
        {
            IWidgetController widgetController = null;
            // Returns null for unknown names; callers downcast the result themselves.
            if (this.WidgetCollection.Contains(name))
            {
                widgetController = this.WidgetCollection[name];
            }
            return widgetController;
        }

        /// <summary>
        /// This method is used to add the widget to the device's custom list. If no 
        /// widget set is configured, this method is used to add the widgets to call
        /// the other device's widget.
        /// </summary>
        public void AddWidget(IWidgetController widget)
        {
            if (widget != null)
            {
                // Widgets are keyed by name, so a second widget with an existing name is not
                // added.
                if (!this.WidgetCollection.Contains(widget.Name))
                {
                    this.WidgetCollection.Add(widget);
                }
            }
        }

        /// <summary>
        /// This method is used to remove the widget from the device's custom list. If no 
        /// widget set is configured, this method is used to remove the widgets to call
        /// the other device's widget.
        /// </summary>
        public void RemoveWidget(IWidgetController widget)
        {
            if (widget != null)
            {
                // Removal is by name, so any widget registered under this widget's name is
                // removed, even a different instance.
                if (this.WidgetCollection.Contains(widget.Name))
                {
                    this.WidgetCollection.Remove(widget.Name);
                }
            }
        }

        public void RemoveWidget(string widgetName)
        {
            // Null or empty names and unknown names are ignored.
            if (!string.IsNullOrEmpty(widgetName))
            {
                if (this.WidgetCollection.Contains(widgetName))
                {
                    this.WidgetCollection.Remove(widgetName);
                }

            }
        }
       

        public virtual Boolean IsConditionValid(string name)
        {
            if (ConditionManager == null)
            {
                // A missing condition manager makes every condition invalid and logs the name that
                // was asked for.
                Log.Error("ConditionManager is NULL and IsConditionValid called for Name : " + name);
                return false;
            }
            return ConditionManager.IsConditionValid(name);
        }


        #region IAccessLevel Members

        /// <summary>
        /// Plain storage; this class applies no rule based on it.
        /// </summary>
        public virtual int UserLevel { get; set; }

        public virtual bool IsObserver()
        {
            // Always false in this class; derived devices can override it.
            return false;
        }

        #endregion

        public string GetLabelForItem(string itemName)
        {
            // Falls back to the raw item name when no VariableDefinition exists. A null or empty
            // name throws through the Guard in GetVariableDefinition.
            string lbl = itemName;
            var dis = GetVariableDefinition(itemName);
            if (dis != null)
            {
                // The definition's Label is used as a resource key, so the text shown is the
                // localized string.
                lbl = ResourceProvider.GetString(dis.Label);
            }
            return lbl;
        }
        #endregion Methods

        #region IDisposable Members

        /// <summary>
        /// This method is used to dispose all the resources that were created
        /// for the device.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The stop flag is set before anything is released, so both loops exit instead of
                // touching the fields nulled below.
                this._Isstopped = true;
                if (_SubscriptionCollection != null)
                {
                    // Each owned object is disposed and its field set to null; methods that check
                    // for null then return null or do nothing.
                    _SubscriptionCollection.Dispose();
                    _SubscriptionCollection = null;
                }

                if (WidgetCollection != null)
                {
                    WidgetCollection.Dispose();
                    WidgetCollection = null;
                }

                if (_VariableChangeNotifyWorker != null)
                {
                    // CancelAsync only flags cancellation, which DoWork does not check; the worker
                    // ends through _Isstopped set above. The handlers are detached before
                    // disposal.
                    _VariableChangeNotifyWorker.CancelAsync();
                    _VariableChangeNotifyWorker.DoWork -= new DoWorkEventHandler(_VariableChangeNotifyWorker_DoWork);
                    _VariableChangeNotifyWorker.ProgressChanged -= new ProgressChangedEventHandler(_VariableChangeNotifyWorker_ProgressChanged);
                    _VariableChangeNotifyWorker.Dispose();
                    _VariableChangeNotifyWorker = null;
                }

                if (_Deviceconfiguration != null)
                {
                    _Deviceconfiguration.Dispose();
                    _Deviceconfiguration = null;
                }

                if (ConditionManager != null)
                {
                    ConditionManager.Dispose();
                    ConditionManager = null;
                }

                if (_Formatters != null)
                {
                    // Each formatter is disposed before the dictionary is cleared, so configured
                    // formatters do not outlive the device.
                    IEnumerator<IValueFormatter> enum1 = _Formatters.Values.GetEnumerator();
                    if (enum1 != null)
                    {
                        while (enum1.MoveNext())
                        {
                            IValueFormatter formatter = enum1.Current as IValueFormatter;
                            if (formatter != null)
                            {
                                formatter.Dispose();
                            }
                        }
                    }
                    _Formatters.Clear();
                    _Formatters = null;
                }

                if (_Validators != null)
                {
                    // Validators are only cleared here and are not disposed.
                    _Validators.Clear();
                    _Validators = null;
                }

                if (_VariableCollection != null)
                {
                    _VariableCollection.Dispose();
                    _VariableCollection = null;
                }

                if (_PublishChangeNotificationQueue != null)
                {
                    // Variables still waiting in the queue are disposed, so pending notifications
                    // are dropped.
                    IEnumerator<IVariable> enum1 = _PublishChangeNotificationQueue.GetEnumerator();
                    if (enum1 != null)
                    {
                        while (enum1.MoveNext())
                        {
                            IVariable variable = enum1.Current as IVariable;
                            if (variable != null)
                            {
                                variable.Dispose();
                            }
                        }
                    }
                    this._PublishChangeNotificationQueue.Clear();
                    this._PublishChangeNotificationQueue = null;
                }

                if (_FeatureManager != null)
                {
                    _FeatureManager.Dispose();
                    _FeatureManager = null;
                }

                // Registering a control gives its disposal to the device. A control stored under
                // several features or rules is disposed once per entry.
                DisposeControlsInMultiDictionary(_EnableIfdictionary);
                _EnableIfdictionary = null;
                DisposeControlsInMultiDictionary(_VisibleIfdictionary);
                _VisibleIfdictionary = null;
                DisposeControlsInMultiDictionary(_IncludeIfdictionary);
                _IncludeIfdictionary = null;
            }
            // Runs even when disposing is false, before the base class releases its own resources.
            this.ControlFactory = null;
            base.Dispose(disposing);
        }

        private void DisposeControlsInMultiDictionary(MultiDictionary<string, IControl> controlDictionary)
        {
            // Null dictionaries are ignored, so Dispose can run after fields were already cleared.
            if (controlDictionary == null)
                return;

            var enumerator = controlDictionary.GetEnumerator();
            // Walks each key's control collection, disposes the non-null controls, and then
            // empties the dictionary.
            while (enumerator.MoveNext())
            {
                var KeyValukePair = enumerator.Current;
                var collection = KeyValukePair.Value;
                var collectionEnumerator = collection.GetEnumerator();
                while (collectionEnumerator.MoveNext())
                {
                    var control = collectionEnumerator.Current;
                    if (control != null)
                        control.Dispose();
                }
            }
            controlDictionary.Clear();

        }
        #endregion IDisposable Members

        void IDisposable.Dispose()
        {
            // Forwards to the Dispose method inherited from Device.
            this.Dispose();
        }
    }
}
