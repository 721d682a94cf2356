using System;
using SOLRELIO.Configuration;
namespace SOLRELIO.Common
{
    [Serializable]
    public class ServerDeviceDefinition : SOLRELIO.Configuration.ElementDefinition
    {
        #region Public"

        /// <summary>
        /// Gets or sets the configurattion path
        /// </summary>
        [ConfigXMLField("configurationPath")]
        public string ConfigurationPath
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the configuration type
        /// </summary>
        [ConfigXMLField("configurationType")]
        public string ConfigurationType
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the Unique ID type
        /// </summary>
        [ConfigXMLField("uniqueIdType")]
        public string UniqueIdType
        {
            get;
            set;
        }

        #endregion
    }
}
