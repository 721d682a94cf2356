using System;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Definition class for Menu Control Definition
    /// </summary>
    [Serializable]
    public class MenuDefinition : MenuItemDefinition
    {
    }
}
