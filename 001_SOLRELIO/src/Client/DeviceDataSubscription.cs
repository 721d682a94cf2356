/*
 * Holds the shared state of a device subscription: the device, a session id, an active flag, the
 * list of items to read (unique by name), the latest results and the time of the last read.
 * Derived subscriptions implement Execute against this state. Subscribe and Unsubscribe switch the
 * active flag that Execute tests. IsExpired, together with PublishingInterval, tells a scheduler
 * when the next Execute is due, and UpdateVariableCollection lets a derived class push read
 * results into the device's variables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SOLRELIO.Data;
using SOLRELIO.Network;
namespace SOLRELIO.Client
{
    public class DeviceDataSubscription
    {
        protected Guid _SessionID;
        protected IDevice _Device;
        protected bool _IsActive = false;
        
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged( string propertyName )
        {
            // The handler is copied to a local so that a handler removed on another thread between
            // the check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if ( handler != null )
            {
                var e = new PropertyChangedEventArgs( propertyName );
                handler( this , e );
            }
        }

        public bool UpdatedOnce { get;set; }
        /// <summary>
        /// ItemValues against requested Items and READ call
        /// This can be used to keep persistent list of all item values
        /// </summary>
        public ItemValueResultCollection ResultCollection { get; protected set; }

        /// <summary>
        /// Name of the subscription, Provide unique names to different subscriptions.
        /// </summary>
        public string Name { get; protected set; }
        /// <summary>
        /// Interval at which server sends the subscription call back
        /// </summary>
        public int PublishingInterval { get; set; }

        public bool isUpdateOnce { get; set; }

        /// <summary>
        /// Flag to activate/Deactivate subscription.
        /// For now this is used for the interval subscription 
        /// </summary>
        public bool IsActive
        {
            get { return _IsActive; }
        }

        /// <summary>
        /// List of Items to be subscribed.
        /// </summary>
        protected ItemCollection _ItemsToSubscribeCollection = new ItemCollection();

        /// <summary>
        /// The default is 4, while a new OperationContext defaults to 2; the interval subscription
        /// passes this value into its reads.
        /// </summary>
        private int _SubscriptionPriority = 4;
        /// <summary>
        /// DateTime.MinValue makes IsExpired true before the first read.
        /// </summary>
        protected DateTime _lastReadTime = DateTime.MinValue;

        /// <summary>
        /// Base DataSubscription Constructor. generates default name for the subscription
        /// </summary>
        /// <param name="device">The device Instance for which subscription is created.</param>
        public DeviceDataSubscription(IDevice device)
        {
            // Each instance gets a distinct default name and its own session id, which Unsubscribe
            // uses to cancel requests.
            Name = System.Guid.NewGuid().ToString();
            _SessionID = System.Guid.NewGuid();
            _Device = device;
            isUpdateOnce = false;
			UpdatedOnce = false;
			PublishingInterval = 10;
        }

        /// <summary>
        /// Base data subscription constructor
        /// </summary>
        /// <param name="name">Unique String for subscription </param>
        /// <param name="device">device instance </param>
        public DeviceDataSubscription( string name, IDevice device )
            : this( device )
        {
            Name = name;
        }


        /// <summary>
        /// Gets or sets the subscription priority
        /// </summary>
        public int Priority 
        {
            get { return _SubscriptionPriority; }
            set 
            {
                _SubscriptionPriority = value;
                // Priority is the only property that raises PropertyChanged.
                OnPropertyChanged( "Priority" );
            }
        }


        /// <summary>
        /// Adds an item to the subscription item list.
        /// </summary>
        /// <param name="item">Item to be subscribed.</param>
        public void AddItem( Item item )
        {
            // Items are unique by name: a second item with an existing name is ignored, and the
            // first one is kept.
            if ( !this.ContainsItem( item.Name ) )
            {
                this._ItemsToSubscribeCollection.Add( item );
            }
        }

        /// <summary>
        /// This method is declared without override, so only calls made through a
        /// DeviceDataSubscription-typed reference reach it; items A and B give "A;B;".
        /// </summary>
        public string ToString()
        {
            string itemString = string.Empty;

            if ( _ItemsToSubscribeCollection != null )
            {
                foreach( Item item in _ItemsToSubscribeCollection )
                {
                    itemString += item.Name + ";";
                }
            }

            return itemString;
        }
        /// <summary>
        /// Adds list of items to be subscribed..
        /// </summary>
        /// <param name="items">List of items to be subscribed.</param>
        public void AddItems( ItemCollection items )
        {
            foreach ( Item tmp in items )
            {
                this.AddItem( tmp );
            }
        }
        /// <summary>
        /// Checks if the collections already has the item with the given name.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <returns>true if item is already added.</returns>
        public bool ContainsItem( string itemName )
        {
           return this._ItemsToSubscribeCollection.Contains( itemName );
        }

        /// <summary>
        /// Removes an item from subscription cycle.
        /// </summary>
        /// <param name="itemName">Name of the item to be removed.</param>
        public void RemoveItem( string itemName )
        {
            if ( this.ContainsItem( itemName ) )
            {
                this._ItemsToSubscribeCollection.Remove( itemName );
            }
        }

        /// <summary>
        /// Removes all items.
        /// </summary>
        public void RemoveAllItems()
        {
            this._ItemsToSubscribeCollection.Clear();
        }

        /// <summary>
        /// Subcribes for all the items for interval based subscription.
        /// Once subscribed this will start giving the call backs repeatedly.
        /// </summary>
        public void Subscribe()
        {
            // Execute in the derived subscriptions only reads while this flag is set.
            _IsActive = true;
        }

        /// <summary>
        /// Unsubscribe for all subscribed items for interval based subscription.
        /// </summary>
        public void Unsubscribe()
        {
            // set IsActive to false to terminate processing.
            _IsActive = false;

            // cancel any outstanding requests with the device.
            _Device.CancelRequests( _SessionID );
        }

        public bool IsExpired
        {
            get
            {
                // PublishingInterval is in seconds. With the default of 10 and a last read at time
                // t, this stays false until t + 10 s and is true from then on. It is also true
                // right after a read when the interval is 0 or negative.
                DateTime calcTime = this._lastReadTime.AddSeconds( PublishingInterval );
                if ( calcTime.Ticks > DateTime.Now.Ticks )
                    return false;
                else
                    return true;
            }
        }
        /// <summary>
        /// Gets the items held by the subscription object.
        /// </summary>
        /// <returns>The collection of items held by the subscription.</returns>
        public ItemCollection GetItems()
		{
			// This returns the live collection, not a copy, so changes made through it alter what
			// the next Execute reads.
			return _ItemsToSubscribeCollection;
		}


        /// <summary>
        /// Update the variable collection
        /// </summary>
        /// <param name="resultCollection"></param>
        protected void UpdateVariableCollection(ItemValueResultCollection resultCollection)
        {
           foreach ( var result in resultCollection )
           {
               // Null results and blank names are skipped because the device variable is looked up
               // by name.
               if ( result != null && !string.IsNullOrWhiteSpace( result.Name ) )
               {
                    var variable  = this._Device.GetOrCreateVariable( result.Name );
                    if ( variable != null )
                    {
                        // The value is updated before FireValueChanged so that listeners see the
                        // new value.
                        variable.UpdateValue( result );
                        variable.FireValueChanged();

                    }
               }
           }
        }

        #region IDisposable Support
        

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        protected virtual void Dispose( bool disposable )
        {
            if ( disposable )
            {
                // ResultCollection may be the collection that a device read returned, so disposing
                // the subscription also disposes that last result set.
                if ( ResultCollection != null )
                    ResultCollection.Dispose();

                if ( _ItemsToSubscribeCollection != null )
                    _ItemsToSubscribeCollection.Dispose();
            }
        }
        #endregion
    }
}
