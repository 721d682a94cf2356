/*
 * Declares a PV label variable type that takes EnumVariableDefinition without changes.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public  class PVLabelVariableDefinition : EnumVariableDefinition
    {
        public PVLabelVariableDefinition()
        {
        }
    }
}
