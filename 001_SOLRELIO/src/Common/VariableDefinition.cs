using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Definition of a device variable in the variableSection. Unit and Enum name the unit
    /// variable and the enumeration of the variable.
    /// </summary>
    [Serializable]
    public class VariableDefinition : ItemDefinition
    {
        [ConfigXMLField("unit")]
        public string Unit { get; set; }

        [ConfigXMLField("enum")]
        public string Enum { get; set; }

        /// <summary>
        /// "Static" marks a variable whose value is not read from the device.
        /// </summary>
        [ConfigXMLField("storageType")]
        public string StorageType { get; set; }

        [ConfigXMLField("isSort")]
        public bool IsSort { get; set; }

        [ConfigXMLField("isCacheable")]
        public bool IsCacheable { get; set; }

        [ConfigXMLField("isExpired")]
        public bool IsExpired { get; set; }

        [ConfigXMLField("updateOnWrite")]
        public bool UpdateOnWrite { get; set; }
    }
}
