using System.Diagnostics.CodeAnalysis;
using System.Dynamic;

namespace SOLRELIO.Common
{
    using System;
    using SOLRELIO.Configuration;
    using DPI.Util;

    /// <summary>
    /// Definition For Hyperlink Control
    /// </summary>
    [Serializable]
    public class HyperlinkDefinition : ControlDefinition
    {

        #region Public

        /// <summary>
        /// Fetch or set the commandname
        /// </summary>
        [ConfigXMLField("commandName")]
        public string CommandName
        {
            get;
            set;
        }
        /// <summary>
        /// Fetch or set the shortcut key
        /// </summary>
        [ConfigXMLField("shortCutKey")]
        public string ShortCutKey
        {
            get;
            set;
        }
        /// <summary>
        /// Fetch or set the launcher
        /// </summary>
        [ConfigXMLField("launcher")]
        public string Launcher
        {
            get;
            set;
        }
        /// <summary>
        /// Fetch or set the action
        /// </summary>
        [ConfigXMLField("action")]
        public string Action
        {
            get;
            set;
        }
        #endregion
    }
}
