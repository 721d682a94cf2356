using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class LaunchWidgetDefinition : ElementDefinition
    {
        #region Constructor
        public LaunchWidgetDefinition()
        {

        }
        #endregion
      
        /// <summary>
        /// Configurator will provide the content type to be launched
        /// </summary>
        [ConfigXMLField("target")]
        public String Target
        {
            get;
            set;
        }
    }
}
