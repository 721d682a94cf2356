/*
 * Copies device parameter values from a download source to an upload destination, one item at a
 * time on a background thread, and reports progress, errors and completion through events.
 * SetCollection supplies the item names and must be called before Start, because Run and
 * GetItemsToTransfer both read that collection. For each name, Run reads the item from the source,
 * turns every good result into a write item, writes those items to the destination and raises a
 * status event with an estimate. Stop only sets a flag that Run checks once per item, and every
 * event is raised on the worker thread.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Threading;
using SOLRELIO.Common;
using SOLRELIO.Data;
using SOLRELIO.Localization;

namespace SOLRELIO.Client
{
	public class DeviceDataTransfer : IDeviceDataTransfer
	{
		private readonly IDeviceDataDownload _source;

		private readonly IDeviceDataUpload _destination;
		private IResourceProvider _ResourceProvider;
		private Thread _thread;
		/// <summary>
		/// Set by Stop and read by Run after each item's write; Run also sets it when it finishes.
		/// </summary>
		private bool _isStopThread;
		private ItemValueCollection _itemCollection;
		/// <summary>
		/// True from just after the started event until just before the completed event; exposed
		/// through IsInProgress.
		/// </summary>
		private bool _IsInProgress;

		public IResourceProvider ResourceProvider
		{
			get { return _ResourceProvider; }
			set
			{
				_ResourceProvider = value;
				this.OnPropertyChanged("ResourceProvider");
			}
		}

		public DeviceDataTransfer(IDeviceDataDownload source, IDeviceDataUpload destination)
		{
			_source = source;
			_destination = destination;
		}

		public void Start()
		{
			_isStopThread = false;
			_thread = new Thread(Run);
			_thread.Start();
		}

		public void SetCollection(ItemValueCollection itemCollection)
		{
			this._itemCollection = itemCollection;
		}

		public event DataTransferStartedDelegate DataTransferStarted;

		public event DataTransferStatusDelegate DataTransferStatus;

		public event DataTransferCompletedDelegate DataTransferCompleted;

		public event DataTransferErrorDelegate DataTransferError;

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

		private void Run()
		{
            // The started event fires before _IsInProgress is set, so a handler that checks
            // IsInProgress at this point still sees false.
            if (DataTransferStarted != null)
                DataTransferStarted(new System.EventArgs());
			_IsInProgress = true;
			TextWriter tw = null;
			int count = 0;
			var StartTime = DateTime.Now;

			foreach (string name in _itemCollection.Select(item => item.Name))
			{
				try
				{
					// A missing definition is only logged; the item is still read and written.
					var itemDef = this._source.Device.GetVariableDefinition(name);
					if (itemDef == null)
					{
						Log.Error("FDADataItemDefintion " + name + " " + _source.Device.Identity.DeviceTypeCode + "not found while Upload/Download configuration");
					}
                    // Each name is read in its own one-element request, so a failure on one name
                    // affects only that name's status.
                    UploadDownloadItem uploadDownloadItem = new UploadDownloadItem(name);
					UploadDownloadItemCollection itemCollectionToBeRead = new UploadDownloadItemCollection();
                    itemCollectionToBeRead.Add(uploadDownloadItem);
                    UploadDownloadResultItemCollection resultCollection = null;
					DiagnosticInfoCollection diagnosticInfoCollection = null;
					try
					{
						// A bad overall status raises the error event but does not skip the item:
						// any results that came back are still copied below.
						StatusCode readStatus = this._source.Read(itemCollectionToBeRead, out resultCollection, out diagnosticInfoCollection);
						if (!StatusCode.IsGood(readStatus))
						{
							if (DataTransferError != null)
							{
								DataTransferError(new System.Exception(), string.Empty, new EventArgs());
							}
						}
					}
					catch (Exception readException)
					{
						Log.Error("Data Transfer Error :", readException);
						if (DataTransferError != null)
						{
							DataTransferError(readException, "", new EventArgs());
						}
					}
                    UploadDownloadResultItemCollection writeResultItemCollection = null;
                    UploadDownloadItemCollection itemsToWrite = new UploadDownloadItemCollection();
					if (resultCollection != null)
					{
						#region
                        // Only results with a good status are copied. IndexType, IsIndexed,
                        // IndexItemList and IndexItemName are carried over so the destination
                        // receives the same index information the source returned.
                        foreach (var result in resultCollection.Where(result => StatusCode.IsGood(result.Statuscode)))
                        {
                            UploadDownloadItem uploadDownload = new UploadDownloadItem(result.ItemName, result.Value);
                            uploadDownload.IndexType = result.IndexType;
                            uploadDownload.IsIndexed = result.IsIndexed;
                            uploadDownload.IndexItemList = result.IndexItemList;
                            uploadDownload.IndexItemName = result.IndexItemName;
                            itemsToWrite.Add(uploadDownload);
                        }
						#endregion
					}
					var writeStatus = StatusCode.Good;
					try
					{
						// With nothing good to write, the destination is not called and the item
						// is reported with a Bad status.
						if (itemsToWrite.Count > 0)
						{
							writeStatus = this._destination.Write(itemsToWrite, out writeResultItemCollection, out diagnosticInfoCollection);
						}
						else
							writeStatus = StatusCode.Bad;
					}
					catch (Exception ex)
					{
						writeStatus = StatusCode.Bad;
						Log.Error("Data Transfer Error:", ex);
						if (DataTransferError != null)
						{
							DataTransferError(ex, "", new EventArgs());
						}
					}

					TimeSpan timeElapsed = DateTime.Now - StartTime;
					count++;
					// Remaining time is the average time per finished item multiplied by the items
					// left. With 10 items and 4 s elapsed after the second item, this gives 4 s /
					// 2 × 8 = 16 s. Both spans are wrapped in DateTime values counted from tick
					// zero, so their time-of-day part equals the span while it is under a day.
					TimeSpan timeForEstComp = new TimeSpan((timeElapsed.Ticks / count) * (_itemCollection.Count - count));
					DateTime timetoEstimateComp = new DateTime(timeForEstComp.Ticks);
					DateTime elapsedTime = new DateTime(timeElapsed.Ticks);

					// The flag is checked after the item has been written, so the stopped item is
					// transferred but gets no status event; the completed event still fires after
					// the loop.
					if (_isStopThread)
					{
						_thread = null;
						break;
					}

					// Integer division rounds down: 2 of 3 items gives 66.
					int persentCompleted = count * 100 / _itemCollection.Count;
					TransferEventArgs e = new TransferEventArgs(name, writeStatus, timetoEstimateComp, elapsedTime,
																persentCompleted);

					if (DataTransferStatus != null)
						DataTransferStatus(e);
				}
				catch (Exception exception)
				{
					if (tw != null)
					{
						tw.Close();
					}
					// Any other failure for this item is logged, and the loop moves on to the next
					// name.
					Log.Error("Error While reading Items :", exception);
				}
			}
			if (tw != null)
			{
				tw.Close();
			}
			Thread.Sleep(1000);
			_isStopThread = true;
			_IsInProgress = false;
			if (DataTransferCompleted != null)
				DataTransferCompleted(new System.EventArgs());
			_thread = null;
		}

		/// <summary>
		/// Sets the flag and waits half a second without joining the thread, so the worker may
		/// still be finishing its current item when Stop returns.
		/// </summary>
		public void Stop()
		{
			this._isStopThread = true;
			Thread.Sleep(500);
		}

		public bool IsInProgress
		{
			get { return _IsInProgress; }
		}

		public int GetItemsToTransfer()
		{
			return this._itemCollection.Count;
		}
	}

	#region DEVICE DATA TRANSFER DELEGATES

	public delegate void DataTransferStartedDelegate(System.EventArgs arg);

	public delegate void DataTransferStatusDelegate(TransferEventArgs transferStatus);

	public delegate void DataTransferCompletedDelegate(System.EventArgs arg);

	public delegate void DataTransferErrorDelegate(System.Exception exp, string errorMsg, System.EventArgs arg);

	#endregion DEVICE DATA TRANSFER DELEGATES
}
