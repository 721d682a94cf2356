using System;

namespace SOLRELIO.Core
{
    /// <summary>
    /// The application context shared by the components working with a device.
    /// </summary>
    public interface IDPIApplication : IDisposable
    {
        /// <summary>
        /// Gets or sets the container.
        /// </summary>
        SOLRELIO.UI.IDPIContainer Container { get; set; }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        SOLRELIO.Network.IDevice Device { get; set; }

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        SOLRELIO.Network.IDataSource DataSource { get; set; }

        /// <summary>
        /// Gets or sets the package.
        /// </summary>
        IDPIPackage Package { get; set; }

        /// <summary>
        /// Gets or sets the resource provider.
        /// </summary>
        SOLRELIO.Localization.IResourceProvider ResourceProvider { get; set; }

        /// <summary>
        /// Gets the device registry.
        /// </summary>
        SOLRELIO.Common.DeviceRegistry DeviceRegistry { get; }

        /// <summary>
        /// Builds the device.
        /// </summary>
        bool BuildDevice();
    }
}
