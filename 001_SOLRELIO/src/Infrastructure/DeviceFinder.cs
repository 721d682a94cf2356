using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using SOLRELIO.Common;
using SOLRELIO.Connection;
using SOLRELIO.Network;
using SOLRELIO.UI;
using SOLRELIO.Util;

namespace SOLRELIO.Infrastructure
{
    /// <summary>
    /// Device Finder Class
    /// </summary>
    public class DeviceFinder
    {
        #region Fields

        /// <summary>
        /// Stores the Background worker instance 
        /// </summary>
        private BackgroundWorker _PollWorker = new BackgroundWorker();


        /// <summary>
        /// Stores the DevicePollInProgress event delegate
        /// </summary>
        private DevicePollDelegate _DevicePollInProgress;


        /// <summary>
        /// Stores the device pool completed event delegate
        /// </summary>
        private DevicePollDelegate _DevicePollCompleted;


        /// <summary>
        /// Stores the connection service
        /// </summary>
        protected IConnectionService _ConnectionService;


        /// <summary>
        /// Container - Store solrelio container 
        /// </summary>
        private readonly IDPIContainer _Container;

        #endregion

        #region Events

        /// <summary>
        /// Device Poll In Progress event 
        /// </summary>
        public event DevicePollDelegate DevicePollInProgress
        {
            add
            {
                _DevicePollInProgress += value;
            }
            remove
            {
                _DevicePollInProgress -= value;
            }
        }


        /// <summary>
        /// DevicePoll Completed event
        /// </summary>
        public event DevicePollDelegate DevicePollCompleted
        {
            add
            {
                _DevicePollCompleted += value;
            }
            remove
            {
                _DevicePollCompleted -= value;
            }
        }
        #endregion


        #region Constructors
        /// <summary>
        /// parameterized Constructor
        /// </summary>
        /// <param name="container"></param>
        public DeviceFinder(IDPIContainer container)
        {
            //==Store the container
            _Container = container;

            //==Get the connection service
            _ConnectionService = _Container.Resolve<IConnectionService>();
        }
        #endregion

        public void PollDevice(string serverUrl, string connectionString)
        {
            List<string> str = new List<string>();
            str.Add(connectionString);

            PollDevices(serverUrl, str);
        }
        /// <summary>
        /// Creates a background worker and starts the poll device
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="connectionStrings"></param>
        public void PollDevices(string serverUrl, List<string> connectionStrings)
        {
            // reset the stop poll mode
            IsStopPolling = false;


            // Stores the parameters
            Dictionary<string, object> devcieParams = new Dictionary<string, object>();

            #region Add parameters to dictionary/array
            // Assign all values in dictionary
            devcieParams["ServerUrl"] = serverUrl;
            devcieParams["PollStrings"] = connectionStrings;
            #endregion

            // Create a background worker
            _PollWorker = new BackgroundWorker();


            
            
            _PollWorker.WorkerReportsProgress = true;

            // Handle the progress changed event of the worker
            _PollWorker.ProgressChanged += _PollWorker_ProgressChanged;

            // Handle the work Event
            _PollWorker.DoWork += _PollWorker_DoWork;

            // Handle the completed event
            _PollWorker.RunWorkerCompleted += _PollWorker_RunWorkerCompleted;

            
            // Start the poll process
            _PollWorker.RunWorkerAsync(devcieParams);
        }

        /// <summary>
        /// Invoke device poll completed 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _PollWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Typecast the device list 
                DeviceIdentifierList deviceList = e.Result as DeviceIdentifierList;


                IsStopPolling = true;

                if (_DevicePollCompleted != null)
                {
                    _DevicePollCompleted.Invoke(this, new DevicePollEventArgs() 
                    { 
                        DeviceList = deviceList,
                        IsInProgress = false,
                        Progress = 100,
                        IsPollStoped = IsStopPolling
                    });
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error in Pollworker completed", ex);
            }
        }

        /// <summary>
        /// Is Stop Poll flag
        /// </summary>
        public bool IsStopPolling { get; set; }


