/*
 * An entry of the launch screen's list of extra files (ExtraValidFiles), shown with the extra-files
 * warning.
 */
namespace ProcessViz.Desktop
{
    public class ExtraFileWarning
    {
    }
}
