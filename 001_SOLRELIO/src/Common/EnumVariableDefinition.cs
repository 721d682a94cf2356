using System;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Variable whose values are the items of the enumeration named by Enum.
    /// </summary>
    [Serializable]
    public class EnumVariableDefinition : FDADataItemDefinition
    {
    }
}
