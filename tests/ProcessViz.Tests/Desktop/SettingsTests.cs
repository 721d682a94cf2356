/*
 * Checks that the settings, once pointed at a fresh file, start from their defaults, keep written
 * values, and lose only this instance's header when it closes. In the finally block, the previous
 * settings file is restored and the temporary folder is deleted.
 */
using System.Diagnostics;
using System.IO;
using ProcessViz.Infrastructure;
using Xunit;

namespace ProcessViz.Tests.Desktop
{
    /// <summary>
    /// The program's settings: kept in a file between runs and shared by the running instances,
    /// and the instance's own entries removed when it closes.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void SettingsPersistAndAClosingInstanceRemovesOnlyItsOwnEntries()
        {
            // A random folder holds no settings file yet, so the defaults asserted next apply.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string previous = DVTSettings.SettingsFile;
            try
            {
                DVTSettings.SettingsFile = Path.Combine(folder, "Settings.txt");
                Assert.Equal("en-US", DVTSettings.Language);
                Assert.True(double.IsNaN(DVTSettings.LandingWindowSize.Width));

                DVTSettings.Language = "de-DE";
                DVTSettings.LandingWindowSize.Width = 812.5;
                DVTSettings.LandingWindowSize.IsMaximized = true;
                // The header and restriction id both end with this process's id, which ties them
                // to this instance.
                string id = Process.GetCurrentProcess().Id.ToString();
                DVTSettings.Header = "ProcessViz - a.dvp," + id;
                DVTSettings.RestrictionId = "1" + id;

                // Afterwards, only the header is emptied, while the language, window size and
                // restriction id are kept.
                DVTSettings.RemoveCurrentInstance();

                Assert.Equal("de-DE", DVTSettings.Language);
                Assert.Equal(812.5, DVTSettings.LandingWindowSize.Width);
                Assert.True(DVTSettings.LandingWindowSize.IsMaximized);
                Assert.Equal(string.Empty, DVTSettings.Header);
                Assert.Equal("1" + id, DVTSettings.RestrictionId);
            }
            finally
            {
                // The previous file is restored even when an assertion fails, so later tests do
                // not use the temporary file.
                DVTSettings.SettingsFile = previous;
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
