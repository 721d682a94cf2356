/*
 * Reads the subscribed items from a device synchronously and raises DeviceSubscriptionEvent only
 * with the items whose values differ from the last values this subscription saw. Execute is meant
 * to be called repeatedly after Subscribe. It does nothing until the subscription is active, has
 * at least one item and has at least one handler. The last-seen values persist across calls in a
 * cache keyed by item name.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Data;
using SOLRELIO.Network;


namespace SOLRELIO.Client
{
    public class DeviceDataChangeSubscription : DeviceDataSubscription, IDeviceDataSubscription, IDisposable
    {
        private DeviceSubscriptionEventDelegate _DeviceSubscriptionEvent;
        public event DeviceSubscriptionEventDelegate DeviceSubscriptionEvent
        {
            add { _DeviceSubscriptionEvent += value; }
            remove { _DeviceSubscriptionEvent -= value; }
        }
		private readonly ItemValueResultCollection _CurrentValueResultCollection = new ItemValueResultCollection();
        #region constructors
        public DeviceDataChangeSubscription( IDevice device )
            : base( device )
        {
			PublishingInterval = 10;
		}

        public DeviceDataChangeSubscription( string name, IDevice device )
            : base( name, device )
        {
			PublishingInterval = 10;
		}
        #endregion

        #region IDeviceDataSubscription Members

        public void Execute()
        {
            StatusCode result;
            DiagnosticInfoCollection diagnostics = null;
            ItemValueResultCollection resultCollection = null;

            if ( this._ItemsToSubscribeCollection.Count < 1 )
                return;

            if ( _IsActive && _DeviceSubscriptionEvent != null )
            {
                // A fresh OperationContext carries the default priority and Guid.Empty as its
                // session, not this subscription's priority or session id.
                result = _Device.Read( new OperationContext(), this._ItemsToSubscribeCollection, out resultCollection , out diagnostics );
                // This is set whether or not the read returned results, so IsExpired measures from
                // this attempt.
                _lastReadTime = DateTime.Now;
                if ( resultCollection != null )
                {
                    this.ResultCollection = resultCollection;
                    UpdatedOnce = true;
                    ItemValueResultCollection changedItems = new ItemValueResultCollection();
                    foreach ( var result1 in resultCollection )
                    {
                        bool isItemChanged = false;
                        
                        // A name seen for the first time is cached and counted as changed, so the
                        // first Execute reports every returned item. The first result object
                        // itself is cached, and later values are written into that object.
                        if ( !_CurrentValueResultCollection.Contains(result1.Name) )
                        {
                            _CurrentValueResultCollection.Add(result1);
                            isItemChanged = true;
                        }
                        var oldValue = _CurrentValueResultCollection[result1.Name].Value;
                        // The comparison uses the value's Equals: a cached 4.2 and a new 4.2 give
                        // no change, while 4.2 followed by 4.3 does; a Bad item's null equals null.
                        if ( !Equals(oldValue, result1.Value) )
                        {
                            isItemChanged = true;
                        }

                        if ( isItemChanged ) changedItems.Add( result1 );
                        if ( _CurrentValueResultCollection.Contains( result1.Name ) )
                        {
                            // The cache is refreshed so the next Execute compares against this
                            // read.
                            _CurrentValueResultCollection[result1.Name].Value = result1.Value;
                        }
                        
                    }
                    if ( changedItems.Count > 0 )
                    {
                        // The response carries the read's status and diagnostics but only the
                        // changed items.
                        var response = new ReadResponse( result, changedItems, diagnostics );
                        var args = new SubscriptionEventArgs( response, _Device );
                        // Notify subscribers that there are data to send.
                        _DeviceSubscriptionEvent?.Invoke(this, args);
                    }
                }
            }
        }

        #endregion
        #region IDisposable Support
        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        protected override void Dispose( bool disposable )
        {
            base.Dispose( disposable );
        }
        #endregion
    }
}
