/*
 * Holds the simulator name for one simulation item, read through ConfigXMLField from the simulator
 * attribute and null until set.
 */
using System;

namespace SOLRELIO.Common
{
    [Serializable]
    public class SimulationItemDefinition : SOLRELIO.Configuration.ElementDefinition
    {
        public SimulationItemDefinition()
        {

        }
        [SOLRELIO.Configuration.ConfigXMLField("simulator")]
        public String Simulator
        {
            get;
            set;
        }
    }
}
