using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using InversionOfControl;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using SOLRELIO.Data;
using SOLRELIO.Network;
using SOLRELIO.Localization;
using DPI.Util;
using SOLRELIO.Feature;
using SOLRELIO.Core;

namespace SOLRELIO.UI
{    

    public class WidgetController : IWidgetController, IDisposable
    {
        protected Guid _SessionID;
        protected DeviceDataSubscriptionCollection _Subscriptions;
        protected IAsyncResult _RefreshAsyncResult;
        protected bool _isBelongToFeature;
        private readonly ILocalizable localizable;
        private HelpTextChangedDelegate _HelpTextChanged;
        private HelpLabelChangedDelegate _HelpLabelChanged;
        private SaveToPDFDelegate _SaveAsPDF;
        private PrintDelegate _OnPrint;

        public IAsyncIO AsyncIO { get; set; }

        /// <summary>
        /// setting the parent window of this widget. This parent window could be 
        /// used to launch other widgets as modals belonging to same parent.
        /// </summary>
        /// <param name="window">Parent window instance</param>
        public void SetParentWindow(Window window)
        {
            this.ParentWindow = window; 
        }

        /// <summary>
        /// Gets the parent window of this widget.
        /// 
        /// This parent window could be used to launch other widgets as modals belonging to
        /// same parent
        /// </summary>
        public Window ParentWindow { get; set;}

        protected Dictionary<string, List<IControl>> _ControlDictionary = new Dictionary<string, List<IControl>>();
        protected DataItemCollection _BindableItemCollection = new DataItemCollection();
        public Dictionary<String, List<DataItem>> RelatedItemToBindableItemMap = new Dictionary<string, List<DataItem>>();
        
        /// <summary>
        /// List of features used for creating this widget
        /// </summary>
        protected List<string> _FeatureList = new List<string>();

        
        readonly Dictionary<string, object> _ObjectCollections = new Dictionary<string, object>();

        public WidgetController(IDevice context)
        {
            // Context for which the widget was intended.
            Device = context;
            // initialize required fields
            OperationCollection = new OperationCollection();
            this.MediatorCollection = new MediatorCollection();
            _Subscriptions = new DeviceDataSubscriptionCollection();
            _SessionID = Guid.NewGuid();
        }

        public void AddControl(IControl control)
        {
            if (!_ControlDictionary.ContainsKey(control.Definition.Name))
            {
                _ControlDictionary[control.Definition.Name] = new List<IControl>();
            }
            var list = _ControlDictionary[control.Definition.Name];
            list.Add(control);
        }

        public void RemoveControl(IControl control)
        {
            if (control != null)
            {
                if (_BindableItemCollection.Contains(control.Definition.Name))
                {
                    _BindableItemCollection.Remove(control.Definition.Name);
                }
                if(_ControlDictionary.ContainsKey(control.Definition.Name))
                {
                    _ControlDictionary.Remove(control.Definition.Name);
                }
            }
        }

        /// <summary>
        /// Return if only one control with same name exists or retun first item on the list.
        /// </summary>
        /// <param name="name"></param>
        /// <returns>Control</returns>
        public virtual IControl GetControl(string name)
        {
            if(_ControlDictionary.ContainsKey(name) && _ControlDictionary[name].Count > 0)
            {
                return _ControlDictionary[name][0];
            }
            return null;
        }

        /// <summary>
        /// This method will return the List of Items with the same name as that of 
        /// the control. This is useful if we want to access the same control belonging to 
        /// different widgets.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public List<IControl> GetControlList(String name)
        {
            if (_ControlDictionary.ContainsKey(name))
            {
                return _ControlDictionary[name];
            }
            return new List<IControl>();
        }

        #region Properties

        public bool IsSubscribable { get; set; }

        private OperationCollection OperationCollection { get; set; }

        /// <summary>
        /// Instance associated with this Widget.
        /// </summary>
        public IWidget Widget { get; set;}

        /// <summary>
        /// Return the collection of subscriptions for this widget
        /// </summary>
        public DeviceDataSubscriptionCollection WidgetSubscriptions
        {
            get { return _Subscriptions; }
        }

        /// <summary>
        /// The first subscription of the widget, or null when it has none.
        /// </summary>
        public IDeviceDataSubscription WidgetSubscription
        {
            get { return _Subscriptions.FirstOrDefault(); }
        }

        /// <summary>
        /// Sets the publishing interval of every subscription of the widget.
        /// </summary>
        public void SetSubscribeInterval(int milliSeconds)
        {
            foreach (IDeviceDataSubscription subscription in _Subscriptions)
            {
                subscription.PublishingInterval = milliSeconds;
            }
        }

        /// <summary>
        /// Name of the widget, 
        /// </summary>
        public string Name
        {
            get { return Definition.Name; }
        }

        public void ProcessMenu(MenuItemDefinition menuDefinition)
        {
            if(Device != null)
            {
                Device.LaunchUseCase(menuDefinition);
            }
        }

        /// <summary>
        /// Device Instance
        /// </summary>
        public IDevice Device { get; set;}

        /// <summary>
        /// Resource instance for this widget.
        /// </summary>
        public IResourceProvider ResourceProvider
        {
            get { return Device.ResourceProvider; }
            set { Device.ResourceProvider = value; }
        }
        /// <summary>
        /// Gets the definition for the corresponding widget
        /// </summary>
        public WidgetDefinition Definition 
        {
            get { return _Definition; }
            set 
            { 
                _Definition = value;
                IsSubscribable = _Definition.CanSubscribe;
            }
        }

        public bool IsDirty
        {
            get {                
                foreach (DataItem dataItem in this._BindableItemCollection.OfType<DataItem>())
                {
                    if (dataItem.IsHot) {
                        return true;
                    }
                }
                return false;
            }
        }

        private WidgetDefinition _Definition;

        #endregion

        public virtual void Initialize()
        {
            try
            {
                InitializeOperations();
                InitializeSubscriptions();
                InitializeMediators();
            }
            catch (Exception ex)
            {
                Log.Error("Initialize Exception occured", ex);
            }
        }
        
        public void RegisterOperation(IOperation operation)
        {
            OperationCollection.Add(operation);
        }

        public IOperation GetOperation(string name)
        {
            if (OperationCollection.Contains(name))
            {
                return OperationCollection[name];
            }
            return null;
        }

        public IOperation GetOrCreateOperation(string name)
        {
            IOperation operation = null;
            try
            {
                operation = GetOperation(name);
            }
            catch (Exception ex)
            {
                Log.Error("GetOrCreateOperation Exception occured", ex);
            }
            if (operation != null) { return operation; }
            Section operationSection = Device.DeviceConfiguration.GetSection("operationSection");
            if (operationSection != null)
            {
                OperationDefinition operationDefinition = (operationSection.GetElement(name) as OperationDefinition);
                if (operationDefinition != null)
                {
                    RegisterOperation(operationDefinition);
                }
            }
            try
            {
                operation = GetOperation(name);
            }
            catch (Exception ex)
            {
                Log.Error("error while getting operation " + name, ex);
            }
            return operation;
        }

        public void RegisterOperation(OperationDefinition operationDefinition)
        {
            if (!string.IsNullOrEmpty(operationDefinition.IncludeIf) && !Device.IsFeatureSetMatch(operationDefinition.IncludeIf))
                return;
            try
            {
                Type operationType = TypeLoader.LoadType(operationDefinition.Type);
                CompactContainer container = new CompactContainer();
                if (this is IWidgetController)
                {
                    container.AddComponentInstance("deviceDataConfiguration", typeof(IWidgetController), this);
                }
                container.AddComponent("Operation", typeof(IOperation), operationType);
                container.AddComponentInstance("operationDefinition", typeof(OperationDefinition), operationDefinition);
                IOperation operation = container.Resolve<IOperation>();
                operation.Name = operationDefinition.Name;
                operation.OperationDefinition = operationDefinition;
                RegisterOperation(operation);
            }
            catch (Exception exception)
            {
                Log.Error("Error while registering the oprtaiton " + operationDefinition.Name, exception);
            }
        }

        public void RegisterOperations(OperationsDefinition operationsDefinition)
        {
            if (!string.IsNullOrEmpty(operationsDefinition.IncludeIf) && !Device.IsFeatureSetMatch(operationsDefinition.IncludeIf))
                return;
            foreach (OperationDefinition operationDefinition in operationsDefinition.Children.OfType<OperationDefinition>())
            {
                RegisterOperation(operationDefinition);
            }
        }

        protected void InitializeOperations()
        {
            if (Definition == null)
            {
                Log.Error("WidgetConfiguration is null ");
                return;
            }
            // Check if the widget configuration contains the operations element
            if (Definition.ContainsElement("Operations"))
            {
                OperationsDefinition operationsDefinition = Definition.GetElement("Operations") as OperationsDefinition;
                if (operationsDefinition != null)
                {
                    RegisterOperations(operationsDefinition);
                }
            }

            if (Definition.IncludeStandardOperations)
            {
                Section operationSection = Device.DeviceConfiguration.GetSection("operationSection");
                if (operationSection != null)
                {
                    string[] toBeIncludedOperations = { "Apply" };
                    foreach (string operationName in toBeIncludedOperations)
                    {
                        if (!OperationCollection.Contains(operationName))
                        {
                            OperationDefinition operationDefinition = (operationSection.GetElement(operationName) as OperationDefinition);
                            if (operationDefinition != null)
                            {
                                RegisterOperation(operationDefinition);
                            }
                        }
                    }
                }
            }
        }

        #region Subscription

        /// <summary>
        /// Subscribe the data item, default publishing interval is picked code.
        /// </summary>
        /// <param name="itemName">dataitem name</param>
        public void SubscribeItem(string itemName)
        {
            SubscribeItem(new SOLRELIO.Data.Item(itemName));
        }

        /// <summary>
        /// Subscribe the data item, default publishing interval is picked code.
        /// </summary>
        /// <param name="item">instance of Item [ Implements IDataItem interface]</param>
        public void SubscribeItem(Item item)
        {
            IDeviceDataSubscription subscription = Device.CreateSubscription(Guid.NewGuid().ToString(),_SessionID);
            SubscribeItem(item, ref subscription);            
            _Subscriptions.Add(subscription);
        }

        public void UnsubscribeItem(string itemName)
        {
            if (_Subscriptions != null)
            {
                foreach (IDeviceDataSubscription subscription in _Subscriptions)
                {
                    subscription.RemoveItem(itemName);
                }
            }
        }

        protected void InitializeSubscriptions()
        {
            if(Definition == null)
            {
                Log.Error("WidgetConfiguration is null ");
                return;
            }
            if (Definition.ContainsElement("subscriptions"))
            {
                SubscriptionCollctionDefinition subscriptionCollctionDefinition = Definition.GetElement("subscriptions") as SubscriptionCollctionDefinition;
                if (subscriptionCollctionDefinition == null)
                {
                    Log.Info(string.Format("Subscription is not defined for {0} widget", Definition.Name));
                    return;
                }
                foreach (SubscriptionDefinition subscriptionDefinition in subscriptionCollctionDefinition.Children.OfType<SubscriptionDefinition>())
                {
                    if (subscriptionDefinition != null)
                    {
                        CreateSubscription(subscriptionDefinition);
                    }
                }
            }
        }

        public IDeviceDataSubscription CreateSubscription(SubscriptionDefinition subscriptionDefintion)
        {
            IDeviceDataSubscription subscription = Device.CreateSubscription(Guid.NewGuid().ToString(), _SessionID);

            foreach (SubscribeItemDefination itemDefinition in subscriptionDefintion.Children.OfType<SubscribeItemDefination>())
            {
                if (itemDefinition != null)
                {
                    Item item = new Item(itemDefinition.Name);
                    SubscribeItem(item, ref subscription);
                }
            }
            subscription.PublishingInterval = subscriptionDefintion.PublishingInterval;
            subscription.isUpdateOnce = subscriptionDefintion.UpdateOnce;
            subscription.Priority = subscriptionDefintion.Priority;
            _Subscriptions.Add(subscription);
            return subscription;
        }

        protected void SubscribeItem(Item item, ref IDeviceDataSubscription subscription)
        {
            if (subscription.ContainsItem(item.Name))
            {
                return;
            }
            VariableDefinition def = Device.GetVariableDefinition(item.Name);
            if (def == null)
            {
                return;
            }
            if (def is FixedUnitVariableDefinition)
            {
                return;
            }
            if (def.Source == "Screen" || def.Source == "Application")
            {
                return;
            }
            subscription.AddItem(item);
            DataItem dataItem = GetItem(item.Name);
            if (dataItem != null)
            {
                foreach (Item relatedItem in dataItem.GetRelatedDataItems())
                {
                    SubscribeItem(relatedItem, ref subscription);
                }
            }
        }

        #endregion

        #region Mediator
        //New Mediators Implementation
        public MediatorCollection MediatorCollection { get; set; }

