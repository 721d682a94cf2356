/*
 * Data item definitions for enumerated variables. The unit variant sets UpdateOnWrite when it is
 * built. The totalizer unit variant keeps that setting through base() and also sets TypeOf.
 */
using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    [Serializable()]
    public class EnumDataItemDefinition : EnumVariableDefinition, IConfigurationElement
    {
    }


    [Serializable()]
    public class UnitDataItemDefinition : EnumDataItemDefinition
    {


        /// <summary>
        /// Initilaize Unit Definition 
        /// </summary>
        public UnitDataItemDefinition()
            : base()
        {
            UpdateOnWrite = true;
        }

    }

    [Serializable()]
    public class TotalizerUnitDataItemDefinition : UnitDataItemDefinition
    {

        /// <summary>
        /// Initilaize Totalizer Unit Definition 
        /// </summary>
        public TotalizerUnitDataItemDefinition() : base()
        {
            // Runs after the base constructor, so UpdateOnWrite is already true at this point.
            TypeOf = "TotalizerUnitVariable";
        }

    }
}
