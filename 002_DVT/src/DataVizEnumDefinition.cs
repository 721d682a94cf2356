/*
 * Serializable enumeration definition that adds an integer default unit code, whose attribute
 * names the configuration field defaultUnitCode.
 */
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using System;

namespace DVT
{
    [Serializable]
    public  class DataVizEnumDefinition : EnumerationDefinition
    {
        [ConfigXMLField("defaultUnitCode")]
        public int DefaultUnitCode { get; set; }

        public DataVizEnumDefinition() : base()
        {
        }
    }
}