        public virtual void RegisterMediator(IWidgetMediator mediator)
        {
            if (!MediatorCollection.Contains(mediator.Name))
            {
                MediatorCollection.Add(mediator);
            }
        }

        /// <summary>
        /// This method creates the instance for the given mediatorDefinition.
        /// And it also initializes the mediator.
        /// </summary>
        /// <param name="mediatorDefinition">WidgetMediatorDefinition</param>
        /// <returns>IWidgetMediator</returns>
        public IWidgetMediator RegisterMediator(WidgetMediatorDefinition mediatorDefinition)
        {
            if (!string.IsNullOrEmpty(mediatorDefinition.IncludeIf) && !Device.IsFeatureSetMatch(mediatorDefinition.IncludeIf))
                return null;            
            //check for type availability
            Type implementType = TypeLoader.LoadType(mediatorDefinition.Type);
            if (implementType == null)
            {
                Log.Error("Unable to load the type " + mediatorDefinition.Type + " part of mediator element " + mediatorDefinition.Name);
                return null;
            } 

            //create instatnce
            CompactContainer container = new CompactContainer();
            //The instatnce name is available in mediator definition name. This needs to be passed to 
            //the container so that this component could be queried across the entire application.
            container.AddComponentInstance("name", mediatorDefinition.Name);

            if (this is IWidgetController)
            {
                container.AddComponentInstance("dataConfiguration", typeof(IWidgetController), this);
            }

            container.AddComponentInstance("WidgetDefinition", typeof(WidgetDefinition), Definition);

            container.AddComponent("mediator", typeof(IWidgetMediator), implementType);
            IWidgetMediator widgetMediator = container.Resolve<IWidgetMediator>();
            widgetMediator.Device = this.Device;
            widgetMediator.Initialize();

            RegisterMediator(widgetMediator);
            return widgetMediator;
        }

        /// <summary>
        /// This method creates all the mediators for the given mediatorsDefinition.
        /// 
        /// It also initializes the mediator.
        /// </summary>
        /// <param name="mediatorsDefinition">WidgetMediatorsDefinition</param>
        public void RegisterMediators(WidgetMediatorsDefinition  mediatorsDefinition)
        {    
            // Verifying IncludeIf condition, There is nothing to process if this IncludeIf is not satisfied.
            if(!string.IsNullOrEmpty(mediatorsDefinition.IncludeIf) &&  !Device.IsFeatureSetMatch(mediatorsDefinition.IncludeIf))
            {
                return;
            }
            foreach (WidgetMediatorDefinition def in mediatorsDefinition.Children.OfType<WidgetMediatorDefinition>())
            {
                RegisterMediator(def);                
            }
        }                

        protected void InitializeMediators()
        {
            if (Definition == null)
            {
                Log.Error("WidgetConfiguration is null ");
                return;
            }
            if (!Definition.ContainsElement("Mediators"))
            { 
                return; 
            }
            WidgetMediatorsDefinition mediatorsDefinition = Definition.GetElement("Mediators") as WidgetMediatorsDefinition;
            RegisterMediators(mediatorsDefinition);
        }
        #endregion

        #region ControlActions & DataActions

        #region Layout

        public void HideLayout(string groupName)
        {
            var group = GetControl(groupName);
            if (group != null)
            {
                this.HideControl(group);
                // this will ignore the hot itoms and resets their values to device values [Undoing changes ]
                foreach (ElementDefinition itemsDefinition in group.Definition.Children.OfType<ElementDefinition>())
                {
                    var item = this.GetItem(itemsDefinition.Name);
                    if (item != null)
                    {
                        item.IsHot = false;

                        if (item.DeviceValue != null)
                        {
                            item.Value = item.DeviceValue;
                        }
                    }
                }
            }
        }

        public void HideLayouts(params string[] toHideLayoutList)
        {
            Guard.ArgumentNotNull(toHideLayoutList, "toHideLayoutList");
            foreach (string toHideLayout in toHideLayoutList)
            {
                HideLayout(toHideLayout);
            }
        }

        public void ShowLayout(string groupName)
        {
            ShowGroup(groupName);
        }

        public void ShowLayouts(params string[] toShowLayoutList)
        {
            Guard.ArgumentNotNull(toShowLayoutList, "toShowLayoutList");
            foreach (var toShowLayout in toShowLayoutList)
            {
                ShowLayout(toShowLayout);
            }
        }

        public void EnableLayout(string groupName)
        {
            var group = GetControl(groupName);
            if (group != null)
            {
                this.EnableControl(group);
            }
        }

        public void EnableLayouts(params string[] toEnableLayoutList)
        {
            Guard.ArgumentNotNull(toEnableLayoutList, "toEnableLayoutList");
            foreach (var toEnableLayout in toEnableLayoutList)
            {
                EnableLayout(toEnableLayout);
            }
        }

        public void DisableLayout(string groupName)
        {
            var group = GetControl(groupName);
            if (group != null)
            {
                this.DisableControl(group);
            }
        }

        public void DisableLayouts(params string[] toDisableLayoutList)
        {
            Guard.ArgumentNotNull(toDisableLayoutList, "toDisableLayoutList");
            foreach (var toDisableLayout in toDisableLayoutList)
            {
                DisableLayout(toDisableLayout);
            }
        }

        #endregion

        public void UndoEdits()
        {
            ItemValueCollection itemValueCollection = GetHotItems();
            var itemCollection = new ItemCollection();
            foreach (var s in itemValueCollection.Select(valCollectItem => valCollectItem.Name))
            {
                itemCollection.Add(new Item(s));
                ClearHotItem(s);
            }
            RefreshAsync(itemCollection);
        }

        #region Mediator Notification calls

        /// <summary>
        /// Notify all the mediators about the added DataItem.
        /// </summary>
        /// <param name="dataItem">DataItem instance</param>
        private void OnDataItemAdded(DataItem dataItem)
        {
            OnDataItemAdded(new DataItemEventArgs(dataItem));
        }

