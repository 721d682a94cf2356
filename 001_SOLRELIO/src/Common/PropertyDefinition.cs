using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Named property of a variable (for example Unit, Enum, StandardUnit); Value holds its value.
    /// </summary>
    [Serializable]
    public class PropertyDefinition : ElementDefinition
    {
    }
}
