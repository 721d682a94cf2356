/*
 * Carries one DataItem to handlers of data item events, and declares one delegate type per kind of
 * item change: added, removed, enabled, disabled, hidden, visible, read and value changed. All of
 * these delegate types share the same sender-plus-arguments signature.
 */
using System;
using SOLRELIO.Data;

namespace SOLRELIO.Client
{
	public class DataItemEventArgs : EventArgs
	{
		/// <summary>
		/// Set once by the constructor; the protected setter lets only derived argument types
		/// replace the item.
		/// </summary>
		public DataItem Item { get; protected set; }

		public DataItemEventArgs(DataItem dataItem)
		{
			this.Item = dataItem;
		}

		public delegate void DataItemAddedEventDelegate(object sender, DataItemEventArgs eventArgs);

		public delegate void DataItemDisabledEventDelegate(object sender, DataItemEventArgs eventArgs);

		public delegate void DataItemEnabledEventDelegate(object sender, DataItemEventArgs eventArgs);

		public delegate void DataItemHiddenEventDelegate(object sender, DataItemEventArgs eventArgs);

		public delegate void DataItemReadEventDelegate(object sender, DataItemEventArgs eventArgs);

		public delegate void DataItemRemovedEventDelegate(object sender, DataItemEventArgs eventArgs);

		public delegate void DataItemValueChangedEventDelegate(object sender, DataItemEventArgs eventArgs);

		public delegate void DataItemVisibleEventDelegate(object sender, DataItemEventArgs eventArgs);
	}
}
