/*
 * Adds a headerTemplateStyle flag to a tab item control.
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
    public class TabItemDefinition : ControlDefinition
    {
        #region Constructor

        public TabItemDefinition()
            : base()
        {
            // Sets the flag to false explicitly, which is also the bool default, after the base
            // constructor runs.
            HeaderTemplateStyle = false;
        }

        #endregion

        [ConfigXMLField("headerTemplateStyle")]
        public bool HeaderTemplateStyle
        {
            get;
            set;
        }
    }
}
