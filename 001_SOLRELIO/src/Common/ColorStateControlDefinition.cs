/*
 * Adds a default state name, read from the defaultState attribute, to the base control settings
 * for a color-state control.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    [Serializable]
    public class ColorStateControlDefinition : ControlDefinition
    {
        #region Constructor

        public ColorStateControlDefinition()
            : base()
        {
        }
        #endregion

        [ConfigXMLField("defaultState")]
        public String DefaultState
        {
            get;
            set;
        }
    }
}
