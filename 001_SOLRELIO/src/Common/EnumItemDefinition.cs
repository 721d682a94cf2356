using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// One item of an enumeration: Value is the device value, Label the resource key of its text.
    /// </summary>
    [Serializable]
    public class EnumItemDefinition : ElementDefinition
    {
        [ConfigXMLField("prefixLabel")]
        public string PrefixLabel { get; set; }

        [ConfigXMLField("Delimiter")]
        public string Delimiter { get; set; }

        /// <summary>
        /// Name of a device item whose value is shown as the text of this item.
        /// </summary>
        [ConfigXMLField("specialEnumName")]
        public string SpecialEnumName { get; set; }
    }
}
