/*
 * Checks the SOLRELIO value formatters and the type converter against fixed inputs and expected
 * display texts. Each formatter is made by type name, initialized, and then given one value with
 * an optional format string. The converter test checks both the success flag and the value it
 * returns.
 */
using System;
using System.Globalization;
using DPI.Util;
using SOLRELIO.Localization;
using Xunit;

namespace ProcessViz.Tests.Solrelio
{
    public class FormatterTests
    {
        /// <summary>
        /// Creates the formatter as the device does for a formatterSection entry: by type name, through TypeLoader.
        /// </summary>
        private static IValueFormatter Create(string name)
        {
            // This is set before the formatter exists so that texts such as 1.23 and 3,000,000,000
            // do not depend on the machine's culture.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Activator needs a parameterless constructor on the type that this name loads.
            var formatter = (IValueFormatter)Activator.CreateInstance(TypeLoader.LoadType("SOLRELIO.Localization." + name + ", SOLRELIO"));
            formatter.Initialize();
            return formatter;
        }

        /// <summary>
        /// Inputs that cannot be read as numbers ("abc", "x") come back unchanged, and
        /// MicroSecFormatter gives null for "n/a". An integer given to DateFormatter counts seconds
        /// from 1996-01-01, so 86400 + 3661 (one day plus 1 h 1 min 1 s) gives 1996-01-02 01:01:01,
        /// while 0 gives "None".
        /// </summary>
        [Theory]
        [InlineData("FloatFormatter", 1.23456789f, "0.00", "1.23")]
        [InlineData("FloatFormatter", 1.23456789f, null, "1.23457")]
        [InlineData("FloatFormatter", 0.00005f, "0.0000000", "0.0000500")]
        [InlineData("FloatFormatter", 1e20f, "0.00", "1.000000020e+020")]
        [InlineData("FloatFormatter", "abc", "0.00", "abc")]
        [InlineData("IntFormatter", 42, "000", "042")]
        [InlineData("IntFormatter", "x", "0", "x")]
        [InlineData("IntFormatter", 3000000000u, "#,0", "3,000,000,000")]
        [InlineData("HexaFormatter", 255, null, "0xFF")]
        [InlineData("DateFormatter", 86400 + 3661, "{0:yyyy-MM-dd HH:mm:ss}", "1996-01-02 01:01:01")]
        [InlineData("DateFormatter", 0, "{0:yyyy}", "None")]
        [InlineData("UnitFormatter", "kg/hr", null, "kg")]
        [InlineData("StringFormatter", null, null, "")]
        [InlineData("GenericFormatter", 7, null, "7")]
        [InlineData("AlphaNumericFormatter", "it's ok!", null, "it ok")]
        [InlineData("TwoDecimalVersionFormatter", 23, null, "2.3")]
        [InlineData("TwoDecimalSoftwareVersionFormatter", 15, null, "1.5")]
        [InlineData("RetryTimeFormatter", 32000, null, "1")]
        [InlineData("MicroSecFormatter", 0.5, "0", "500000")]
        [InlineData("MicroSecFormatter", "n/a", "0", null)]
        [InlineData("BurstTriggerUpdateRateFormatter", 32000, null, "1.000")]
        public void FormatterGivesTheDisplayText(string name, object value, string formatString, string expected)
        {
            Assert.Equal(expected, Create(name).Format(value, formatString));
        }

        [Fact]
        public void DateFormatterFormatsADateWithTheFormatStringItself()
        {
            // A DateTime is formatted with the plain format string, whereas the integer cases use
            // a composite "{0:...}" pattern.
            Assert.Equal("05.03.2024", Create("DateFormatter").Format(new DateTime(2024, 3, 5), "dd.MM.yyyy"));
        }

        [Theory]
        [InlineData("bool", "1", true, true)]
        [InlineData("bool", "False", false, true)]
        [InlineData("Int", "42", 42, true)]
        [InlineData("int16", "7", (short)7, true)]
        [InlineData("float", "1.5", 1.5f, true)]
        [InlineData("int", "abc", "abc", false)]
        [InlineData("xyz", "q", "q", true)]
        public void SystemLanguageConvertorConvertsToTheNamedType(string dataType, object source, object expected, bool converted)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            object value;
            // "abc" to int reports failure and hands back the source unchanged. An unknown type
            // name such as "xyz" still reports success and passes the source through.
            Assert.Equal(converted, SystemLanguageConvertor.ConvertValueToNativeType(dataType, source, out value));
            Assert.Equal(expected, value);
        }
    }
}
