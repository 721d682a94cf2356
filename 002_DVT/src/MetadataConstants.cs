/*
 * Holds the marker texts that the trend parser searches for in metadata lines: TAG: and Model:,
 * plus the SM, SSN and DST checks.
 */
using SOLRELIO.Common;
using SOLRELIO.Configuration;
namespace DVT
{
    public static class MetadataConstants
    {
        public const string TAG = "TAG:";
        public const string Model = "Model:";
        public const string DST = "DST";
        public const string SM = "SM";
        public const string SSN = "SSN";
    }
}
