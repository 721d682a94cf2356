using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;

namespace SOLRELIO.Common
{
    [Serializable]
    public class AlertGroupDefinition : WidgetDefinition
    {
        #region Constructor

        public AlertGroupDefinition()
            : base()
        {

        }

        /// <summary>
        /// Get/Set the Active Alert Image Source
        /// </summary>
        [ConfigXMLField("activeImageSource")]
        public String ActiveImageSource
        {
            get;
            set;
        }

        /// <summary>
        /// Get/Set the Inactive Alert Image Source
        /// </summary>
        [ConfigXMLField("inActiveImageSource")]
        public String InActiveImageSource
        {
            get;
            set;
        }

        #endregion

    }
}
