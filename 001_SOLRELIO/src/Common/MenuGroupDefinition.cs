using System;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Definition class for MenuGroup Control Definition; its children are the menus.
    /// </summary>
    [Serializable]
    public class MenuGroupDefinition : ControlDefinition
    {
    }
}
