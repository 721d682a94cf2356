/*
 * Result of a device read: an overall status, per-item value results and diagnostic information,
 * passed to a DeviceReadCallback and wrapped by ResultValueItemsEventArgs. The constructor assigns
 * the fields directly, so the initial values raise no change notifications. Only later assignments
 * through the properties raise PropertyChanged.
 */
using System.ComponentModel;
using SOLRELIO.Common;
using SOLRELIO.Data;

namespace SOLRELIO.Client
{
	public class ReadResponse
	{
		private StatusCode _StatusCode;
		private ItemValueResultCollection _ValueResultCollection;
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

		public ItemValueResultCollection ResultCollection
		{
			get { return _ValueResultCollection; }
			set
			{
				_ValueResultCollection = value;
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

		public ReadResponse(StatusCode statusCode, ItemValueResultCollection valueResultCollection, DiagnosticInfoCollection diagnosticInfoColleciton)
		{
			_StatusCode = statusCode;
			_ValueResultCollection = valueResultCollection;
			_DiagnosticInfoColleciton = diagnosticInfoColleciton;
		}
	}

	/// <summary>
	/// Signature of ReadRequest.Callback; it receives the ReadResponse.
	/// </summary>
	public delegate void DeviceReadCallback(ReadResponse response);
}
