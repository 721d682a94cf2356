namespace SOLRELIO.Localization
{
    /// <summary>
    /// The IResourceEditor interface.
    /// </summary>
    public interface IResourceEditor
    {
        /// <summary>
        /// Resource editor.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="text">The text.</param>
        void SetString(string key, string text);

        /// <summary>
        ///  Save resource editor.
        /// </summary>
        void Save();
    }
}
