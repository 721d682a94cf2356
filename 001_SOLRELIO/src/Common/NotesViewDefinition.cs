/*
 * Declares a notes view control type with no settings beyond those of ControlDefinition.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class NotesViewDefinition : ControlDefinition
    {
        #region Constructor

        public NotesViewDefinition() : base() { }

        #endregion
    }
}
