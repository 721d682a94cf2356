/*
 * Resolves the folder the executing assembly was loaded from and builds absolute paths under it by
 * joining a relative path with a backslash. The folder is computed on first use and cached in a
 * static field, so every later call returns the same string.
 */
using DPI.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ProcessViz.Infrastructure
{
    public static class DVTAppPath
    {
        #region Instance Variables

        private static string _ApplicationPath;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the command line input parameters.
        /// </summary>
        /// <value>The string array containing the input parameters.</value>
        public static string[] Args { get; set; }

        /// <summary>
        /// Gets the application path.
        /// </summary>
        /// <value>The application path.</value>
        public static string ApplicationPath
        {
            get
            {
                // Computed only once. The directory taken from the code base URI can carry a
                // "file:\" prefix, for example "file:\C:\Tools", and the check below strips it to
                // "C:\Tools".
                if (string.IsNullOrEmpty(_ApplicationPath))
                {
                    _ApplicationPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                }
                if (_ApplicationPath.Contains(@"file:\"))
                {
                    _ApplicationPath = _ApplicationPath.Replace(@"file:\", "");
                }
                return _ApplicationPath;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the absolute path.
        /// </summary>
        /// <param name="relativePath">The relative path.</param>
        /// <returns>The absolute path as string</returns>
        public static string GetAbsoultePath(string relativePath)
        {
            Guard.StringNotNullOrEmpty(relativePath, "relativePath");
            // Only one leading slash or backslash is dropped. So "\Repositories\A.xml" becomes the
            // application folder plus "\Repositories\A.xml", with no doubled separator.
            if (relativePath.StartsWith("\\") || relativePath.StartsWith("/"))
                relativePath = relativePath.Remove(0, 1);
            return ApplicationPath + "\\" + relativePath;
        }

        #endregion
    }
}
