/*
 * Appends an extension to a path unless the path already ends with it, comparing
 * case-insensitively under the current culture: report.CSV with .csv is left unchanged.
 */
using System;
using System.Threading;
namespace SOLRELIO.Application
{
    public static class FileHelper
    {
        public static void AppendFileExtension(string extension, ref string filePath)
        {
            if (!filePath.EndsWith(extension, true, Thread.CurrentThread.CurrentCulture))
            {
                filePath = filePath + extension;
            }
        }
    }
}
