/*
 * Declares a table body control whose constructor names it Body after the base constructor has
 * run.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class TableBodyDefinition : ControlDefinition
    {
        #region Constructor

        public TableBodyDefinition()
            : base()
        {
            Name = "Body";
        }

        #endregion
    }
}
