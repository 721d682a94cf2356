using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// The EventSubscription element of a widget; its children are the events by name.
    /// </summary>
    [Serializable]
    public class EventSubscriptionDefinition : ElementDefinition
    {
    }
}
