using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Core;
using SOLRELIO.Data;
using SOLRELIO.DataAccess;
using SOLRELIO.Localization;
using SOLRELIO.UI;
using SOLRELIO.Validators;

namespace SOLRELIO.Network {
    /// <summary>
    /// The IDevice interface represents a connected device.
    /// </summary>
    public interface IDevice : IDisposable {
        /// <summary>
        /// Gets the device information.
        /// </summary>
        DeviceInformationDefinition DeviceInformation { get; }

        /// <summary>
        /// Gets or sets the queue of variables waiting for change notification.
        /// </summary>
        Queue<IVariable> PublishChangeNotificationQueue { get; set; }

        /// <summary>
        /// Gets or sets the device configuration path.
        /// </summary>
        string DeviceConfigurationPath { get; set; }

        /// <summary>
        /// Gets or sets the FDA device configuration path.
        /// </summary>
        string FDADeviceConfigurationPath { get; set; }

        /// <summary>
        /// Gets the device ID.
        /// </summary>
        string DeviceID { get; }

        /// <summary>
        /// Gets the device identity.
        /// </summary>
        DeviceIdentity Identity { get; }

        /// <summary>
        /// Gets the data source.
        /// </summary>
        IDataSource DataSource { get; }

        /// <summary>
        /// Gets or sets the control factory.
        /// </summary>
        IControlFactory ControlFactory { get; set; }

        /// <summary>
        /// Gets or sets the resource provider.
        /// </summary>
        IResourceProvider ResourceProvider { get; set; }

        /// <summary>
        /// Gets or sets the connection service.
        /// </summary>
        INetworkService ConnectionService { get; set; }

        /// <summary>
        /// Gets the widget collection.
        /// </summary>
        DeviceWidgetCollection WidgetCollection { get; }

        /// <summary>
        /// Gets or sets the feature manager.
        /// </summary>
        IFeatureManager FeatureManager { get; set; }

        /// <summary>
        /// Gets or sets the condition manager.
        /// </summary>
        IConditionManager ConditionManager { get; set; }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Gets the package.
        /// </summary>
        IDPIPackage Pakage { get; }

