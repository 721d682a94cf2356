using SOLRELIO.Common;

namespace SOLRELIO.Network {
    /// <summary>
    /// IDeviceFinder finds the connected device, and return the device identity.
    /// </summary>
    public interface IDeviceFinder {
        /// <summary>
        /// Initializes the specified connection properties.
        /// </summary>
        /// <param name="connectionProperties">The connection properties.</param>
        void Initialize(NamedProperties connectionProperties);

        /// <summary>
        /// Find this instance.
        /// </summary>
        void Find();

        /// <summary>
        /// Stop this instance.
        /// </summary>
        void Stop();

        /// <summary>
        /// Determines whether a find is in progress.
        /// </summary>
        bool IsInProgress();

        /// <summary>
        /// Gets or sets the connection properties.
        /// </summary>
        /// <value>The connection properites.</value>
        NamedProperties ConnectionProperties { get; set; }

        /// <summary>
        /// Gets the time remaining.
        /// </summary>
        int GetTimeRemaining();

        /// <summary>
        /// Gets the current poll address.
        /// </summary>
        int GetCurrentPollAddress();

        /// <summary>
        /// Gets the current poll device ID. Does not support Modbus.
        /// </summary>
        string GetCurrentPollDevice();

        /// <summary>
        /// Gets the device list.
        /// </summary>
        DeviceIdentifierList GetDeviceList();

        /// <summary>
        /// Gets the errors.
        /// </summary>
        DiagnosticInfoCollection GetErrors();

        /// <summary>
        /// Used to determine the changes to that particular device.
        /// </summary>
        IDataSource DataSource { get; }
    }
} 
