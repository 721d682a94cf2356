using SOLRELIO.Core;
using SOLRELIO.Common;
using SOLRELIO.Network;
using System.Windows;

namespace SOLRELIO.Infrastructure
{
    /// <summary>
    /// The ConnectionOption constants.
    /// </summary>
    public enum ConnectionOption
    {
        /// <summary>
        /// Case Physical Connection option.
        /// </summary>
        Physical,
        /// <summary>
        /// Case Simulation Connection option.
        /// </summary>
        Simulation
    }

    /// <summary>
    /// PublishType constants.
    /// </summary>
    public enum PublishType
    {
        /// <summary>
        /// Menu.
        /// </summary>
        Menu,
        /// <summary>
        /// Tool.
        /// </summary>
        Tool,
        /// <summary>
        /// Context menu.
        /// </summary>
        ContextMenu,
        /// <summary>
        /// Events.
        /// </summary>
        Events,
        /// <summary>
        /// Multiple.
        /// </summary>
        Multiple
    }
}
