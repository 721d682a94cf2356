/*
 * Declares a table header control whose constructor names it Header after the base constructor has
 * run.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class TableHeaderDefinition : ControlDefinition
    {
        #region Constructor

        public TableHeaderDefinition()
            : base()
        {
            Name = "Header";
        }

        #endregion
    }
}
