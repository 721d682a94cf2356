using SOLRELIO;
using SOLRELIO.Configuration;
using SOLRELIO.UI;
using DPI.Util;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Runtime;
using System.Windows;

namespace SOLRELIO.Common
{
    /// <summary>
    ///     Definition class which of device Information
    /// </summary>
    [Serializable]
    public class DeviceInformationDefinition : ElementDefinition
    {


        #region "Public"

        /// <summary>
        /// Gets or sets the path of Small Image 
        /// </summary>
        [ConfigXMLField("smallImagePath")]
        public string SmallImagePath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the path of Small Icon 
        /// </summary>
        [ConfigXMLField("smallIconPath")]
        public string SmallIconPath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the  Version of DTM
        /// </summary>
        [ConfigXMLField("version")]
        public string Version
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the device  typecode of DTM (eg: SPB)
        /// </summary>
        [ConfigXMLField("deviceTypeCode")]
        public string DeviceTypeCode
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the  Vendor Code of DTM
        /// </summary>
        [ConfigXMLField("vendorCode")]
        public string VendorCode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Vendor Name
        /// </summary>
        [ConfigXMLField("vendorName")]
        public string VendorName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets Device type(eg: pressue transmitter)
        /// </summary>
        [ConfigXMLField("deviceType")]
        public string DeviceType
        {
            get;
            set;
        }
        #endregion

    }
}
