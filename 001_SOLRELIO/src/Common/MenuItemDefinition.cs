using System;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Definition class for Menu Item Control Definition, handed to IDevice.LaunchUseCase.
    /// </summary>
    [Serializable]
    public class MenuItemDefinition : ControlDefinition
    {
    }
}
