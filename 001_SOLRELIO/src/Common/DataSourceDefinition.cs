/*
 * Describes one data source: its configuration path and type, the unique ID type, and integer
 * read, write and retry delays, each mapped to an XML attribute. DeviceDefinition.GetDataSource
 * returns one of these by name from its DataSources element.
 */
using System;
using SOLRELIO.Configuration;
namespace SOLRELIO.Common
{
    [Serializable]
    public class DataSourceDefinition : SOLRELIO.Configuration.ElementDefinition
    {
        public DataSourceDefinition()
        {

        }
        [SOLRELIO.Configuration.ConfigXMLField("configurationPath")]
        public string ConfigurationPath
        {
            get;
            set;
        }

        [SOLRELIO.Configuration.ConfigXMLField("configurationType")]
        public string ConfigurationType
        {
            get;
            set;
        }

        [SOLRELIO.Configuration.ConfigXMLField("uniqueIdType")]
        public string UniqueIdType
        {
            get;
            set;
        }

        /// <summary>
        /// The delays are plain ints with no default, so each reads 0 until set; no unit is fixed
        /// here.
        /// </summary>
        [SOLRELIO.Configuration.ConfigXMLField("readDelay")]
        public int ReadDelay
        {
            get;
            set;
        }

        [SOLRELIO.Configuration.ConfigXMLField("writeDelay")]
        public int WriteDelay
        {
            get;
            set;
        }

        [SOLRELIO.Configuration.ConfigXMLField("retryDelay")]
        public int RetryDelay
        {
            get;
            set;
        }
    }
}
