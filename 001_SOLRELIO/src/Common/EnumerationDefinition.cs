using System;
using System.Linq;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Enumeration of the enumerationSection; its children are the EnumItemDefinitions.
    /// </summary>
    [Serializable]
    public class EnumerationDefinition : ElementDefinition
    {
        /// <summary>
        /// Name of a device item whose value is read before and written back after the
        /// enumeration is refreshed.
        /// </summary>
        [ConfigXMLField("rememberableItem")]
        public string RememberableItem { get; set; }

        /// <summary>
        /// Returns the first enumeration item whose value equals the given value, or null.
        /// </summary>
        public EnumItemDefinition GetItemMatchingValue(string value)
        {
            return Children.OfType<EnumItemDefinition>().FirstOrDefault(item => item.Value == value);
        }
    }
}
