/*
 * Reads all subscribed items through the device's asynchronous read and passes every complete
 * response to DeviceSubscriptionEvent, whether or not the values changed. Each value is also
 * pushed into the device's variables. Execute blocks until the read finishes, so one call yields
 * at most one notification.
 */
#region namespace imports
using System;
using System.Threading;
using SOLRELIO.Common;
using SOLRELIO.Data;
using SOLRELIO.Network;
#endregion

namespace SOLRELIO.Client
{
    public class DeviceDataIntervalSubscription : DeviceDataSubscription, IDeviceDataSubscription, IDisposable
    {
        private DeviceSubscriptionEventDelegate _DeviceSubscriptionEvent;
        public event DeviceSubscriptionEventDelegate DeviceSubscriptionEvent
        {
            add { _DeviceSubscriptionEvent += value; }
            remove { _DeviceSubscriptionEvent -= value; }
        }

        #region constructors
        public DeviceDataIntervalSubscription( IDevice device )
            : base( device )
        {
        }

        public DeviceDataIntervalSubscription( string name, IDevice device )
            : base( name, device )
        {
        }

        public DeviceDataIntervalSubscription( string name, IDevice device , Guid sessionID )
            : base( name, device )
        {
            // This replaces the generated session id, so Unsubscribe cancels requests under the
            // caller's session.
            _SessionID = sessionID;
        }
        #endregion

        #region IDeviceDataSubscription Members

        public void Execute()
        {
            if ( this._ItemsToSubscribeCollection.Count < 1 )
                return;

            if ( _IsActive && _DeviceSubscriptionEvent != null )
            {
                // The context carries this subscription's priority and session id, which is what
                // lets Unsubscribe cancel an outstanding read through CancelRequests.
                var asyncResult = this._Device.ReadAsync(new OperationContext
                {
                    Priority = Priority,
                    SessionID = _SessionID
                }, this._ItemsToSubscribeCollection, readResponse =>
                {
                    // This is checked again because Unsubscribe or handler removal can happen
                    // while the read is pending; a response that arrives after that is dropped.
                    var handler = _DeviceSubscriptionEvent;
                    if ( _IsActive && handler != null && readResponse.ResultCollection != null )
                    {
                        this.ResultCollection = readResponse.ResultCollection;
                        UpdatedOnce = true;
                        UpdateVariableCollection( readResponse.ResultCollection );
                        var args = new SubscriptionEventArgs(readResponse, _Device);
                        handler( this , args ); // Notify subscribers that there are data to send.
                    }
                } );
                // The loop polls every 5 ms until the read completes, so _lastReadTime below marks
                // the end of the read rather than its start.
                while ( asyncResult.IsCompleted == false )
                {
                    Thread.Sleep( 5 );
                }

                _lastReadTime = DateTime.Now;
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
