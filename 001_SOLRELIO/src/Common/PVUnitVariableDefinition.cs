/*
 * Declares a PV unit variable whose constructor sets TypeOf to PVUnitVariable and turns
 * UpdateOnWrite on.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{ 
    [Serializable]
    public class PVUnitVariableDefinition : EnumVariableDefinition
    {
        public PVUnitVariableDefinition()
        {
            TypeOf = "PVUnitVariable";
            UpdateOnWrite = true;
        }
    }
}
