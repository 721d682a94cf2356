/*
 * Checks how Parameter packs typed values into device bytes and unpacks them. It also checks how
 * DeviceDateTimeFormatter maps device date fields and second counts to dates, and how
 * ExpressionParser puts feature expressions into prefix order. Bytes are compared as hex text.
 */
using System;
using System.Globalization;
using SOLRELIO.Client;
using SOLRELIO.Core;
using SOLRELIO.Feature;
using Xunit;

namespace ProcessViz.Tests.Solrelio
{
    public class ParameterTests
    {
        /// <summary>
        /// Numbers are packed most significant byte first: 258 = 0x0102 packs as 01 02, Int32 -2 as
        /// FFFFFFFE, and 1.5f as its IEEE bits 3FC00000. A Date is packed as day 05, month 03 and
        /// year 0x7C = 124, counted from 1900.
        /// </summary>
        [Theory]
        [InlineData("Bool", 1, true, "01", true)]
        [InlineData("Byte", 1, 200, "C8", (byte)200)]
        [InlineData("Float", 4, 1.5f, "3FC00000", 1.5f)]
        [InlineData("Int16", 2, 258, "0102", (short)258)]
        [InlineData("Int24", 3, 0x123456, "123456", 0x123456u)]
        [InlineData("Int32", 4, 0x01020304, "01020304", 0x01020304)]
        [InlineData("Int32", 4, -2, "FFFFFFFE", -2)]
        [InlineData("Packed", 3, "ab", "042820", "AB")]
        [InlineData("String", 4, "Hi", "48690000", "Hi")]
        [InlineData("Date", 3, "2024-03-05", "05037C", "2024-03-05")]
        public void PackWritesTheDeviceBytesAndUnpackReadsThemBack(string dataType, int length, object value, string bytes, object unpacked)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var parameter = new Parameter { DataType = dataType, Length = length, Value = value };
            Assert.Equal(bytes, Convert.ToHexString(parameter.Pack()));

            parameter.Unpack(Convert.FromHexString(bytes));
            // A Date unpacks to a DateTime, so it is compared as yyyy-MM-dd text.
            Assert.Equal(unpacked, parameter.Value is DateTime date ? date.ToString("yyyy-MM-dd") : parameter.Value);
            // Packing again after Unpack must give the same bytes as before.
            Assert.Equal(bytes, Convert.ToHexString(parameter.Pack()));
        }

        [Fact]
        public void Int16UnpackReadsTheFirstTwoBytesAndLeavesTheBufferAsItWas()
        {
            var parameter = new Parameter { DataType = "Int16", Length = 2 };
            var bytes = new byte[] { 1, 2, 3 };
            parameter.Unpack(bytes);
            Assert.Equal((short)258, parameter.Value);
            // Only the first Length bytes are read, and the caller's buffer is not changed.
            Assert.Equal(new byte[] { 1, 2, 3 }, bytes);
        }

        [Fact]
        public void AnUnknownDataTypeIsRefused()
        {
            var parameter = new Parameter { DataType = "Int8", Length = 1, Value = 1 };
            Assert.Throws<NotSupportedException>(() => parameter.Pack());
            Assert.Throws<ArgumentNullException>(() => parameter.Unpack(new byte[] { 1 }));
        }

        [Theory]
        [InlineData(1996, 2, 29, 1, 2, 3)]
        [InlineData(1999, 12, 31, 23, 59, 59)]
        [InlineData(2024, 3, 1, 0, 0, 0)]
        public void DeviceSecondsSince1996BecomeTheDate(int year, int month, int day, int hour, int minute, int second)
        {
            var date = new DateTime(year, month, day, hour, minute, second);
            // The device counts seconds from 1996-01-01 00:00. The count is derived from the date,
            // and the same date must come back, including the leap day 1996-02-29.
            var seconds = (long)(date - new DateTime(1996, 1, 1)).TotalSeconds;
            Assert.Equal(date, new DeviceDateTimeFormatter().DateTimeFormat(seconds));
        }

        [Fact]
        public void DeviceDateFieldsConvertBothWays()
        {
            var formatter = new DeviceDateTimeFormatter();
            // Zero day and month fields read as 1, and day 31 stays 31.
            Assert.Equal((1, 1, 31), (formatter.DayFormatter(0), formatter.MonthFormatter(0), formatter.DayFormatter(31)));
            Assert.Equal(2024, formatter.YearFormatter(124));
            Assert.Equal(124, formatter.DownCastYearFormatter(2024));
            // 0x0378 holds month 03 in the high byte and 120 years after 1900 in the low byte,
            // which gives March 2020. The reverse direction drops the day.
            Assert.Equal(new DateTime(2020, 3, 1), formatter.MonthYearFormatter(0x0378));
            Assert.Equal(0x0378, formatter.DownCastMonthYearFormatter(new DateTime(2020, 3, 17)));
            Assert.Equal("", formatter.DateTimeHoursFormat(0));
        }

        [Theory]
        [InlineData("A Or B And C", "Or A And B C", "C B A")]
        [InlineData("A And B Or C", "Or And A B C", "C B A")]
        [InlineData("A Or Not B And C", "Or A And Not B C", "C B A")]
        [InlineData("A Or B And C And D", "Or A And And B C D", "D C B A")]
        [InlineData("Not(A Or B) And C", "And Not Or A B C", "C B A")]
        public void ExpressionParserGivesThePrefixFormAndTheFeatures(string expression, string prefix, string features)
        {
            var parser = new ExpressionParser(expression);
            // And binds tighter than Or, and Not binds tighter than both, so "A Or B And C"
            // becomes Or A (And B C). FeatureList lists the operand names in reverse order of
            // appearance.
            Assert.Equal(prefix, string.Join(" ", parser.PrefixArray));
            Assert.Equal(features, string.Join(" ", parser.FeatureList));
        }
    }
}
