using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;
namespace SOLRELIO.Common
{
    [Serializable]
    public class GroupItemDefinition : ElementDefinition
    {
        #region Public

        /// <summary>
        /// Variable to hold the value of the pv1Priority
        /// </summary>
        [ConfigXMLField("pv1Priority")]
        public string pv1Priority
        {
            get;
            set;
        }

        /// <summary>
        /// Variable to hold the value of the pv2Priority
        /// </summary>
        [ConfigXMLField("pv2Priority")]
        public string pv2Priority
        {
            get;
            set;
        }

        /// <summary>
        /// Variable to hold the value of the pv3Priority
        /// </summary>
        [ConfigXMLField("pv3Priority")]
        public string pv3Priority
        {
            get;
            set;
        }

        /// <summary>
        /// Variable to hold the value of the pv4Priority
        /// </summary>
        [ConfigXMLField("pv4Priority")]
        public string pv4Priority
        {
            get;
            set;
        }

        /// <summary>
        /// Variable to hold the value of the pv5Priority
        /// </summary>
        [ConfigXMLField("pv5Priority")]
        public string pv5Priority
        {
            get;
            set;
        }
		
        /// <summary>
        /// Variable to hold the value of the pv6Priority
        /// </summary>
        [ConfigXMLField("pv6Priority")]
        public string pv6Priority
        {
            get;
            set;
        }		
		
        /// <summary>
        /// Variable to hold the value of the pv7Priority
        /// </summary>
        [ConfigXMLField("pv7Priority")]
        public string pv7Priority
        {
            get;
            set;
        }		
		
        /// <summary>
        /// Variable to hold the value of the pv8Priority
        /// </summary>
        [ConfigXMLField("pv8Priority")]
        public string pv8Priority
        {
            get;
            set;
        }		
		
        /// <summary>
        /// Variable to hold the value of the pv9Priority
        /// </summary>
        [ConfigXMLField("pv9Priority")]
        public string pv9Priority
        {
            get;
            set;
        }
		
        #endregion Public
    }
}
