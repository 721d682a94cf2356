// Stand-in device (no transport or field device here): the device finder plug-in that
// Repositories/DeviceRegistry.xml names for the "Memory" channel. It finds one device for each
// address of the connection string's ADDRESS list ("1", "1-3", "1,4"); each identity carries the
// connection properties (CONNECTION_TYPE, DEVICE_TYPE_CODE, ...) with its own ADDRESS and DeviceID.
using SOLRELIO.Common;
using SOLRELIO.Core;
using SOLRELIO.Network;

namespace StandInDevice
{
    public class MemoryDeviceFinder : DeviceFinderBase
    {
        public MemoryDeviceFinder(IDPIApplication application) : base(application)
        {
        }

        public override void Find()
        {
            _IsInProgress = true;
            var addresses = ParseToStringList(ConnectionProperties.GetValueAsString("ADDRESS", "1"));
            TimeRemaining = addresses.Count;
            foreach (int address in addresses)
            {
                if (IsStop)
                {
                    break;
                }
                _CurrentPollAddress = address;
                var identity = new DeviceIdentity(ConnectionProperties);
                identity.Address = address;
                identity.DeviceID = identity.ConnectionType + address;
                _CurrentPollDevice = identity.DeviceID;
                AddDeviceList(identity);
                TimeRemaining--;
            }
            _IsInProgress = false;
        }
    }
}
