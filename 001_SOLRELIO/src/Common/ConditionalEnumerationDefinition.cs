using System;
using SOLRELIO.Configuration;
using SOLRELIO.Util;

namespace SOLRELIO.Common
{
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
