namespace SOLRELIO.UI
{
    /// <summary>
    /// The wizard a method page belongs to.
    /// </summary>
    public interface IWizard
    {
    }
}
