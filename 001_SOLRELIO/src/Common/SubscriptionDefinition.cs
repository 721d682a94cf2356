using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class SubscriptionDefinition : ElementDefinition
    {
        
        #region Private variable
        
        private int _Priority = 2;
        #endregion

        #region Constructor

        public SubscriptionDefinition()
        {
        }
        #endregion

        #region Public

        /// <summary>
        /// Fetch or sets the publish interval
        /// </summary>
        [ConfigXMLField("publishingInterval")]
        public int PublishingInterval
        {
            get;
            set;
        }
		
        /// <summary>
        /// Fetch or sets the UpdateOnce
        /// </summary>
        [ConfigXMLField("updateOnce")]
        public bool UpdateOnce
        {
            get;
            set;
        }
        
        /// <summary>
        /// Fetch or sets the subscribe priority
        /// </summary>
        [ConfigXMLField("priority")]
        public int Priority
        {
            get { return _Priority; }
            set{ _Priority = value;}
        }
        #endregion
    
    }
}
