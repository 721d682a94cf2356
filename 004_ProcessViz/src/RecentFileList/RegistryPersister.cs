/*
 * The list of recently opened projects, most recent first, kept in the current user's registry
 * (values File1, File2, ... of HKEY_CURRENT_USER\Software\ProcessViz\RecentFileList). A path is in
 * the list once; inserting it again moves it to the front. Windows only.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace RecentFileList
{
    public class RegistryPersister
    {
        private const string KeyPath = @"Software\ProcessViz\RecentFileList";

        /// <summary>
        /// The most recent paths, at most max of them.
        /// </summary>
        public List<string> RecentFiles(int max)
        {
            List<string> files = Load();
            return files.GetRange(0, Math.Min(Math.Max(max, 0), files.Count));
        }

        /// <summary>
        /// Puts the path at the front of the list and keeps at most max paths.
        /// </summary>
        public void InsertFile(string filepath, int max)
        {
            List<string> files = Load();
            int count = files.Count;
            files.RemoveAll(file => string.Equals(file, filepath, StringComparison.OrdinalIgnoreCase));
            files.Insert(0, filepath);
            Save(files, max, count);
        }

        /// <summary>
        /// Takes the path out of the list and keeps at most max paths.
        /// </summary>
        public void RemoveFile(string filepath, int max)
        {
            List<string> files = Load();
            int count = files.Count;
            files.RemoveAll(file => string.Equals(file, filepath, StringComparison.OrdinalIgnoreCase));
            Save(files, max, count);
        }

        private static List<string> Load()
        {
            var files = new List<string>();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                string file;
                while (key != null && !string.IsNullOrEmpty(file = key.GetValue("File" + (files.Count + 1)) as string))
                {
                    files.Add(file);
                }
            }
            return files;
        }

        private static void Save(List<string> files, int max, int storedCount)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                int kept = Math.Min(Math.Max(max, 0), files.Count);
                for (int i = 0; i < Math.Max(kept, storedCount); i++)
                {
                    if (i < kept)
                    {
                        key.SetValue("File" + (i + 1), files[i]);
                    }
                    else
                    {
                        key.DeleteValue("File" + (i + 1), false);
                    }
                }
            }
        }
    }
}
