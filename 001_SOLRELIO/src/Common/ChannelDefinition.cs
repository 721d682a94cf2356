/*
 * Holds the type names and configuration path a channel uses: a provider type, a device finder
 * type with its data source type and configuration path, and a device connector type. Each is read
 * through ConfigXMLField from its XML attribute.
 */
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
    ///     Definition class which serves channel related information
    /// </summary>
    [Serializable]
    public class ChannelDefinition : ElementDefinition
    {
        #region Public
        /// <summary>
        ///     gets or sets connector (and serializer) typeName.
        /// </summary>
        [ConfigXMLField("providerType")]
        public string ProviderType
        {
            get;
            set;
        }
        /// <summary>
        /// Like the other properties here, this one has no initializer and stays null until set.
        /// </summary>
        [ConfigXMLField("deviceFinderType")]
        public string DeviceFinderType
        {
            get;
            set;
        }
        [ConfigXMLField("deviceFinderDataSourceConfigurationPath")]
        public string DeviceFinderDataSourceConfigurationPath
        {
            get;
            set;
        }
        [ConfigXMLField("deviceFinderDataSourceType")]
        public string DeviceFinderDataSourceType
        {
            get;
            set;
        }
        [ConfigXMLField("deviceConnectorType")]
        public string DeviceConnectorType
        {
            get;
            set;
        }
        #endregion
    }
}
