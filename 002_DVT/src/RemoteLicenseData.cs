using System.Net.NetworkInformation;

namespace DVT
{
    /// <summary>
    /// Encapsulates Remote Licenses
    /// </summary>
    public static class VelledexLicenseUrl
    {
        public const string URL = "licensing.example";
        public const string SiteURL = "https://licensing.example";
    }

    /// <summary>
    /// Encapsulates flow support email
    /// </summary>
    public static class VelledexSupportEmail
    {
        public const string Email = "support@vendor.example";
        public const string EmailAddress = "mailto:support@vendor.example";
    }
}
