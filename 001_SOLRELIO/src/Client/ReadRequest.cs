/*
 * Read request carrying the items to read and the callback that receives the ReadResponse. As in
 * WriteRequest, the PropertyChanged members hide the base ones, so changes to ItemsToRead and
 * Callback reach only handlers attached through a ReadRequest reference.
 */
using System;
using System.ComponentModel;
using SOLRELIO.Data;

namespace SOLRELIO.Client
{
	public class ReadRequest : Request
	{
		private ItemCollection _ItemsToRead;
		private DeviceReadCallback _Callback;

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;

			if (handler != null)
			{
				PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
				handler(this, e);
			}
		}

		#endregion

		public ItemCollection ItemsToRead
		{
			get { return _ItemsToRead; }
			set
			{
				_ItemsToRead = value;
				this.OnPropertyChanged("ItemsToRead");
			}
		}


		public DeviceReadCallback Callback
		{
			get { return _Callback; }
			set
			{
				_Callback = value;
				this.OnPropertyChanged("Callback");
			}
		}

		#region IDisposable

		protected override void Dispose(bool disposable)
		{
			if (disposable)
			{
				if (_ItemsToRead != null)
				{
					// Disposing the request disposes the item collection too, so a caller must not
					// keep using ItemsToRead afterwards.
					this._ItemsToRead.Dispose();
					this._ItemsToRead = null;
				}
			}
			base.Dispose(disposable);
		}

		#endregion
	}
}
