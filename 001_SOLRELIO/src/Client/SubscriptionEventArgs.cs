/*
 * Read-response event arguments that also carry the device the subscription data came from.
 */
using SOLRELIO.Network;

namespace SOLRELIO.Client
{
	public class SubscriptionEventArgs : ResultValueItemsEventArgs
	{
		private readonly IDevice _Device;

		public IDevice Device
		{
			get { return _Device; }
		}

		public SubscriptionEventArgs(ReadResponse response, IDevice device) :
			base(response)
		{
			_Device = device;
		}
	}

	/// <summary>
	/// Handler signature for subscription data events.
	/// </summary>
	public delegate void DeviceSubscriptionEventDelegate(object sender, SubscriptionEventArgs eventArgs);
}
