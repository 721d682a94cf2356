/*
 * Variable definition that adds three strings, each tagged with its configuration field name:
 * conversionTable, unitValue and unitVariableName.
 */
using SOLRELIO.Common;
using SOLRELIO.Configuration;

namespace DVT
{
    public class DataVizUnitVariableDefinition : FDAVariableDefinition
    {
        [ConfigXMLField("conversionTable")]
        public string ConversionTable { get; set; }

        [ConfigXMLField("unitValue")]
        public string UnitValue { get; set; }

        [ConfigXMLField("unitVariableName")]
        public string UnitVariableName { get; set; }

        public DataVizUnitVariableDefinition() : base()
        {
        }

    }
}
