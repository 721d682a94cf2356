namespace SOLRELIO.Localization
{
    /// <summary>
    /// The localizable interface.
    /// </summary>
    public interface ILocalizable
    {
        void OnCultureChanged(string culture);
    }
}
