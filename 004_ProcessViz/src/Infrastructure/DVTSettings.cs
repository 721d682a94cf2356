/*
 * Settings of the program, kept between runs and shared by its running instances: one file of
 * name=value lines (Settings.txt in the program's folder of the user's local application data).
 * Every read looks in the file and every write saves it at once, so that an instance sees what
 * another one wrote. A setting never written reads as its default. RemoveCurrentInstance takes out
 * what this process wrote about itself (the header with its process id, the restriction id).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ProcessViz.Infrastructure
{
    public static class DVTSettings
    {
        private static readonly object _Lock = new object();
        private static string _SettingsFile;

        /// <summary>
        /// The settings file.
        /// </summary>
        public static string SettingsFile
        {
            get { return _SettingsFile ?? (_SettingsFile = Path.Combine(SpecialDirectory.GetDataVizAppDir(), "Settings.txt")); }
            set { _SettingsFile = value; }
        }

        /// <summary>Culture name of the user interface language.</summary>
        public static string Language
        {
            get { return Get("Language", "en-US"); }
            set { Set("Language", value); }
        }

        /// <summary>Process id of the instance that reached the instance limit, "0" when none.</summary>
        public static string RestrictionId
        {
            get { return Get("RestrictionId", "0"); }
            set { Set("RestrictionId", value); }
        }

        public static string ProcessVizLicensed
        {
            get { return Get("ProcessVizLicensed", "False"); }
            set { Set("ProcessVizLicensed", value); }
        }

        /// <summary>Window title and process id of the shell, joined by a comma.</summary>
        public static string Header
        {
            get { return Get("Header", string.Empty); }
            set { Set("Header", value); }
        }

        /// <summary>Number of sections of the document being split into sections.</summary>
        public static string SectionsCount
        {
            get { return Get("SectionsCount", "0"); }
            set { Set("SectionsCount", value); }
        }

        /// <summary>"true" while a section is being opened from the sections list.</summary>
        public static string SectionByTab
        {
            get { return Get("SectionByTab", "false"); }
            set { Set("SectionByTab", value); }
        }

        public static WindowSettings LandingWindowSize { get; } = new WindowSettings("LandingWindowSize");

        public static WindowSettings ChartPlotterPosition { get; } = new WindowSettings("ChartPlotterPosition");

        public static WindowSettings DataAnalysisViewSettings { get; } = new WindowSettings("DataAnalysisViewSettings");

        /// <summary>
        /// Removes the header and the restriction id when this process wrote them.
        /// </summary>
        public static void RemoveCurrentInstance()
        {
            string processId = Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture);
            lock (_Lock)
            {
                Dictionary<string, string> values = Read();
                string header;
                if (values.TryGetValue("Header", out header) && header.EndsWith("," + processId))
                {
                    values.Remove("Header");
                }
                string restrictionId;
                if (values.TryGetValue("RestrictionId", out restrictionId) && restrictionId == processId)
                {
                    values.Remove("RestrictionId");
                }
                Write(values);
            }
        }

        internal static string Get(string name, string defaultValue)
        {
            lock (_Lock)
            {
                string value;
                return Read().TryGetValue(name, out value) ? value : defaultValue;
            }
        }

        internal static void Set(string name, string value)
        {
            lock (_Lock)
            {
                Dictionary<string, string> values = Read();
                values[name] = value ?? string.Empty;
                Write(values);
            }
        }

        private static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(SettingsFile))
            {
                foreach (string line in File.ReadAllLines(SettingsFile))
                {
                    int separator = line.IndexOf('=');
                    if (separator > 0)
                    {
                        values[line.Substring(0, separator)] = line.Substring(separator + 1);
                    }
                }
            }
            return values;
        }

        private static void Write(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            File.WriteAllLines(SettingsFile, values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    /// <summary>
    /// Size and place of a window or panel, kept under its name in the settings. A value never
    /// written reads as NaN (WPF's automatic size and place) and IsMaximized as false.
    /// </summary>
    public class WindowSettings
    {
        private readonly string _Name;

        public WindowSettings(string name)
        {
            _Name = name;
        }

        public bool IsMaximized
        {
            get { return Convert.ToBoolean(DVTSettings.Get(_Name + ".IsMaximized", "false")); }
            set { DVTSettings.Set(_Name + ".IsMaximized", value.ToString()); }
        }

        public double Width
        {
            get { return GetDouble("Width"); }
            set { SetDouble("Width", value); }
        }

        public double Height
        {
            get { return GetDouble("Height"); }
            set { SetDouble("Height", value); }
        }

        public double Left
        {
            get { return GetDouble("Left"); }
            set { SetDouble("Left", value); }
        }

        public double Top
        {
            get { return GetDouble("Top"); }
            set { SetDouble("Top", value); }
        }

        private double GetDouble(string name)
        {
            double value;
            return double.TryParse(DVTSettings.Get(_Name + "." + name, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : double.NaN;
        }

        private void SetDouble(string name, double value)
        {
            DVTSettings.Set(_Name + "." + name, value.ToString("R", CultureInfo.InvariantCulture));
        }
    }
}
