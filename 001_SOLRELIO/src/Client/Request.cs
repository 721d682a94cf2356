/*
 * Serves as the base for device read and write requests, pairing an operation context with the
 * async result that tracks the request. Disposing marks that async result as completed and
 * cancelled, so code that polls its flags sees the request end. Derived requests release their
 * item collections first and then call this base.
 */
using System;
using System.ComponentModel;
using SOLRELIO.Common;

namespace SOLRELIO.Client
{
	public class Request : IDisposable
	{
		private OperationContext _Context;
		private DeviceReadWriteAsyncResult _AsyncResult;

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

		public OperationContext Context
		{
			get { return _Context; }
			set
			{
				_Context = value;
				this.OnPropertyChanged("Context");
			}
		}

		public DeviceReadWriteAsyncResult AsyncResult
		{
			get { return _AsyncResult; }
			set
			{
				_AsyncResult = value;
				this.OnPropertyChanged("AsyncResult");
			}
		}


		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposable)
		{
			if (disposable)
			{
				if (_AsyncResult != null)
				{
					this._AsyncResult.IsCompleted = true;
					this._AsyncResult.CancelRequest = true;
				}
			}
		}
	}
}
