/*
 * Enumeration data item that forwards its constructor arguments to the base class and adds a
 * settable integer default unit code, which starts at zero.
 */
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Data;
using SOLRELIO.Localization;

namespace DVT
{
    public class DataVizEnumDataItem : EnumDataItem
    {
        public int DefaultUnitCode { get; set; }

        public DataVizEnumDataItem(VariableDefinition dataItemDefinition, ClientFdaDevice device, IResourceProvider stringProvider) : base (dataItemDefinition, device, stringProvider)
        {
        }
    }
}
