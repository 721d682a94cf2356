/*
 * Result of a device write: an overall status, per-item result codes without values, and
 * diagnostic information, passed to a DeviceWriteCallback. As in ReadResponse, the constructor
 * sets the fields without raising change notifications, and later property assignments raise
 * PropertyChanged.
 */
using System.ComponentModel;
using SOLRELIO.Common;
using SOLRELIO.Data;

namespace SOLRELIO.Client
{
    public class WriteResponse
	{
		private StatusCode _StatusCode;
		private ItemResultCollection _ResultCollection;
		private DiagnosticInfoCollection _DiagnosticInfoColleciton;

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

		public SOLRELIO.Common.StatusCode Status
		{
			get { return _StatusCode; }
			set
			{
				_StatusCode = value;
				this.OnPropertyChanged("Status");
			}
		}

		public ItemResultCollection ResultCollection
		{
			get { return _ResultCollection; }
			set
			{
				_ResultCollection = value;
				this.OnPropertyChanged("ResultCollection");
			}
		}

		public DiagnosticInfoCollection DiagnosticInfoColleciton
		{
			get { return _DiagnosticInfoColleciton; }
			set
			{
				_DiagnosticInfoColleciton = value;
				this.OnPropertyChanged("DiagnosticInfoColleciton");
			}
		}

		public WriteResponse(StatusCode statusCode, ItemResultCollection results, DiagnosticInfoCollection diagnosticInfoColleciton)
		{
			_StatusCode = statusCode;
			_ResultCollection = results;
			_DiagnosticInfoColleciton = diagnosticInfoColleciton;
		}
	}

	/// <summary>
	/// Signature of WriteRequest.Callback; it receives the WriteResponse.
	/// </summary>
	public delegate void DeviceWriteCallback(WriteResponse response);
}
