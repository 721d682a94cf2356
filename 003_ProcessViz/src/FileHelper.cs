/*
 * Adds an extension to a path held in the caller's variable, unless the path already ends with it.
 */
using System;
using System.Threading;

namespace ProcessViz
{
    public static class FileHelper
    {
        #region Methods

        /// <summary>
        /// Appends the file extension to the file.
        /// </summary>
        /// <param name="extension">The extension.</param>
        /// <param name="filePath">The file path.</param>
        public static void AppendFileExtension(string extension, ref string filePath)
        {
            // The comparison ignores case, so "DATA.CSV" with ".csv" is left alone, while "data"
            // becomes "data.csv".
            if (!filePath.EndsWith(extension, true, Thread.CurrentThread.CurrentCulture))
            {
                filePath = filePath + extension;
            }
        }

        #endregion
    }
}
