using SOLRELIO.Common;
using SOLRELIO.Core;
using SOLRELIO.Network;
using SOLRELIO.Connection;
using NLog;
using System;
using System.Threading;


namespace SOLRELIO.Infrastructure
{
    /// <summary>
    /// Define a local network channel
    /// </summary>
    public class LocalNetwork:INetworkChannel
    {

        #region Fields

        private readonly Logger log = LogManager.GetCurrentClassLogger();

        #endregion Fields

        #region Methods

     

        /// <summary>
        /// This function strarts the communication of the network
        /// by opening the required port connection
        /// </summary>
        public void Open(string connectionString)
        {
           log.Info("LocalNetwork.cs :: Open () - Connection is open");
        }

        public void Close()
        { 
            log.Info("LocalNetwork.cs :: Close () - Connection is closed");
        }

        

        /// <summary>
        /// Creates a device finder and starts the device search in background
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="solrelioApplication"></param>
        /// <param name="deviceFinder"></param>
        /// <returns></returns>
        public StatusCode Poll(string connectionString,IDPIApplication solrelioApplication, out IDeviceFinder deviceFinder) 
        {

            deviceFinder = ChannelFactory.GetDeviceFinder(NamedProperties.Split(connectionString), solrelioApplication);


            if (deviceFinder != null)
            {
                deviceFinder.Initialize(NamedProperties.Split(connectionString));
                // Start Device Found in Background
                Thread findThreadStart = new Thread(RunPoll);
                findThreadStart.Start(deviceFinder);
            }

            return StatusCode.Good;

        }


        public StatusCode Connect(string connectionString, IDPIApplication solrelioApplication, out IDataSourceConnector deviceConnector)
        {


             deviceConnector = ChannelFactory.GetDeviceConnector(NamedProperties.Split(connectionString), solrelioApplication);
             if (deviceConnector != null)
                 deviceConnector.Initialize(NamedProperties.Split(connectionString));
            
            

            
           return StatusCode.Good;
        }

        #endregion Methods


        #region Private Methods


        private void RunPoll(object obj)
        {

            IDeviceFinder fnd = obj as IDeviceFinder;
            if (fnd != null)
            {
                // Start Find
                fnd.Find();
            }

            
        }
        #endregion Private Methods
    }


}
