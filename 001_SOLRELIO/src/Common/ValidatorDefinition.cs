/*
 * Validator element types that GetValidators finds as data item children named "RangeValidator",
 * "LengthValidator", "FormatValidator" and "DynamicRangeValidator". Bounds, lengths and formats
 * are kept as the strings read from configuration and are not parsed here. DynamicRangeDefinition
 * and RangeDefinition are separate elements that do not derive from ValidatorDefinition.
 */
using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    [Serializable]
    public class ValidatorDefinition : ElementDefinition
    {
    }

    [Serializable]
    public class RangeValidatorDefinition : ValidatorDefinition
    {
        [ConfigXMLField("minValue")]
        public string minValue { get; set; }

        [ConfigXMLField("maxValue")]
        public string maxValue { get; set; }
    }

    [Serializable]
    public class DynamicRangeValidatorDefinition : ValidatorDefinition
    {
        /// <summary>
        /// Holds a name read from the "dependsOn" attribute; nothing in this file resolves it.
        /// </summary>
        [ConfigXMLField("dependsOn")]
        public string dependsOn { get; set; }

    }

    [Serializable]
    public class LengthValidatorDefinition : ValidatorDefinition
    {
        [ConfigXMLField("minLength")]
        public string minLength { get; set; }

        [ConfigXMLField("maxLength")]
        public string maxLength { get; set; }
    }

    [Serializable]
    public class FormatValidatorDefinition : ValidatorDefinition
    {
        [ConfigXMLField("format")]
        public string format { get; set; }
    }


    [Serializable]
    public class DynamicRangeDefinition : ElementDefinition
    {
        [ConfigXMLField("variableName")]
        public string variableName { get; set; }
    }

    [Serializable]
    public class RangeDefinition : ElementDefinition
    {
        [ConfigXMLField("minValue")]
        public string minValue { get; set; }

        [ConfigXMLField("maxValue")]
        public string maxValue { get; set; }
    }

}
