using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SOLRELIO.Common;
using SOLRELIO.Connection;
using SOLRELIO.Core;
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.UI;
using SOLRELIO.Util;


namespace SOLRELIO.Infrastructure
{
    ///<summary>
    /// Define a Connection Service
    ///</summary>
    public class ConnectionService:IConnectionService
    {
        #region Properties

        /// <summary>
        /// Gets and sets the SOLRELIO Application
        /// </summary>
        public IDPIApplication SOLRELIOApplication { get; set; }

        /// <summary>
        /// Gets and sets the device list
        /// </summary>
        public DeviceCollection DeviceList { get; protected set; }
        #endregion

        #region Fields

        /// <summary>
        /// Stores the Server connections
        /// </summary>
        private readonly ServerConnectionList _ServerConnectionList = new ServerConnectionList();
        #endregion


        #region Constructor
        /// <summary>
        /// Parameterized constructor
        /// </summary>
        /// <param name="solrelioApplication"></param>
        public ConnectionService(IDPIApplication solrelioApplication)
        {
            // store the application instance
            SOLRELIOApplication = solrelioApplication;

            // Initialize 
            DeviceList = new DeviceCollection();

        }
        #endregion

        /// <summary>
        /// Disconnect the device given the device name
        /// </summary>
        /// <param name="deviceID"></param>
        public void DisconnectDevice(string deviceID)
        {
            // check the parameter
            Guard.StringNotNullOrEmpty(deviceID, "deviceID");

            // does the device exist
            if (DeviceList.Contains(deviceID))
            {
                // get the device
                IDevice device = DeviceList[deviceID];

                // remove the device from the list
                DeviceList.Remove(deviceID);

                // stop the device
                device.Stop();

                // disconnect the device
                device.Disconnect();
            }
        }
        
        /// <summary>
        /// Get all the Device list
        /// </summary>
        /// <returns></returns>
        public DeviceCollection GetDevices()
        {
            return DeviceList;
        }
        
        /// <summary>
        /// Gets the device given the name
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public IDevice GetDevice(string deviceID)
        {
            if (DeviceList.Contains(deviceID))
            {
                return DeviceList[deviceID];
            }


            return null;
        }

        /// <summary>
        /// Disconnect all devices
        /// </summary>
        public void DisconnectAllDevices()
        {
            // Till the device count is not zero
            while (DeviceList.Count > 0)
            {
                // Disconnect the device
                DisconnectDevice(DeviceList[0].DeviceID);
            }
        }

