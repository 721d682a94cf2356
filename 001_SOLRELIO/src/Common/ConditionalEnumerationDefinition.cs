using System;
using SOLRELIO.Configuration;
using SOLRELIO.Util;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Enumeration whose items are grouped in EnumGroupDefinitions; the items of the first group
    /// whose condition is valid are used.
    /// </summary>
    [Serializable()]
    public class ConditionalEnumerationDefinition : EnumerationDefinition
    {
    }

    [Serializable()]
    public class ConditionDefinition : ElementDefinition
    {
        [ConfigXMLField("variableName")]
        public string variableName {get; set; }
    }

    [Serializable()]
    public class EnumGroupsDefinition : SOLRELIO.Configuration.ElementDefinition
    {
    }

    [Serializable()]
    public class EnumGroupDefinition : SOLRELIO.Configuration.ElementDefinition
    {
        [ConfigXMLField("condition")]
        public string Condition { get; set; }

    }
}
