/*
 * Collection of data subscriptions keyed by Name, so adding two subscriptions with the same name
 * throws ArgumentException. Dispose disposes each subscription and then clears the collection.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace SOLRELIO.Client
{

	#region DEVICE DATA SUBSCRIPTION COLLECTION CLASS

	public class DeviceDataSubscriptionCollection : KeyedCollection<string, IDeviceDataSubscription>
	{

		protected override string GetKeyForItem(IDeviceDataSubscription item)
		{
			// The key is read when an item is added, so renaming a subscription afterwards does
			// not update the lookup.
			return item.Name;
		}

		public void Dispose( )
		{
			Dispose( true);
			System.GC.SuppressFinalize( this );
		}

		private void Dispose( bool disposing )
		{
			if ( disposing )
			{
				IEnumerator<IDeviceDataSubscription> items = this.GetEnumerator();
				while( items.MoveNext() )
				{
					IDeviceDataSubscription item = items.Current;
					if ( item != null )
					{
						item.Dispose();
					}
				}
				this.ClearItems();
			}
		}

	}
	#endregion DEVICE DATA SUBSCRIPTION COLLECTION

}