        /// <summary>
        /// Gets or sets the FDA device configuration.
        /// </summary>
        FDADeviceConfiguration FDADeviceConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the device configuration.
        /// </summary>
        SOLRELIO.Client.DeviceConfiguration DeviceConfiguration { get; set; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets or sets the user level.
        /// </summary>
        int UserLevel { get; set; }

        /// <summary>
        /// Determines whether this instance is an observer.
        /// </summary>
        bool IsObserver();

        /// <summary>
        /// Prepares the device to close.
        /// </summary>
        bool PrepareToClose();

        /// <summary>
        /// Closes this instance.
        /// </summary>
        void Close();

        /// <summary>
        /// Prints this instance.
        /// </summary>
        void Print();

        /// <summary>
        /// Launches the use case with the given name.
        /// </summary>
        /// <param name="useCaseName">Name of the use case.</param>
        bool LaunchUseCase(string useCaseName);

        /// <summary>
        /// Launches the use case of the given menu item.
        /// </summary>
        /// <param name="menuDefinition">The menu definition.</param>
        void LaunchUseCase(MenuItemDefinition menuDefinition);

        /// <summary>
        /// Gets the device icon.
        /// </summary>
        object DeviceIcon { get; }

        /// <summary>
        /// Gets the connection type icon.
        /// </summary>
        object ConnectionTypeIcon { get; }

        /// <summary>
        /// Launches the launcher.
        /// </summary>
        /// <param name="launcherName">Name of the launcher.</param>
        void LaunchLauncher(string launcherName);

        /// <summary>
        /// Closes the widget set.
        /// </summary>
        void CloseWidgetSet();

        /// <summary>
        /// Prepares the device for the main window to close.
        /// </summary>
        /// <param name="statusCollection">The status collection.</param>
        void PrepareToMainWindowClose(ref ObservableCollection<string> statusCollection);

        /// <summary>
        /// Reads the specified items.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="itemsToRead">The items to read.</param>
        /// <param name="values">The values.</param>
        /// <param name="diagnosticInfo">The diagnostic info.</param>
        StatusCode Read(OperationContext context, ItemCollection itemsToRead, out ItemValueResultCollection values, out DiagnosticInfoCollection diagnosticInfo);

        /// <summary>
        /// Synchronously reads the specified items.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="itemsToRead">The items to read.</param>
        /// <param name="diagnosticInfoCollection">The diagnostic info collection.</param>
        ItemValueResultCollection ReadSync(OperationContext context, ItemCollection itemsToRead, out DiagnosticInfoCollection diagnosticInfoCollection);

        /// <summary>
        /// Writes the specified items.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="itemsToWrite">The items to write.</param>
        /// <param name="results">The results.</param>
        /// <param name="diagnosticInfo">The diagnostic info.</param>
        StatusCode Write(OperationContext context, ItemValueCollection itemsToWrite, out ItemResultCollection results, out DiagnosticInfoCollection diagnosticInfo);

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Reads the specified item.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="itemToRead">The item to read.</param>
        /// <param name="resultValue">The result value.</param>
        /// <param name="diagnosticInfo">The diagnostic info.</param>
        StatusCode Read(OperationContext context, Item itemToRead, out ItemValueResult resultValue, out DiagnosticInfo diagnosticInfo);

        /// <summary>
        /// Writes the specified item.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="itemToWrite">The item to write.</param>
        /// <param name="result">The result.</param>
        /// <param name="diagnosticInfo">The diagnostic info.</param>
        StatusCode Write(OperationContext context, ItemValue itemToWrite, out ItemResult result, out DiagnosticInfo diagnosticInfo);

        /// <summary>
        /// Removes the widget.
        /// </summary>
        /// <param name="widget">The widget.</param>
        void RemoveWidget(IWidgetController widget);

        /// <summary>
        /// Gets the widget.
        /// </summary>
        /// <param name="name">The name.</param>
        IWidgetController GetWidget(string name);

        /// <summary>
        /// Adds the widget.
        /// </summary>
        /// <param name="widget">The widget.</param>
        void AddWidget(IWidgetController widget);

        /// <summary>
        /// Determines whether the specified feature is enabled.
        /// </summary>
        /// <param name="name">The name.</param>
        bool IsFeatureEnabled(string name);

        /// <summary>
        /// Registers the control.
        /// </summary>
        /// <param name="control">The control.</param>
        void RegisterControl(IControl control);

        /// <summary>
        /// Reads the value of the specified item.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        T ReadValue<T>(string itemName) where T : IConvertible;

        /// <summary>
        /// Creates a subscription.
        /// </summary>
        IDeviceDataSubscription CreateSubscription();

        /// <summary>
        /// Creates a subscription with the given name.
        /// </summary>
        /// <param name="name">The name.</param>
        IDeviceDataSubscription CreateSubscription(string name);

        /// <summary>
        /// Creates a subscription with the given name and session.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="SessionID">The session ID.</param>
        IDeviceDataSubscription CreateSubscription(string name, Guid SessionID);

        /// <summary>
        /// Gets the variable definition.
        /// </summary>
        /// <param name="name">The name.</param>
        VariableDefinition GetVariableDefinition(string name);

        /// <summary>
        /// Asynchronously reads the specified items.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="itemsToRead">The items to read.</param>
        /// <param name="deviceReadcallback">The device read callback.</param>
        IAsyncResult ReadAsync(OperationContext context, ItemCollection itemsToRead, DeviceReadCallback deviceReadcallback);

        /// <summary>
        /// Verifies that the given expression match any enabled feature.
        /// </summary>
        /// <param name="expressionString">The expression string.</param>
        bool IsFeatureSetMatch(string expressionString);

        /// <summary>
        /// Reads the specified FDA item.
        /// </summary>
        /// <param name="FDAName">Name of the FDA item.</param>
        /// <param name="value">The value.</param>
        StatusCode Read(string FDAName, out object value);

        /// <summary>
        /// Cancels the requests.
        /// </summary>
        /// <param name="sessionID">The session ID.</param>
        void CancelRequests(Guid sessionID);

        /// <summary>
        /// Adds the subscription.
        /// </summary>
        /// <param name="subscription">The subscription.</param>
        void AddSubscription(IDeviceDataSubscription subscription);

        /// <summary>
        /// Removes the subscription.
        /// </summary>
        /// <param name="subscription">The subscription.</param>
        void RemoveSubscription(IDeviceDataSubscription subscription);

        /// <summary>
        /// Creates a bindable data item.
        /// </summary>
        /// <param name="dataItemName">Name of the data item.</param>
        DataItem CreateBindableDataItem(string dataItemName);

        /// <summary>
        /// Determines whether the device value equals the given value.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <param name="value">The value.</param>
        bool IsDeviceValueEqualsTo<T>(string itemName, T value) where T : IConvertible, IComparable;

        /// <summary>
        /// Determines whether the device value is greater than the given value.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <param name="value">The value.</param>
        bool IsDeviceValueGreaterThan<T>(string itemName, T value) where T : IConvertible, IComparable;

        /// <summary>
        /// Determines whether the device value is less than the given value.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <param name="value">The value.</param>
        bool IsDeviceValueLessorThan<T>(string itemName, T value) where T : IConvertible, IComparable;

        /// <summary>
        /// Determines whether the device value is greater than or equal to the given value.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <param name="value">The value.</param>
        bool IsDeviceValueGreaterThanOrEqualTo<T>(string itemName, T value) where T : IConvertible, IComparable;

        /// <summary>
        /// Determines whether the device value is less than or equal to the given value.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <param name="value">The value.</param>
        bool IsDeviceValueLessorThanOrEqualTo<T>(string itemName, T value) where T : IConvertible, IComparable;

        /// <summary>
        /// Removes the control.
        /// </summary>
        /// <param name="control">The control.</param>
        void RemoveControl(IControl control);

        /// <summary>
        /// Gets the formatter.
        /// </summary>
        /// <param name="name">The name.</param>
        IValueFormatter GetFormatter(string name);

        /// <summary>
        /// Gets the validator.
        /// </summary>
        /// <param name="name">The name.</param>
        IValidator GetValidator(string name);

        /// <summary>
        /// Registers the control with its include rule.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        void RegisterControlWithIncludeRule(IControl parentControl);

        /// <summary>
        /// Gets or creates the variable.
        /// </summary>
        /// <param name="name">The name.</param>
        IVariable GetOrCreateVariable(string name);

        /// <summary>
        /// Removes all subscriptions.
        /// </summary>
        void RemoveAllSubscription();

        /// <summary>
        /// Writes the specified FDA item.
        /// </summary>
        /// <param name="FDAName">Name of the FDA item.</param>
        /// <param name="value">The value.</param>
        StatusCode Write(string FDAName, object value);

        /// <summary>
        /// Asynchronously writes the specified items.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="itemsToWrite">The items to write.</param>
        /// <param name="deviceWriteCallback">The device write callback.</param>
        IAsyncResult WriteAsync(OperationContext context, ItemValueCollection itemsToWrite, DeviceWriteCallback deviceWriteCallback);

        /// <summary>
        /// Determines whether the features are initialized.
        /// </summary>
        bool IsFeatureInitialized();

        /// <summary>
        /// Removes all widgets.
        /// </summary>
        void RemoveAllWidgets();

        /// <summary>
        /// Converts the value to the given type.
        /// </summary>
        /// <param name="sourceValue">The source value.</param>
        T ConvertTo<T>(object sourceValue) where T : IConvertible;

        /// <summary>
        /// Stops this instance.
        /// </summary>
        void Stop();

        /// <summary>
        /// Called when the features change.
        /// </summary>
        /// <param name="features">The features.</param>
        void FeatureChanged(List<string> features);

        /// <summary>
        /// Gets the snippet definition.
        /// </summary>
        /// <param name="name">The name.</param>
        ControlDefinition GetSnippetDefinition(string name);

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Loads the widget.
        /// </summary>
        void LoadWidget();

        /// <summary>
        /// Refreshes the control.
        /// </summary>
        void RefreshControl();

        /// <summary>
        /// Reads the unit value for a data item.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="item">The item.</param>
        /// <param name="value">The value.</param>
        /// <param name="diagnosticInfo">The diagnostic info.</param>
        StatusCode ReadUnitValueForDataItem(OperationContext context, Item item, out ItemValueResult value, out DiagnosticInfo diagnosticInfo);

        /// <summary>
        /// Reads the unit enumeration item for a data item.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="item">The item.</param>
        /// <param name="enumDataValue">The enumeration value.</param>
        /// <param name="diagnosticInfo">The diagnostic info.</param>
        StatusCode ReadUnitEnumItemForDataItem(OperationContext context, Item item, out EnumItem enumDataValue, out DiagnosticInfo diagnosticInfo);

        /// <summary>
        /// Reads the unit item.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="item">The item.</param>
        /// <param name="value">The value.</param>
        /// <param name="diagnosticInfo">The diagnostic info.</param>
        StatusCode ReadUnitItem(OperationContext context, Item item, out ItemValueResult value, out DiagnosticInfo diagnosticInfo);

        /// <summary>
        /// Shuts down this instance.
        /// </summary>
        void ShutDown();

        /// <summary>
        /// Gets or creates the subscription.
        /// </summary>
        /// <param name="name">The name.</param>
        IDeviceDataSubscription GetOrCreateSubscription(string name);

        /// <summary>
        /// Gets the subscription.
        /// </summary>
        /// <param name="name">The name.</param>
        IDeviceDataSubscription GetSubscription(string name);

        /// <summary>
        /// Removes the subscription.
        /// </summary>
        /// <param name="subscriptionId">The subscription id.</param>
        void RemoveSubscription(string subscriptionId);

        /// <summary>
        /// Pauses the subscription.
        /// </summary>
        /// <param name="subscription">The subscription.</param>
        void PauseSubscription(IDeviceDataSubscription subscription);

        /// <summary>
        /// Pauses the subscription.
        /// </summary>
        /// <param name="subscriptionId">The subscription id.</param>
        void PauseSubscription(string subscriptionId);

        /// <summary>
        /// Pauses all subscriptions.
        /// </summary>
        void PauseAllSubscription();

        /// <summary>
        /// Adds the variable.
        /// </summary>
        /// <param name="variable">The variable.</param>
        void AddVariable(IVariable variable);

        /// <summary>
        /// Gets the variable.
        /// </summary>
        /// <param name="name">The name.</param>
        IVariable GetVariable(string name);

        /// <summary>
        /// Determines whether the specified variable exists.
        /// </summary>
        /// <param name="name">The name.</param>
        bool HasVariable(string name);

        /// <summary>
        /// Gets the enumeration.
        /// </summary>
        /// <param name="name">The name.</param>
        EnumerationDefinition GetEnumeration(string name);

        /// <summary>
        /// Resumes all subscriptions.
        /// </summary>
        void ResumeAllSubscription();

        /// <summary>
        /// Gets the channel traffic data.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="count">The count.</param>
        List<IOBuffer> GetChannelTrafficData(int position, int count);

        /// <summary>
        /// Gets the channel traffic data.
        /// </summary>
        /// <param name="startTicks">The start ticks.</param>
        /// <param name="endTicks">The end ticks.</param>
        List<IOBuffer> GetChannelTrafficData(long startTicks, long endTicks);

        /// <summary>
        /// Determines whether the specified condition is valid.
        /// </summary>
        /// <param name="name">The name.</param>
        bool IsConditionValid(string name);

        /// <summary>
        /// Shows a dialog to the user.
        /// </summary>
        /// <param name="msgContent">The message content.</param>
        /// <param name="title">The title.</param>
        /// <param name="msgBoxBtn">The message box buttons.</param>
        /// <param name="msgImage">The message image.</param>
        /// <param name="defaultBtn">The default button.</param>
        /// <param name="localizedString">Whether the strings are already localized.</param>
        DPIMessageBoxResults ShowUserDialog(string msgContent, string title, DPIMessageBoxButtons msgBoxBtn, MessageBoxImage msgImage, DPIMessageBoxDefaultButton defaultBtn, bool localizedString = false);

        /// <summary>
        /// Gets the label for the item.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        string GetLabelForItem(string itemName);
    }
}
