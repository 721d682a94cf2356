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
    public class DashBoardControlGroupDefinition : MenuGroupDefinition
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DashBoardControlGroupDefinition()
            : base()
        {
            
        }        

    }
}
