namespace SOLRELIO.Localization {
    /// <summary>
    /// The resource provider culture interface.
    /// </summary>
    public interface IResourceProviderCulture {
        /// <summary>
        /// Sets the culture of the resource provider.
        /// </summary>
        /// <param name="culture">The culture.</param>
        void SetCurrentUICulture(string culture);
    }
}
