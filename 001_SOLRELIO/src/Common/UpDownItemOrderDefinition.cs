using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Item of the uploadDownloadOrderSection with its position in the upload and in the download.
    /// </summary>
    [Serializable]
    public class UpDownItemOrderDefinition : ElementDefinition
    {
        [ConfigXMLField("uploadOrder")]
        public int UploadOrder { get; set; }

        [ConfigXMLField("downloadOrder")]
        public int DownloadOrder { get; set; }
    }
}
