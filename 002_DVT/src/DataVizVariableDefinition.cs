/*
 * Serializable variable definition that adds one string, tagged with the configuration field name
 * conversionTable.
 */
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using System;

namespace DVT
{
    [Serializable]
    public  class DataVizVariableDefinition : FDAVariableDefinition
    {

        [ConfigXMLField("conversionTable")]
        public string ConversionTable { get; set; }

        public DataVizVariableDefinition() : base()
        {
        }

    }
}
