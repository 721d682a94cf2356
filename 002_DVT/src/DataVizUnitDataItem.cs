/*
 * Data item that forwards its constructor arguments to the base class and adds four strings:
 * conversion table, unit name, unit value and unit variable name, all null until assigned.
 */
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Data;
using SOLRELIO.Localization;

namespace DVT
{
    public class DataVizUnitDataItem : DataItem
    {
        public DataVizUnitDataItem(VariableDefinition dataItemDefinition, ClientFdaDevice device, IResourceProvider stringProvider) : base (dataItemDefinition, device, stringProvider)
        {
        }
        public string ConversionTable { get; set; }
        public string UnitName { get; set; }
        public string UnitValue { get; set; }
        public string UnitVariableName { get; set; }
    }
}
