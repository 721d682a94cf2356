/*
 * Declares enumerations for unit conversion methods, with explicit numeric values, and for unit
 * conversion types.
 */
namespace DVT
{
    public enum UnitConversionMethod
    {
        NONE = 0,
        Scalar = 1,
        Bias = 2,
        Function = 3,
    };
    public enum UnitConversionType
    {
        Standard,
        User,
        ToCommon
    }
}
