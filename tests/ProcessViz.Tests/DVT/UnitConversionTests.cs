/*
 * Checks unit conversion in two ways. The first test parses an audit trail into the AuditTrail
 * table and builds a container as the shell would. It then has UnitBasedValueConversion convert
 * logged values into the unit the audit trail last set. The second test calls the DVTUnits
 * conversion tables directly, in both directions.
 */
using System.IO;
using DVT;
using Microsoft.Practices.Unity;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using Xunit;
using static ProcessViz.Tests.DVTParts.ParserRun;

namespace ProcessViz.Tests.DVTParts
{
    public class UnitConversionTests
    {
        [Fact]
        public void LoggedValueIsConvertedToTheUnitThatTheAuditTrailLastSet()
        {
            using (var run = new ParserRun())
            {
                // audit1.txt changes the density unit (address 40) to 92, kg/m3.
                run.Run(new AuditTrailDataParser { BulkInsert = run.Insert("AuditTrail") }, "audit1.txt");

                // The container as the shell fills it from the shipped repository files.
                var configuration = new FDADeviceConfiguration();
                // The configuration is loaded from the Repositories folder beside the test
                // binaries.
                configuration.Load(Path.Combine(System.AppContext.BaseDirectory, "Repositories", "UnitVariableMapping.xml"));
                var container = new UnityContainer();
                container.RegisterInstance<IConfiguration>(configuration);
                // These registrations are looked up by name, so the name strings must match as
                // written.
                container.RegisterInstance("variableUnitMapping", Mapping("VariableUnitMapping.xml"));
                container.RegisterInstance("UnitCodeMapping", Mapping("UnitCodeMapping.xml"));
                container.RegisterInstance("UnitStringMapping", Mapping("UnitStringMapping.xml"));
                container.RegisterInstance("Gen5VariableMapping", Mapping("5700LabelMapping.xml"));

                // The audit rows must already be in the document before the conversion is built
                // from the container and the document.
                using (var conversion = new UnitBasedValueConversion(container, run.Document))
                {
                    // 0.998 becomes 998, a factor of 1000, compared to three decimals.
                    Assert.Equal(998, conversion.ConvertOlderToNewerUnitValue("Density", 0.998), 3);
                    // Temperature's unit (address 41) never changed there, whatever was converted before it.
                    Assert.Equal(21.4, conversion.ConvertOlderToNewerUnitValue("Temperature", 21.4));
                    // A variable with no unit change in the audit trail keeps its value.
                    Assert.Equal(5.5, conversion.ConvertOlderToNewerUnitValue("DriveGain", 5.5));
                }
            }
        }

        [Fact]
        public void DvtUnitsConvertToAndFromTheCommonUnit()
        {
            // ToCommon converts from the coded unit to the common one, and User converts back.
            var units = new DVTUnits();
            // Scalar: 1500 g/s is 1.5 kg/s.
            Assert.Equal(1.5, units.ConvertToCommon(UnitConversionType.ToCommon, 70, 1500, "MassFlowConversion"), 4);
            // The reverse of the line above: 1.5 with code 70 gives 1500.
            Assert.Equal(1500, units.ConvertToCommon(UnitConversionType.User, 70, 1.5, "MassFlowConversion"), 2);
            // Bias and function: 300 K and 212 degF are 26.85 and 100 degC.
            Assert.Equal(26.85, units.ConvertToCommon(UnitConversionType.ToCommon, 35, 300, "TemperatureConversion"), 3);
            // (212 − 32) × 5/9 = 100.
            Assert.Equal(100, units.ConvertToCommon(UnitConversionType.ToCommon, 33, 212, "TemperatureConversion"), 6);
            // And back again: 100 × 9/5 + 32 = 212.
            Assert.Equal(212, units.ConvertToCommon(UnitConversionType.User, 33, 100, "TemperatureConversion"), 4);
            // An unknown code or table leaves the value.
            Assert.Equal(7, units.ConvertToCommon(UnitConversionType.ToCommon, 999, 7, "MassFlowConversion"));
            // An unknown table name returns the input unchanged, just as an unknown code does.
            Assert.Equal(7, units.ConvertToCommon(UnitConversionType.ToCommon, 70, 7, "NoSuchTable"));
        }
    }
}
