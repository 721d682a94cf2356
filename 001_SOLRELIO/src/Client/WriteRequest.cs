/*
 * Write request carrying the values to send and the callback that receives the WriteResponse. Its
 * own PropertyChanged event and OnPropertyChanged hide the base ones, so handlers attached through
 * a Request reference do not hear changes to ItemsToWrite or Callback.
 */
using System.ComponentModel;
using SOLRELIO.Data;
namespace SOLRELIO.Client
{
	public class WriteRequest : Request
	{
		private ItemValueCollection _ItemsToWrite;
		private DeviceWriteCallback _Callback;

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

		public ItemValueCollection ItemsToWrite
		{
			get { return _ItemsToWrite; }
			set
			{
				_ItemsToWrite = value;
				this.OnPropertyChanged("ItemsToWrite");
			}
		}


		public DeviceWriteCallback Callback
		{
			get { return _Callback; }
			set
			{
				_Callback = value;
				this.OnPropertyChanged("Callback");
			}
		}


		protected override void Dispose(bool disposable)
		{
			if (disposable)
			{
				if (_ItemsToWrite != null)
				{
					// The write collection is disposed and cleared before the base marks the async
					// result cancelled.
					this._ItemsToWrite.Dispose();
					this._ItemsToWrite = null;
				}
			}
			base.Dispose(disposable);
		}
	}
}
