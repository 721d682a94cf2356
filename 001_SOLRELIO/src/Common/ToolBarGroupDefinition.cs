using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    /// <summary>
    /// Definition class for MenuGroup Control Definition
    /// </summary>
    [Serializable]
    public class ToolBarGroupDefinition : MenuGroupDefinition
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ToolBarGroupDefinition()
            : base()
        {
            
        }        

    }
}
