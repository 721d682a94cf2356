using System.Linq;
using SOLRELIO.Network;
using SOLRELIO.Data;

namespace SOLRELIO.Client
{
    /// <summary>
    /// The IDeviceDataTransfer is a general interface for implementing classes to managing tasks such as uploading, downloading files, or backup.
    /// </summary>
    public interface IDeviceDataTransfer
    {
        /// <summary>
        /// Starts this instance.
        /// </summary>
        void Start();
        /// <summary>
        /// Stops this instance.
        /// </summary>
        void Stop();
        /// <summary>
        /// Gets a value indicating whether this instance is running.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is running; otherwise, <c>false</c>.
        /// </value>
        bool IsInProgress { get; }
        /// <summary>
        /// Gets the items to transfer. This is the number of items to get or set from a device during the task.
        /// </summary>
        int GetItemsToTransfer();
        /// <summary>
        /// Occurs when [data transfer started].
        /// </summary>
        event DataTransferStartedDelegate DataTransferStarted;
        /// <summary>
        /// Occurs when [data transfer status].
        /// </summary>
        event DataTransferStatusDelegate DataTransferStatus;
        /// <summary>
        /// Occurs when [data transfer completed].
        /// </summary>
        event DataTransferCompletedDelegate DataTransferCompleted;
        /// <summary>
        /// Occurs when [data transfer error].
        /// </summary>
        event DataTransferErrorDelegate DataTransferError;


    }
}
