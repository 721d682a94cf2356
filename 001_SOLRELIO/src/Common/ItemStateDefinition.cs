using System;

namespace SOLRELIO.Common
{
    /// <summary>
    /// State given to the data item, rather than the control, of the same name.
    /// </summary>
    [Serializable]
    public class ItemStateDefinition : StateDefinition
    {
    }
}
