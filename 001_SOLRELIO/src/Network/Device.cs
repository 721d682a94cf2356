/*
 * Represents one fieldbus device on top of a data source. The constructor takes the source and
 * resolves a resource provider and a package from the container. Reads and writes go straight to
 * the source, and the device configuration is loaded on demand from a path set beforehand.
 * Identity and DeviceID read through the data source, so they need it present. Dispose releases
 * the resource provider, the configuration and the data source before the base class.
 */
using System;
using System.Linq;
using SOLRELIO.Core;
using SOLRELIO.Common;
using SOLRELIO.Data;
using SOLRELIO.UI;
using SOLRELIO.Localization;


namespace SOLRELIO.Network
{
    /// <summary>
    /// The device class represents a fieldbus device.
    /// </summary>
    public class Device : SOLRELIOBase
    {
        /// <summary>
        /// Owned by the device: Dispose disposes it and sets it to null, after which Identity,
        /// DeviceID, Read and Write all fail.
        /// </summary>
        protected IDataSource _DataSource;
        protected string _FDADeviceConfigurationPath;
        /// <summary>
        /// Null until InitializeDeviceConfiguration runs or a caller assigns one.
        /// </summary>
        protected FDADeviceConfiguration _FDADeviceConfiguration;
        protected int _DeviceStatus;
        protected int _DeviceCommunicationStatus;
        private IDPIContainer _DPIContainer;
        private readonly IDPIPackage _Pakage;

        /// <summary>
        /// Resolved from the container at construction; if the setter replaces it, Dispose disposes
        /// the replacement instead.
        /// </summary>
        protected IResourceProvider _ResourceProvider;

        #region Properties

        /// <summary>
        /// The package which the device belongs to.
        /// </summary>
        public IDPIPackage Pakage
        {
            get { return _Pakage; }
        }

        /// <summary>
        /// The control factory to be used for creating user interface to interact with fieldbus device.
        /// </summary>
        public IControlFactory ControlFactory { get; set; }

        /// <summary>
        /// The data source for the device.
        /// </summary>
        public IDataSource DataSource
        {
            get { return _DataSource; }
        }

        /// <summary>
        /// The identifier for the device.
        /// </summary>
        public DeviceIdentity Identity
        {
            get { return this.DataSource.Identity; }
        }

        public IResourceProvider ResourceProvider
        {
            get { return _ResourceProvider; }
            set { _ResourceProvider = value; }
        }

        /// <summary>
        /// Returns the Device ID.
        /// </summary>
        public string DeviceID
        {
            get { return this.DataSource.Identity.DeviceID; }
        }

        public string FDADeviceConfigurationPath
        {
            get
            {
                return _FDADeviceConfigurationPath;
            }
            set
            {
                _FDADeviceConfigurationPath = value;
            }
        }

        public FDADeviceConfiguration FDADeviceConfiguration
        {
            get { return _FDADeviceConfiguration; }
            set { _FDADeviceConfiguration = value; }
        }

        public int DeviceCommunicationStatus
        {
            get { return _DeviceCommunicationStatus; }
            // Raises the change notification on every set, even when the value is the same.
            set
            {
                _DeviceCommunicationStatus = value;
                this.OnPropertyChanged("DeviceCommunicationStatus");
            }
        }

        public IDPIContainer DPIContainer
        {
            get { return _DPIContainer; }
            set { _DPIContainer = value; }
        }
        #endregion

        #region Constuctor and destructor

        public Device(IDPIContainer container, IDataSource dataSource)
        {
            _DataSource = dataSource;

            _DPIContainer = container;
            // The container must supply both a resource provider and a package; Resolve is called
            // once for each here.
            _ResourceProvider = container.Resolve<IResourceProvider>();
            _Pakage = container.Resolve<IDPIPackage>();

        }
        #endregion

        #region        reading and writing of variable

        /// <summary>
        /// Wraps the one item in a collection and unwraps the first result and diagnostic. Both
        /// outputs start as Bad, so they stay Bad when the source returns empty arrays. The status
        /// returned is the source's own.
        /// </summary>
        public StatusCode Read(OperationContext context, Item itemToRead, out ItemValueResult resultValue, out DiagnosticInfo diagnosticInfo)
        {
            resultValue = new ItemValueResult(itemToRead.Name);
            resultValue.StatusCode = (StatusCode)StatusCode.Bad;
            diagnosticInfo = new DiagnosticInfo();
            diagnosticInfo.StatusCode = StatusCode.Bad;

            ItemValueResult[] results;
            DiagnosticInfo[] di;
            ItemCollection itemCollection = new ItemCollection();
            itemCollection.Add(itemToRead);
            StatusCode sc = Read(context, itemCollection, out results, out di);
            if (results.Length > 0)
            {
                resultValue = results[0];
            }
            if (di.Length > 0)
            {
                diagnosticInfo = di[0];
            }
            return sc;
        }

        /// <summary>
        /// method to Read Item from the device
        /// </summary>
        /// <param name="context"></param>
        /// <param name="itemCollection"></param>
        /// <param name="results"></param>
        /// <param name="di"></param>
        /// <returns>Quality for the performed operations</returns>
        private StatusCode Read(OperationContext context, ItemCollection itemCollection, out ItemValueResult[] results, out DiagnosticInfo[] di)
        {
            // All reads, single or batched, pass through this one call to the data source.
            return _DataSource.Read(context, itemCollection, out results, out di);
        }

        /// <summary>
        /// Write the value 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="itemToWrite"></param>
        /// <param name="result"></param>
        /// <param name="diagnosticInfo"></param>
        /// <returns></returns>
        public StatusCode Write(OperationContext context, ItemValue itemToWrite, out ItemResult result, out DiagnosticInfo diagnosticInfo)
        {
            return _DataSource.Write(context, itemToWrite, out result, out diagnosticInfo);
        }

        #endregion

        #region "Methods"
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the resource provider, the configuration and the data source in that order,
        /// then the base class. The base is called only on the disposing path. The provider
        /// reference is kept after disposal, while the other two are cleared.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // get rid of managed resources
                if (_ResourceProvider != null)
                {
                    _ResourceProvider.Dispose();
                }

                if (_FDADeviceConfiguration != null)
                {
                    _FDADeviceConfiguration.Dispose();
                    _FDADeviceConfiguration = null;
                }

                if (_DataSource != null)
                {
                    _DataSource.Dispose();
                    _DataSource = null;
                }

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Initializes the device configuration, Versions to supported and unsupported devices
        /// </summary>
        public virtual void InitializeDeviceConfiguration()
        {
            // FDADeviceConfigurationPath must be set before this runs.
            try
            {
                // The new configuration is stored before Load runs, so after a failed load the
                // property holds an instance whose load failed, not the previous one and not null.
                _FDADeviceConfiguration = new FDADeviceConfiguration();
                _FDADeviceConfiguration.Load(_FDADeviceConfigurationPath);
            }
            catch (Exception ex)
            {
                Log.Error("Failed to load FDA device configuration file" + _FDADeviceConfigurationPath, ex);
            }

        }

        #endregion
    }
}
