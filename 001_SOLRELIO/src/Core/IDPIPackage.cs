using System.IO;
namespace SOLRELIO.Core
{
    /// <summary>
    /// SOLRELIOPackage details for the corresponding device.
    /// </summary>
    public interface IDPIPackage
    {
        /// <summary>
        /// Gets or sets the App pplication path.
        /// </summary>
        /// <value>
        /// The application path.
        /// </value>
        string AppplicationPath { get; set; }
 
        /// <summary>
        /// Gets the absolute file path.
        /// </summary>
        /// <param name="relativePath">The relative path.</param>
        /// <returns>absoulte file path</returns>
        string GetFileAbsoultePath(string relativePath);
        /// <summary>
        /// Gets the file stream reader.
        /// </summary>
        /// <param name="relativePath">The relative path.</param>
        /// <returns>File Stream reader</returns>
        StreamReader GetFileStreamReader(string relativePath);
        /// <summary>
        /// Gets the file content.
        /// </summary>
        /// <param name="relativePath">The relative path.</param>
        /// <returns>File content.</returns>
        string GetFileContent(string relativePath);
        /// <summary>
        /// Gets the file binary data.
        /// </summary>
        /// <param name="relationPath">The relation path.</param>
        /// <returns>Binary value.</returns>
        byte[] GetFileBinaryData(string relationPath);
    }
}