        /// <summary>
        /// Notify all the mediators about the added DataItem.
        /// </summary>
        /// <param name="eventArgs">DataItemEventArgs instance</param>
        private void OnDataItemAdded(DataItemEventArgs eventArgs)
        {
            if (MediatorCollection == null)
            { 
                return; 
            }

            foreach (IWidgetMediator mediator in MediatorCollection)
            {
                if(mediator != null)
                {
                    mediator.DataItemAdded(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Notify all the mediators about the device value changed.
        /// </summary>
        /// <param name="dataItem">DataItem instance</param>
        protected void OnDeviceValueChanged(DataItem dataItem)
        {
            OnDeviceValueChanged(new DataItemEventArgs(dataItem));
        }

        /// <summary>
        /// Notify all the mediators about the device value changed.
        /// </summary>
        /// <param name="eventArgs">DataItemEventArgs instance</param>
        protected void OnDeviceValueChanged(DataItemEventArgs eventArgs)
        {
            if (this.MediatorCollection == null)
                return;
            foreach (IWidgetMediator mediator in this.MediatorCollection)
            {
                if (mediator != null)
                {
                    mediator.DeviceValueChanged(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Notify all the mediators before reading.
        /// </summary>
        /// <param name="itemsToRead">ItemCollection to read</param>
        public void OnBeforeRead (ItemCollection itemsToRead)
        {
            if (MediatorCollection == null) { return; }
            
            foreach (IWidgetMediator mediator in MediatorCollection)
            {
                if (mediator != null)
                {
                    mediator.BeforeReadItems(itemsToRead);
                }
            }
        }

        public void OnAfterRead(ReadResponse response)
        {
            OnAfterRead(new ResultValueItemsEventArgs(response));
        }

        public void OnBeforeWrite(ItemValueCollection itemsToWriteCollection)
        {
            OnBeforeWrite(new WriteItemsEventArgs(itemsToWriteCollection));
        }

        public void OnAfterWrite(StatusCode statusCode, 
                                 ItemValueCollection itemsToWrite, 
                                 ItemResultCollection itemResultCollection, 
                                 DiagnosticInfoCollection diagnosticInfoCollection)
        {
            OnAfterWrite(new ResultItemsEventArgs(statusCode, itemResultCollection, diagnosticInfoCollection));
        }

        public void OnSubscribe(ReadResponse response)
        {
            OnSubscribe(new SubscriptionEventArgs(response,Device));
        }

        /// <summary>
        /// Notify all the mediators after reading
        /// </summary>
        /// <param name="eventArgs">ResultValueItemsEventArgs instance</param>
        private void OnAfterRead(ResultValueItemsEventArgs eventArgs)
        {
            if (MediatorCollection == null) { return; }
            foreach (IWidgetMediator mediator in MediatorCollection)
            {
                if (mediator != null)
                {
                    mediator.AfterReadItems(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Notify all the mediators before writing
        /// </summary>
        /// <param name="eventArgs">WriteItemsEventArgs instance</param>
        private void OnBeforeWrite(WriteItemsEventArgs eventArgs)
        {
            if (MediatorCollection == null) { return; }
            foreach (IWidgetMediator mediator in MediatorCollection)
            {
                if (mediator != null)
                {
                    mediator.BeforeWriteItems(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Notify all the mediators After writing
        /// </summary>
        /// <param name="eventArgs">ResultItemsEventArgs instance </param>
        private void OnAfterWrite(ResultItemsEventArgs eventArgs)
        {
            if (MediatorCollection == null) { return; }
            foreach (IWidgetMediator mediator in MediatorCollection)
            {
                if (mediator != null)
                {
                    mediator.AfterWriteItems(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Notify all the mediators after subscription
        /// </summary>
        /// <param name="eventArgs">SubscriptionEventArgs</param>
        public virtual void OnSubscribe(SubscriptionEventArgs eventArgs)
        {
            if (MediatorCollection == null) { return; }
            foreach(IWidgetMediator mediator in MediatorCollection)
            {
                if (mediator != null)
                {
                    mediator.AfterSubscribe(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Sybchronously refresh UI for items in collection
        /// </summary>
        /// <param name="collection">Collection of items</param>
        public void GroupRefreshSync(ItemCollection collection)
        {
            if (collection.Count > 0)
            {
                RefreshSync(collection);
            }
        }

        #endregion

        #region HotItem

        public void SetHotItem(string itemName)
        {
            try
            {
                DataItem item = GetItem(itemName);
                if (item != null)
                {
                    item.IsHot = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error("SetHotItem Exception occured", ex);
            }
        }

        public void SetHotItem(Item item)
        {
            SetHotItem(item.Name);
        }

        public void SetHotItems(ItemCollection itemCollection)
        {
            foreach (Item item in itemCollection)
            {
                SetHotItem(item);
            }
        }

        public void ClearHotItem(string itemName)
        {
            try
            {
                DataItem item = GetItem(itemName);
                if (item != null)
                {
                    item.IsHot = false;
                }
            }
            catch (Exception ex)
            {
                Log.Error("error ", ex);
            }
        }

        public void ClearHotItem(Item item)
        {
            ClearHotItem(item.Name);
        }

        public void ClearHotItems(ItemCollection itemResultCollection)
        {
            foreach (Item item in itemResultCollection)
            {
                ClearHotItem(item);
            }
        }

        public void ClearAllHotItems()
        {
            foreach (var dataItem in _BindableItemCollection.OfType<DataItem>())
            {
                if (!dataItem.IsInvalidData)
                {
                    if (dataItem.IsHot)
                    {
                        dataItem.IsHot = false;
                    }
                }
            }
        }

        public void ClearInvalidHotItems()
        {
            foreach (var dataItem in _BindableItemCollection.OfType<DataItem>())
            {
                if (dataItem.IsInvalidData)
                {
                    dataItem.IsHot = false;
                    dataItem.ValidationError = null;
                }
            }
        }

        public bool IsHot
        {
            get 
            {
                foreach (var dataItem in _BindableItemCollection.OfType<DataItem>())
                {
                    if (dataItem.IsHot)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void ClearHotItemsBySource(string source)
        {
            foreach (var dataItem in _BindableItemCollection.OfType<DataItem>())
            {
                if (!dataItem.IsInvalidData)
                {
                    if (source == "Screen")
                    {
                        if (!dataItem.IsDeviceItem && dataItem.IsHot)
                        {
                            dataItem.IsHot = false;
                        }
                    }
                    else
                    {
                        if (dataItem.IsHot && dataItem.IsDeviceItem)
                        {
                            dataItem.IsHot = false;
                        }
                    }
                }
            }
        }


        public void ClearHotItem(ItemResult itemResult)
        {
            if (StatusCode.IsGood(itemResult.StatusCode))
            {
                ClearHotItem(itemResult.Name);
            }
        }

        public void ClearHotItems(ItemResultCollection itemResultCollection)
        {
            foreach (ItemResult itemResult in itemResultCollection)
            {
                ClearHotItem(itemResult);
            }
        }

        #endregion

        #region HighLight Item

        public void ClearItemHighlight(string itemName)
        {
            var item = GetItem(itemName);
            if (item != null)
            {
                item.IsHighlight = false;
            }
        }

        public void ClearItemHighlight(Item item)
        {
            ClearItemHighlight(item.Name);
        }

        public void ClearItemsHighlight(ItemCollection itemCollection)
        {
            foreach (Item item in itemCollection)
            {
                ClearItemHighlight(item);
            }
        }

        public void ClearAllItemsHighlightColor()
        {
            foreach (var dataItem in _BindableItemCollection.OfType<DataItem>())
            {
                dataItem.IsHighlight = false;
            }
        }

        #endregion

        public ItemCollection GetDeviceItemToReadCollection()
        {
            ItemCollection itemCollection = new ItemCollection();
            foreach (var dataItem in _BindableItemCollection.OfType<DataItem>())
            {
                var isIncludedItemInSubscription = IsIncludedInSubscription(dataItem.Name);
                if(dataItem.IsDeviceItem && !isIncludedItemInSubscription)
                {
                    itemCollection.Add(dataItem.GetItemToRead());
                }
            }
            return itemCollection;
        }

        private bool IsIncludedInSubscription(string itemName)
        {
            bool itemExist = false;
            foreach(var subscription in _Subscriptions)
            {
                if (subscription != null)
                {
                    itemExist = subscription.ContainsItem(itemName);
                    if (itemExist)
                        break;
                }
            }
            return itemExist;
        }
        
        public ItemCollection GetItemsToReadCollection()
        {
            return GetDeviceItemToReadCollection();   
        }

        public ItemCollection GetItemsToSubscribeCollection()
        {
            return GetDeviceItemToReadCollection();
        }

        #region Subscription Updates to UI
        public bool CanSubscribe()
        {
            return IsSubscribable;
        }

        private void UpdateItemValueInternal(ItemValueResult valueResult)
        {
            var dataItem = GetItem(valueResult.Name);
            if (RelatedItemToBindableItemMap.ContainsKey(valueResult.Name))
            {
                //update the related item changes
                foreach(var bindableItem in RelatedItemToBindableItemMap[valueResult.Name])
                {
                    bindableItem.UpdateRelatedItem(valueResult);
                }
            }

            if (dataItem != null)
            {
                dataItem.SetDeviceValue(valueResult);
            }
        }

        private void UpdateItemValueIfNotChangedInternal(ItemValueResult valueResult)
        {
            if(!IsItemHot(valueResult.Name))
            {
                UpdateItemValueInternal(valueResult);
            }
        }

        private void UpdateItemsValueInternal(ItemValueResultCollection valueResultCollection)
        {
            foreach (ItemValueResult itemValueResult in valueResultCollection)
            {
                UpdateItemValueInternal(itemValueResult);
            }
        }

        private void UpdateItemsValueIfNotChangedInternal(ItemValueResultCollection valueResultCollection)
        {
            foreach (ItemValueResult itemValueResult in valueResultCollection)
            {
                UpdateItemValueIfNotChangedInternal(itemValueResult);
            }
        }

        public void UpdateItemValue(ItemValueResult valueResult,DiagnosticInfo diagnosticInfo)
        {
            UpdateItemValueInternal(valueResult);
        }

        public virtual void UpdateItemsValue(ItemValueResultCollection valueResultCollection, DiagnosticInfoCollection diagnosticInfoCollection)
        {
            UpdateItemsValueInternal(valueResultCollection);
        }

        public void UpdateItemValueIfNotChanged(ItemValueResult valueResult)
        {
            UpdateItemValueIfNotChangedInternal(valueResult);
        }

        public void UpdateItemValueIfNotChanged(ItemValueResult valueResult, DiagnosticInfo diagnosticInfo)
        {
            UpdateItemValueIfNotChangedInternal(valueResult);
        }

        public void UpdateItemsValueIfNotChanged(ItemValueResultCollection valueResultCollection, DiagnosticInfoCollection diagnosticInfoCollection)
        {
            UpdateItemsValueIfNotChangedInternal(valueResultCollection);
        }

        public void UpdateItemWriteResultInternal(ItemResult itemResult, DiagnosticInfo diagnosticInfo)
        {
            if (StatusCode.IsGood(itemResult.StatusCode))
            {
                ClearHotItem(itemResult);
            }
        }

        public void UpdateItemsWriteResultInternal(ItemResultCollection itemResultCollection, DiagnosticInfoCollection diagnosticInfoCollection)
        {
            foreach (ItemResult itemResult in itemResultCollection)
            {
                UpdateItemWriteResultInternal(itemResult, null);
            }
        }

        public void UpdateItemWriteResult(ItemResult itemResult, DiagnosticInfo diagnosticInfo)
        {
            UpdateItemWriteResultInternal(itemResult,diagnosticInfo);
        }

        public void UpdateItemsWriteResult(ItemResultCollection itemResultCollection, DiagnosticInfoCollection diagnosticInfoCollection)
        {
            UpdateItemsWriteResultInternal(itemResultCollection, diagnosticInfoCollection);
        }
        #endregion
        #endregion

        #region ItemActions
        
        public ItemValueCollection GetHotItems()
        {
            ItemValueCollection itemValueCollection = new ItemValueCollection();
            foreach (var dataItem in _BindableItemCollection.OfType<DataItem>())
            {
                if (dataItem.IsHot && dataItem.IsDeviceItem && !dataItem.IsInvalidData)
                {
                    //adds selected item's Type specific Value(can be minimum, maximum or enumerated value or timestamp or value)
                    itemValueCollection.Add(GetItemValue(dataItem));
                }
                else if (dataItem.IsHot && dataItem.Definition.Source == "Screen" && !dataItem.IsInvalidData)
                {
                    //adds selected item's Type specific Value(can be minimum, maximum or enumerated value or timestamp or value)
                    itemValueCollection.Add(GetItemValue(dataItem));
                }
            }
            return itemValueCollection;
        }

        public bool IsInValidHotItemsExist()
        {
            bool IsInValidItem = false;
            foreach (var dataItem in _BindableItemCollection.OfType<DataItem>())
            {
                if (dataItem.IsHot && dataItem.IsInvalidData)
                {
                    IsInValidItem = true;
                    break;
                }
            }
            return IsInValidItem;
        }

        public ItemValueCollection GetHotItemsBySource(string source)
        {
            ItemValueCollection itemValueCollection = new ItemValueCollection();
            foreach (var dataItem in _BindableItemCollection.OfType<DataItem>())
            {
                if (source == "Screen")
                {
                    if (!dataItem.IsDeviceItem && dataItem.IsHot)
                    {
                        //adds selected item's Type specific Value(can be minimum, maximum or enumerated value or timestamp or value)
                        itemValueCollection.Add(GetItemValue(dataItem));
                    }
                }
                else
                {
                    if (dataItem.IsHot && dataItem.IsDeviceItem)
                    {
                        //adds selected item's Type specific Value(can be minimum, maximum or enumerated value or timestamp or value)
                        itemValueCollection.Add(GetItemValue(dataItem));
                    }
                }
            }
            return itemValueCollection;
        }

        /// <summary>
        /// Gets the item value.
        /// </summary>
        /// <param name="dataItem">The data item.</param>
        /// <returns>ItemValue</returns>
        public ItemValue GetItemValue(DataItem dataItem)
        {
            return dataItem.GetWritableValue();
        }

        /// <summary>
        /// Gets the item value.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <returns>ItemValue</returns>
        public ItemValue GetItemValue(string itemName)
        {
            DataItem dataItem = GetItem(itemName);
            if(dataItem != null)
            {
                return GetItemValue(dataItem);
            }
            return null;
        }

        /// <summary>
        /// Gets the item value.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>ItemValue</returns>
        public ItemValue GetItemValue(Item item)
        {
            return GetItemValue(item.Name);
        }
        

        /// <summary>
        /// This Method will give the item value collection of all BindableItems that are added to WidgetController
        /// </summary>
        /// <returns>A data item value collection type</returns>
        public ItemValueCollection GetAllItemValueCollection()
        {
            ItemValueCollection itemValueCollection = new ItemValueCollection();
            foreach (var dataItem in _BindableItemCollection.OfType<DataItem>())
            {
                itemValueCollection.Add(GetItemValue(dataItem));
            }
            return itemValueCollection;
        }
        #endregion

        public DataItemCollection BindableItemCollection 
        {
            get { return _BindableItemCollection; }
        }
    
        public bool IsItemHot(string itemName)
        {
            DataItem dataItem = GetItem(itemName);
            return dataItem != null && dataItem.IsHot;
        }

        public DataItem GetItem(string itemName)
        {            
            if (_BindableItemCollection != null) 
            {
                if (!_BindableItemCollection.Contains(itemName))
                {
                    return null;
                }
                return _BindableItemCollection[itemName] as DataItem;
            }
            return null;
        }

        public void ShowItem(string itemName)
        {
            DataItem dataItem = GetItem(itemName);
            if (dataItem != null)
            {
                ShowItem(dataItem);
            }
        }

        public void ShowItems(params string[] toShowItemList)
        {
            Guard.ArgumentNotNull(toShowItemList, "toShowItemList");
            foreach (string toShowItem in toShowItemList)
            {
                ShowItem(toShowItem);
            }
        }


        public void ShowItem(DataItem dataItem)
        {
            if (dataItem != null)
            {
                dataItem.Visible = true;
            }
        }

        public void HideItem(string itemName)
        {
            DataItem tagVariable = GetItem(itemName);
            if (tagVariable != null)
            {
                HideItem(tagVariable);
            }
        }

        public void HideItems(params string[] toHideItemList)
        {
            Guard.ArgumentNotNull(toHideItemList, "toHideItemList");
            foreach (string toHideItem in toHideItemList)
            {
                HideItem(toHideItem);
            }
        }

        public void HideItem(DataItem dataItem)
        {
            if (dataItem != null)
            {
                dataItem.Visible = false;
            }
        }


        public void EnableItem(string itemName)
        {
            DataItem dataItem = GetItem(itemName);
            if (dataItem != null)
            {
                EnableItem(dataItem);
            }
        }

        public void EnableItem(DataItem dataItem)
        {
            if (dataItem != null)
            {
                dataItem.Enabled = true;
            }
        }

        public void EnableItems(params string[] toEnableItemList)
        {
            Guard.ArgumentNotNull(toEnableItemList, "toEnableItemList");
            foreach (string toEnableItem in toEnableItemList)
            {
                EnableItem(toEnableItem);
            }
        }

        public void DisableItem(string itemName)
        {
            DataItem tagVariable = GetItem(itemName);
            if (tagVariable != null)
            {
                DisableItem(tagVariable);
            }
        }

        public void DisableItem(DataItem dataItem)
        {
            if (dataItem != null)
            {
                dataItem.Enabled = false;
            }
        }

        public void DisableItems(params string[] toDisableItemList)
        {
            Guard.ArgumentNotNull(toDisableItemList, "toDisableItemList");
            foreach (string toDisableItem in toDisableItemList)
            {
                DisableItem(toDisableItem);
            }
        }

        public void EnableControl(IControl control)
        {
            if (control != null)
            {
                //Input dialog must be displayed only for ADMIN authority
                if (!Device.IsObserver())
                    control.Enabled = true;
            }
        }

        public void DisableControl(IControl group)
        {
            if (group != null)
            {
                group.Enabled = false;
            }
        }

        public void ShowControl(IControl group)
        {
            if (group != null)
            {
                group.Visible = true;
            }
        }

        public void HideControl(IControl group)
        {
            if (group != null)
            {
                group.Visible = false;
            }

        }

        public IControl GetGroup(string groupName)
        {
            return GetControl(groupName);
        }

        public void HideGroup(string groupName)
        {
            var group = GetControl(groupName);
            if (group != null)
            {
                HideControl(group);
            }
        }

        public void HideGroups(params string[] toHideGroupList)
        {
            Guard.ArgumentNotNull(toHideGroupList, "toHideGroupList");
            foreach (string toHideGroup in toHideGroupList)
            {
                HideGroup(toHideGroup);
            }
        }

        public void ShowGroup(string groupName)
        {
            var group = GetControl(groupName);
            if (group != null)
            {
                ShowControl(group);
            }
        }

        public void ShowGroups(params string[] toShowGroupList)
        {
            Guard.ArgumentNotNull(toShowGroupList, "toShowGroupList");
            foreach (string toShowGroup in toShowGroupList)
            {
                ShowGroup(toShowGroup);
            }
        }

        public void EnableGroup(string groupName)
        {
            var group = GetControl(groupName);
            if (group != null)
            {
                EnableControl(group);
            }
        }

        public void EnableGroups(params string[] toEnableGroupList)
        {
            Guard.ArgumentNotNull(toEnableGroupList, "toEnableGroupList");
            foreach (string toEnableGroup in toEnableGroupList)
            {
                EnableGroup(toEnableGroup);
            }
        }

        public void DisableGroup(string groupName)
        {
            var group = GetControl(groupName);
            if (group != null)
            {
                DisableControl(group);
            }
        }

        public void DisableGroups(params string[] toDisableGroupList)
        {
            Guard.ArgumentNotNull(toDisableGroupList, "toDisableGroupList");
            foreach (string toDisableGroup in toDisableGroupList)
            {
                DisableGroup(toDisableGroup);
            }
        }

        public void EnableOrDisableGroups(bool value, params string[] toEnableOrDisableGroupList)
        {
            if (value)
            {
                EnableGroups(toEnableOrDisableGroupList);
            }
            else
            {
                DisableGroups(toEnableOrDisableGroupList);
            }
        }

        public ItemValueCollection GetWritableItems(DataItemCollection bindableItemCollection)
        {
            ItemValueCollection valueCollection = new ItemValueCollection();
            foreach (var dataItem in bindableItemCollection.OfType<DataItem>())
            {
                valueCollection.Add(GetItemValue(dataItem));
            }
            return valueCollection;
        }

        public StatusCode WriteItems(DataItemCollection bindableItemCollection)
        {
            ItemValueCollection itemValueCollection = GetWritableItems(bindableItemCollection);
            StatusCode statusCode = WriteItems(itemValueCollection);
            return statusCode;
        }


        /// <summary>
        /// Deprecated
        /// </summary>
        /// <param name="bindableItemCollection"></param>
        /// <returns></returns>
        public StatusCode WriteSync(DataItemCollection bindableItemCollection)
        {
            StatusCode statusCode = WriteItems(bindableItemCollection);
            return statusCode;
        }

        /// <summary>
        /// Deprecated
        /// </summary>
        /// <param name="dataItemCollection"></param>
        /// <returns></returns>
        public StatusCode WriteAsync(ItemValueCollection dataItemCollection)
        {
            StatusCode statusCode = WriteItems(dataItemCollection);
            return statusCode;
        }

        /// <summary>
        /// This method used to write one item.
        /// </summary>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        public StatusCode WriteItem(DataItem dataItem)
        {
            ItemValueCollection itemValueCollection = new ItemValueCollection();
            itemValueCollection.Add(GetItemValue(dataItem));
            var statusCode = WriteItems(itemValueCollection);
            if (StatusCode.IsGood(statusCode))
            {
                ClearHotItem(dataItem.Name);
            }
            return statusCode;
        }

        /// <summary>
        /// Deprecated
        /// </summary>
        /// <param name="bindableItemCollection"></param>
        /// <returns></returns>
        public StatusCode WriteAsync(DataItemCollection bindableItemCollection)
        {
            ItemValueCollection itemValueCollection = GetWritableItems(bindableItemCollection);
            StatusCode statusCode = WriteAsync(itemValueCollection);
            return statusCode;
        }

        /// <summary>
        /// This method is used for writing ItemValueCollection.
        /// </summary>
        /// <param name="valueCollection"></param>
        /// <returns></returns>
        public StatusCode WriteItems(ItemValueCollection valueCollection)
        {
            if (valueCollection.Count == 0)
            {
                return StatusCode.Good;
            }
            OnBeforeWrite(valueCollection);
            ItemResultCollection itemResultCollection;
            DiagnosticInfoCollection diagnosticInfoCollection; 

            StatusCode statusCode = Device.Write(
                new OperationContext(), 
                valueCollection, 
                out itemResultCollection, 
                out diagnosticInfoCollection);             
            
            OnAfterWrite(new ResultItemsEventArgs(statusCode, itemResultCollection, diagnosticInfoCollection));
            return statusCode;
        }


        #region WriteHotItems

        /// <summary>
        /// This method is used for writing  hot items.
        /// </summary>
        /// <param name="bindableItemCollection"></param>
        /// <returns></returns>
        public StatusCode WriteHotItems(DataItemCollection bindableItemCollection)
        {
            ItemValueCollection itemValueCollection = GetWritableItems(bindableItemCollection);
            return WriteHotItems(itemValueCollection);
        }

        /// <summary>
        /// This method is used for writing  hot items.
        /// </summary>
        /// <returns></returns>
        public StatusCode WriteHotItems()
        {
            ItemValueCollection itemValueCollection = GetHotItems();
            return WriteHotItems(itemValueCollection);
        }

        #region WriteHotItemsAsync

        /// <summary>
        /// This method is used write hot items asynchronously
        /// </summary>
        /// <param name="priority"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public IAsyncResult WriteHotItemsAsync(int priority, DeviceWriteCallback callback = null)
        {
            DeviceReadWriteAsyncResult result = new DeviceReadWriteAsyncResult();
            ItemValueCollection itemValueCollection = GetHotItems();
            if (itemValueCollection.Count == 0)
            {
                Log.Debug("WriteHotItemsAsync : Value collection is empty. ");
                result.IsCompleted = true;
                return result;
            }
            OnBeforeWrite(itemValueCollection);
            result = (DeviceReadWriteAsyncResult)Device.WriteAsync(new OperationContext() { Priority = priority }, itemValueCollection, (writeResponse) =>
            {
                if (writeResponse != null)
                {
                    OnAfterWrite(new ResultItemsEventArgs(writeResponse.Status, writeResponse.ResultCollection, writeResponse.DiagnosticInfoColleciton));
                }
                if (callback != null)
                {
                    callback(writeResponse);
                }
            });
            return result;
        }
        #endregion
        #endregion
        /// <summary>
        /// This method is used for writing ItemValueCollection.
        /// </summary>
        /// <param name="valueCollection"></param>
        /// <returns></returns>
        public StatusCode WriteHotItems(ItemValueCollection valueCollection)
        {
            if (valueCollection.Count == 0)
            {
                return StatusCode.Good;
            }
            OnBeforeWrite(valueCollection);
            ItemResultCollection itemResultCollection;
            DiagnosticInfoCollection diagnosticInfoCollection;
            StatusCode statusCode = Device.Write(new OperationContext(), valueCollection, out itemResultCollection, out diagnosticInfoCollection); 
            OnAfterWrite(new ResultItemsEventArgs(statusCode, itemResultCollection, diagnosticInfoCollection));
            
            foreach (ItemResult itemResult in itemResultCollection)
            {
                var dataItem = GetItem(itemResult.Name);
                if (dataItem != null)
                {
                    if (StatusCode.IsGood(itemResult.StatusCode))
                    {
                        dataItem.Status = SOLRELIO.Core.IOStatus.Good;
                        dataItem.IsHot = false;
                    }
                    else if (StatusCode.IsError(itemResult.StatusCode))
                    {
                        dataItem.Status = SOLRELIO.Core.IOStatus.Error;
                    }
                }
            }
            RefreshSync();
            return statusCode;
        }

        #region Refresh Methods
        /// <summary>
        /// This method returns ItemCollection from list of BindableItemCollection
        /// </summary>
        /// <param name="itemsToRefresh">Collection of Bindable items</param>
        /// <returns>Item Collection</returns>
        public ItemCollection GetItemsToReadFromBindableCollection(DataItemCollection itemsToRefresh)
        {
            ItemCollection itemsToRead = new ItemCollection();
            foreach (var item in itemsToRefresh.OfType<DataItem>())
            {
                itemsToRead.Add(item.GetItemToRead());
            }
            return itemsToRead;
        }

        /// <summary>
        /// This method convert BindableItemCollection into ItemCollection format
        /// and calls refreshsync method
        /// </summary>
        /// <param name="itemsToRefresh"></param>
        public void RefreshSync(DataItemCollection itemsToRefresh)
        {
            var itemsToRead = GetItemsToReadFromBindableCollection(itemsToRefresh);
            RefreshSync(itemsToRead);
        }

        public void RefreshSync(ItemCollection itemsToRead)
        {
            ItemValueResultCollection itemValueResultCollection = null;
            DiagnosticInfoCollection diagnosticInfoCollection = null;

                OnBeforeRead(itemsToRead);

                StatusCode statusCode = Device.Read(new OperationContext(),
                                                                            itemsToRead,
                                                                            out itemValueResultCollection,
                                                                            out diagnosticInfoCollection);
                UpdateItemsValue(itemValueResultCollection, new DiagnosticInfoCollection());

                ReadResponse response = new ReadResponse(statusCode, itemValueResultCollection, diagnosticInfoCollection);
                OnAfterRead(response);
        }

        public void RefreshSync()
        {
            ItemCollection itemsToRead = GetItemsToReadCollection();
            if (itemsToRead.Count > 0)
            {
                RefreshSync(itemsToRead);
            }
        }

        public void RefreshAsync(DataItemCollection itemsToRefresh)
        {
            ItemCollection itemsToRead = GetItemsToReadFromBindableCollection(itemsToRefresh);
            if (itemsToRead.Count > 0)
                RefreshAsync(itemsToRead);
        }

        public virtual void RefreshAsync(ItemCollection itemsToRead)
        {
            if (itemsToRead != null && itemsToRead.Count == 0)
            {
                return;                
            }
            OnBeforeRead(itemsToRead);

            _RefreshAsyncResult = Device.ReadAsync(new OperationContext() { Priority = 1, SessionID = _SessionID }, 
                                                    itemsToRead,
                                                    delegate(ReadResponse response)
                                                    {
                                                        try
                                                        {
                                                            UpdateVariableCollection(response.ResultCollection);
                                                            UpdateItemsValue(response.ResultCollection, new DiagnosticInfoCollection());
                                                            OnAfterRead(response);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Log.Error("Error while processing callback ", ex);
                                                        }
                                                    });


            /* 
               Outstanding Requests Causes to hits when faster refresh happens for variables.
               CancelRequest can cancel all the outstanding request when user moves from one widget to another.
               if widget still operational and do a fast refresh then it causes to the outstanding request to be
               dropped. Introducing the sesson to make sure that only request made by given widget can cancel requests
               that belongs to the same widget instance.
             */
        }

        protected void UpdateVariableCollection(ItemValueResultCollection resultCollection)
        {
            foreach (ItemValueResult result in resultCollection)
            {
                if (result != null && !string.IsNullOrWhiteSpace(result.Name))
                {
                    IVariable variable = Device.GetOrCreateVariable(result.Name);
                    if (variable != null)
                    {
                        variable.UpdateValue(result);
                    }
                }
            }
        }

        public void RefreshAsync(ItemCollection itemsToRead, int priority)
        {
            OnBeforeRead(itemsToRead);

            _RefreshAsyncResult = Device.ReadAsync(new OperationContext() { Priority = priority, SessionID = _SessionID }, 
                                                        itemsToRead,
                                                        delegate(ReadResponse response)
                                                        {
                                                            try
                                                            {
                                                                UpdateVariableCollection(response.ResultCollection);
                                                                UpdateItemsValue(response.ResultCollection, new DiagnosticInfoCollection());
                                                                OnAfterRead(response);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                Log.Error("Error while processing callback ", ex);
                                                            }
            });
        }

        public void CancelRequests()
        {
            Device.CancelRequests(_SessionID); 
        }

        public void RefreshAsync()
        {
            ItemCollection itemsToRead = GetItemsToReadCollection();
            RefreshAsync(itemsToRead);
        }

        #endregion

        #region AsyncCallBack

        protected virtual void DeviceWriteCallback(WriteResponse response)
        {
            try
            {
                ClearHotItems(response.ResultCollection);
                RefreshSync();
            }
            catch (Exception ex)
            {
                Log.Error("Error while processing callback ", ex);
            }
        }
        #endregion

        #region Subscribe/Unsubscribe its items

        public virtual void Subscribe()
        {
            if (!CanSubscribe())
            {
                return;
            }
            ResumeSubscription();
            foreach (IWidgetMediator mediator in MediatorCollection)
            {
                mediator.InitializeSubscription();
            }
        }

        public virtual void ResumeSubscription()
        {
            if (_Subscriptions != null)
            {
                foreach (IDeviceDataSubscription subscription in _Subscriptions)
                {
                    if (subscription != null)
                    {
                        foreach (var dataItem in _BindableItemCollection.OfType<DataItem>())
                        {
                            foreach (var relatedItemName in dataItem.GetRelatedDataItems().Select(item => item.Name))
                            {
                                List<DataItem> bindableItemList = null;
                                if (RelatedItemToBindableItemMap.ContainsKey(relatedItemName))
                                {
                                    bindableItemList = RelatedItemToBindableItemMap[relatedItemName];
                                }
                                else
                                {
                                    bindableItemList = new List<DataItem>();
                                    RelatedItemToBindableItemMap[relatedItemName] = bindableItemList;
                                }
                                bindableItemList.Add(dataItem);
                            }
                        }
                        subscription.DeviceSubscriptionEvent += Subscription_DeviceSubscriptionEvent;
                        Device.AddSubscription(subscription);
                        subscription.Subscribe();

                        
                    }
                }
            }
        }

        public virtual void PauseSubscription()
        {
            if (_Subscriptions != null)
            {
                foreach (IDeviceDataSubscription subscription in _Subscriptions)
                {
                    if (subscription != null)
                    {
                        subscription.Unsubscribe();
                        subscription.DeviceSubscriptionEvent -= Subscription_DeviceSubscriptionEvent;
                    }
                }
            }
        }

        public virtual void UnSubscribe()
        {
            if (_Subscriptions != null)
            {
                foreach (IDeviceDataSubscription subscription in _Subscriptions)
                {
                    if (subscription != null)
                    {
                        subscription.DeviceSubscriptionEvent -= Subscription_DeviceSubscriptionEvent;
                        Device.RemoveSubscription(subscription);
                    }
                }
            }
        }

        /// <summary>
        /// Handling subscription event bubbled by Device subscription 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        protected virtual void Subscription_DeviceSubscriptionEvent(object sender, SubscriptionEventArgs eventArgs)
        {
            UpdateItemsValueIfNotChanged(eventArgs.Response.ResultCollection, eventArgs.Response.DiagnosticInfoColleciton);
            OnSubscribe(eventArgs.Response);
            OnDeviceSubscribe(sender,eventArgs);
        }

        public virtual void OnDeviceSubscribe(object sender, SubscriptionEventArgs eventArgs)
        {
        }

        #endregion
        

        #region Private Functions
        
        protected void AddDataItem(DataItem bindableDataItem)
        {
            if (!_BindableItemCollection.Contains(bindableDataItem.Name))
            {
                _BindableItemCollection.Add(bindableDataItem);
                OnDataItemAdded(bindableDataItem);
            }
        }
        #endregion

        public virtual void PublishEvent(string eventName)
        {

        }

        public virtual bool ExecuteEvent(string eventName)
        {
            if(string.IsNullOrEmpty(eventName))
            {
                return false;
            }
            EventSubscriptionDefinition eventSubscriptionDefinition = null;
            Log.Info("Perform operation " + eventName);
            try
            {
                if (Definition.ContainsElement("EventSubscription"))
                {
                    eventSubscriptionDefinition = Definition.GetElement("EventSubscription") as EventSubscriptionDefinition;
                }
                if (eventSubscriptionDefinition == null && eventName == "OnFinish")
                {
                    return true;
                }                
                if (eventSubscriptionDefinition == null)
                {
                    return false;
                }
                if (!eventSubscriptionDefinition.ContainsElement(eventName))
                {
                    if (eventName == "OnFinish" || eventName == "OnNext")
                    {
                        return true;
                    }                  
                    return false;
                }
                EventDefinition eventDefinition = eventSubscriptionDefinition.GetElement(eventName) as EventDefinition;
                if (eventDefinition == null)
                {
                    return false;
                }
                if (!string.IsNullOrEmpty(eventDefinition.IncludeIf) && !Device.IsFeatureSetMatch(eventDefinition.IncludeIf))
                {
                    return false;
                }
                foreach (OperationalDefinition operationalDefinition in eventDefinition.Children.OfType<OperationalDefinition>())
                {
                    if (operationalDefinition is PublishStateDefinition)
                    {
                        PublishState(operationalDefinition.Name);
                    }
                    if (operationalDefinition is ExecuteOperationDefinition)
                    {
                        ExecuteOperationDefinition executeOperation = operationalDefinition as ExecuteOperationDefinition;
                        if (!string.IsNullOrEmpty(executeOperation.IncludeIf) && !Device.IsFeatureSetMatch(executeOperation.IncludeIf))
                            continue;
                        try
                        {
                            IOperation operation = GetOrCreateOperation(operationalDefinition.Name);
                            if (operation != null)
                            {
                                operation.Device = Device;
                                bool status = operation.Execute();
                                if (status == false)
                                {
                                    return status;
                                }
                            }
                        }
                        catch(Exception ex)
                        {
                            Log.Error("Event Error while performing the operation" + operationalDefinition.Name + " exception : " + ex.InnerException);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Error("Error while performing operation " + eventName + " On widget " + Definition.Name, ex);
            }
            return true;
        }

        public virtual bool ExecuteEvent(ControlDefinition definition)
        {
            return true;
        }

        public virtual bool ExecuteOperation(string operationName)
        {
            bool status = false;
            try
            {
                IOperation operation = GetOrCreateOperation(operationName);
                if (operation != null)
                {
                    operation.Device = Device;
                    status = operation.Execute();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error while performing the operation" + operationName + " exception : " + ex.InnerException);
            }
            return status;
        }

        public virtual bool ExecuteOperation(ControlDefinition definition)
        {
            bool status = false;
            try
            {
                IOperation operation = GetOrCreateOperation(definition.Action);
                if (operation != null)
                {
                    operation.Device = Device;
                    operation.ControlDefinition = definition;
                    status = operation.Execute();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error occured while performing the operation " + definition.Action, ex);
            }
            return status;
        }

        /// <summary>
        /// Checks if the Control element can be included or not. This is
        /// done by evaluating the include expression specified in the config 
        /// file. 
        /// </summary>
        /// <param name="elementDefintion">Widget element definition</param>
        /// <returns>true if the expression evaluates to true else false</returns>
        protected bool CanInclude(ElementDefinition elementDefintion)
        {
            return IsExpressionMatch(elementDefintion.IncludeIf);
        }

        protected bool IsExpressionMatch(string expression)
        {
            if (String.IsNullOrEmpty(expression))
            {
                return true;
            }

            if (Device.IsFeatureSetMatch(expression))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks if the user can enable the /disable corresponding widget ui elements
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        protected bool CanEnable(string expression)
        {            
            return IsExpressionMatch(expression);
        }

        /// <summary>
        /// Checks if the user can visible the /disable corresponding widget ui elements
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        protected bool CanVisible(string expression)
        {
            return IsExpressionMatch(expression);
        }

        /// <summary>
        /// Checks if the user can enable the /disable corresponding widget ui elements
        /// </summary>
        /// <param name="controlState"></param>
        /// <returns></returns>
        protected bool CanEnable(ControlStateDefinition controlState)
        {
            return CanEnable(controlState.EnableIf);
        }

        /// <summary>
        /// Checks if the user can view/hide the corrsesponding widget ui elements
        /// </summary>
        /// <param name="controlState">Control state definition</param>
        /// <returns>true if the control state expression evaluates to true 
        /// else false
        /// </returns>
        protected bool CanVisible(ControlStateDefinition controlState)
        {
            return CanVisible(controlState.VisibleIf);
        }

        
    
        protected void SyncUIWithDevice()
        {
            if (Definition.IsReadAsync)
            {
                RefreshAsync();
                return;
            }
            RefreshSync();
        }

        protected void ClearWidget()
        {
            UnSubscribe();
            _BindableItemCollection.Clear();            
        }

        public void OnBeforeWriteDataItems(ItemValueCollection dataItems)
        {
            OnBeforeWrite(dataItems);
        }

        public void AddFeature(string name)
        {
            if (!_FeatureList.Contains(name))
            {
                _FeatureList.Add(name);
                _isBelongToFeature = true;
            }
        }

        public void AddFeatures(List<string> names)
        {
            foreach (string name in names)
            {
                AddFeature(name);
            }
        }

        public void ResetFeatureList()
        {
            _FeatureList.Clear();
        }

        public void AddFeatureByExpression(string expression)
        {
            if (!String.IsNullOrEmpty(expression))
            {
                ExpressionParser ep = new ExpressionParser(expression);
                AddFeatures(ep.FeatureList);
            }
        }        

        public DataItem GetOrCreateBindableDataItem(string dataItemName)
        {
            if (!string.IsNullOrWhiteSpace(dataItemName))
            {
                IDataItem bindableItem = null;
                if (_BindableItemCollection.Contains(dataItemName))
                {
                    bindableItem = _BindableItemCollection[dataItemName];
                    return bindableItem as DataItem;
                }
                try
                {
                    bindableItem = Device.CreateBindableDataItem(dataItemName);
                    if (bindableItem == null)
                    {
                        Log.Error("Error while creating BindableDataItem" + dataItemName);
                        return null;
                    }
                    DataItem bindableDataItem = bindableItem as DataItem;
                    bindableDataItem.UserChangedDataItem += DataItem_UserChangedDataItem;
                    bindableDataItem.DeviceValueChanged += DataItem_DeviceValueChanged;
                    
                    AddDataItem(bindableDataItem);
                    return bindableItem as DataItem;
                }
                catch (Exception ex)
                {
                    Log.Error("Error while creating BindableDataItem", ex);
                }
            }
            return null;
        }

        void ResourceProvider_LanguageChanged(string culture)
        {
            if (localizable != null)
            {
                localizable.OnCultureChanged(culture);
            }
        }

        void DataItem_DeviceValueChanged(object sender, DataItemEventArgs eventArgs)
        {
            OnDeviceValueChanged(eventArgs);
        }

        void DataItem_UserChangedDataItem(object sender, DataItemEventArgs eventArgs)
        {
            try
            {
                foreach (IWidgetMediator mediator in MediatorCollection)
                {
                    mediator.UserValueChanged(sender, eventArgs);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error on updating user value changed ", ex);
            }
        }

        #region Conditional Actions

        public bool IsItemExists(string itemName)
        {
            return _BindableItemCollection.Contains(itemName);
        }

        public bool IsItemVisible(string itemName)
        {
            if (_BindableItemCollection.Contains(itemName))
            {
                DataItem dataItem = _BindableItemCollection[itemName] as DataItem;
                if (dataItem != null)
                {
                    return dataItem.Visible;
                }
            }
            return false;
        }

        public bool IsItemEnabled(string itemName)
        {
            if (_BindableItemCollection.Contains(itemName))
            {
                DataItem dataItem = _BindableItemCollection[itemName] as DataItem;
                if (dataItem != null)
                {
                    return dataItem.Enabled;
                }
            }
            return false;
        }

        public void SetUserValue(string name, object value)
        {
            if (_BindableItemCollection.Contains(name))
            {
                var dataItem = _BindableItemCollection[name] as DataItem;
                if (dataItem != null)
                {
                    dataItem.SetUserValue(value);
                }
            }
        }

        public object GetValue(string itemName)
        {
            if (_BindableItemCollection.Contains(itemName))
            {
                DataItem dataItem = _BindableItemCollection[itemName] as DataItem;
                if (dataItem != null && dataItem.Value != null)
                {
                    return dataItem.Value;                  
                }
            }
            return null;
        }

        public void SetValue(string name, object value)
        {
            if (_BindableItemCollection.Contains(name))
            {
                var dataItem = _BindableItemCollection[name] as DataItem;
                if (dataItem != null)
                {
                    dataItem.SetValue(value);
                }
            }
        }

        #region Widget Lifecycle

        public void WidgetActivate()
        {
            foreach (IWidgetMediator mediator in MediatorCollection)
            {
                mediator.OnWidgetActivate();
            }
        }

        public void WidgetDeactivate()
        {
            foreach (IWidgetMediator mediator in MediatorCollection)
            {
                mediator.OnWidgetDeactivate();
            }
        }

        #endregion

        #region GetValue Type Casting

        /// <summary>
        /// This function to convert from one Type to another
        /// </summary>
        /// <typeparam name="T">Destination Type</typeparam>
        /// <param name="sourceValue">Source Value</param>
        /// <returns>Destination Type</returns>
        public T ConvertTo<T>(object sourceValue) where T : IConvertible
        {
            if (sourceValue != null)
            {
                return (T)Convert.ChangeType(sourceValue, typeof(T));
            }
            return (T)Convert.ChangeType(0, typeof(T));
        }

        /// <summary>
        /// This method performs a generic cast : DataItem.Value -> T
        /// </summary>
        /// <typeparam name="T">Type to be converted to</typeparam>
        /// <param name="itemName">Item Name</param>
        /// <returns>Casted value</returns>
        public T GetValue<T>(string itemName) where T : IConvertible
        {
            try
            {
                if (IsItemExists(itemName))
                {
                    var dataItem = GetItem(itemName);
                    return ConvertTo<T>(dataItem.Value);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Item not exist to get the value--- public T GetValue<T>(string itemName) where T : IConvertible{ } in WidgetController.cs", ex);
            }
            return ConvertTo<T>(0);
        }

        #endregion

        #region Calculator functions

        /// <summary>
        /// This method is to validate if the dataitem value is equal to the 
        /// supplied value
        /// </summary>
        /// <typeparam name="T">Type (should be comparable)</typeparam>
        /// <param name="itemName">Item Name</param>
        /// <param name="value">Value to be checked</param>
        /// <returns>True if the current value and supplied value matches, false otherwise</returns>
        public bool IsValueEquals<T>(string itemName, T value) where T : IComparable, IConvertible
        {
            try
            {
                if (IsItemExists(itemName))
                {
                    var dataItem = GetItem(itemName);
                    if (dataItem != null)
                    {
                        return value.CompareTo(ConvertTo<T>(dataItem.Value)) == 0;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Error("Exception Captured", ex);
                throw new ArgumentNullException(itemName);
            }
        }

        /// <summary>
        /// This method is to validate if the dataitem value is equal to the 
        /// supplied value
        /// </summary>
        /// <typeparam name="T">Type (should be comparable)</typeparam>
        /// <param name="itemName">Item Name</param>
        /// <param name="value">Value to be checked</param>
        /// <returns>True if the current value and supplied value matches, false otherwise</returns>
        public bool IsValueNotEquals<T>(string itemName, T value) where T : IComparable, IConvertible
        {
            if (!IsValueEquals<T>(itemName, value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Validates if the current value is greater than the supplied value
        /// </summary>
        /// <typeparam name="T">Type (should be comparable)</typeparam>
        /// <param name="itemName">Item Name</param>
        /// <param name="value">value to be checked</param>
        /// <returns>true if current value is greater than gien value</returns>
        public bool IsValueGreaterThan<T>(string itemName, T value) where T : IComparable, IConvertible
        {
            if (IsItemExists(itemName))
            {
                var dataItem = GetItem(itemName);
                return value.CompareTo(ConvertTo<T>(dataItem.Value)) < 0;
            }
            throw new ArgumentNullException(itemName);
        }

        /// <summary>
        /// Validates if the current value is greater than or equal to the supplied value
        /// </summary>
        /// <typeparam name="T">Type (should be comparable)</typeparam>
        /// <param name="itemName">Item Name</param>
        /// <param name="value">value to be checked</param>
        /// <returns>true if current value is greater than or equals to the given value</returns>
        public bool IsValueGreaterThanOrEqualTo<T>(string itemName, T value) where T : IComparable, IConvertible
        {
            if (IsItemExists(itemName))
            {
                var dataItem = GetItem(itemName);
                return value.CompareTo(ConvertTo<T>(dataItem.Value)) <= 0;
            }
            throw new ArgumentNullException(itemName);
        }

        /// <summary>
        /// Validates if the current value is less than the supplied value
        /// </summary>
        /// <typeparam name="T">Type (should be comparable)</typeparam>
        /// <param name="itemName">Item Name</param>
        /// <param name="value">value to be checked</param>
        /// <returns>true if current value is less than the given value</returns>
        public bool IsValueLessorThan<T>(string itemName, T value) where T : IComparable, IConvertible
        {
            if (IsItemExists(itemName))
            {
                var dataItem = GetItem(itemName);
                return value.CompareTo(ConvertTo<T>(dataItem.Value)) > 0;
            }
            throw new ArgumentNullException(itemName);
        }

        /// <summary>
        /// Validates if the current value is less than or equals the supplied value
        /// </summary>
        /// <typeparam name="T">Type (should be comparable)</typeparam>
        /// <param name="itemName">Item Name</param>
        /// <param name="value">value to be checked</param>
        /// <returns>true if current value is less than or equals the given value</returns>
        public bool IsValueLessorThanOrEqualTo<T>(string itemName, T value) where T : IComparable, IConvertible
        {
            if (IsItemExists(itemName))
            {
                var dataItem = GetItem(itemName);
                return value.CompareTo(ConvertTo<T>(dataItem.Value)) >= 0;
            }
            throw new ArgumentNullException(itemName);
        }


        #endregion

        #region Normal conditional methods



        #region Disable

        /// <summary>
        /// Disable the items only if the value of the control is 
        /// equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toDisableItemList"></param>
        public void DisableIfValueEqualsTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValueEquals(itemName, value))
            {
                DisableItems(toDisableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control is not equals
        /// to the value supplied
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toDisableItemList"></param>
        public void DisableIfValueNotEqualsTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IComparable, IConvertible
        {
            if (!IsValueEquals(itemName, value))
            {
                DisableItems(toDisableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control is 
        /// greater than or equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toDisableItemList"></param>
        public void DisableIfValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValueGreaterThanOrEqualTo(itemName, value))
            {
                DisableItems(toDisableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control 
        /// is less than or equals the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toDisableItemList"></param>
        public void DisableIfValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValueLessorThanOrEqualTo(itemName, value))
            {
                DisableItems(toDisableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the given value of the control is greater 
        /// than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toDisableItemList"></param>
        public void DisableIfValueGreaterThan<T>(string itemName, T value, params string[] toDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValueGreaterThan(itemName, value))
            {
                DisableItems(toDisableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control is less than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toDisableItemList"></param>
        public void DisableIfValueLessorThan<T>(string itemName, T value, params string[] toDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValueLessorThan(itemName, value))
            {
                DisableItems(toDisableItemList);
            }
        }
        #endregion
        #region Enable
        /// <summary>
        /// Disable the items only if the value of the control is
        /// equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableItemList"></param>
        public void EnableIfValueEqualsTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (IsValueEquals(itemName, value))
            {
                EnableItems(toEnableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control is not equals
        /// to the value supplied
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableItemList"></param>
        public void EnableIfValueNotEqualsTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (!IsValueEquals(itemName, value))
            {
                EnableItems(toEnableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control is 
        /// greater than or equals the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableItemList"></param>
        public void EnableIfValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (IsValueGreaterThanOrEqualTo(itemName, value))
            {
                EnableItems(toEnableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control 
        /// is less than or equals the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableItemList"></param>
        public void EnableIfValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (IsValueLessorThanOrEqualTo(itemName, value))
            {
                EnableItems(toEnableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the given value of the control is greater 
        /// than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableItemList"></param>
        public void EnableIfValueGreaterThan<T>(string itemName, T value, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (IsValueGreaterThan(itemName, value))
            {
                EnableItems(toEnableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control is less than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableItemList"></param>
        public void EnableIfValueLessorThan<T>(string itemName, T value, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (IsValueLessorThan(itemName, value))
            {
                EnableItems(toEnableItemList);
            }
        }
        #endregion

        #region Show

        /// <summary>
        /// Show the items only if the value of the control is 
        /// equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowItemList"></param>
        public void ShowIfValueEqualsTo<T>(string itemName, T value, params string[] toShowItemList) where T : IComparable, IConvertible
        {
            if (IsValueEquals(itemName, value))
            {
                ShowItems(toShowItemList);
            }
        }

        /// <summary>
        /// Show the items only if the value of the control is not equals
        /// to the value supplied
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowItemList"></param>
        public void ShowIfValueNotEqualsTo<T>(string itemName, T value, params string[] toShowItemList) where T : IComparable, IConvertible
        {
            if (!IsValueEquals(itemName, value))
            {
                ShowItems(toShowItemList);
            }
        }

        /// <summary>
        /// Show the items only if the value of the control is 
        /// greater than or equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowItemList"></param>
        public void ShowIfValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toShowItemList) where T : IComparable, IConvertible
        {
            if (IsValueGreaterThanOrEqualTo(itemName, value))
            {
                ShowItems(toShowItemList);
            }
        }

        /// <summary>
        /// Show the items only if the value of the control 
        /// is less than or equals the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowItemList"></param>
        public void ShowIfValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toShowItemList) where T : IComparable, IConvertible
        {
            if (IsValueLessorThanOrEqualTo(itemName, value))
            {
                ShowItems(toShowItemList);
            }
        }

        /// <summary>
        /// Show the items only if the given value of the control is greater 
        /// than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowItemList"></param>
        public void ShowIfValueGreaterThan<T>(string itemName, T value, params string[] toShowItemList) where T : IComparable, IConvertible
        {
            if (IsValueGreaterThan(itemName, value))
            {
                ShowItems(toShowItemList);
            }
        }

        /// <summary>
        /// Show the items only if the value of the control is less than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowItemList"></param>
        public void ShowIfValueLessorThan<T>(string itemName, T value, params string[] toShowItemList) where T : IComparable, IConvertible
        {
            if (IsValueLessorThan(itemName, value))
            {
                ShowItems(toShowItemList);
            }
        }
        #endregion

        #region Hide

        /// <summary>
        /// Hide the items only if the value of the control is 
        /// equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toHideItemList"></param>
        public void HideIfValueEqualsTo<T>(string itemName, T value, params string[] toHideItemList) where T : IComparable, IConvertible
        {
            if (IsValueEquals(itemName, value))
            {
                HideItems(toHideItemList);
            }
        }

        /// <summary>
        /// Hide the items only if the value of the control is not equals
        /// to the value supplied
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toHideItemList"></param>
        public void HideIfValueNotEqualsTo<T>(string itemName, T value, params string[] toHideItemList) where T : IComparable, IConvertible
        {
            if (!IsValueEquals(itemName, value))
            {
                HideItems(toHideItemList);
            }
        }

        /// <summary>
        /// Hide the items only if the value of the control is 
        /// greater than or equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toHideItemList"></param>
        public void HideIfValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toHideItemList) where T : IComparable, IConvertible
        {
            if (IsValueGreaterThanOrEqualTo(itemName, value))
            {
                HideItems(toHideItemList);
            }
        }

        /// <summary>
        /// Hide the items only if the value of the control 
        /// is less than or equals the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toHideItemList"></param>
        public void HideIfValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toHideItemList) where T : IComparable, IConvertible
        {
            if (IsValueLessorThanOrEqualTo(itemName, value))
            {
                HideItems(toHideItemList);
            }
        }

        /// <summary>
        /// Hide the items only if the given value of the control is greater 
        /// than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toHideItemList"></param>
        public void HideIfValueGreaterThan<T>(string itemName, T value, params string[] toHideItemList) where T : IComparable, IConvertible
        {
            if (IsValueGreaterThan(itemName, value))
            {
                HideItems(toHideItemList);
            }
        }

        /// <summary>
        /// Hide the items only if the value of the control is less than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toHideItemList"></param>
        public void HideIfValueLessorThan<T>(string itemName, T value, params string[] toHideItemList) where T : IComparable, IConvertible
        {
            if (IsValueLessorThan(itemName, value))
            {
                HideItems(toHideItemList);
            }
        }
        #endregion

        #region DeviceItem DisebleEnbale/Show/Hide
        /// <summary>
        /// Disable the items only if the value of the control is
        /// equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toDisableItemList"></param>
        public void DisableIfDeviceValueEqualsTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueEqualsTo<T>(itemName, value))
            {
                DisableItems(toDisableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control is not equals
        /// to the value supplied
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toDisableItemList"></param>
        public void DisableIfDeviceValueNotEqualsTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IComparable, IConvertible
        {
            if (!Device.IsDeviceValueEqualsTo<T>(itemName, value))
            {
                DisableItems(toDisableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control is 
        /// greater than or equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toDisableItemList"></param>
        public void DisableIfDeviceValueGreaterThan<T>(string itemName, T value, params string[] toDisableItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueGreaterThan<T>(itemName, value))
            {
                DisableItems(toDisableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control is 
        /// greater than or equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toDisableItemList"></param>
        public void DisableIfDeviceValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueGreaterThanOrEqualTo(itemName, value))
            {
                DisableItems(toDisableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control 
        /// is less than or equals the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toDisableItemList"></param>
        public void DisableIfDeviceValueLessorThan<T>(string itemName, T value, params string[] toDisableItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueLessorThan(itemName, value))
            {
                DisableItems(toDisableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the given value of the control is less 
        /// than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toDisableItemList"></param>
        public void DisableIfDeviceValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toDisableItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueLessorThanOrEqualTo(itemName, value))
            {
                DisableItems(toDisableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control is
        /// equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableItemList"></param>
        public void EnableIfDeviceValueEqualsTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueEqualsTo<T>(itemName, value))
            {
                EnableItems(toEnableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control is not equals
        /// to the value supplied
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableItemList"></param>
        public void EnableItemsIfDeviceValueNotEqualsTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (!Device.IsDeviceValueEqualsTo<T>(itemName, value))
            {
                EnableItems(toEnableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control is 
        /// greater than or equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableItemList"></param>
        public void EnableIfDeviceValueGreaterThan<T>(string itemName, T value, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueGreaterThan<T>(itemName, value))
            {
                EnableItems(toEnableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control is 
        /// greater than or equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableItemList"></param>
        public void EnableIfDeviceValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueGreaterThanOrEqualTo(itemName, value))
            {
                EnableItems(toEnableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the value of the control 
        /// is less than or equals the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableItemList"></param>
        public void EnableIfDeviceValueLessorThan<T>(string itemName, T value, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueLessorThan(itemName, value))
            {
                EnableItems(toEnableItemList);
            }
        }

        /// <summary>
        /// Disable the items only if the given value of the control is less 
        /// than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableItemList"></param>
        public void EnableIfDeviceValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueLessorThanOrEqualTo(itemName, value))
            {
                EnableItems(toEnableItemList);
            }
        }

        /// <summary>
        /// Hide the items only if the value of the control is
        /// equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toHideItemList"></param>
        public void HideIfDeviceValueEqualsTo<T>(string itemName, T value, params string[] toHideItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueEqualsTo<T>(itemName, value))
            {
                HideItems(toHideItemList);
            }
        }

        /// <summary>
        /// Hide the items only if the value of the control is not equals
        /// to the value supplied
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toHideItemList"></param>
        public void HideIfDeviceValueNotEqualsTo<T>(string itemName, T value, params string[] toHideItemList) where T : IComparable, IConvertible
        {
            if (!Device.IsDeviceValueEqualsTo<T>(itemName, value))
            {
                HideItems(toHideItemList);
            }
        }

        /// <summary>
        /// Hide the items only if the value of the control is 
        /// greater than or equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toHideItemList"></param>
        public void HideIfDeviceValueGreaterThan<T>(string itemName, T value, params string[] toHideItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueGreaterThan<T>(itemName, value))
            {
                HideItems(toHideItemList);
            }
        }

        /// <summary>
        /// Hide the items only if the value of the control is 
        /// greater than or equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toHideItemList"></param>
        public void HideIfDeviceValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toHideItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueGreaterThanOrEqualTo(itemName, value))
            {
                HideItems(toHideItemList);
            }
        }

        /// <summary>
        /// Hide the items only if the value of the control 
        /// is less than or equals the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toHideItemList"></param>
        public void HideIfDeviceValueLessorThan<T>(string itemName, T value, params string[] toHideItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueLessorThan(itemName, value))
            {
                HideItems(toHideItemList);
            }
        }

        /// <summary>
        /// Hide the items only if the given value of the control is less 
        /// than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toHideItemList"></param>
        public void HideIfDeviceValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toHideItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueLessorThanOrEqualTo(itemName, value))
            {
                HideItems(toHideItemList);
            }
        }

        /// <summary>
        /// Show the items only if the value of the control is
        /// equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowItemList"></param>
        public void ShowIfDeviceValueEqualsTo<T>(string itemName, T value, params string[] toShowItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueEqualsTo<T>(itemName, value))
            {
                ShowItems(toShowItemList);
            }
        }

        /// <summary>
        /// Show the items only if the value of the control is not equals
        /// to the value supplied
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowItemList"></param>
        public void ShowIfDeviceValueNotEqualsTo<T>(string itemName, T value, params string[] toShowItemList) where T : IComparable, IConvertible
        {
            if (!Device.IsDeviceValueEqualsTo<T>(itemName, value))
            {
                ShowItems(toShowItemList);
            }
        }

        /// <summary>
        /// Show the items only if the value of the control is 
        /// greater than or equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowItemList"></param>
        public void ShowIfDeviceValueGreaterThan<T>(string itemName, T value, params string[] toShowItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueGreaterThan<T>(itemName, value))
            {
                ShowItems(toShowItemList);
            }
        }

        /// <summary>
        /// Show the items only if the value of the control is 
        /// greater than or equalso the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowItemList"></param>
        public void ShowIfDeviceValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toShowItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueGreaterThanOrEqualTo(itemName, value))
            {
                ShowItems(toShowItemList);
            }
        }

        /// <summary>
        /// Show the items only if the given value of the control is less 
        /// than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowItemList"></param>
        public void ShowIfDeviceValueLessorThan<T>(string itemName, T value, params string[] toShowItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueLessorThan(itemName, value))
            {
                ShowItems(toShowItemList);
            }
        }

        /// <summary>
        /// Show the items only if the value of the control 
        /// is less than or equals the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowItemList"></param>
        public void ShowIfDeviceValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toShowItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueLessorThanOrEqualTo<T>(itemName, value))
            {
                ShowItems(toShowItemList);
            }
        }
        #endregion
        #region EnableDiable and ShowHide

        /// <summary>
        /// Enable or disable the items if the value is equals to the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableOrDisableItemList"></param>
        public void EnableOrDisableIfValueEqualsTo<T>(string itemName, T value, params string[] toEnableOrDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValueEquals(itemName, value))
            {
                EnableItems(toEnableOrDisableItemList);
            }
            else
            {
                DisableItems(toEnableOrDisableItemList);
            }
        }

        /// <summary>
        /// Enable or disable the items if the value is not equals to the 
        /// given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableOrDisableItemList"></param>
        public void EnableOrDisableIfValueNotEqualsTo<T>(string itemName, T value, params string[] toEnableOrDisableItemList) where T : IComparable, IConvertible
        {
            if (!IsValueEquals(itemName, value))
            {
                EnableItems(toEnableOrDisableItemList);
            }
            else
            {
                DisableItems(toEnableOrDisableItemList);
            }
        }

        /// <summary>
        /// Enable or disable the items if the value is greater than or equals 
        /// to the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableOrDisableItemList"></param>
        public void EnableOrDisableIfValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toEnableOrDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValueGreaterThanOrEqualTo(itemName, value))
            {
                EnableItems(toEnableOrDisableItemList);
            }
            else
            {
                DisableItems(toEnableOrDisableItemList);
            }
        }

        /// <summary>
        /// Enable or disable the items if the value is less than or equals to 
        /// the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableOrDisableItemList"></param>
        public void EnableOrDisableItemsIfItemValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toEnableOrDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValueLessorThanOrEqualTo(itemName, value))
            {
                EnableItems(toEnableOrDisableItemList);
            }
            else
            {
                DisableItems(toEnableOrDisableItemList);
            }
        }

        /// <summary>
        /// Enable or disable the items if the value is greater than than 
        /// the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableOrDisableItemList"></param>
        public void EnableOrDisableIfValueGreaterThan<T>(string itemName, T value, params string[] toEnableOrDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValueGreaterThan(itemName, value))
            {
                EnableItems(toEnableOrDisableItemList);
            }
            else
            {
                DisableItems(toEnableOrDisableItemList);
            }
        }

        /// <summary>
        /// Enable or disable the items if the value is less than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableOrDisableItemList"></param>
        public void EnableOrDisableIfValueLessorThan<T>(string itemName, T value, params string[] toEnableOrDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValueLessorThan(itemName, value))
            {
                EnableItems(toEnableOrDisableItemList);
            }
            else
            {
                DisableItems(toEnableOrDisableItemList);
            }
        }

        /// <summary>
        /// Enable or disable the items if given value is true
        /// </summary>
        /// <param name="value"></param>
        /// <param name="toEnableOrDisableItemList"></param>
        public void EnableOrDisableItems(bool value, params string[] toEnableOrDisableItemList)
        {
            if (value)
            {
                EnableItems(toEnableOrDisableItemList);
            }
            else
            {
                DisableItems(toEnableOrDisableItemList);
            }
        }

        /// <summary>
        /// Show or hide the groups based on the the given state
        /// </summary>
        /// <param name="value"></param>
        /// <param name="toShowOrHideGroupList"></param>
        public void ShowOrHideGroups(bool value, params string[] toShowOrHideGroupList)
        {
            if (value)
            {
                ShowGroups(toShowOrHideGroupList);
            }
            else
            {
                HideGroups(toShowOrHideGroupList);
            }
        }

        /// <summary>
        /// Show or hide the items based on the the given state
        /// </summary>
        /// <param name="value"></param>
        /// <param name="toShowOrHideItemList"></param>
        public void ShowOrHideItems(bool value, params string[] toShowOrHideItemList)
        {
            if (value)
            {
                ShowItems(toShowOrHideItemList);
            }
            else
            {
                HideItems(toShowOrHideItemList);
            }
        }

        /// <summary>
        /// Show or hide the items if the value is equals to the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowOrHideItemList"></param>
        public void ShowOrHideIfValueEqualsTo<T>(string itemName, T value, params string[] toShowOrHideItemList) where T : IComparable, IConvertible
        {
            if (IsValueEquals(itemName, value))
            {
                ShowItems(toShowOrHideItemList);
            }
            else
            {
                HideItems(toShowOrHideItemList);
            }
        }

        /// <summary>
        /// Show or hide the items if the value is not equals to the 
        /// given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowOrHideItemList"></param>
        public void ShowOrHideIfValueNotEqualsTo<T>(string itemName, T value, params string[] toShowOrHideItemList) where T : IComparable, IConvertible
        {
            if (!IsValueEquals(itemName, value))
            {
                ShowItems(toShowOrHideItemList);
            }
            else
            {
                HideItems(toShowOrHideItemList);
            }
        }

        /// <summary>
        /// Show or hide the items if the value is greater than or equals 
        /// to the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowOrHideItemList"></param>
        public void ShowOrHideIfValueGreaterThanOrEqualTo<T>(string itemName, T value, params string[] toShowOrHideItemList) where T : IComparable, IConvertible
        {
            if (IsValueGreaterThanOrEqualTo(itemName, value))
            {
                ShowItems(toShowOrHideItemList);
            }
            else
            {
                HideItems(toShowOrHideItemList);
            }
        }

        /// <summary>
        /// Show or hide the items if the value is less than or equals 
        /// to the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowOrHideItemList"></param>
        public void ShowOrHideIfValueLessorThanOrEqualTo<T>(string itemName, T value, params string[] toShowOrHideItemList) where T : IComparable, IConvertible
        {
            if (IsValueLessorThanOrEqualTo(itemName, value))
            {
                ShowItems(toShowOrHideItemList);
            }
            else
            {
                HideItems(toShowOrHideItemList);
            }
        }

        /// <summary>
        /// Show or hide the items if the value is greater than than 
        /// the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowOrHideItemList"></param>
        public void ShowOrHideIfValueGreaterThan<T>(string itemName, T value, params string[] toShowOrHideItemList) where T : IComparable, IConvertible
        {
            if (IsValueGreaterThan(itemName, value))
            {
                ShowItems(toShowOrHideItemList);
            }
            else
            {
                HideItems(toShowOrHideItemList);
            }
        }

        /// <summary>
        /// Show or hide the items if the value is less than the given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowOrHideItemList"></param>
        public void ShowOrHideIfValueLessorThan<T>(string itemName, T value, params string[] toShowOrHideItemList) where T : IComparable, IConvertible
        {
            if (IsValueLessorThan(itemName, value))
            {
                ShowItems(toShowOrHideItemList);
            }
            else
            {
                HideItems(toShowOrHideItemList);
            }
        }

        /// <summary>
        /// Enable or Disable the items is the value matches any one of the 
        /// given values
        /// </summary>
        /// <typeparam name="T">Type which shoudl be convertible</typeparam>
        /// <param name="itemName">Item Name</param>
        /// <param name="values">Array of values</param>
        /// <param name="toEnableOrDisableItemList"></param>
        public void EnableOrDisableIfValueMatchOne<T>(string itemName, T[] values, params string[] toEnableOrDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValuesEqualsTo(itemName, values))
            {
                EnableItems(toEnableOrDisableItemList);
            }
            else
            {
                DisableItems(toEnableOrDisableItemList);
            }
        }

        /// <summary>
        /// Enable or Disable the items is the value is not equals to the 
        /// given array of values
        /// </summary>
        /// <typeparam name="T">Type which shoudl be convertible</typeparam>
        /// <param name="itemName">Item Name</param>
        /// <param name="values">Array of values</param>
        /// <param name="toEnableOrDisableItemList"></param>
        public void EnableOrDisableIfValueNotMatchOne<T>(string itemName, T[] values, params string[] toEnableOrDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValuesEqualsTo(itemName, values))
            {
                DisableItems(toEnableOrDisableItemList);
            }
            else
            {
                EnableItems(toEnableOrDisableItemList);
            }
        }

        /// <summary>
        /// Enable or Disable the items if the device value is equalso the 
        /// given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableItemList"></param>
        public void EnableOrDisableIfDeviceValueEqualsTo<T>(string itemName, T value, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueEqualsTo(itemName, value))
            {
                EnableItems(toEnableItemList);
            }
            else
            {
                DisableItems(toEnableItemList);
            }

        }

        /// <summary>
        /// Validates if the current value matches any of the given array of values
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public bool IsValuesEqualsTo<T>(string itemName, T[] values) where T : IComparable, IConvertible
        {
            bool result = false;
            if (IsItemExists(itemName))
            {
                var dataItem = GetItem(itemName);
                T value = ConvertTo<T>(dataItem.Value);
                foreach (var toMatchType in values)
                {
                    if (toMatchType.CompareTo(value) == 0)
                    {
                        result = true;
                    }
                }
                return result;
            }
            throw new ArgumentNullException(itemName);
        }

        /// <summary>
        /// Show or hide the items is the value is equals to any one of 
        /// of the given values
        /// </summary>
        /// <typeparam name="T">Type which shoudl be convertible</typeparam>
        /// <param name="itemName">Item Name</param>
        /// <param name="values">Array of values</param>
        /// <param name="toShowOrHideItemList"></param>
        public void ShowOrHideIfValueMatchAny<T>(string itemName, T[] values, params string[] toShowOrHideItemList) where T : IComparable, IConvertible
        {
            if (IsValuesEqualsTo(itemName, values))
            {
                ShowItems(toShowOrHideItemList);
            }
            else
            {
                HideItems(toShowOrHideItemList);
            }
        }

        /// <summary>
        /// Show or hide the items is the value is not equals to any one 
        /// of the given values
        /// </summary>
        /// <typeparam name="T">Type which shoudl be convertible</typeparam>
        /// <param name="itemName">Item Name</param>
        /// <param name="values">Array of values</param>
        /// <param name="toShowOrHideItemList"></param>
        public void ShowOrHideIfNotValueMatchAny<T>(string itemName, T[] values, params string[] toShowOrHideItemList) where T : IComparable, IConvertible
        {
            if (IsValuesEqualsTo(itemName, values))
            {
                HideItems(toShowOrHideItemList);
            }
            else
            {
                ShowItems(toShowOrHideItemList);
            }
        }

        /// <summary>
        /// Enable or Disable the items if the values is either within the given range
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="lowerRange"></param>
        /// <param name="upperRange"></param>
        /// <param name="toEnableOrDisableItemList"></param>
        public void EnableOrDisableIfValueBetween<T>(string itemName, T lowerRange, T upperRange, params string[] toEnableOrDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValueWithInRange(itemName, lowerRange, upperRange))
            {
                EnableItems(toEnableOrDisableItemList);
            }
            else
            {
                DisableItems(toEnableOrDisableItemList);
            }
        }

        /// <summary>
        /// Show or hide the items if the values are within the given range
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="lowerRange"></param>
        /// <param name="upperRange"></param>
        /// <param name="toShowOrHideItemList"></param>
        public void ShowOrHideIfValueBetween<T>(string itemName, T lowerRange, T upperRange, params string[] toShowOrHideItemList) where T : IComparable, IConvertible
        {
            if (IsValueWithInRange(itemName, lowerRange, upperRange))
            {
                ShowItems(toShowOrHideItemList);
            }
            else
            {
                HideItems(toShowOrHideItemList);
            }
        }
        #endregion
        #region ShowHide Items
        /// <summary>
        /// Only shows the supplier array of items if the values of item is 
        /// equals to any one of the supplied values
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="values">Array of values</param>
        /// <param name="toShowItemList">Items to be shown.</param>
        public void ShowIfValueMatchAny<T>(string itemName, T[] values, params string[] toShowItemList) where T : IComparable, IConvertible
        {
            if (IsValuesEqualsTo(itemName, values))
            {
                ShowItems(toShowItemList);
            }
        }

        /// <summary>
        /// Only Hides the supplier array of items if the values of item is 
        /// equals to any one of the supplied values
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="values">Array of values</param>
        /// <param name="toHideItemList">Items to be hidden.</param>
        public void HideIfValueMatchAny<T>(string itemName, T[] values, params string[] toHideItemList) where T : IComparable, IConvertible
        {
            if (IsValuesEqualsTo(itemName, values))
            {
                HideItems(toHideItemList);
            }
        }
        #endregion

        #region EnableOrDisable Groups ShowOrHide Groups
        /// <summary>
        /// Enable or disable the group elements
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableOrDisableGroupList"></param>
        public void EnableOrDisableGroupsIfValueEqualsTo<T>(string itemName, T value, params string[] toEnableOrDisableGroupList) where T : IComparable, IConvertible
        {
            if (IsValueEquals(itemName, value))
            {
                EnableGroups(toEnableOrDisableGroupList);
            }
            else
            {
                DisableGroups(toEnableOrDisableGroupList);
            }
        }

        /// <summary>
        /// Enable or disable the group elements
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toEnableOrDisableGroupList"></param>
        public void EnableOrDisableGroupsIfDeviceValueEqualsTo<T>(string itemName, T value, params string[] toEnableOrDisableGroupList) where T : IComparable, IConvertible
        {
            if (Device.IsDeviceValueEqualsTo(itemName, value))
            {
                EnableGroups(toEnableOrDisableGroupList);
            }
            else
            {
                DisableGroups(toEnableOrDisableGroupList);
            }

        }

        /// <summary>
        /// Show or hide the group element
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowOrHideGroupList"></param>
        public void ShowOrHideGroupsIfValueEqualsTo<T>(string itemName, T value, params string[] toShowOrHideGroupList) where T : IComparable, IConvertible
        {
            if (IsValueEquals(itemName, value))
            {
                ShowGroups(toShowOrHideGroupList);
            }
            else
            {
                HideGroups(toShowOrHideGroupList);
            }
        }


        /// <summary>
        /// Show or hide the group element
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="value"></param>
        /// <param name="toShowOrHideGroupList"></param>
        public void ShowOrHideGroupsIfValueNotEqualsTo<T>(string itemName, T value, params string[] toShowOrHideGroupList) where T : IComparable, IConvertible
        {
            if (!IsValueEquals(itemName, value))
            {
                ShowGroups(toShowOrHideGroupList);
            }
            else
            {
                HideGroups(toShowOrHideGroupList);
            }
        }
        #endregion

        #region Enable Or Disable Items

        public void EnableIfValueMatchOne<T>(string itemName, T[] values, params string[] toEnableItemList) where T : IComparable, IConvertible
        {
            if (IsValuesEqualsTo(itemName, values))
            {
                EnableItems(toEnableItemList);
            }
        }

        public void DisableIfValueMatchOne<T>(string itemName, T[] values, params string[] toDisableItemList) where T : IComparable, IConvertible
        {
            if (IsValuesEqualsTo(itemName, values))
            {
                DisableItems(toDisableItemList);
            }
        }
        #endregion

        /// <summary>
        /// Validates if the current value lies within the given range
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="itemName"></param>
        /// <param name="lowerRange"></param>
        /// <param name="upperRange"></param>
        /// <returns></returns>
        public bool IsValueWithInRange<T>(string itemName, T lowerRange, T upperRange) where T : IConvertible, IComparable
        {
            if (IsItemExists(itemName))
            {
                var dataItem = GetItem(itemName);
                T value = ConvertTo<T>(dataItem.Value);
                if (upperRange.CompareTo(value) >= 0 && lowerRange.CompareTo(value) <= 0)
                {
                    return true;
                }
                return false;
            }
            throw new ArgumentNullException(itemName);
        }
        #endregion
        #endregion

        #region IDisposable

        public virtual void Cleanup()
        {
            UnSubscribe();
        }

        #region UserData

        public void SetObject(string key, object value)
        {
            if (!_ObjectCollections.ContainsKey(key))
            {
                _ObjectCollections[key] = value;
            }
        }

        public object GetObject(string key)
        {
            if (_ObjectCollections.ContainsKey(key))
            {
                return _ObjectCollections[key];
            }
            return null;
        }

        #endregion

        public virtual void SetState(string stateName)
        {
        }

        public virtual void SetControlState(string itemName, bool value)
        {
            var control = GetControl(itemName);
            if (control != null)
            {
                control.Enabled = value;
            }
        }

        public virtual void Launchusecase(string UseCase)
        {
        }

        public void PublishState(string stateName)
        {
            StatesDefinition statesDefinition = Definition.GetElement("States") as StatesDefinition;
            if (statesDefinition == null)
            {
                Log.Info("Could not get states defintion " + stateName + " on widget " + Definition.Name);
                return;                
            }
            StateDefinition stateDefinition = statesDefinition.GetElement(stateName) as StateDefinition;
            if (stateDefinition == null)
            {
                Log.Info("Could not get state defintion " + stateName + " on widget " + Definition.Name);
                return;
            }
            foreach (StateDefinition stateElementDefinition in stateDefinition.Children.OfType<StateDefinition>())
            {
                if (CanInclude(stateElementDefinition))
                {
                    if (stateElementDefinition is ItemStateDefinition)
                    {
                        var tag = GetItem(stateElementDefinition.Name);
                        if (tag != null)
                        {
                            if (stateElementDefinition.IsEnableMentioned)
                            {
                                tag.Enabled = stateElementDefinition.Enabled;
                            }
                            if (stateElementDefinition.IsVisibleMentioned)
                            {
                                tag.Visible = stateElementDefinition.Visible;
                            }
                        }
                    }
                    else
                    {
                        var control = GetControl(stateElementDefinition.Name);
                        if (control != null)
                        {
                            if (stateElementDefinition.IsEnableMentioned)
                            {
                                control.Enabled = stateElementDefinition.Enabled;
                            }
                            if (stateElementDefinition.IsVisibleMentioned)
                            {
                                control.Visible = stateElementDefinition.Visible;
                            }
                        }
                    }
                }
            }
        }

        public void Close()
        {

            foreach (IWidgetMediator mediator in MediatorCollection)
            {
                mediator.BeforeCloseWidget();
            }

            UnSubscribe();
            ResourceProvider.LanguageChanged -= ResourceProvider_LanguageChanged;
            CancelRequests();
        }

        #region HelpText

        public event HelpTextChangedDelegate HelpTextChanged
        {
            add
            {
                _HelpTextChanged += value;
            }
            remove
            {
                _HelpTextChanged -= value;
            }
        }

        public void ShowControlHelp(string text)
        {
                if (_HelpTextChanged != null)
                {
                    _HelpTextChanged(text);
                }
        }

        #endregion
        #region HelpLabel

        public event HelpLabelChangedDelegate HelpLabelChanged
        {
            add
            {
                _HelpLabelChanged += value;
            }
            remove
            {
                _HelpLabelChanged -= value;
            }
        }
        public void ShowControlLabel(string text)
        {
                if (_HelpLabelChanged != null)
                {
                    _HelpLabelChanged(text);
                }
        }
        #endregion

        #region SavePDF

        public void SaveToPDF()
        {
            if(_SaveAsPDF != null)
            {
                _SaveAsPDF();
            }
        }

        public event SaveToPDFDelegate SaveAsPDF
        {
            add
            {
                _SaveAsPDF += value;
            }
            remove
            {
                _SaveAsPDF -= value;
            }
        }

        #endregion

        #region PrintOperation

        public void Print()
        {
            if(_OnPrint != null)
            {
                _OnPrint();
            }
        }

        public event PrintDelegate OnPrint
        {
            add
            {
                _OnPrint += value;
            }
            remove
            {
                _OnPrint -= value;
            }
        }
        #endregion

        public void OnNext()
        {
            foreach (IWidgetMediator mediator in MediatorCollection)
            {
                mediator.OnNext();
            }
        }

        public void OnBack()
        {
            foreach (IWidgetMediator mediator in MediatorCollection)
            {
                mediator.OnBack();
            }
        }

        public void OnFinish()
        {
            foreach (IWidgetMediator mediator in MediatorCollection)
            {
                mediator.BeforeCloseWidget();
                mediator.OnFinish();
            }
        }     

        public void OnCancel()
        {
            foreach (IWidgetMediator mediator in MediatorCollection)
            {
                mediator.BeforeCloseWidget();
                mediator.OnCancel();
            }
        }

        public void CancelChanges()
        {
            foreach (var dataItem in _BindableItemCollection.OfType<DataItem>())
            {
                if (dataItem.IsHot)
                {
                    dataItem.SetValue(dataItem.DeviceValue);
                    dataItem.IsHot = false;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposable)
        {
            if (disposable == true)
            {
                if (_Subscriptions != null)
                {
                    foreach (IDeviceDataSubscription subscription in _Subscriptions)
                    {
                        if (subscription != null)
                        {
                            subscription.Unsubscribe();
                            subscription.DeviceSubscriptionEvent -= Subscription_DeviceSubscriptionEvent;
                        }
                    }
                    _Subscriptions.Dispose();
                    _Subscriptions = null;
                }
                // Free managed resources
                if (_BindableItemCollection != null)
                {
                    foreach(var dataItem in _BindableItemCollection.OfType<DataItem>())
                    {
                        if (dataItem != null)
                        {
                            dataItem.UserChangedDataItem -= DataItem_UserChangedDataItem;
                            dataItem.DeviceValueChanged -= DataItem_DeviceValueChanged;
                        }
                    }
                    _BindableItemCollection.Dispose();
                    _BindableItemCollection = null;
                }

                if (MediatorCollection != null)
                {
                    MediatorCollection.Dispose();
                    MediatorCollection = null;
                }
                if (OperationCollection != null)
                {
                    OperationCollection.Dispose();
                    OperationCollection = null;
                }
                if (_ControlDictionary != null)
                {
                    foreach (List<IControl> collection in _ControlDictionary.Values)
                    {
                        if (collection != null)
                        {
                            foreach (IControl control in collection)
                            {
                                if (control != null)
                                {
                                    Device.RemoveControl(control);
                                    control.Dispose();
                                }
                            }
                            collection.Clear();
                        }
                    }
                    _ControlDictionary.Clear();
                    _ControlDictionary = null;
                }
                if (Device != null)
                {
                    Device = null;
                }

                if (_Definition != null)
                {
                    _Definition = null;
                }
                if (AsyncIO != null)
                {
                    AsyncIO.Dispose();
                    AsyncIO = null;
                }
            }
        }       

        #endregion
    }
}
