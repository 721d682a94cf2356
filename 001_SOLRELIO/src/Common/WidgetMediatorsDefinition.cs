using System;

namespace SOLRELIO.Common
{
    /// <summary>
    /// The Mediators element of a widget; its children are the WidgetMediatorDefinitions.
    /// </summary>
    [Serializable]
    public class WidgetMediatorsDefinition : VariableDefinition
    {
    }
}
