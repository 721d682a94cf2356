using System;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Variable definition of a FDA device configuration, as returned by
    /// FDADeviceConfiguration.GetDataItemTag.
    /// </summary>
    [Serializable]
    public class FDAVariableDefinition : VariableDefinition
    {
    }
}
