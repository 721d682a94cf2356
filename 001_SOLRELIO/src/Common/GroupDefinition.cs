using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class GroupDefinition : ElementDefinition
    {
        #region Public

        /// <summary>
        /// Variable to hold the value of the DefaultItem1
        /// </summary>
        [ConfigXMLField("defaultPV1")]
        public string DefaultPV1
        {
            get;
            set;
        }

        /// <summary>
        /// Variable to hold the value of the DefaultItem2
        /// </summary>
        [ConfigXMLField("defaultPV2")]
        public string DefaultPV2
        {
            get;
            set;
        }

        /// <summary>
        /// Variable to hold the value of the DefaultItem3
        /// </summary>

        [ConfigXMLField("defaultPV3")]
        public string DefaultPV3
        {
            get;
            set;
        }

        /// <summary>
        /// Variable to hold the value of the DefaultItem4
        /// </summary>
        [ConfigXMLField("defaultRow2Column1PV")]
        public string DefaultRow2Column1PV
        {
            get;
            set;
        }

        /// <summary>
        /// Variable to hold the value of the DefaultItem5
        /// </summary>
        [ConfigXMLField("defaultRow2Column2PV")]
        public string DefaultRow2Column2PV
        {
            get;
            set;
        }		
		
        /// <summary>
        /// Variable to hold the value of the DefaultItem6
        /// </summary>
        [ConfigXMLField("defaultRow2Column3PV")]
        public string DefaultRow2Column3PV
        {
            get;
            set;
        }		
		
        /// <summary>
        /// Variable to hold the value of the DefaultItem7
        /// </summary>
        [ConfigXMLField("defaultRow3Column1PV")]
        public string DefaultRow3Column1PV
        {
            get;
            set;
        }		
		
        /// <summary>
        /// Variable to hold the value of the DefaultItem8
        /// </summary>
        [ConfigXMLField("defaultRow3Column2PV")]
        public string DefaultRow3Column2PV
        {
            get;
            set;
        }		
		
        /// <summary>
        /// Variable to hold the value of the DefaultItem9
        /// </summary>
        [ConfigXMLField("defaultRow3Column3PV")]
        public string DefaultRow3Column3PV
        {
            get;
            set;
        }		
		
        #endregion Public
    }
}
