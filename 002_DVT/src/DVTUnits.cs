/*
 * Converts a measured value between a unit identified by an integer code and a common unit for one
 * physical quantity, in either direction. The constructor fills one lookup table per quantity,
 * keyed by a case-sensitive table name; each table maps unit codes to a factor and a method (NONE,
 * Bias, Scalar or Function). ConvertToCommon is the public entry point. It finds the table and the
 * code, then either adds or subtracts the factor, multiplies or divides by it, or hands the value
 * to FunctionConversion for the codes that need a formula. Unknown tables and codes return the
 * input unchanged rather than failing.
 */
namespace DVT
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Each instance builds and owns its own set of tables in its constructor. The tables are only
    /// read after that, so one instance can be reused for any number of conversions.
    /// </summary>
    public class DVTUnits
    {
        /// <summary>
        /// Outer key is the table name passed to ConvertToCommon, such as "PressureConversion". The
        /// inner key is the unit code. Item1 is the factor or offset, and Item2 says how
        /// ConvertToCommon applies it. Only InitalizeUnitTables writes to this dictionary. The
        /// field is readonly, but that only fixes the reference, not the contents.
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, Tuple<float, UnitConversionMethod>>> UnitConversionTables = new Dictionary<string, Dictionary<int, Tuple<float, UnitConversionMethod>>>();

        public DVTUnits()
        {
            // The tables must exist before any conversion, because ConvertToCommon treats a
            // missing table name as "leave the value unchanged".
            this.InitalizeUnitTables();
        }

        /// <summary>
        /// Builds every inner table and registers it under its name. Dictionary.Add throws
        /// ArgumentException on a repeated key, so a unit code must not appear twice in one table,
        /// and a table name must not be registered twice. Calling this method a second time on the
        /// same instance would therefore throw. The same code may appear in different tables with
        /// different factors, because each table is a separate dictionary.
        /// </summary>
        private void InitalizeUnitTables()
        {
            // Each local dictionary becomes one named table below. A local only takes effect once
            // it is passed to UnitConversionTables.Add.
            Dictionary<int, Tuple<float, UnitConversionMethod>> conversionMethods = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversion2 = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversion3 = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversion4 = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversion5 = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversion6 = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversion7 = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversion8 = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversion9 = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversion10 = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversion11 = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversion12 = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversion13 = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversion15 = new Dictionary<int, Tuple<float, UnitConversionMethod>>();
            // In this table, code 0x20 has factor 1 and is the table's common unit. Codes 0x21 and
            // 0x22 are marked Function, so their factor 1 is ignored and FunctionConversion
            // handles them as cases 33 and 34.
            conversionMethods.Add(0x20, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            conversionMethods.Add(0x21, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Function));
            conversionMethods.Add(0x22, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Function));
            // Bias entries are added when converting to the common unit and subtracted when
            // converting back. For example, ToCommon with 300 gives about 26.85, and the reverse
            // direction with 26.85 gives about 300.
            conversionMethods.Add(0x23, new Tuple<float, UnitConversionMethod>(-273.15f, UnitConversionMethod.Bias));
            this.UnitConversionTables.Add("TemperatureConversion", conversionMethods);
            // Every pressure entry is Scalar. ToCommon multiplies by the factor and the reverse
            // direction divides by it, so the factor is the number of common units in one unit of
            // that code. Code 7 has factor 1 and passes values through. Code 8 turns 2500 into
            // about 2.5, and 2.5 back into about 2500.
            unitConversion2.Add(1, new Tuple<float, UnitConversionMethod>(0.0024908176f, UnitConversionMethod.Scalar));
            unitConversion2.Add(2, new Tuple<float, UnitConversionMethod>(0.0338639f, UnitConversionMethod.Scalar));
            unitConversion2.Add(3, new Tuple<float, UnitConversionMethod>(0.02988981f, UnitConversionMethod.Scalar));
            unitConversion2.Add(4, new Tuple<float, UnitConversionMethod>(9.806379E-05f, UnitConversionMethod.Scalar));
            unitConversion2.Add(5, new Tuple<float, UnitConversionMethod>(0.0013332246f, UnitConversionMethod.Scalar));
            unitConversion2.Add(6, new Tuple<float, UnitConversionMethod>(0.0689475760f, UnitConversionMethod.Scalar));
            unitConversion2.Add(7, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion2.Add(8, new Tuple<float, UnitConversionMethod>(0.001f, UnitConversionMethod.Scalar));
            unitConversion2.Add(9, new Tuple<float, UnitConversionMethod>(0.000980665f, UnitConversionMethod.Scalar));
            unitConversion2.Add(10, new Tuple<float, UnitConversionMethod>(0.9806650f, UnitConversionMethod.Scalar));
            unitConversion2.Add(11, new Tuple<float, UnitConversionMethod>(9.999967E-06f, UnitConversionMethod.Scalar));
            unitConversion2.Add(12, new Tuple<float, UnitConversionMethod>(0.009999967f, UnitConversionMethod.Scalar));
            unitConversion2.Add(13, new Tuple<float, UnitConversionMethod>(0.0013332246f, UnitConversionMethod.Scalar));
            unitConversion2.Add(14, new Tuple<float, UnitConversionMethod>(1.0132495f, UnitConversionMethod.Scalar));
            unitConversion2.Add(0x91, new Tuple<float, UnitConversionMethod>(0.0024884f, UnitConversionMethod.Scalar));
            unitConversion2.Add(0xed, new Tuple<float, UnitConversionMethod>(10f, UnitConversionMethod.Scalar));
            unitConversion2.Add(0xee, new Tuple<float, UnitConversionMethod>(0.0024908518f, UnitConversionMethod.Scalar));
            unitConversion2.Add(0xef, new Tuple<float, UnitConversionMethod>(9.806503E-05f, UnitConversionMethod.Scalar));
            this.UnitConversionTables.Add("PressureConversion", unitConversion2);
            // Volume-flow entries are all Scalar. Codes 0x18, 0xb0 and 180 all carry factor 1, so
            // more than one code can map one-to-one onto the common unit. For example, code 0x1c
            // (factor 1000) turns 3 into 3000 toward the common unit, and 3000 back into 3.
            unitConversion3.Add(15, new Tuple<float, UnitConversionMethod>(0.47194743f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x10, new Tuple<float, UnitConversionMethod>(0.0630902f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x11, new Tuple<float, UnitConversionMethod>(0.016666668f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x12, new Tuple<float, UnitConversionMethod>(0.075768165f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x13, new Tuple<float, UnitConversionMethod>(0.2777778f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x16, new Tuple<float, UnitConversionMethod>(3.7854118f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x17, new Tuple<float, UnitConversionMethod>(43.812637f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x18, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x19, new Tuple<float, UnitConversionMethod>(11.574074f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x1a, new Tuple<float, UnitConversionMethod>(28.316847f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x1b, new Tuple<float, UnitConversionMethod>(0.0003277413f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x1c, new Tuple<float, UnitConversionMethod>(1000f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x1d, new Tuple<float, UnitConversionMethod>(0.011574074f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x1e, new Tuple<float, UnitConversionMethod>(0.0012628027f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x1f, new Tuple<float, UnitConversionMethod>(5.2616782E-05f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x79, new Tuple<float, UnitConversionMethod>(0.2777778f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x7a, new Tuple<float, UnitConversionMethod>(0.00027777778f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x7b, new Tuple<float, UnitConversionMethod>(0.47194743f, UnitConversionMethod.Scalar));
            unitConversion3.Add(130, new Tuple<float, UnitConversionMethod>(0.00786579f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x83, new Tuple<float, UnitConversionMethod>(16.666666f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x84, new Tuple<float, UnitConversionMethod>(158.98729f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x85, new Tuple<float, UnitConversionMethod>(2.6497881f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x86, new Tuple<float, UnitConversionMethod>(0.044163138f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x87, new Tuple<float, UnitConversionMethod>(0.0018401308f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x88, new Tuple<float, UnitConversionMethod>(0.0010515032f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x89, new Tuple<float, UnitConversionMethod>(4.54609F, UnitConversionMethod.Scalar));
            unitConversion3.Add(0x8a, new Tuple<float, UnitConversionMethod>(0.00027777778f, UnitConversionMethod.Scalar));
            unitConversion3.Add(170, new Tuple<float, UnitConversionMethod>(117.34776f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xab, new Tuple<float, UnitConversionMethod>(1.9557953f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xac, new Tuple<float, UnitConversionMethod>(0.03259654f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xad, new Tuple<float, UnitConversionMethod>(0.0013581892f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xae, new Tuple<float, UnitConversionMethod>(1.1574074E-05f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xaf, new Tuple<float, UnitConversionMethod>(0.016666668f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xb0, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xb1, new Tuple<float, UnitConversionMethod>(1.1574074E-05f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xb2, new Tuple<float, UnitConversionMethod>(0.00027777778f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xb3, new Tuple<float, UnitConversionMethod>(0.016666668f, UnitConversionMethod.Scalar));
            unitConversion3.Add(180, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xb5, new Tuple<float, UnitConversionMethod>(0.011574074f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xb6, new Tuple<float, UnitConversionMethod>(16.666666f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xb7, new Tuple<float, UnitConversionMethod>(1000f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xb8, new Tuple<float, UnitConversionMethod>(0.0003277413f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xb9, new Tuple<float, UnitConversionMethod>(0.00786579f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xba, new Tuple<float, UnitConversionMethod>(28.316847f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xbb, new Tuple<float, UnitConversionMethod>(0.011574074f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xbc, new Tuple<float, UnitConversionMethod>(0.2777778f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xbd, new Tuple<float, UnitConversionMethod>(16.666666f, UnitConversionMethod.Scalar));
            unitConversion3.Add(190, new Tuple<float, UnitConversionMethod>(1000f, UnitConversionMethod.Scalar));
            unitConversion3.Add(0xeb, new Tuple<float, UnitConversionMethod>(4.3812637E-05f, UnitConversionMethod.Scalar));
            this.UnitConversionTables.Add("VolumeFlowConversion", unitConversion3);
            // Velocity entries are all Scalar. Code 0x15 has factor 1, and code 20 turns 10 into
            // about 3.048.
            unitConversion4.Add(20, new Tuple<float, UnitConversionMethod>(0.3048f, UnitConversionMethod.Scalar));
            unitConversion4.Add(0x15, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion4.Add(0x72, new Tuple<float, UnitConversionMethod>(0.0254f, UnitConversionMethod.Scalar));
            unitConversion4.Add(0x73, new Tuple<float, UnitConversionMethod>(0.00042333335f, UnitConversionMethod.Scalar));
            unitConversion4.Add(0x74, new Tuple<float, UnitConversionMethod>(0.00508f, UnitConversionMethod.Scalar));
            unitConversion4.Add(120, new Tuple<float, UnitConversionMethod>(0.00027777778f, UnitConversionMethod.Scalar));
            this.UnitConversionTables.Add("VelocityConversion", unitConversion4);
            // Time factors are whole numbers relative to code 0x33. Code 0x34 turns 2 into 7200
            // toward the common unit, and 7200 back into 2.
            unitConversion7.Add(0x32, new Tuple<float, UnitConversionMethod>(60f, UnitConversionMethod.Scalar));
            unitConversion7.Add(0x33, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion7.Add(0x34, new Tuple<float, UnitConversionMethod>(3600f, UnitConversionMethod.Scalar));
            unitConversion7.Add(0x35, new Tuple<float, UnitConversionMethod>(86400f, UnitConversionMethod.Scalar));
            this.UnitConversionTables.Add("TimeConversion", unitConversion7);
            // The density table mixes methods. Codes 90 to 0x63 are Scalar, several codes are
            // NONE, and 0x68 is Function. Only Scalar entries use their factor; the 1 stored in
            // the other entries is never read.
            unitConversion8.Add(90, new Tuple<float, UnitConversionMethod>(0.999012f, UnitConversionMethod.Scalar));
            unitConversion8.Add(0x5b, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion8.Add(0x5c, new Tuple<float, UnitConversionMethod>(0.001f, UnitConversionMethod.Scalar));
            unitConversion8.Add(0x5d, new Tuple<float, UnitConversionMethod>(0.11982643f, UnitConversionMethod.Scalar));
            unitConversion8.Add(0x5e, new Tuple<float, UnitConversionMethod>(0.016018463f, UnitConversionMethod.Scalar));
            unitConversion8.Add(0x5f, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion8.Add(0x60, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion8.Add(0x61, new Tuple<float, UnitConversionMethod>(0.001f, UnitConversionMethod.Scalar));
            unitConversion8.Add(0x62, new Tuple<float, UnitConversionMethod>(27.679905f, UnitConversionMethod.Scalar));
            unitConversion8.Add(0x63, new Tuple<float, UnitConversionMethod>(1.1865529f, UnitConversionMethod.Scalar));
            // NONE entries are recognised codes that ConvertToCommon returns unchanged in both
            // directions.
            unitConversion8.Add(100, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion8.Add(0x66, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion8.Add(0x67, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            // Code 0x68 (104) is sent to FunctionConversion, which applies a reciprocal formula
            // there instead of a factor.
            unitConversion8.Add(0x68, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Function));
            unitConversion8.Add(0x92, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion8.Add(0x93, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion8.Add(0x94, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            this.UnitConversionTables.Add("DensityConversion", unitConversion8);
            // Both viscosity codes are NONE, so any lookup in this table returns the value
            // unchanged.
            unitConversion9.Add(0x36, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion9.Add(0x37, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            this.UnitConversionTables.Add("ViscosityConversion", unitConversion9);
            // Code 0x24 scales by 0.001, so 1500 becomes about 1.5 toward the common unit. Code
            // 0x3a has factor 1.
            unitConversion10.Add(0x24, new Tuple<float, UnitConversionMethod>(0.001f, UnitConversionMethod.Scalar));
            unitConversion10.Add(0x3a, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            this.UnitConversionTables.Add("EMFConversion", unitConversion10);
            // The current table reuses code 0x3a, but as NONE. A value under this code comes back
            // unchanged, just as it does from the factor-1 Scalar entry in the EMF table.
            unitConversion11.Add(0x3a, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            this.UnitConversionTables.Add("CurrentConversion", unitConversion11);
            // Most concentration codes are NONE and pass through unchanged.
            unitConversion12.Add(100, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion12.Add(0x65, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion12.Add(0x66, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion12.Add(0x67, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion12.Add(0x69, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion12.Add(0x6a, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion12.Add(0x6b, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion12.Add(0x6c, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion12.Add(0x6d, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            // The only scaled concentration code: ToCommon turns 500000 into about 0.5, and the
            // reverse turns 0.5 into about 500000.
            unitConversion12.Add(0x8b, new Tuple<float, UnitConversionMethod>(1E-06f, UnitConversionMethod.Scalar));
            unitConversion12.Add(160, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            unitConversion12.Add(0xa9, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.NONE));
            this.UnitConversionTables.Add("ConcentrationConversion", unitConversion12);
            // Mass-flow entries are all Scalar, with code 0x49 as factor 1. For example, code 0x4b
            // (factor 1/3600) turns 7200 into about 2 toward the common unit.
            unitConversion5.Add(70, new Tuple<float, UnitConversionMethod>(0.001f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x47, new Tuple<float, UnitConversionMethod>(1.6666667E-05f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x48, new Tuple<float, UnitConversionMethod>(2.777778E-07f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x49, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x4a, new Tuple<float, UnitConversionMethod>(0.016666668f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x4b, new Tuple<float, UnitConversionMethod>(0.00027777778f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x4c, new Tuple<float, UnitConversionMethod>(1.1574074E-05f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x4d, new Tuple<float, UnitConversionMethod>(16.666666f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x4e, new Tuple<float, UnitConversionMethod>(0.2777778f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x4f, new Tuple<float, UnitConversionMethod>(0.011574074f, UnitConversionMethod.Scalar));
            unitConversion5.Add(80, new Tuple<float, UnitConversionMethod>(0.45359236f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x51, new Tuple<float, UnitConversionMethod>(0.0075598727f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x52, new Tuple<float, UnitConversionMethod>(0.00012599789f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x53, new Tuple<float, UnitConversionMethod>(5.2499117E-06f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x54, new Tuple<float, UnitConversionMethod>(15.119746f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x55, new Tuple<float, UnitConversionMethod>(0.25199577f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x56, new Tuple<float, UnitConversionMethod>(0.010499824f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x57, new Tuple<float, UnitConversionMethod>(0.28223526f, UnitConversionMethod.Scalar));
            unitConversion5.Add(0x58, new Tuple<float, UnitConversionMethod>(0.011759803f, UnitConversionMethod.Scalar));
            this.UnitConversionTables.Add("MassFlowConversion", unitConversion5);
            // Volume entries are all Scalar. Codes 170, 0xab and 0xac also occur in the
            // volume-flow table with different factors, so the result for those codes depends on
            // which table name the caller passes.
            unitConversion6.Add(40, new Tuple<float, UnitConversionMethod>(3.7854118f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0x29, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0x2a, new Tuple<float, UnitConversionMethod>(4.54609f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0x2b, new Tuple<float, UnitConversionMethod>(1000f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0x2e, new Tuple<float, UnitConversionMethod>(158.98729f, UnitConversionMethod.Scalar));
            unitConversion6.Add(110, new Tuple<float, UnitConversionMethod>(35.23907f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0x6f, new Tuple<float, UnitConversionMethod>(764.5549f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0x70, new Tuple<float, UnitConversionMethod>(28.316847f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0x71, new Tuple<float, UnitConversionMethod>(0.016387064f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0x7c, new Tuple<float, UnitConversionMethod>(119.24047f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0xa6, new Tuple<float, UnitConversionMethod>(1000f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0xa7, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0xa8, new Tuple<float, UnitConversionMethod>(28.316847f, UnitConversionMethod.Scalar));
            unitConversion6.Add(170, new Tuple<float, UnitConversionMethod>(117.348694f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0xab, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0xac, new Tuple<float, UnitConversionMethod>(1000f, UnitConversionMethod.Scalar));
            unitConversion6.Add(0xec, new Tuple<float, UnitConversionMethod>(100f, UnitConversionMethod.Scalar));
            this.UnitConversionTables.Add("VolumeConversion", unitConversion6);
            // Mass entries are all Scalar relative to code 0x3d. Code 0x3e turns 2 into 2000
            // toward the common unit.
            unitConversion13.Add(60, new Tuple<float, UnitConversionMethod>(0.001f, UnitConversionMethod.Scalar));
            unitConversion13.Add(0x3d, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion13.Add(0x3e, new Tuple<float, UnitConversionMethod>(1000f, UnitConversionMethod.Scalar));
            unitConversion13.Add(0x3f, new Tuple<float, UnitConversionMethod>(0.45359236f, UnitConversionMethod.Scalar));
            unitConversion13.Add(0x40, new Tuple<float, UnitConversionMethod>(907.18475f, UnitConversionMethod.Scalar));
            unitConversion13.Add(0x41, new Tuple<float, UnitConversionMethod>(1016.04694f, UnitConversionMethod.Scalar));
            unitConversion13.Add(0x7d, new Tuple<float, UnitConversionMethod>(0.028349523f, UnitConversionMethod.Scalar));
            this.UnitConversionTables.Add("MassConversion", unitConversion13);
            // These five codes and factors match the 0xa6 to 0xac entries of the volume table. A
            // value under one of these codes converts the same way whichever of the two tables is
            // named.
            unitConversion15.Add(0xa6, new Tuple<float, UnitConversionMethod>(1000f, UnitConversionMethod.Scalar));
            unitConversion15.Add(0xa7, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion15.Add(0xa8, new Tuple<float, UnitConversionMethod>(28.316847f, UnitConversionMethod.Scalar));
            unitConversion15.Add(0xab, new Tuple<float, UnitConversionMethod>(1f, UnitConversionMethod.Scalar));
            unitConversion15.Add(0xac, new Tuple<float, UnitConversionMethod>(1000f, UnitConversionMethod.Scalar));
            this.UnitConversionTables.Add("GSVConversion", unitConversion15);
        }

        /// <summary>
        /// Returns the (factor, method) entry for a code in a named table, or null when the code is
        /// not in that table. The table indexer throws KeyNotFoundException for an unknown table
        /// name, which is why ConvertToCommon checks the name with ContainsKey before calling this.
        /// </summary>
        private Tuple<float, UnitConversionMethod> GetConversionMethod(string conversionTableKey, int unitCode)
        {
            // Dictionary<string, ...> with the default comparer is case-sensitive, so the name
            // must match exactly, for example "PressureConversion".
            Dictionary<int, Tuple<float, UnitConversionMethod>> unitConversionMethods = this.UnitConversionTables[conversionTableKey];
            if (unitConversionMethods.ContainsKey(unitCode))
            {
                return unitConversionMethods[unitCode];
            }
            // Null is the signal ConvertToCommon uses to return the value unchanged.
            return null;
        }

        /// <summary>
        /// Applies the formula conversions for the codes marked Function in the tables: 33 and 34
        /// (0x21 and 0x22 in the temperature table) and 104 (0x68 in the density table). ToCommon
        /// uses one formula and any other conversionType uses its inverse. The function is chosen
        /// only by unitCode, not by table.
        /// </summary>
        private double FunctionConversion(UnitConversionType conversionType, int unitCode, double value)
        {
            // Any code without a case below falls through the switch and returns the input as is.
            double convertedValue = value;

            switch (unitCode)
            {
                // Linear conversion with an offset of 32 and a scale of 1.8. ToCommon with 212
                // gives (212 - 32) / 1.8 = 100. The reverse direction with 100 gives 100 * 1.8f +
                // 32, about 212. The float literal 1.8f widens to 1.7999999523162842, so the
                // reverse result can differ from 212 in the last digits.
                case 33:
                    if (conversionType == UnitConversionType.ToCommon)
                        convertedValue = (value - 32.0) / 1.8;
                    else
                        convertedValue = (value * 1.8f) + 32.0;
                    break;
                // Same shape as case 33, with an offset of 491.67 instead of 32. ToCommon with
                // 671.67 gives (671.67 - 491.67) / 1.8, about 100. The reverse direction with 100
                // gives about 671.67.
                case 34:
                    if (conversionType == UnitConversionType.ToCommon)
                        convertedValue = (value - 491.67f) / 1.8f;
                    else
                        convertedValue = (value * 1.8f) + 491.67f;
                    break;
                // Reciprocal conversion: ToCommon computes 141.36019897460938 / (value + 131.5),
                // and the reverse computes 141.36019897460938 / value - 131.5. For example,
                // ToCommon with 10 gives about 0.99901, and the reverse with 1 gives about 9.8602.
                case 104:
                    if (conversionType == UnitConversionType.ToCommon)
                    {
                        // At -131.5 the denominator would be zero. Double division would return
                        // infinity rather than throw, so 0 is returned instead.
                        if (value == -131.5)
                        {
                            convertedValue = 0.0;
                        }
                        else
                        {
                            // Inputs just above -131.5 give very large results, and inputs below
                            // it give negative results. Only the reverse direction clamps its
                            // output.
                            convertedValue = 141.36019897460938 / (value + 131.5);
                        }
                    }
                    else
                    {
                        // A common value of 0 would divide by zero, so it maps straight to the
                        // 9999 ceiling.
                        if (value == 0.0)
                        {
                            convertedValue = 9999.0;
                        }
                        else
                        {
                            convertedValue = (141.36019897460938 / value) - 131.5;
                        }
                        // Small positive inputs give large outputs, so the result is capped. For
                        // example, 0.01 gives about 14136.02 - 131.5 = 14004.52, which becomes
                        // 9999. Negative inputs, such as -1 giving about -272.86, are not limited.
                        if (convertedValue > 9999.0)
                        {
                            convertedValue = 9999.0;
                        }
                    }
                    break;
            }
            // The result is the input unchanged for any code not handled above.
            return convertedValue;
        }

        /// <summary>
        /// Public entry point for both directions: conversionType ToCommon converts from the code's
        /// unit into the table's common unit, and any other value converts back. It never throws
        /// for an unknown table or code; it returns the value unchanged instead. The float factors
        /// widen to double before the arithmetic, so results carry float rounding. For example,
        /// 1000 * 0.001f gives 1.0000000474974513.
        /// </summary>
        public double ConvertToCommon(UnitConversionType conversionType, int unitCode, double value, string conversionTable)
        {
            double convertedValue = value;
            // This guard also keeps GetConversionMethod from hitting the dictionary indexer with
            // an unknown name.
            if (!this.UnitConversionTables.ContainsKey(conversionTable))
                return convertedValue;

            Tuple<float, UnitConversionMethod> unitConversionMethod = this.GetConversionMethod(conversionTable, unitCode);
            // An unknown code in a known table is treated like NONE.
            if (unitConversionMethod == null)
                return convertedValue;
            switch (unitConversionMethod.Item2)
            {
                // The stored factor is ignored, so the result equals the input in both directions.
                case UnitConversionMethod.NONE:
                    convertedValue = value;
                    break;

                // Adds the stored offset toward the common unit and subtracts it on the way back,
                // so the two directions invert each other.
                case UnitConversionMethod.Bias:
                    if (conversionType == UnitConversionType.ToCommon)
                        convertedValue = value + unitConversionMethod.Item1;
                    else
                        convertedValue = value - unitConversionMethod.Item1;
                    break;

                // Multiplies toward the common unit and divides on the way back. Every Scalar
                // factor in the tables is nonzero, so the division is always defined. For example,
                // with factor 3600, ToCommon on 2 gives 7200 and the reverse on 7200 gives 2.
                case UnitConversionMethod.Scalar:
                    if (conversionType == UnitConversionType.ToCommon)
                        convertedValue = value * unitConversionMethod.Item1;
                    else
                        convertedValue = value / unitConversionMethod.Item1;
                    break;

                // The formula depends only on unitCode. The stored factor is not passed on.
                case UnitConversionMethod.Function:
                    convertedValue = this.FunctionConversion(conversionType, unitCode, value);
                    break;
            }
            // A method value without a case above also leaves the input unchanged.
            return convertedValue;
        }
    }
}
