/*
 * Connects devices on a BackgroundWorker and reports progress through two events. ConnectDevice
 * packs the server URL and connection strings into a dictionary and starts the worker. DoWork asks
 * the connection service for a connector per string, then initializes and connects each one in
 * turn, collecting their data sources and reporting progress that ProgressChanged forwards to
 * ConnectionInProgress. RunWorkerCompleted then either sets up a device for each data source or,
 * if a stop was requested, disconnects them, and raises ConnectionCompleted. IsStopConnection is
 * shared between the calling side and the worker, and the worker checks it between steps rather
 * than reading CancellationPending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using SOLRELIO.Common;
using SOLRELIO.Connection;
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.UI;

namespace SOLRELIO.Infrastructure
{
    /// <summary>
    /// Provides services for connecting the device dynamically
    /// </summary>
    public class DeviceConnector
    {
        #region Fields

        /// <summary>
        /// Stores Connection Service
        /// </summary>
        protected IConnectionService _ConnectionService;

        /// <summary>
        /// Flag to stop connection
        /// </summary>
        public bool IsStopConnection { get; set; }

        /// <summary>
        /// Store Device In Progress Delegate
        /// </summary>
        private DeviceConnectionDelegate _ConnectionInProgress;

        /// <summary>
        /// Stores the Device Connection completed delegate
        /// </summary>
        private DeviceConnectionDelegate _ConnectionCompleted;

        /// <summary>
        /// Background worker class
        /// </summary>
        private BackgroundWorker _ConnectionBackgroundWorker;

        /// <summary>
        /// SOLRELIO Container
        /// </summary>
        private readonly IDPIContainer _Container;

        /// <summary>
        /// Resource Provider
        /// </summary>
        private readonly IResourceProvider _ResourceProvider;

        #endregion

        #region Events


        /// <summary>
        /// Delegate for Connection In Progress
        /// </summary>
        public event DeviceConnectionDelegate ConnectionInProgress
        {
            // The handler is added to a private delegate field rather than a field-like event, so
            // the class can null-check and invoke it directly.
            add
            {
                _ConnectionInProgress += value;
            }
            remove
            {
                _ConnectionInProgress -= value;
            }

        }


        /// <summary>
        /// Delegate for Connection 
        /// </summary>
        public event DeviceConnectionDelegate ConnectionCompleted
        {
            // The handler is stored in _ConnectionCompleted, which every path of
            // RunWorkerCompleted invokes, including the cancelled and exception paths.
            add
            {
                _ConnectionCompleted += value;
            }
            remove
            {
                _ConnectionCompleted -= value;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor of DeviceConnector
        /// </summary>
        public DeviceConnector(IDPIContainer container)
        {
            // The container must already hold IConnectionService and IResourceProvider
            // registrations, because both are resolved once here and reused for every connection
            // run.
            _Container = container;
            // Gets instance of Connection Service from container
            _ConnectionService = _Container.Resolve<IConnectionService>();

            //Gets instance of Resource provider.
            _ResourceProvider = _Container.Resolve<IResourceProvider>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Connects the device based on the connect string and server url
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="deviceConnectionString"></param>
        /// <returns></returns>
        public StatusCode ConnectDevice(string serverUrl, string deviceConnectionString)
        {
            // A single connection string is wrapped in a one-item list so that the single-device
            // and multi-device overloads share one worker path.
            List<string> strlist = new List<string>() { deviceConnectionString };
            return ConnectDevice(serverUrl, strlist, false);
        }

        /// <summary>
        /// Connects the devices
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="connections"></param>
        /// <param name="connectFirstDevice"></param>
        /// <returns></returns>
        public StatusCode ConnectDevice(string serverUrl, List<string> connections, bool connectFirstDevice = false)
        {
            //Reset the connection stop flag.
            IsStopConnection = false;

            // DoWork reads the same key names back from this dictionary, so these keys and the
            // value types must match on both sides.
            Dictionary<string, object> devcieParams = new Dictionary<string, object>();

            // Assign all values in dictionary
            devcieParams["ServerUrl"] = serverUrl;
            devcieParams["ConnectionStrings"] = connections;
            devcieParams["ConnectFirstDevice"] = connectFirstDevice;


            // Initialize the background worker class
            _ConnectionBackgroundWorker = new BackgroundWorker();

            // Enable Progress report and cancellation
            _ConnectionBackgroundWorker.WorkerReportsProgress = true;
            // Every ConnectDevice call creates a fresh worker and replaces the field, and
            // StopDeviceConnection and DoWork's ReportProgress calls act on that field.
            _ConnectionBackgroundWorker.WorkerSupportsCancellation = true;

            // Assign event handlers
            _ConnectionBackgroundWorker.ProgressChanged += _ConnectionBackgroundWorker_ProgressChanged;
            _ConnectionBackgroundWorker.DoWork += _ConnectionBackgroundWorker_DoWork;
            _ConnectionBackgroundWorker.RunWorkerCompleted += _ConnectionBackgroundWorker_RunWorkerCompleted;

            //Start the connection process
            _ConnectionBackgroundWorker.RunWorkerAsync(devcieParams);

            // Good only means the worker was started; the real outcome arrives later through
            // ConnectionCompleted.
            return StatusCode.Good;
        }

        /// <summary>
        /// If background worker completed stepup device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _ConnectionBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {


                // Get the data source collection
                DataSourceCollection dataSource = e.Result as DataSourceCollection;

                // A null result comes from DoWork returning early (missing or empty connection
                // list, or a stop before any connector was used). It is reported as "Cancelled",
                // and IsConnectionCancelled tells a real stop apart from an empty input.
                if (dataSource == null)
                {

                    // If Connection Cancelled
                    DeviceConnectionEventArgs args = new DeviceConnectionEventArgs(100, "Cancelled");
                    args.IsConnectionCancelled = IsStopConnection;
                    if (_ConnectionCompleted != null)
                    {
                        _ConnectionCompleted.Invoke(this, args);
                    }
                    return;
                }
                

                // The 60 percent "loading user interface" step is raised only when at least one
                // data source connected; otherwise the handler goes straight to the completion
                // event.
                if (dataSource.Count > 0)
                {
                    // Print  Loading User interface Info.
                    OnConnectionInProgress(new DeviceConnectionEventArgs()
                    {
                        Progress = 60,
                        IsInProgress = true,
                        Status = _ResourceProvider.GetString("res_LoadingUserInterface"),
                    });
                }

              

                // If Connection not stopped
                if (IsStopConnection == false)
                {
                    // Setup device based on data source list
                    foreach (IDataSource dSource in dataSource)
                    {
                        // SetupDevice returns the existing device when its ID is already in the
                        // device list and returns null on failure. Its result is not checked here,
                        // so one failing data source does not stop the others.
                        _ConnectionService.SetupDevice(dSource);
                    }
                }
                else
                {
                    // Disconnect data source.
                    foreach (IDataSource dSource in dataSource)
                    {
                        // When a stop was requested after some connectors had already connected,
                        // their data sources are disconnected instead of being turned into
                        // devices.
                        dSource.Disconnect();
                    } 
                }

                if (_ConnectionCompleted != null)
                {
                    // Invoke connection completed.
                    DeviceConnectionEventArgs args = new DeviceConnectionEventArgs(100, "Completed");

                    // IsDeviceConnected reflects only whether any data source was collected, not
                    // whether SetupDevice succeeded for it.
                    if (dataSource.Count == 0)
                    {
                        args.IsDeviceConnected = false;
                    }
                    else
                    {
                        args.IsDeviceConnected = true;
                    }
                    args.IsConnectionCancelled = IsStopConnection;
                    _ConnectionCompleted.Invoke(this, args);
                }
            }
            catch (Exception ex)
            {
                // Log the Exception
                Log.Error("Error while completing connection to device", ex);

                // Subscribers still get a completion event with IsDeviceConnected false if setup
                // throws, so a waiting UI is not left without a final notification.
                if (_ConnectionCompleted != null)
                {
                    DeviceConnectionEventArgs args = new DeviceConnectionEventArgs(100, "Completed");
                    args.IsDeviceConnected = false;
                    args.IsConnectionCancelled = IsStopConnection;
                    _ConnectionCompleted.Invoke(this, args);
                }
            }
           
        }

        /// <summary>
        /// Starts the background worker to connect the device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _ConnectionBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            
            
            // The collection is created outside the try block so that the catch can still hand
            // back whatever data sources connected before the exception.
            DataSourceCollection dataSources = new DataSourceCollection();
    
            try
            {
                // Type cast Dictionary
                Dictionary<string, object> deviceParams = e.Argument as Dictionary<string, object>;


                // An early return leaves e.Result unset, which RunWorkerCompleted treats as the
                // cancelled case.
                if (deviceParams == null)
                {
                    return;
                }
                
                // Type cast string argument
                string serverUrl = Convert.ToString(deviceParams["ServerUrl"]);


                List<string> connectionParams = deviceParams["ConnectionStrings"] as List<string>;
                if (connectionParams == null)
                {
                    return;
                }

                if (connectionParams.Count == 0)
                {
                 
                    return;
                }

               
                int progress = 10;

                // This is the estimated total in milliseconds, matched without regard to case:
                // 30000 for a string containing "bell" and 10000 for anything else. For example,
                // one "bell" string and one "rtu" string give 40000.
                int timeRemaining = 0;

                //Time for sending Bell in Modem.
                foreach (string str in connectionParams)
                {


                    // The checks run in order, so a string containing both "bell" and "rtu" is
                    // counted as bell. All branches after the first add the same 10000.
                    if (str.ToLower().Contains("bell"))
                    {
                        timeRemaining += 30000;
                    }
                    else if (str.ToLower().Contains("rtu"))
                    {
                        timeRemaining += 10000;
                    }
                    else if (str.ToLower().Contains("ascii"))
                    {
                        timeRemaining += 10000;
                    }
                    else if (str.ToLower().Contains("rs485"))
                    {
                        timeRemaining += 10000;
                    }
                    else
                    {
                        timeRemaining += 10000;
                    }
                }
                
         
                // List of data source connectors
                List<ConnectionPair> dataSourceConnectors = new List<ConnectionPair>();

                //============================================================================
                // Invoke connection In progress for connecting to server
                _ConnectionBackgroundWorker.ReportProgress(progress, new DeviceConnectionEventArgs()
                {
                    IsDeviceConnected = false,
                    IsInProgress = true,
                    Status = _ResourceProvider.GetString("res_ConnectionToServer_Message"),
                    TimeRemaining = timeRemaining

                });


                // connect the devices to the device connectors
                foreach (string connectionString in connectionParams)
                {
                    // Stop connection
                    if (IsStopConnection)
                    {
                        // Returning here leaves e.Result null, so the completion handler takes the
                        // "Cancelled" path and no data sources need disconnecting.
                        _ConnectionBackgroundWorker.CancelAsync();
                        return;
                    }
                    // The connector is reset on each pass because ConnectDevice may leave the out
                    // value null. The returned StatusCode is ignored, and only a non-null
                    // connector counts.
                    IDataSourceConnector dataSourceConnector = null;

                    // Setup the local server connection with connection string
                    // as the argument
                    _ConnectionService.ConnectDevice(serverUrl, connectionString, out dataSourceConnector);

                    if (dataSourceConnector != null)
                    {
                        // MaxTime records the connector's own time estimate at the moment the
                        // connector was obtained.
                        dataSourceConnectors.Add(new ConnectionPair() 
                        { 
                            Connector = dataSourceConnector,
                            ConnectingString = connectionString,
                            MaxTime = dataSourceConnector.GetTimeRemaining()
                        });
                    }

                    
                }

                
                //============================================================================
                // Invoke connection In progress for initializing the connection parameters
                _ConnectionBackgroundWorker.ReportProgress(progress, new DeviceConnectionEventArgs()
                {
                    IsDeviceConnected = false,
                    IsInProgress = true,
                    Status =  _ResourceProvider.GetString("res_Initializingtheconnectionparameters")
                });

                // Progress jumps from 10 to 30 once all connectors exist, whether or not any were
                // obtained.
                progress = 30;
                //============================================================================
                // Invokes connected
                if (dataSourceConnectors != null && dataSourceConnectors.Count > 0)
                {
                    // Invoke connection In progress for connected to server.
                    _ConnectionBackgroundWorker.ReportProgress(progress, new DeviceConnectionEventArgs()
                    {
                        IsDeviceConnected = false,
                        IsInProgress = true,
                        Status =  _ResourceProvider.GetString("res_ConnectedToServer_Message")
                    });

                    //============================================================================
                }

                // initialize the connection
                foreach (ConnectionPair connectorPair in dataSourceConnectors)
                {
                    // Initialize the connection
                    connectorPair.Connector.Initialize(Common.NamedProperties.Split(connectorPair.ConnectingString));
                }
                
                // Connectors are connected one after another on the worker thread, so each Connect
                // call blocks the next.
                foreach (ConnectionPair connectorPair in dataSourceConnectors)
                {

                    int time;

                    IDataSourceConnector connector = connectorPair.Connector;


                    // This uses the same per-string timing rule as the estimate above, so
                    // subtracting it keeps timeRemaining in step with the total built earlier.
                    if (connectorPair.ConnectingString.ToLower().Contains("bell"))
                    {
                        time = 30000;
                    }
                    else if (connectorPair.ConnectingString.ToLower().Contains("rtu"))
                    {
                        time = 10000;
                    }
                    else if (connectorPair.ConnectingString.ToLower().Contains("ascii"))
                    {
                        time = 10000;
                    }
                    else if (connectorPair.ConnectingString.ToLower().Contains("rs485"))
                    {
                        time = 10000;
                    }
                    else
                    {
                        time = 10000;
                    }


                    
                    // Kick off the connection process
                    if (connector != null)
                    {
                        // Stop connection
                        if (IsStopConnection)
                        {
                            // Unlike the earlier stop check, this one returns the data sources
                            // collected so far. The completion handler sees IsStopConnection set
                            // and disconnects them.
                            _ConnectionBackgroundWorker.CancelAsync();
                            e.Result = dataSources;
                            return;
                        }


                        // Increment the progress value
                        progress += 5;

                        // Each connector adds 5 percent, capped at 60. For example, starting from
                        // 30, three connectors report 35, 40 and 45.
                        if (progress >= 60)
                        {
                            progress = 60;
                        }
                        //============================================================================
                        // Invoke connection In progress for Connecting to device
                        _ConnectionBackgroundWorker.ReportProgress(progress, new DeviceConnectionEventArgs()
                        {
                            IsDeviceConnected = false,
                            IsInProgress = true,
                            Status = _ResourceProvider.GetString("res_ConnectingToDevice_Message")
                        });

                        // Call connect
                        connector.Connect();

                        // Check is connected status.
                        if (connector.IsConnected)
                        {
                            // A data source is added once even if several connectors expose the
                            // same instance, which prevents duplicate device setup later.
                            if (connector.DataSource != null && !dataSources.Contains(connector.DataSource))
                            {
                                dataSources.Add(connector.DataSource);
                                
                            } 

                            // Stop connection
                            if (IsStopConnection)
                            {
                                // The flag is checked again after Connect, because a stop may
                                // arrive while the blocking connect call is running.
                                _ConnectionBackgroundWorker.CancelAsync();
                                e.Result = dataSources;
                                return;
                            }
                        }
                    }

                    timeRemaining -= time;

                    if(progress>100 || progress <100)
                    {
                        progress = 80;
                    }

                    if ( timeRemaining <= 1000)
                    {
                        timeRemaining  = 100;
                    }
                    
                }

                
                // Return the final value back to the main thread
                e.Result = dataSources;


                //============================================================================
                // Invoke connection In progress for Initializing the connection parameters
                if (dataSources.Count > 0)
                {
                    // The estimate for loading the interface is 5000 ms per data source; for
                    // example, three connected data sources give 15000.
                    _ConnectionBackgroundWorker.ReportProgress(80, new DeviceConnectionEventArgs()
                    {
                        IsDeviceConnected = false,
                        IsInProgress = true,
                        Status =_ResourceProvider.GetString("res_DeviceConnected")+" "+ _ResourceProvider.GetString("res_LoadingUserInterface"),
                        TimeRemaining = dataSources.Count*5000
                    });
                }
            }

            catch (Exception ex)
            {
                // Log the exception
                Log.Error("Error while connecting to device", ex);
                // Exceptions are logged here and do not reach RunWorkerCompleted as errors; the
                // partial collection is passed on as a normal result.
                e.Result = dataSources;

            }
        }


        /// <summary>
        /// Invokes device connection delegate
        /// </summary>
        /// <param name="args"></param>
        protected void OnConnectionInProgress(DeviceConnectionEventArgs args)
        {
            // The private delegate is checked for null so that raising the event with no
            // subscribers is a no-op.
            if (_ConnectionInProgress != null)
            {
                _ConnectionInProgress.Invoke(this, args);
            }
        }

        /// <summary>
        /// Notify when connection in progress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _ConnectionBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
           
            try
            {

                // Every ReportProgress call in DoWork supplies a DeviceConnectionEventArgs, and
                // the worker's percentage is copied onto it so that subscribers read progress from
                // the args alone.
                DeviceConnectionEventArgs connectArgs = e.UserState as DeviceConnectionEventArgs;
                if (connectArgs != null)
                {
                    connectArgs.Progress = e.ProgressPercentage;
                }

                // onInProgress
                OnConnectionInProgress(connectArgs);
            }
            catch (Exception ex)
            {
                Log.Error("Error while connection progress changed ", ex);
            }
        }

        /// <summary>
        /// Stops the device connection process
        /// </summary>
        public void StopDeviceConnection()
        {
            // The flag is set before cancelling because DoWork polls IsStopConnection, not
            // CancellationPending. ConnectDevice must have run first, since it creates the worker
            // this line uses.
            IsStopConnection = true;
            _ConnectionBackgroundWorker.CancelAsync();
        }


        #endregion

        #region ConnectionPair
        /// <summary>
        /// Holds a connector together with the connection string it came from, so the second loop
        /// can reuse the string for timing and initialization after all connectors have been
        /// obtained.
        /// </summary>
        internal class ConnectionPair
        {
            /// <summary>
            /// Get and sets the data source connector
            /// </summary>
            internal IDataSourceConnector Connector { get; set; }

            /// <summary>
            /// Gets and sets the connectstring
            /// </summary>
            internal string ConnectingString { get; set; }

            /// <summary>
            /// Gets and sets the maxtime
            /// </summary>
            internal int MaxTime { get; set; }
        }

        #endregion 
    }
}
