/*
 * Shared labels for the message box buttons; only the Apply and Discard labels are read by the
 * window.
 */
using System.ComponentModel;

namespace SOLRELIO.Windows
{
    public static class DPIMessageBoxButton
    {
        /// <summary>
        /// DefaultValue is metadata only; each label stays null until code assigns it.
        /// </summary>
        [DefaultValue("OK")]
        public static string btn_OK { get; set; }

        [DefaultValue("Cancel")]
        public static string btn_Cancel { get; set; }

        [DefaultValue("Yes")]
        public static string btn_Yes { get; set; }

        [DefaultValue("No")]
        public static string btn_No { get; set; }

        [DefaultValue("Apply")]
        public static string btn_Apply { get; set; }

        [DefaultValue("Discard")]
        public static string btn_Discard { get; set; }

    }
}
