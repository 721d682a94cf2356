/*
 * Declares a wizard mediators type that takes WidgetMediatorsDefinition unchanged, with an empty
 * constructor.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class WizardMediatorsDefinition : WidgetMediatorsDefinition
    {
        #region Constructor
        public WizardMediatorsDefinition()
        {
            
        }
        #endregion

    }
}
