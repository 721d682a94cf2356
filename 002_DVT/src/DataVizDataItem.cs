/*
 * Data item that passes its definition, device and string provider to the base class and adds a
 * settable conversion-table string.
 */
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Data;
using SOLRELIO.Localization;

namespace DVT
{
    public class DataVizDataItem : DataItem
    {
        public DataVizDataItem(VariableDefinition dataItemDefinition, ClientFdaDevice device, IResourceProvider stringProvider) : base (dataItemDefinition, device, stringProvider)
        {
        }

        public string ConversionTable { get; set; }
    }
}
