/*
 * Declares a tab body control whose constructor names it Body after the base constructor has run.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    [Serializable]
    public class TabBodyDefinition : ControlDefinition
    {
        #region Constructor

        public TabBodyDefinition()
            : base()
        {
            Name = "Body";
        }

        #endregion
    }
}
