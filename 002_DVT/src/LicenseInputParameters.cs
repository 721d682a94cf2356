/*
 * Holds fixed default values for license request fields. Every value, numeric ones included, is
 * stored as text, and several are empty strings.
 */
namespace DVT
{
    /// <summary>
    /// Constants
    /// </summary>
    public static class LicenseInputParameters
    {
        public const string Comments = "";
        public const string CustomerName = "";
        public const string EmailID = "";
        public const string Level = "0";
        public const string NumberOfCopies = "1";
        public const string Options = "1";
        public const string RestrictionCount = "-1";
        public const string RestrictionType = "0";
       public const string SoftwareType = "ProcessViz";
        public const string UserName = "";
        public const string Reason = "";
    }
}
