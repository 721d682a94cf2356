/*
 * Resolves paths relative to an application folder and reads files there. Every reader method goes
 * through GetFileAbsoultePath, and a missing file is reported by an empty or null result rather
 * than an exception.
 */
using System;
using System.IO;
using SOLRELIO.Util;

namespace SOLRELIO.Core
{  
    /// <summary>
    /// 
    /// </summary>
    public class SOLRELIOPackage : IDPIPackage
    {
        private string _AppPath;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="appPath"></param>
        public SOLRELIOPackage(string appPath)
        {
            this._AppPath = appPath;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public string GetFileAbsoultePath(string relativePath)
        {
            Guard.StringNotNullOrEmpty(relativePath, "relativePath");
            // Leading backslashes are stripped because Path.Combine returns the second path
            // unchanged when it is rooted; this way \Data\a.xml resolves to Data\a.xml under the
            // application path.
            if (relativePath.StartsWith(@"\"))
            {
                relativePath = relativePath.TrimStart(new char[] { '\\' });
            }

            return Path.Combine(this._AppPath, relativePath);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public StreamReader GetFileStreamReader(string relativePath)
        {
            string filePath = GetFileAbsoultePath(relativePath);

            StreamReader result = null;
            if (File.Exists(filePath))
            {
                // The caller owns the returned reader and must dispose it; null means the file
                // wasn't found.
                result = new StreamReader(filePath);
            }

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public string GetFileContent(string relativePath)
        {
            string result = string.Empty;
            string filePath = GetFileAbsoultePath(relativePath);

            // A missing file gives an empty string, the same result as an empty file.
            if (File.Exists(filePath))
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    result = reader.ReadToEnd();
                }
            }

            return result;
        }

        public byte[] GetFileBinaryData(string relationPath)
        {
            byte[] result = null;
            string filePath = GetFileAbsoultePath(relationPath);

            if (File.Exists(filePath))
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Copies the raw bytes of the underlying stream before the reader decodes
                        // anything, so no text encoding is applied; a missing file gives null.
                        reader.BaseStream.CopyTo(ms);
                        result = ms.ToArray();
                    }
                }
            }

            return result;
        }  

        public string AppplicationPath
        {
            get { return _AppPath; }
            set { _AppPath = value; }
        }
    }
}
