/*
 * Folders of the program. A temporary folder is made under the system's temporary folder with a
 * name holding "ProcessVizTemp", which the shell deletes on close and the recent-file list skips.
 * The program's own folder, ProcessViz under the user's local application data, holds what is kept
 * between runs.
 */
using System;
using System.IO;

namespace ProcessViz.Infrastructure
{
    public static class SpecialDirectory
    {
        /// <summary>
        /// Creates a new, empty temporary folder and returns its path.
        /// </summary>
        public static string CreatTempFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "ProcessVizTemp" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// The program's folder in the user's local application data, created when missing.
        /// </summary>
        public static string GetDataVizAppDir()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ProcessViz");
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
