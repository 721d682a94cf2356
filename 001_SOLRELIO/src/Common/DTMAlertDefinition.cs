using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;


namespace SOLRELIO.Common
{
    /// <summary>
    /// Definition class for DtmAlert Control Definition
    /// </summary>
    [Serializable]
    public class DTMAlertDefinition : ElementDefinition
    {   
        /// <summary>
        /// Constructor
        /// </summary>
        public DTMAlertDefinition()
            : base()
        {
        }    

        private string _alertCode = string.Empty;
        private string _resolution = string.Empty;
        private String _imageSource=string.Empty;
        private String _additionalInfoWidget = string.Empty;
        /// <summary>
        /// Property for Alert Code
        /// </summary>
        [ConfigXMLField("alertCode")]
        public string AlertCode 
        {
            get { return _alertCode; }
            set { _alertCode = value; }
        }

        /// <summary>
        /// Property for Resolution String
        /// </summary>
        [ConfigXMLField("resolution")]
        public String Resolution
        {
            get { return _resolution; }
            set { _resolution = value; }
        }

        /// <summary>
        /// Property for Additional Info Widget
        /// </summary>
        [ConfigXMLField("additionalInfoWidget")]
        public String AdditionalInfoWidget
        {
            get { return _additionalInfoWidget; }
            set { _additionalInfoWidget = value; }
        }

        /// <summary>
        /// Property for Image Source Path
        /// </summary>
        [ConfigXMLField("imgSource")]
        public String ImageSource
        {
            get { return _imageSource; }
            set { _imageSource = value; }
        }
    }
}
