using SOLRELIO.Core;
using SOLRELIO.Common;
using DPI.Util;

namespace SOLRELIO.Network
{
    /// <summary>
    /// Base class for any instance which can connect to fieldbus device(s).
    /// </summary>
    public abstract class DataSourceConnectorBase : IDataSourceConnector
    {
        #region members

        /// <summary>
        /// Represents current connection progress status.
        /// </summary>
        protected bool _IsInProgress { get; set; }
        
        /// <summary>
        /// Indicates whether the data source connector instance is connected to fieldbus device.
        /// </summary>
        public bool IsConnected { get; protected set; }

        /// <summary>
        /// Represents the time duration in seconds within which the cnnection has to completed.
        /// </summary>
        public int MaxTime { get; protected set; }

        /// <summary>
        /// Represents remaining time to complete the connection.
        /// </summary>
        protected int _TimeRemaining { get; set; }

        /// <summary>
        /// Indicates whether connection has to cancelled.
        /// </summary>
        public bool CancelOperation { get; set; }

        protected DiagnosticInfoCollection _DiagnosticInfoCollection = new DiagnosticInfoCollection();

        /// <summary>
        /// A collection of properties which represents connection preference.
        /// </summary>
        public NamedProperties ConnectionProperties { get; protected set; }

        /// <summary>
        /// A data source instance for fieldbus device.
        /// </summary>
        public IDataSource DataSource { get; protected set; }

        /// <summary>
        /// Diagnostic information about fieldbus device.
        /// </summary>
        public DiagnosticInfo DiagnosticInfo { get; protected set; }

        /// <summary>
        /// Device identity of the fieldbus device.
        /// </summary>
        public DeviceIdentity Identity { get; protected set; }

        /// <summary>
        /// Represents device details.
        /// </summary>
        public string ConnectedDeviceString { get; protected set; }

        /// <summary>
        /// Unique id which identifies a connection session.
        /// </summary>
        public object SessionID { get; set; }

        /// <summary>
        /// A Device setup instance which used to determine the fieldbus device.
        /// </summary>
        public IDeviceSetup DeviceSetup { get; set; }
        #endregion

        #region constructors

        /// <summary>
        /// Default constructor for DataSourceConnectorBase
        /// </summary>
        /// <param name="dpiApplication">Dpi application instance out of DPIContainer resolution.</param>
        public DataSourceConnectorBase(IDPIApplication dpiApplication)
        {
            DPIApplication = dpiApplication;
            
            CancelOperation = false;
            MaxTime = 10; //10s
        }
        #endregion


        public IDPIApplication DPIApplication { get; set; }
       


        /// <summary>
        /// Keeps the connection properties for the connection to come.
        /// </summary>
        public virtual StatusCode Initialize(NamedProperties connectionProperties)
        {
            ConnectionProperties = connectionProperties;
            CancelOperation = false;
            return StatusCode.Good;
        }

        /// <summary>
        /// Connects to the device named by the connection properties; every connector plug-in
        /// does this in its own way.
        /// </summary>
        public abstract DiagnosticInfo Connect();

        /// <summary>
        /// Method to query the connection is in progress or not.
        /// </summary>
        /// <returns>true if connection under progress, else false.</returns>
        public virtual bool IsInProgress()
        {
            return _IsInProgress;
        }

        /// <summary>
        /// Get the remaining time in seconds to complete the connection.
        /// </summary>
        /// <returns>remaining time in seconds</returns>
        public virtual int GetTimeRemaining()
        {
            return _TimeRemaining;
        }

        /// <summary>
        /// Gets the collection of diagnostic informations.
        /// </summary>
        /// <returns>Collection of DiagnosticInfo.</returns>
        public virtual DiagnosticInfoCollection GetErrors()
        {
            return _DiagnosticInfoCollection;
        }
        
        /// <summary>
        /// Request to cancel the connection as soon as possible.
        /// </summary>
        public virtual void Stop()
        {
            CancelOperation = true;
        }
    }
}
