/*
 * Declares a subscription collection element type that adds nothing to ElementDefinition and has
 * an empty constructor.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class SubscriptionCollctionDefinition : ElementDefinition
    {
        #region Constructor
        public SubscriptionCollctionDefinition()
        {
            
        }
        #endregion
       
    }
}
