/*
 * Declares a tab header control whose constructor names it Header after the base constructor has
 * run.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    [Serializable]
    public class TabHeaderDefinition : ControlDefinition
    {
        #region Constructor

        public TabHeaderDefinition()
            : base()
        {
            Name = "Header";
        }

        #endregion
    }
}
