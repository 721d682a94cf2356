using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace ProcessViz.Tests
{
    /// <summary>
    /// The library's log and the program's settings go to the user's local application data; for
    /// the tests that folder (XDG_DATA_HOME on Linux) is one under the temporary folder.
    /// </summary>
    internal static class TempHome
    {
        [ModuleInitializer]
        internal static void Initialize()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ProcessViz.Tests")).FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        }
    }
}
