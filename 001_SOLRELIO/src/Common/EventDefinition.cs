using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// An event of a widget; its children are the operations executed and states published.
    /// </summary>
    [Serializable]
    public class EventDefinition : ElementDefinition
    {
    }
}
