/*
 * Holds the variable names used for data-log columns: five base names, plus five variants that add
 * a fixed suffix to the same base names.
 */
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using ProcessViz.Infrastructure;
using System.Data.SQLite;
using DVT.Parser;
using Microsoft.VisualBasic.FileIO;
using NLog;
namespace DVT
{
    public static class DataLogVariableConstants
    {
        public const string MassFlowVariable = "MassFlowRate";
        public const string DriveGainVariable = "DriveGain";
        public const string DensityVariable = "Density";
        public const string TemperatureVariable = "Temperature";
        public const string VolumeFlowVariable = "VolumeFlowRate";

        /// <summary>
        /// Each Reg name is its base name above with a suffix added, and both sets list the same
        /// five quantities in the same order.
        /// </summary>
        public const string MassFlowRegVariable = "MassFlowRateR0247";
        public const string DriveGainRegVariable = "DriveGainR0291";
        public const string DensityRegVariable = "DensityR0249";
        public const string TemperatureRegVariable = "TemperatureR0251";
        public const string VolumeFlowRegVariable = "VolumeFlowRateR0253";
    }
}
