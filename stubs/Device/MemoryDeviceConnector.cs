// Stand-in device (no transport or field device here): the connector plug-in that
// Repositories/DeviceRegistry.xml names for the "Memory" channel. Connect opens a MemoryDataSource
// for the device that the connection string names (its DeviceID, or CONNECTION_TYPE and ADDRESS);
// a device type code that the registry doesn't know fails to connect.
using SOLRELIO.Common;
using SOLRELIO.Core;
using SOLRELIO.Network;

namespace StandInDevice
{
    public class MemoryDeviceConnector : DataSourceConnectorBase
    {
        public MemoryDeviceConnector(IDPIApplication application) : base(application)
        {
        }

        public override DiagnosticInfo Connect()
        {
            _IsInProgress = true;
            var identity = new DeviceIdentity(ConnectionProperties);
            if (string.IsNullOrEmpty(identity.DeviceID))
            {
                identity.DeviceID = identity.ConnectionType + identity.Address;
            }
            var dataSource = new MemoryDataSource(ConnectionProperties, DPIApplication) { Identity = identity };
            DiagnosticInfo = dataSource.Open();
            IsConnected = StatusCode.IsGood(DiagnosticInfo.StatusCode);
            if (IsConnected)
            {
                Identity = identity;
                DataSource = dataSource;
                ConnectedDeviceString = DeviceIdentity.ToString(identity);
            }
            else
            {
                _DiagnosticInfoCollection.Add(DiagnosticInfo);
                dataSource.Disconnect();
                dataSource.Dispose();
            }
            _IsInProgress = false;
            return DiagnosticInfo;
        }
    }
}
