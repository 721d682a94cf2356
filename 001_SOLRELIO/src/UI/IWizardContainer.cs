namespace SOLRELIO.UI
{
    /// <summary>
    /// The container that shows the pages of a wizard.
    /// </summary>
    public interface IWizardContainer
    {
    }
}
