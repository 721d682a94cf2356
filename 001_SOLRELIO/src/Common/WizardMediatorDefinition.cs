/*
 * Declares a wizard mediator type that takes WidgetMediatorDefinition unchanged, with an empty
 * constructor.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class WizardMediatorDefinition : WidgetMediatorDefinition
    {
        #region Constructor
        public WizardMediatorDefinition()
        {
        }
        #endregion
    }
}
