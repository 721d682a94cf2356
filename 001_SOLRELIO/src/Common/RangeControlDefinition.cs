/*
 * Declares a range control type that takes LineControlDefinition unchanged, with a constructor
 * that calls the base one.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    [Serializable]
    public class RangeControlDefinition : LineControlDefinition
    {
        #region Constructor

        public RangeControlDefinition()
            : base()
        {
        }
        #endregion
    }
}
