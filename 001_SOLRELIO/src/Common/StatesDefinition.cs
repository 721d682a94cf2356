using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// The States element of a widget; its children are the states published by name.
    /// </summary>
    [Serializable]
    public class StatesDefinition : ElementDefinition
    {
    }
}
