/*
 * Holds the configuration of one alert: a resolution text, a code, and the names of the items that
 * carry its acknowledge, active and severity state. Each is mapped to an XML attribute through
 * ConfigXMLField.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class AlertDefinition : ElementDefinition
    {
        #region Private variable

        /// <summary>
        /// Every backing field starts as an empty string, so a getter returns empty rather than
        /// null when nothing has set it.
        /// </summary>
        private string _resolution = string.Empty;
        private string _acknowledgeItemName = string.Empty;
        private string _activeItemName = string.Empty;
        private string _severityItemName = string.Empty;
        private string _code = string.Empty;

        #endregion

        #region Public


        [ConfigXMLField("resolution")]
        public String Resolution
        {
            get { return _resolution; }
            set { _resolution = value; }
        }

        /// <summary>
        /// StatusDefinition hides this property and SeverityItemName with new members backed by its
        /// own fields.
        /// </summary>
        [ConfigXMLField("acknowledgeItem")]
        public string AcknowledgeItemName
        {
            get { return _acknowledgeItemName; }
            set { _acknowledgeItemName = value; }
        }

        [ConfigXMLField("activeItem")]
        public string ActiveItemName
        {
            get { return _activeItemName; }
            set { _activeItemName = value; }
        }

        [ConfigXMLField("severityItem")]
        public string SeverityItemName
        {
            get { return _severityItemName; }
            set { _severityItemName = value; }
        }
        [ConfigXMLField("code")]
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }
        #endregion

    }
}
