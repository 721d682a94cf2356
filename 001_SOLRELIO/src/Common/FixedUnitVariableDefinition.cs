using System;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Unit variable with a fixed unit: Value holds the unit text, nothing is read from the device.
    /// </summary>
    [Serializable]
    public class FixedUnitVariableDefinition : FDAVariableDefinition
    {
    }
}
