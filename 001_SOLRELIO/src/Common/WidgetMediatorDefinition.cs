using System;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Mediator of a widget; Type names the IWidgetMediator class to create.
    /// </summary>
    [Serializable]
    public class WidgetMediatorDefinition : VariableDefinition
    {
    }
}
