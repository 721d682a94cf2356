using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class AlertLinkDefinition : ElementDefinition
    {
        /// <summary>
        /// Provides the WidgetLink for ActiveAlerts Frame
        /// </summary>
       [ConfigXMLField("link")]
        public string WidgetLink
        {
            get;
            set;
        }
    }
}