        /// <summary>
        /// Performs the background execution of the device poll
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _PollWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            
            try
            {
                //Type cast the parameters
                Dictionary<string, object>  deviceParams =  e.Argument as Dictionary<string, object>;
                if(deviceParams == null)
                {
                    return;
                }


                // Type cast the server url
                string serverUrl = deviceParams["ServerUrl"] as string;

                // Type cast the poll strings
                List<string> pollStrings = deviceParams["PollStrings"] as List<string>;
                if (pollStrings == null)
                {
                    return;
                }


                // List contains pair of - connector strings and device finders
                List<PollPair> finderPairs = new List<PollPair>();

                //Initialize the ports
                foreach (string pollString in pollStrings)
                {
                    // Initialize the finder
                    IDeviceFinder finder = null;

                    // poll the servers
                    _ConnectionService.Poll(serverUrl, pollString, out finder);

                    if (finder != null)
                    {
                        // Add pair to the list
                        finderPairs.Add(new PollPair()
                        {
                            ConnectingString = pollString,
                            DeviceFinder = finder,
                            MaxTime = finder.GetTimeRemaining()
                        });

                    }
                }

                //Get the total diagnostic time among all ports
                float totalPollTime = 0;

                foreach (PollPair pair in finderPairs)
                {
                    totalPollTime += pair.DeviceFinder.GetTimeRemaining();
                }

                // Initialize with some value to avoid DIV by 0
                if (totalPollTime <= 0)
                {
                    totalPollTime = 5;
                }

                // Initializes
                int progress = 0;

                // Initialize device list
                DeviceIdentifierList deviceList = null;

                // Devices found on all the connection strings
                DeviceIdentifierList foundList = new DeviceIdentifierList();

                // Check whether the poll is completed
                // stays within this loop while poll is in 
                // progress          
                foreach (IDeviceFinder finder in from connectionPair in finderPairs select connectionPair.DeviceFinder)
                {
                    if (finder != null)
                    {

                        // Discard the initial value, As it is already measured while polling 
                        finder.GetTimeRemaining();

                        while (finder.IsInProgress() && IsStopPolling==false )
                        {
                            // Sleep for a second
                            System.Threading.Thread.Sleep(1000);

                            // Serialize the device list
                            string serialzedDevices = Serializer<DeviceIdentifierList>.SerializeObject(finder.GetDeviceList());

                            // De-serialize the list - this is just to get a new instance
                            // so that the updatedList is not refering to the old list
                            deviceList = Serializer<DeviceIdentifierList>.DeserializeObject(serialzedDevices);


                            // Get the time remaining for poll
                            int currentPollTime = finder.GetTimeRemaining();


                            // Get the current device being polled
                            string currentDevice = finder.GetCurrentPollDevice();

                            progress =  (int)((Convert.ToSingle(totalPollTime-currentPollTime)/Convert.ToSingle(totalPollTime))*100d);

                            // Report Progress
                            // Invoke the progress event
                            _PollWorker.ReportProgress(progress, new DevicePollEventArgs()
                            {
                                DeviceList = deviceList,
                                CurrentPollDevice = currentDevice,
                                IsInProgress = true,
                                TimeRemaining = finder.GetTimeRemaining()
                            });
                        } //Poll Not Complete
                        //================================
                        if(IsStopPolling)
                        {

                            finder.Stop();
                        }

                        // Add the device list
                        foundList.AddRange(finder.GetDeviceList());
                    }
                }

                // Set the progress to completed
                progress = 100;


                _PollWorker.ReportProgress(progress, new DevicePollEventArgs()
                {
                    DeviceList = foundList,
                    IsInProgress = true
                });


                e.Result = foundList;
            }
            catch (Exception ex)
            {
                Log.Error("Error in poll dowork", ex);
            }
        }

        /// <summary>
        /// Poll in Progress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _PollWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // Type cast
                DevicePollEventArgs args = e.UserState as DevicePollEventArgs;


                if (args != null)
                {
                    // assign the progress
                    args.Progress = e.ProgressPercentage;


                    //=============================================
                    // Invoke the In progress
                    OnDevicePollInProgress(args);

                }
                
            }
            catch(Exception ex)
            {
                Log.Error("error in poll progress changed", ex);
            }
        }
        
        /// <summary>
        /// Triggers the Device Poll In Progress Event
        /// </summary>
        /// <param name="args"></param>
        protected void OnDevicePollInProgress(DevicePollEventArgs args)
        {
            if (_DevicePollInProgress != null)
            {
                _DevicePollInProgress.Invoke(this, args);
            }
        }


        #region PollPair
        /// <summary>
        /// A pair class that holds connecting string and device finders
        /// </summary>
        internal class PollPair
        {
            /// <summary>
            /// Gets and sets the device finder connections
            /// </summary>
            internal IDeviceFinder DeviceFinder
            {
                get;
                set;

            }


            /// <summary>
            /// Gets and sets the connecting string
            /// </summary>
            internal string ConnectingString
            {
                get;
                set;
            }


            /// <summary>
            /// Max Time the poll should take place in device finder connector
            /// </summary>
            internal int MaxTime
            {
                get;
                set;
            }
        }
        #endregion
    }
}
