/*
 * Declares the contracts for a device widget and its parts: a status control, a wizard method
 * page, a closable IWidget view, and IDeviceWidget, which ties a device and its data items, hot
 * items, groups, layouts and controls together. IDeviceWidget reads and writes item values,
 * subscribes items on an interval, and lets hot items be set, read or cleared, including by
 * source. Most of its surface is conditional helpers that compare one item's value with given
 * values and then enable, disable, show or hide named items or groups. Help text, help labels, PDF
 * saving and printing are each declared as a method next to an event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SOLRELIO.Common;
using SOLRELIO.Client;
using SOLRELIO.Data;
using SOLRELIO.Localization;
using SOLRELIO.Network;

namespace SOLRELIO.UI
{
    /// <summary>
    /// Adds a single SetStatus method on top of IControl, so a status control is also disposable
    /// and carries a definition, controller and device.
    /// </summary>
    public interface IStatusControl : IControl
    {
        void SetStatus(string state);
    }

    /// <summary>
    /// A disposable wizard page bound to a wizard, a controller, a page definition and a wizard
    /// container, with entry and exit calls and one handler for each of next, back, cancel and
    /// finish.
    /// </summary>
    public interface IMethodPage : IDisposable
    {
        IWizard Wizard { get; set; }
        IWidgetController Controller { get; set; }

        MethodPageDefinition PageDefinition { get; set; }

        IWizardContainer WizardContainer { get; set; }

        void Enter();
        void Leave();
        void ReEnter();

        /// <summary>
        /// OnNext receives a LoadNextCallback, so moving on can complete later through that
        /// callback rather than when the method returns.
        /// </summary>
        void OnNext(LoadNextCallback nextCallback);
        void OnBack();
        void OnCancel();
        void OnFinish();
        void WidgetClosing();

        /// <summary>
        /// GetFlow returns nothing and passes its result to the GenericCallback as a plain object,
        /// which the receiver must cast.
        /// </summary>
        void GetFlow(GenericCallback callback);
    }

    /// <summary>
    /// Handler signature for the HelpLabelChanged event on IDeviceWidget; subscribers receive only
    /// the new text.
    /// </summary>
    public delegate void HelpLabelChangedDelegate(string text);

    /// <summary>
    /// Handler signature for the HelpTextChanged event on IDeviceWidget; subscribers receive only
    /// the new text.
    /// </summary>
    public delegate void HelpTextChangedDelegate(string text);

    /// <summary>
    /// A disposable view with a header label, a dirty flag, save and cancel, and closing exposed
    /// through several methods and two events.
    /// </summary>
    public interface IWidget : IDisposable
    {
        void SetHeaderLabel(string str);

        event RequestCloseWidgetDelegate RequestCloseWidget;
        event WidgetClosedDelegate WidgetClosed;

        bool EnableCloseWidget { get; set; }

        bool IsDirty { get; }

        void OnRequestCloseDeviceWidget();

        void CancelChanges();

        /// <summary>
        /// Save and PrepareToClose report their outcome as bool, so a caller can stop a close when
        /// either returns false.
        /// </summary>
        bool Save();

        bool PrepareToClose();

        void Close();

        /// <summary>
        /// The status string is passed by ref, so the implementation can return a message alongside
        /// the yes or no answer.
        /// </summary>
        bool IsItSafeToClose(ref string status);

        void ActivateWidget();

        void DeactivateWidget();

        String WidgetName { get; set; }

        ControlDefinition Definition { get; set; }

        /// <summary>
        /// Takes a System.Windows Window, the WPF window type, as the parent.
        /// </summary>
        void SetParentWindow(Window window);
    }

    /// <summary>
    /// Owns the IWidget view, the device and the resource provider, and all item, group, layout and
    /// control state calls; unlike IWidget it does not extend IDisposable.
    /// </summary>
    public interface IDeviceWidget
    {
        IWidget Widget { get; set; }

        /// <summary>
        /// Both this interface and the wrapped IWidget expose IsDirty; nothing in these signatures
        /// ties the two values together.
        /// </summary>
        bool IsDirty { get; }

        String Name { get; }

        WidgetDefinition Definition { get; set; }

        void Initialize();

        /// <summary>
        /// CanSubscribe answers as a bool and Subscribe takes no arguments; single items can be
        /// subscribed by name or by Item but unsubscribed only by name.
        /// </summary>
        bool CanSubscribe();
        void Subscribe();
        ItemCollection GetItemsToSubscribeCollection();
        void SubscribeItem(string itemName);
        void SubscribeItem(Item item);
        void UnsubscribeItem(string itemName);

        /// <summary>
        /// The subscription object is read-only here; the interval is set separately through
        /// SetSubscribeInterval.
        /// </summary>
        IDeviceDataSubscription WidgetSubscription { get; }

        /// <summary>
        /// The interval is an int count of milliseconds.
        /// </summary>
        void SetSubscribeInterval(int milliSeconds);

        /// <summary>
        /// Events and operations are looked up by their string name, and the bool result reports
        /// the outcome.
        /// </summary>
        bool ExecuteEvent(string eventName);
        bool ExecuteOperation(string operationName);

        void ProcessMenu(MenuItemDefinition menuDefinition);

        /// <summary>
        /// Refreshes only the given items, whereas RefreshSync and RefreshAsync below take no
        /// arguments.
        /// </summary>
        void GroupRefreshSync(ItemCollection collection);

        void AddControl(IControl control);

        IControl GetControl(string name);

        /// <summary>
        /// GetControl returns one control for a name while GetControlList returns a List for a
        /// name, so a name may match more than one control.
        /// </summary>
        List<IControl> GetControlList(string name);

        IDevice Device { get; set; }
        IResourceProvider ResourceProvider { get; set; }

        #region Hot Item 

        /// <summary>
        /// Hot items can be set one at a time, by Item or by name, or as a whole ItemCollection.
        /// </summary>
        void SetHotItem(Item item);
        void SetHotItem(string itemName);
        void SetHotItems(ItemCollection itemCollection);

        /// <summary>
        /// Clearing has more forms than setting: by Item, by name, by ItemCollection, all at once,
        /// by source string, and by ItemResult or ItemResultCollection.
        /// </summary>
        void ClearHotItem(Item item);
        void ClearHotItem(string itemName);
        void ClearHotItems(ItemCollection itemResultCollection);
        void ClearAllHotItems();
        void ClearHotItemsBySource(String source);

        void ClearHotItem(ItemResult itemResult);
        void ClearHotItems(ItemResultCollection itemResultCollection);

        /// <summary>
        /// One item's value comes back as an ItemValue, looked up by name or Item;
        /// GetAllItemValueCollection returns every value in one collection.
        /// </summary>
        ItemValue GetItemValue(string itemName);
        ItemValue GetItemValue(Item item);
        ItemValueCollection GetAllItemValueCollection();
        #endregion

        /// <summary>
        /// Items are addressed either by name or as a DataItem, and each show, hide, enable and
        /// disable action below has both overloads.
        /// </summary>
        DataItem GetItem(string itemName);
        void ShowItem(string itemName);
        void ShowItem(DataItem dataItem);
        void HideItem(string itemName);
        void HideItem(DataItem dataItem);
        void EnableItem(string itemName);

        void EnableItem(DataItem dataItem);
        void DisableItem(string itemName);
        void DisableItem(DataItem dataItem);
        
        /// <summary>
        /// Returns the items to read, alongside GetItemsToSubscribeCollection for the items to
        /// subscribe.
        /// </summary>
        ItemCollection GetItemsToReadCollection();
        /// <summary>
        /// Groups and layouts are addressed by name; the layout methods also take that name in a
        /// parameter called groupName.
        /// </summary>
        void ShowGroup(string groupName);
        void HideGroup(string groupName);
        void EnableGroup(string groupName);
        void DisableGroup(string groupName);
        void ShowLayout(string groupName);
        void HideLayout(string groupName);
        void EnableLayout(string groupName);
        void DisableLayout(string groupName);

        /// <summary>
        /// These act on IControl instances directly rather than on names.
        /// </summary>
        void EnableControl(IControl control);
        void DisableControl(IControl group);
        void ShowControl(IControl group);
        void HideControl(IControl group);

        /// <summary>
        /// Applies a result together with its DiagnosticInfo; the plural form takes a collection of
        /// results and a collection of diagnostics.
        /// </summary>
        void UpdateItemValue(ItemValueResult valueResult, DiagnosticInfo diagnosticInfo);
        void UpdateItemsValue(ItemValueResultCollection valueResultCollection, DiagnosticInfoCollection diagnosticInfoCollection);

        /// <summary>
        /// Same arguments as UpdateItemValue and UpdateItemsValue; the two families are told apart
        /// only by name.
        /// </summary>
        void UpdateItemValueIfNotChanged(ItemValueResult valueResult, DiagnosticInfo diagnosticInfo);
        void UpdateItemsValueIfNotChanged(ItemValueResultCollection valueResultCollection,
                                          DiagnosticInfoCollection diagnosticInfoCollection);

        /// <summary>
        /// Hot items come back as values in an ItemValueCollection, either all of them or only
        /// those for one source string.
        /// </summary>
        ItemValueCollection GetHotItems();
        ItemValueCollection GetHotItemsBySource(String source);

        /// <summary>
        /// Both return void, so the async form gives the caller nothing to wait on.
        /// </summary>
        void RefreshSync();
        void RefreshAsync();

        IOperation GetOperation(string name);

        /// <summary>
        /// Both writes report a StatusCode on return, while IAsyncIO.WriteHotItemsAsync reports
        /// through a callback instead.
        /// </summary>
        StatusCode WriteHotItems();
        StatusCode WriteItem(DataItem dataItem);

        /// <summary>
        /// The untyped GetValue returns object; the generic form requires T to be IConvertible, so
        /// the stored value can be converted to a type such as int or double.
        /// </summary>
        object GetValue(string itemName);
        /// <summary>
        /// SetValue and SetUserValue take the same name and object; only the method name separates
        /// them.
        /// </summary>
        void SetValue(string name, object value);
        void SetUserValue(string name, object value);
        T GetValue<T>(string itemName) where T : IConvertible;

        DataItem GetOrCreateBindableDataItem(string dataItemName);

        /// <summary>
        /// These take params arrays, so any number of item names can be passed, including none.
        /// </summary>
        void DisableItems(params string[] toDisableItemList);
        void EnableItems(params string[] toEnableItemList);

        /// <summary>
        /// Predicates on one item's value; T must be IConvertible and IComparable so values can be
        /// converted and ordered. IsValuesEqualsTo takes an array, and IsValueWithInRange takes the
        /// lower bound before the upper, as in IsValueWithInRange("x", 1, 5).
        /// </summary>
        bool IsValueEquals<T>(string itemName, T value) where T : IConvertible, IComparable;
        bool IsValueNotEquals<T>(string itemName, T value) where T : IConvertible, IComparable;
        bool IsValuesEqualsTo<T>(string itemName, T[] values) where T : IConvertible, IComparable;
        bool IsValueGreaterThan<T>(string itemName, T value) where T : IConvertible, IComparable;
        bool IsValueLessorThan<T>(string itemName, T value) where T : IConvertible, IComparable;
        bool IsValueGreaterThanOrEqualTo<T>(string itemName, T value) where T : IConvertible, IComparable;
        bool IsValueLessorThanOrEqualTo<T>(string itemName, T value) where T : IConvertible, IComparable;
        bool IsValueWithInRange<T>(string itemName, T lowerRange, T upperRange) where T : IConvertible, IComparable;

        /// <summary>
        /// Each of the disable, enable, show and hide families has six comparisons: equal, not
        /// equal, greater than, greater or equal, less than and less or equal. The value of
        /// itemName is compared with value, and the params list names the items to act on.
        /// </summary>
        void DisableIfValueEqualsTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IConvertible, IComparable;
        void DisableIfValueNotEqualsTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IConvertible, IComparable;
        void DisableIfValueGreaterThan<T>(string itemName, T value, params string[] toDisableItemList) where T : IConvertible, IComparable;
        void DisableIfValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IConvertible, IComparable;
        void DisableIfValueLessorThan<T>(string itemName, T value, params string[] toDisableItemList) where T : IConvertible, IComparable;
        void DisableIfValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IConvertible, IComparable;

        void EnableIfValueEqualsTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IConvertible, IComparable;
        void EnableIfValueNotEqualsTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IConvertible, IComparable;
        void EnableIfValueGreaterThan<T>(string itemName, T value, params string[] toEnableItemList) where T : IConvertible, IComparable;
        void EnableIfValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IConvertible, IComparable;
        void EnableIfValueLessorThan<T>(string itemName, T value, params string[] toEnableItemList) where T : IConvertible, IComparable;
        void EnableIfValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IConvertible, IComparable;

        void ShowIfValueEqualsTo<T>(string itemName, T value, params string[] toShowItemList) where T : IConvertible, IComparable;
        void ShowIfValueNotEqualsTo<T>(string itemName, T value, params string[] toShowItemList) where T : IConvertible, IComparable;
        void ShowIfValueGreaterThan<T>(string itemName, T value, params string[] toShowItemList) where T : IConvertible, IComparable;
        void ShowIfValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toShowItemList) where T : IConvertible, IComparable;
        void ShowIfValueLessorThan<T>(string itemName, T value, params string[] toShowItemList) where T : IConvertible, IComparable;
        void ShowIfValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toShowItemList) where T : IConvertible, IComparable;

        void HideIfValueEqualsTo<T>(string itemName, T value, params string[] toHideItemList) where T : IConvertible, IComparable;
        void HideIfValueNotEqualsTo<T>(string itemName, T value, params string[] toHideItemList) where T : IConvertible, IComparable;
        void HideIfValueGreaterThan<T>(string itemName, T value, params string[] toHideItemList) where T : IConvertible, IComparable;
        void HideIfValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toHideItemList) where T : IConvertible, IComparable;
        void HideIfValueLessorThan<T>(string itemName, T value, params string[] toHideItemList) where T : IConvertible, IComparable;
        void HideIfValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toHideItemList) where T : IConvertible, IComparable;

        /// <summary>
        /// Same signatures as the four families above, again six comparisons each; only Device in
        /// the name marks them apart, and the not-equal enable form is spelled
        /// EnableItemsIfDeviceValueNotEqualsTo.
        /// </summary>
        void DisableIfDeviceValueEqualsTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IConvertible, IComparable;
        void DisableIfDeviceValueNotEqualsTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IConvertible, IComparable;
        void DisableIfDeviceValueGreaterThan<T>(string itemName, T value, params string[] toDisableItemList) where T : IConvertible, IComparable;
        void DisableIfDeviceValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IConvertible, IComparable;
        void DisableIfDeviceValueLessorThan<T>(string itemName, T value, params string[] toDisableItemList) where T : IConvertible, IComparable;
        void DisableIfDeviceValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IConvertible, IComparable;

        void EnableIfDeviceValueEqualsTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IConvertible, IComparable;
        void EnableItemsIfDeviceValueNotEqualsTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IConvertible, IComparable;
        void EnableIfDeviceValueGreaterThan<T>(string itemName, T value, params string[] toEnableItemList) where T : IConvertible, IComparable;
        void EnableIfDeviceValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IConvertible, IComparable;
        void EnableIfDeviceValueLessorThan<T>(string itemName, T value, params string[] toEnableItemList) where T : IConvertible, IComparable;
        void EnableIfDeviceValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IConvertible, IComparable;

        void HideIfDeviceValueEqualsTo<T>(string itemName, T value, params string[] toHideItemList) where T : IConvertible, IComparable;
        void HideIfDeviceValueNotEqualsTo<T>(string itemName, T value, params string[] toHideItemList) where T : IConvertible, IComparable;
        void HideIfDeviceValueGreaterThan<T>(string itemName, T value, params string[] toHideItemList) where T : IConvertible, IComparable;
        void HideIfDeviceValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toHideItemList) where T : IConvertible, IComparable;
        void HideIfDeviceValueLessorThan<T>(string itemName, T value, params string[] toHideItemList) where T : IConvertible, IComparable;
        void HideIfDeviceValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toHideItemList) where T : IConvertible, IComparable;

        void ShowIfDeviceValueEqualsTo<T>(string itemName, T value, params string[] toShowItemList) where T : IConvertible, IComparable;
        void ShowIfDeviceValueNotEqualsTo<T>(string itemName, T value, params string[] toShowItemList) where T : IConvertible, IComparable;
        void ShowIfDeviceValueGreaterThan<T>(string itemName, T value, params string[] toShowItemList) where T : IConvertible, IComparable;
        void ShowIfDeviceValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toShowItemList) where T : IConvertible, IComparable;
        void ShowIfDeviceValueLessorThan<T>(string itemName, T value, params string[] toShowItemList) where T : IConvertible, IComparable;
        void ShowIfDeviceValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toShowItemList) where T : IConvertible, IComparable;

        /// <summary>
        /// One method covers both outcomes, with the same six comparisons; the last is spelled
        /// EnableOrDisableItemsIfItemValueLessorThanOrEqualTo.
        /// </summary>
        void EnableOrDisableIfValueEqualsTo<T>(string itemName, T value, params string[] toEnableOrDisableItemList) where T : IConvertible, IComparable;
        void EnableOrDisableIfValueNotEqualsTo<T>(string itemName, T value, params string[] toEnableOrDisableItemList) where T : IConvertible, IComparable;
        void EnableOrDisableIfValueGreaterThan<T>(string itemName, T value, params string[] toEnableOrDisableItemList) where T : IConvertible, IComparable;
        void EnableOrDisableIfValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toEnableOrDisableItemList) where T : IConvertible, IComparable;
        void EnableOrDisableIfValueLessorThan<T>(string itemName, T value, params string[] toEnableOrDisableItemList) where T : IConvertible, IComparable;
        void EnableOrDisableItemsIfItemValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toEnableOrDisableItemList) where T : IConvertible, IComparable;

        /// <summary>
        /// One method covers both show and hide, with the same six comparisons and the same
        /// argument order as above.
        /// </summary>
        void ShowOrHideIfValueEqualsTo<T>(string itemName, T value, params string[] toShowOrHideItemList) where T : IConvertible, IComparable;
        void ShowOrHideIfValueNotEqualsTo<T>(string itemName, T value, params string[] toShowOrHideItemList) where T : IConvertible, IComparable;
        void ShowOrHideIfValueGreaterThan<T>(string itemName, T value, params string[] toShowOrHideItemList) where T : IConvertible, IComparable;
        void ShowOrHideIfValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toShowOrHideItemList) where T : IConvertible, IComparable;
        void ShowOrHideIfValueLessorThan<T>(string itemName, T value, params string[] toShowOrHideItemList) where T : IConvertible, IComparable;
        void ShowOrHideIfValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toShowOrHideItemList) where T : IConvertible, IComparable;

        /// <summary>
        /// These take the target state as a bool rather than from a comparison.
        /// </summary>
        void EnableOrDisableItems(bool value, params string[] toEnableOrDisableItemList);
        void ShowOrHideItems(bool value, params string[] toShowOrHideItemList);

        /// <summary>
        /// These take an array of candidate values instead of one, so a single call with values {1,
        /// 3} tests the item against both.
        /// </summary>
        void EnableOrDisableIfValueMatchOne<T>(string itemName, T[] values, params string[] toEnableOrDisableItemList) where T : IConvertible, IComparable;
        void EnableOrDisableIfValueNotMatchOne<T>(string itemName, T[] values, params string[] toEnableOrDisableItemList) where T : IConvertible, IComparable;
        void EnableIfValueMatchOne<T>(string itemName, T[] values, params string[] toEnableItemList) where T : IConvertible, IComparable;
        void DisableIfValueMatchOne<T>(string itemName, T[] values, params string[] toDisableItemList) where T : IConvertible, IComparable;

        /// <summary>
        /// On device values, the combined enable or disable form exists only for equal-to.
        /// </summary>
        void EnableOrDisableIfDeviceValueEqualsTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IConvertible, IComparable;

        void ShowOrHideIfValueMatchAny<T>(string itemName, T[] values, params string[] toShowOrHideItemList) where T : IConvertible, IComparable;
        void ShowOrHideIfNotValueMatchAny<T>(string itemName, T[] values, params string[] toShowOrHideItemList) where T : IConvertible, IComparable;

        /// <summary>
        /// The Between forms take lowerRange before upperRange.
        /// </summary>
        void EnableOrDisableIfValueBetween<T>(string itemName, T lowerRange, T upperRange, params string[] toEnableOrDisableItemList) where T : IConvertible, IComparable;
        void ShowOrHideIfValueBetween<T>(string itemName, T lowerRange, T upperRange, params string[] toShowOrHideItemList) where T : IConvertible, IComparable;

        void ShowIfValueMatchAny<T>(string itemName, T[] values, params string[] toShowItemList) where T : IConvertible, IComparable;
        void HideIfValueMatchAny<T>(string itemName, T[] values, params string[] toHideItemList) where T : IConvertible, IComparable;

        /// <summary>
        /// The params lists here hold group names, not item names; for groups, enable or disable
        /// has only equal-to, on a value or a device value, while show or hide has equal-to and
        /// not-equal-to.
        /// </summary>
        void EnableOrDisableGroupsIfValueEqualsTo<T>(string itemName, T value, params string[] toEnableOrDisableGroupList) where T : IConvertible, IComparable;
        void EnableOrDisableGroupsIfDeviceValueEqualsTo<T>(string itemName, T value, params string[] toEnableOrDisableGroupList) where T : IConvertible, IComparable;
        void ShowOrHideGroupsIfValueEqualsTo<T>(string itemName, T value, params string[] toShowOrHideGroupList) where T : IConvertible, IComparable;
        void ShowOrHideGroupsIfValueNotEqualsTo<T>(string itemName, T value, params string[] toShowOrHideGroupList) where T : IConvertible, IComparable;

        /// <summary>
        /// These set group state straight from a bool, like EnableOrDisableItems and
        /// ShowOrHideItems do for items.
        /// </summary>
        void ShowOrHideGroups(bool value, params string[] toShowOrHideGroupList);
        void EnableOrDisableGroups(bool value, params string[] toEnableOrDisableGroupList);


        /// <summary>
        /// Answers whether an item name exists, a check a caller can make before the name-based
        /// calls above.
        /// </summary>
        bool IsItemExists(string itemName);

        /// <summary>
        /// SetObject and GetObject pair on a string key and hold any object; GetObject returns
        /// object, so the caller casts.
        /// </summary>
        void SetObject(string key, object value);
        object GetObject(string key);

        void PublishState(string stateName);
        /// <summary>
        /// Takes an item name and a single bool for the control's state.
        /// </summary>
        void SetControlState(string itemName, bool value);

        /// <summary>
        /// Help text, help labels, PDF saving and printing are each declared as a method followed
        /// by an event.
        /// </summary>
        void ShowControlHelp(string text);

        event HelpTextChangedDelegate HelpTextChanged;

        void ShowControlLabel(string text);

        event HelpLabelChangedDelegate HelpLabelChanged;

        void SaveToPDF();

        event SaveToPDFDelegate SaveAsPDF;

        void Print();

        event PrintDelegate OnPrint;

        void Close();

        /// <summary>
        /// These take no arguments, unlike IMethodPage.OnNext, which takes a LoadNextCallback.
        /// </summary>
        void OnNext(); 

        void OnBack();

        void OnFinish();

        void OnCancel();

        /// <summary>
        /// CancelChanges is declared both here and on IWidget.
        /// </summary>
        void CancelChanges();
    }
}
