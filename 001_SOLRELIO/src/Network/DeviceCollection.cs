using System.Collections.ObjectModel;
using SOLRELIO.Core;

namespace SOLRELIO.Network
{
    /// <summary>
    /// A keyed collection of field bus devices
    /// </summary>
    public class DeviceCollection : System.Collections.ObjectModel.KeyedCollection<string, IDevice>
    {
        protected override string GetKeyForItem(IDevice device)
        {
            return device.DeviceID;
        }
    }
}
