/*
 * Declares a table row control type that takes ControlDefinition unchanged and only calls the base
 * constructor.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class TableRowDefinition : ControlDefinition
    {
        #region Constructor

        public TableRowDefinition()
            : base()
        {

        }
        #endregion
    }
}
