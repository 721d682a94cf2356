using System.Linq;
using SOLRELIO.Network;
using SOLRELIO.Common;

namespace SOLRELIO.Client
{
   /// <summary>
   /// The IDeviceDataDownload interface allows downloading data from a device. 
   /// </summary>
    public interface IDeviceDataDownload
    {
        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        IDevice Device { get; set; }
        /// <summary>
        /// Synchronously reads the specified items to read.
        /// </summary>
        /// <param name="itemsToRead">The items to read.</param>
        /// <param name="result">The result.</param>
        /// <param name="diagnosticInfoCollection">The diagnostic information collection.</param>
        StatusCode Read(UploadDownloadItemCollection itemsToRead, out UploadDownloadResultItemCollection result, out DiagnosticInfoCollection diagnosticInfoCollection);
        /// <summary>
        /// Gets the total item to collect.
        /// </summary>
        int GetTotalItemToCollect();
    }
} 
