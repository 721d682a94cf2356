using System.Diagnostics.CodeAnalysis;
using System.Dynamic;

namespace SOLRELIO.Common
{
    using System;
    using SOLRELIO.Configuration;
    using DPI.Util;

    /// <summary>
    /// Definition of HyperLink Control
    /// </summary>
    [Serializable]
    public class HyperLinkDefinition : ControlDefinition
    {
        /// <summary>
        /// Constrcutor to initialize hyperlink control with Default Values.
        /// </summary>
        public HyperLinkDefinition()
            : base()
        {

        }
    }
}
