using SOLRELIO.Network;
using SOLRELIO.Common;

namespace SOLRELIO.Client
{
   /// <summary>
    /// The IDeviceDataUpload interface supports syncronous writes to the device. Use IDeviceDataDownload to read.
    /// </summary>
    public interface IDeviceDataUpload
    {
        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        IDevice Device { get; set; }
        /// <summary>
        /// Writes the specified items to write.
        /// </summary>
        /// <param name="itemsToWrite">The items to write.</param>
        /// <param name="result">The result.</param>
        /// <param name="diagnosticInfoCollection">The diagnostic information collection.</param>
        StatusCode Write(UploadDownloadItemCollection itemsToWrite, out UploadDownloadResultItemCollection result, out DiagnosticInfoCollection diagnosticInfoCollection);
    }
} 
