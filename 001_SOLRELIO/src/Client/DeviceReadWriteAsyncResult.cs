/*
 * Minimal IAsyncResult for device requests, whose completion is signalled only through the
 * settable IsCompleted flag. AsyncWaitHandle is always null, so callers must poll IsCompleted
 * rather than wait on a handle. AsyncState always returns true. CancelRequest starts false and is
 * set together with IsCompleted when the owning Request is disposed.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace SOLRELIO.Client
{
	public class DeviceReadWriteAsyncResult : IAsyncResult
	{
		private bool _completedSynchronously;
		private bool _completionStatus;
		public Boolean CancelRequest { get; set; }

		public DeviceReadWriteAsyncResult()
		{
			CancelRequest = false;
		}

		public Object AsyncState
		{
			get { return true; }
		}

		public WaitHandle AsyncWaitHandle
		{
			get { return null; }
		}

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

		public bool CompletedSynchronously
		{
			get { return _completedSynchronously; }
			set
			{
				_completedSynchronously = value;
				this.OnPropertyChanged("CompletedSynchronously");
			}
		}

		public bool IsCompleted
		{
			get { return _completionStatus; }
			set
			{
				_completionStatus = value;
				this.OnPropertyChanged("IsCompleted");
			}
		}
	}
}
