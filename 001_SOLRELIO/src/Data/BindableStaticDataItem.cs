/*
 * A data item whose value comes from its definition when constructed and is never read from the
 * device. For a "String" data type, the definition's value is first passed through the resource
 * provider as a string key.
 */
using SOLRELIO.Common;
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.Util;

namespace SOLRELIO.Data
{
    /// <summary>
    /// Defines a data item that is predefined with a value.  The value is not read from the device. 
    /// It is defined in the bindable definition for the type. 
    /// E.g. PV unit bindable static items.
    /// </summary>
    public class BindableStaticDataItem : DataItem
    {
        public BindableStaticDataItem(VariableDefinition dataItemDefinition, IDevice device, IResourceProvider stringProvider) : base(dataItemDefinition, device, stringProvider)
        {
            if (dataItemDefinition.DataType == "String")
            {
                // Only a data type of exactly "String" is translated; any other type stores the
                // definition's value unchanged.
                Value = _ResourceProvider.GetString(dataItemDefinition.Value);
            }
            else Value = dataItemDefinition.Value;
        }
    }
}
