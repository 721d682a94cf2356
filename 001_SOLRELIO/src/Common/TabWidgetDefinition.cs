/*
 * Declares a tab widget type that takes WidgetDefinition unchanged, adding only a constructor that
 * calls the base one.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;

namespace SOLRELIO.Common
{
    [Serializable]
    public class TabWidgetDefinition : WidgetDefinition
    {
        #region Constructor

        public TabWidgetDefinition()
            : base()
        {

        }
        #endregion
    }
}
