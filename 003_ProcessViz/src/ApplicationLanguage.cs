/*
 * One language entry read from a Language element's attributes, shown in the list by its Label.
 */
namespace ProcessViz
{
    public class ApplicationLanguage
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public string Label { get; set; }
        public string WarningMessage { get; set; }
        public string OKButtonLabel { get; set; }
    }
}
