/*
 * Declares a label control type that takes ControlDefinition unchanged and only calls the base
 * constructor.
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
    public class LabelControlDefinition : ControlDefinition
    {
        #region Constructor

        public LabelControlDefinition() : base() { }

        #endregion

    }
}
