using System.Windows;
using SOLRELIO.Common;
using SOLRELIO.Core;
using SOLRELIO.Network;

namespace SOLRELIO.Connection
{
    /// <summary>
    /// The ConnectionState.
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>
        /// Connecting.
        /// </summary>
        Connecting,
        /// <summary>
        /// Connected.
        /// </summary>
        Connected,
        /// <summary>
        /// Not connected.
        /// </summary>
        NotConnected,
        /// <summary>
        /// Start to connect
        /// </summary>
        StartConnecting,
        /// <summary>
        /// Completed connection.
        /// </summary>
        Completed,
        /// <summary>
        /// Stop connection.
        /// </summary>
        StopConnecting
    }

    /// <summary>
    /// DeviceConnectionDelegate method.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="args">The <see cref="DeviceConnectionEventArgs"/> instance containing the event data.</param>
    public delegate void DeviceConnectionDelegate(object sender, DeviceConnectionEventArgs args);

    /// <summary>
    /// DevicePollDelegate method.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="args">The <see cref="DevicePollEventArgs"/> instance containing the event data.</param>
    public delegate void DevicePollDelegate(object sender, DevicePollEventArgs args);

    /// <summary>
    /// Declaration of IConnectionService interface.
    /// </summary>
    public interface IConnectionService {

        /// <summary>
        /// The property of SOLRELIOApplication
        /// </summary>
        IDPIApplication SOLRELIOApplication { get; set; }

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <param name="deviceID">The device ID.</param>
        SOLRELIO.Network.IDevice GetDevice(string deviceID);

        /// <summary>
        /// Gets the devices.
        /// </summary>
        DeviceCollection GetDevices();

        /// <summary>
        /// Disconnects the device.
        /// </summary>
        /// <param name="deviceID">The device ID.</param>
        void DisconnectDevice(string deviceID);

        /// <summary>
        /// close the connection.
        /// </summary>
        void Close();

        /// <summary>
        /// Connects the device.
        /// </summary>
        /// <param name="serverUrl">The server address</param>
        /// <param name="deviceConnectionString">The device connection string.</param>
        /// <param name="deviceConnection">The device connection.</param>
        StatusCode ConnectDevice(string serverUrl, string deviceConnectionString, out IDataSourceConnector deviceConnection);

        /// <summary>
        /// Setups the device.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        /// <returns>
        /// IDevice
        /// </returns>
        IDevice SetupDevice(IDataSource dataSource);

        /// <summary>
        /// Polls the specified server URL.
        /// </summary>
        /// <param name="serverUrl">The server URL.</param>
        /// <param name="deviceConnectionString">The device connection string.</param>
        /// <param name="finder">The finder.</param>
        StatusCode Poll(string serverUrl, string deviceConnectionString, out IDeviceFinder finder);

    }
}
