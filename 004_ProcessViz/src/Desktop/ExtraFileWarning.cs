/*
 * An entry of the launch screen's list of extra files (ExtraValidFiles): a valid data file of an
 * older device that was set aside and not loaded, listed by ExtraFileErrorMessage.
 */
namespace ProcessViz.Desktop
{
    public class ExtraFileWarning
    {
        public string FileName
        {
            get;
            set;
        }

        public ExtraFileWarning(string fileName)
        {
            this.FileName = fileName;
        }
    }
}
