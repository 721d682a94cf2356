using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Definition class for Menu Control Definition
    /// </summary>
    [Serializable]
    public class DashBoardControlDefinition : MenuDefinition
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DashBoardControlDefinition()
            : base()
        {
        }
    }
}
