/*
 * Base for an application built on one package folder. The constructor creates a dependency
 * container, a package rooted at the given path, a resource provider reading from that package and
 * a device registry. It then registers each of these in the container, with the connection service
 * that finds and connects devices, so later components can be injected with them. Subclasses build
 * their device through BuildDevice, properties raise PropertyChanged when set, and Dispose tears
 * down the container and drops the device references.
 */
namespace SOLRELIO.Core
{
    using SOLRELIO.Localization;
    using SOLRELIO.Network;
    using SOLRELIO.UI;
    using SOLRELIO.Util;
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using SOLRELIO.Common;

    /// <summary>
    /// 
    /// </summary>
    public abstract class SOLRELIOApplication : IDPIApplication, IDisposable
    {
        #region Protected and Private Variables

        protected IDevice _Device;
        protected IDataSource _DataSource;
        protected IDPIPackage _Package;
        protected IResourceProvider _ResourceProvider;        
        protected DeviceRegistry _DeviceRegistry;
        protected int _LanguageID;

        #endregion Protected and Private Variables

        #region Public Properties

        public IDPIContainer Container { get; set; }
        public abstract bool BuildDevice();

        /// <summary>
        /// 
        /// </summary>
        /// <param name="absolutePath"></param>
        /// <param name="languageID"></param>
        protected SOLRELIOApplication(string absolutePath, int languageID = 1033) //Default English
        {
            this.Container = new DPIContainer();
            // The package must exist before the resource provider and the registry are created,
            // since both are handed it.
            this._Package = new SOLRELIOPackage(absolutePath);
            this._LanguageID = languageID;
            this._ResourceProvider = new ResourceProvider() { Package = this._Package, LanguageChange = new CultureInfo(this._LanguageID).Name };

            //creating instance of device xml based on application type
            this._DeviceRegistry = new DeviceRegistry(this._Package);

            //registering instances for injection
            this.Container.RegisterInstanceWithLifetimeManager<IDPIApplication>(this);
            // Together with the application itself just above, the registry, the container, the
            // package and the resource provider are registered under their interface or class
            // types for injection.
            this.Container.RegisterInstanceWithLifetimeManager<DeviceRegistry>(_DeviceRegistry);
            this.Container.RegisterInstanceWithLifetimeManager<IDPIContainer>(this.Container);
            this.Container.RegisterInstanceWithLifetimeManager<IDPIPackage>(this._Package);
            this.Container.RegisterInstanceWithLifetimeManager<IResourceProvider>(this._ResourceProvider);
            this.Container.RegisterTypeWithLifetimeManager(typeof(Connection.IConnectionService), typeof(Infrastructure.ConnectionService));
        }

    public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                var args = new PropertyChangedEventArgs(propertyName);
                handler(this, args);
            }
        }

        public IDevice Device
        {
            get { return _Device; }
            set { _Device = value; OnPropertyChanged("Device"); }
        }

        public IDataSource DataSource
        {
            get { return _DataSource; }
            set { _DataSource = value; OnPropertyChanged("DataSource"); }
        }

        public IDPIPackage Package
        {
            get { return _Package; }
            set { _Package = value; OnPropertyChanged("Package"); }
        }

        public IResourceProvider ResourceProvider
        {
            get { return _ResourceProvider; }
            set { _ResourceProvider = value; OnPropertyChanged("ResourceProvider"); }
        }

        public DeviceRegistry DeviceRegistry
        {
            get { return _DeviceRegistry; }
            set { _DeviceRegistry = value; OnPropertyChanged("DeviceRegistry"); }
        }

        #endregion Public Properties

        /// <summary>
        /// dispose all the instances
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposable)
        {
            // Only the explicit Dispose path releases anything; a false argument returns at once.
            if (disposable == false)
            {
                return;
            }

            if (this.Container != null)
            {
                // The container is disposed and cleared, so a second Dispose skips it; the
                // registry, device and data source references are dropped without being disposed.
                this.Container.Dispose();
                this.Container = null;
            }

            this._DeviceRegistry = null;
            this._Device = null;
            this._DataSource = null;
        }
    }
}
