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
    ///     Definition class which serves Device related information
    /// </summary>
    [Serializable]
    public class DeviceDefinition : ElementDefinition
    {
        public DeviceDefinition()
        {
            IsSimulation = true;
        }
        #region Public

        #region
        /// <summary>
        /// Gets or sets the device type
        /// </summary>
        [ConfigXMLField("deviceType")]
        public string DeviceType
        {
            get;
            set;
        }

        [ConfigXMLField("simulation")]
        public bool IsSimulation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the device's min version.
        /// </summary>
        [ConfigXMLField("minVersion")]
        public int MinVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the device's max version.
        /// </summary>
        [ConfigXMLField("maxVersion")]
        public int MaxVersion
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
        /// Gets or sets the  Vendor Code of DTM
        /// </summary>
        [ConfigXMLField("vendorCode")]
        public string VendorCode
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
        /// Gets or sets the path of DTM  Icon.
        /// </summary>
        [ConfigXMLField("iconPath")]
        public string IconPath
        {
            get;
            set;
        }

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
        /// Gets or sets the path of medium Image 
        /// </summary>
        [ConfigXMLField("mediumImagePath")]
        public string MediumImagePath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the path of Device Image 
        /// </summary>
        [ConfigXMLField("imagePath")]
        public string ImagePath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Vendor Name
        /// </summary>
        [ConfigXMLField("vendor")]
        public string Vendor
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the Bus Category
        /// </summary>
        [ConfigXMLField("busCategory")]
        public string BusCategory
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the Bus Category name
        /// </summary>
        [ConfigXMLField("busCategoryName")]
        public string BusCategoryName
        {
            get;
            set;
        }

        #endregion Public

        #region Properties

        public DataSourcesDefinition DataSources
        {
            get
            {
                return (ContainsElement("DataSources")) ? GetElement("DataSources") as DataSourcesDefinition : null;
            }

        }
        public DataSourceDefinition GetDataSource(string name)
        {
            Guard.StringNotNullOrEmpty(name, "name");
            DataSourcesDefinition dataSources = DataSources;
            if (dataSources != null && dataSources.ContainsElement(name))
            {
                return (dataSources.GetElement(name) as DataSourceDefinition);
            }
            return null;
        }

        public ServerDeviceDefinition SeverDeviceDefinition
        {
            get
            {
                return (ContainsElement("ServerDevice")) ? GetElement("ServerDevice") as ServerDeviceDefinition : null;
            }
        }

        public ClientDeviceDefinition ClientDeviceDefinition
        {
            get
            {
                return (ContainsElement("ClientDevice")) ? GetElement("ClientDevice") as ClientDeviceDefinition : null;
            }
        }

        public UIDeviceDefinition UIDeviceDefinition
        {
            get
            {
                return (ContainsElement("UIDevice")) ? GetElement("UIDevice") as UIDeviceDefinition : null;
            }
        }
        #endregion
        #endregion
    }
}