        /// <summary>
        /// Is the device conected
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public bool IsDeviceConnected(string deviceID)
        {
            if (DeviceList.Contains(deviceID))
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// Adds a connected device to the device list
        /// </summary>
        /// <param name="clientDevice"></param>
        public void AddConnectedDevice(IDevice clientDevice)
        {
            try
            {
                DeviceList.Add(clientDevice); 
                
            }
            catch (Exception ex)
            {
                Log.Error("Exception Captured", ex);
            }
        }

        /// <summary>
        /// Close all the connections and the devices
        /// </summary>
        public void Close()
        {
            
            
            // For each connection list
            foreach (INetworkChannel serverConnection in _ServerConnectionList)
            {
                try
                {
                    // close the connection
                    serverConnection.Close();
                }
                catch (Exception ex)
                {
                    Log.Error("Exception while closing connection ",ex);
                }
            }

            // While the device count is not Zero
            while (DeviceList.Count > 0)
            {
                // Disconnect the device
                DisconnectDevice(DeviceList[0].DeviceID);
            }
        }

        /// <summary>
        /// Responsible for connection of a device
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="deviceConnectionString"></param>
        /// <param name="deviceConnection"> Device Data Source/ Data Connection</param>
        /// <returns></returns>
        public StatusCode ConnectDevice(string serverUrl, string deviceConnectionString, out IDataSourceConnector deviceConnection )
        {

            StatusCode statusCode = StatusCode.Bad;
            deviceConnection = null;
            try
            {
                //Step 1 : Local connection Opened
                // Create the local network
                INetworkChannel localConnection = new LocalNetwork();
                if (localConnection != null)
                {
                    // Open the connection
                    localConnection.Open(serverUrl);
                    statusCode = localConnection.Connect(deviceConnectionString,SOLRELIOApplication,out deviceConnection);


                }
            }
            catch(Exception ex)
            {
                Log.Error("Failed to connect the server, url = " + serverUrl, ex);
                return StatusCode.Bad;
            }

           // Return the Statuscode
            return statusCode;
        }



        /// <summary>
        /// Setups the device, composing the parts and assembling the device 
        /// out of smaller objects that form a huge device
        /// </summary>
        /// <param name="datasource">contains the data necessary to connect </param>
        /// <returns>Device object contin</returns>
        public IDevice SetupDevice(IDataSource dataSource)
        {
            // validation
            if (dataSource == null)
            {
                return null;
            }
            if (dataSource.Identity == null)
            {
                return null;
            }

            if (DeviceList.Contains(dataSource.DeviceID))
            {
                Log.Info("Device "+dataSource.DeviceID +" already connected");
                return DeviceList[dataSource.DeviceID];
            }
            IDevice device = null;
            //Reads the device configuration file   :   Used to get the required device driver 
            // Get the device definition from registry
            DeviceDefinition deviceDefinition = SOLRELIOApplication.DeviceRegistry.Configuration.GetDeviceDefinition(dataSource.Identity);

            // Get the Scada data type
            string clientDeviceType = deviceDefinition.ClientDeviceDefinition.Type;


            //Get the Device confiuration type
            string configType = deviceDefinition.ClientDeviceDefinition.DeviceConfigurationType;

            // Get the device configuration file path
            string devConfigPath = deviceDefinition.ClientDeviceDefinition.DeviceConfigurationPath;

            //Gets the device feature plugins configuration definition path
            string clientConfigPath = deviceDefinition.ClientDeviceDefinition.ConfigurationPath;


            Type scadaClientType  =  null;
            StatusCode status = StatusCode.Bad;
            Type configurationType = null;
            Assembly loadAssembly = null;
            try
            {
                // Load the Type and assembly for the client device
                TypeLoader.Load(clientDeviceType, out scadaClientType, out loadAssembly);

                // Load the Type and assembly for the device configuration
                TypeLoader.Load(configType, out configurationType, out loadAssembly);
            
            }   
            catch(Exception ex)
            {
                Log.Error("Error while loading data types ", ex);
                
                status = StatusCode.Bad;
            }

            
            // Register the device instance
            SOLRELIOApplication.Container.RegisterInstance<IDataSource>(dataSource);
            SOLRELIOApplication.Container.RegisterInstance<DeviceDefinition>(deviceDefinition);
            
            // Register the type with container
            SOLRELIOApplication.Container.RegisterTypeWithLifetimeManager(typeof(IDevice), scadaClientType);
            
            try
            {
                // === === === === === === === === === === === === Create the device =========== === === === === === === === === === === === === 
                // Resolve
                device = SOLRELIOApplication.Container.Resolve<IDevice>();
            
                // === === === === === ==== === === Check if the device is not null === === === === === === === === === === 
                if (device != null)
                {
                    // Set the status
                    status = StatusCode.Good;

                    //Set the devcie config file definition path
                    device.DeviceConfigurationPath = SOLRELIOApplication.Package.GetFileAbsoultePath(devConfigPath);
                    device.FDADeviceConfigurationPath = SOLRELIOApplication.Package.GetFileAbsoultePath(clientConfigPath);

                    //=== === === === === === === === === === === === === === === === === === === === === === === ===
                    // Initialize the device
                    device.Initialize();
             
                    // ====== Register the device with container so that the object can ================
                    // ==============================  be reused, when the device ID is equal  =========
                    SOLRELIOApplication.Container.RegisterInstance<IDevice>(device.DeviceID, device);
                    AddConnectedDevice(device);
                }
           
                // === === === === === === == === === == === === === === === === === ===
                // Catch the exception during creating device object              
            }
            catch(Exception ex)
            {
                status = StatusCode.Bad;
                device = null;
                // Log the Actual exception in the Error log File
                Log.Error("Error while creating Device object", ex);
                DiagnosticInfo statusMessage = new DiagnosticInfo();
                statusMessage.StatusCode = status;
                statusMessage.AdditionalInfo = ex.Message;

            }
            // === === === === === === === ==== === === === === == === === === === === === returns the device =========
            // === === === === === === === Any delegates assigned should be responded accordingly by the caller side ===
            return device;


        }  // End of SetupDevice



        /// <summary>
        /// Sets up the UI device, based on the inputs 
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="deviceDefinition"></param>
        /// <returns></returns>
        public IDevice SetupUIDevice(IDataSource dataSource, DeviceDefinition deviceDefinition)
        {
            // validation
            if (dataSource == null)
            {
                 Log.Error("SetupUIDevice : DataSource is NULL");
                return null;
            }
            if (deviceDefinition == null)
            {
                 Log.Error("SetupUIDevice : DeviceDefinition is NULL");
                return null;
            }

            IDevice device = null;
            //Reads the device configuration file   :   Used to get the required device driver 

            string uiDeviceType = deviceDefinition.UIDeviceDefinition.Type;
            string configType = deviceDefinition.UIDeviceDefinition.ConfigurationType;
            string uiConfigPath = deviceDefinition.UIDeviceDefinition.ConfigurationPath;
            string clientConfigPath = deviceDefinition.ClientDeviceDefinition.ConfigurationPath;

            Type scadaClientType = null;
            StatusCode status = StatusCode.Bad;
            Type configurationType = null;
            Assembly loadAssembly = null;
            try
            {
                // Load the Type and assembly for the client device
                TypeLoader.Load(uiDeviceType, out scadaClientType, out loadAssembly);

                // Load the Type and assembly for the device configuration
                TypeLoader.Load(configType, out configurationType, out loadAssembly);

            }
            catch (Exception ex)
            {
                Log.Error("Error while loading data types ", ex);
                status = StatusCode.Bad;
            }

            // Register the device instance
            SOLRELIOApplication.Container.RegisterInstance<IDataSource>(dataSource);
            SOLRELIOApplication.Container.RegisterInstance<DeviceDefinition>(deviceDefinition);

            // Register the type with container
            SOLRELIOApplication.Container.RegisterTypeWithLifetimeManager(typeof(IDevice), scadaClientType);

            try
            {
                // === === === === === === === === === === === === Create the device =========== === === === === === === === === === === === 
                // Resolve
                device = SOLRELIOApplication.Container.Resolve<IDevice>();

                // === === === === === ==== === === Check if the device is not null === === === === === === === === === === 
                if (device != null)
                {
                    // Set the status
                    status = StatusCode.Good;

                    //Set the devcie config file definition path
                    device.DeviceConfigurationPath = SOLRELIOApplication.Package.GetFileAbsoultePath(uiConfigPath);
                    device.FDADeviceConfigurationPath = SOLRELIOApplication.Package.GetFileAbsoultePath(clientConfigPath);

                    //=== === === === === === === === === === === === === === === === === === === === === === === === ===
                    // Initialize the device
                    device.Initialize();

                    // ====== Register the device with container so that the object can ================
                    // ==============================  be reused, when the device ID is equal  =========
                    SOLRELIOApplication.Container.RegisterInstance<IDevice>(device.DeviceID, device);

                }

                // === === === === === === == === === == === === === === === === === ===
                // Catch the exception during creating device object              
            }
            catch (Exception ex)
            {
                status = StatusCode.Bad;
                device = null;
                // Log the Actual exception in the Error log File
                Log.Error("Error while creating Device object", ex);
                DiagnosticInfo statusMessage = new DiagnosticInfo();
                statusMessage.StatusCode = status;
                statusMessage.AdditionalInfo = ex.Message;

            }
            // === === === === === === === ==== === === === === == === === === === === === returns the device =========
            // === === === === === === === Any delegates assigned should be responded accordingly by the caller side ===
            return device;


        }


        /// <summary>
        /// Sets up a Client device
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="deviceDefinition"></param>
        /// <returns></returns>
        public IDevice SetupClientDevice(IDataSource dataSource, DeviceDefinition deviceDefinition)
        {
            // validation
            if (dataSource == null)
            {
                Log.Error("SetupClientDevice : DataSource is NULL");
                return null;
            }
            if (deviceDefinition == null)
            {
                Log.Error("SetupClientDevice : DeviceDefinition is NULL");
                return null;
            }
            if (DeviceList.Contains(dataSource.DeviceID))
            {
                Log.Info("Device " + dataSource.DeviceID + " already connected");
                return DeviceList[dataSource.DeviceID];
            }

            IDevice device = null;
            //Reads the device configuration file   :   Used to get the required device driver 
            string clientDeviceType = deviceDefinition.ClientDeviceDefinition.Type;

            //Gets the device feature plugins configuration definition path
            string clientConfigPath = deviceDefinition.ClientDeviceDefinition.ConfigurationPath;

            Type scadaClientType = null;
            StatusCode status = StatusCode.Bad;
            Assembly loadAssembly = null;
            try
            {
                // Load the Type and assembly for the client device
                TypeLoader.Load(clientDeviceType, out scadaClientType, out loadAssembly);

            }
            catch (Exception ex)
            {
                Log.Error("Error while loading data types ", ex);

                status = StatusCode.Bad;
            }

            // Register the device instance
            SOLRELIOApplication.Container.RegisterInstance<IDataSource>(dataSource);
            SOLRELIOApplication.Container.RegisterInstance<DeviceDefinition>(deviceDefinition);

            // Register the type with container
            SOLRELIOApplication.Container.RegisterTypeWithLifetimeManager(typeof(IDevice), scadaClientType);

            try
            {
                // === === === === === === === === === === === === Create the device =========== === === === === === === === === === === === 
                // Resolve
                device = SOLRELIOApplication.Container.Resolve<IDevice>();

                // === === === === === ==== === === Check if the device is not null === === === === === === === === === === 
                if (device != null)
                {
                    // Set the status
                    status = StatusCode.Good;

                    //Set the devcie config file definition path
                    device.FDADeviceConfigurationPath = SOLRELIOApplication.Package.GetFileAbsoultePath(clientConfigPath);

                    //=== === === === === === === === === === === === === === === === === === === === === === === === ===
                    // Initialize the device
                    device.Initialize();

                    // ====== Register the device with container so that the object can ================
                    // ==============================  be reused, when the device ID is equal  =========
                    SOLRELIOApplication.Container.RegisterInstance<IDevice>(device.DeviceID, device);

                }

                // === === === === === === == === === == === === === === === === === ===
                // Catch the exception during creating device object              
            }
            catch (Exception ex)
            {
                status = StatusCode.Bad;
                device = null;
                // Log the Actual exception in the Error log File
                Log.Error("Error while creating Device object", ex);
                DiagnosticInfo statusMessage = new DiagnosticInfo();
                statusMessage.StatusCode = status;
                statusMessage.AdditionalInfo = ex.Message;

            }
            // === === === === === === === ==== === === === === == === === === === === === returns the device =========
            // === === === === === === === Any delegates assigned should be responded accordingly by the caller side ===
            return device;


        }


        public StatusCode Poll(string serverUrl, string deviceConnectionString, out IDeviceFinder finder)
        {

            StatusCode statusCode = StatusCode.Bad;
            finder = null;

            //Step 1 : Local connection Opened
            // Create the local network
            INetworkChannel localConnection = new LocalNetwork();
            if (localConnection != null)
            {
                // Open the connection
                localConnection.Open(serverUrl);
                // Poll for the devices
                statusCode = localConnection.Poll(deviceConnectionString, SOLRELIOApplication, out finder);
            }

            return statusCode;
        }

    }
}
