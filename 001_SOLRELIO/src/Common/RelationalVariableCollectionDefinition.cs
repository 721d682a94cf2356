using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Lists, as its children, the variables refreshed together with the variable that holds it.
    /// </summary>
    [Serializable]
    public class RelationalVariableCollectionDefinition : ElementDefinition
    {
    }
}
