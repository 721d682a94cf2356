/*
 * Loads and saves five multiplier settings held as key/value entries under appSettings in
 * ProcessViz.dll.config, which sits in the folder of the executing assembly. The constructor reads
 * the file at once and copies each recognised entry into a string property. The UI can then edit
 * those properties and call WriteValuesForTheConfigurationFields to push them back into the same
 * entries and save the file. IsClean reports whether the last read or write found the file; when
 * the file is missing, an error box is shown and IsClean is false.
 */
using SOLRELIO.Localization;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;


namespace ProcessViz.Desktop
{
    class ConfigurationSettingsVM
    {
        private readonly IResourceProvider ResourceProvider;
        /// <summary>
        /// Resolved once per instance, and both read and write append the same file name to this
        /// folder, so they always touch the same file.
        /// </summary>
        private readonly string installationPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// True after a read or write that found the config file and false when it was missing; it
        /// does not tell whether any key matched.
        /// </summary>
        public bool IsClean { get; set; }
        /// <summary>
        /// Each of these five properties holds the raw text of one appSettings value; nothing is
        /// parsed as a number, so the string is written back exactly as set.
        /// </summary>
        public string FileMul5700Value { get; set; }
        public string ProlinkMulValue { get; set; }
        public string TotalizerMulValue { get; set; }
        public string ModcomMulValue { get; set; }
        public string HistDataFileMulValue { get; set; }


        public ConfigurationSettingsVM(IResourceProvider resourceProvider)
        {
            ResourceProvider = resourceProvider;
            ReadValuesForTheConfigurationFields();

        }

        /// <summary>
        /// Runs from the constructor, so a missing file shows its error box while the view model is
        /// still being built.
        /// </summary>
        private void ReadValuesForTheConfigurationFields()
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(installationPath + "\\ProcessViz.dll.config"))
            {
                doc.Load(installationPath + "\\ProcessViz.dll.config");

                // Only add elements that carry both a key and a value attribute pass the where
                // clause; any others are ignored.
                var appSettingsNodeAttributes =
                                        from XmlNode aNode in doc.SelectNodes("/configuration/appSettings/add")
                                        let valueAttribute = aNode.Attributes["value"]
                                        let keyAttribute = aNode.Attributes["key"]
                                        where valueAttribute != null && keyAttribute != null
                                        let currentValue = valueAttribute.Value
                                        let currentkey = keyAttribute.Value
                                        select new
                                        {
                                            currentValue,
                                            currentkey
                                        };
                foreach (var element in appSettingsNodeAttributes)
                {
                    string currentValue = element.currentValue;
                    string currentkey = element.currentkey;

                    // Empty values are skipped, so a property keeps its prior value (null on a
                    // first read) when the file holds an empty string for its key.
                    if (!string.IsNullOrEmpty(currentValue))
                    {
                        // Key matching is exact and case-sensitive, and unknown keys fall through
                        // untouched; if a key appears twice the last entry wins, so two
                        // ProlinkMultiplier lines holding 2 and then 4 leave ProlinkMulValue as 4.
                        switch (currentkey)
                        {
                            case "5700FileMultiplier":
                                FileMul5700Value = currentValue;
                                break;
                            case "ProlinkMultiplier":
                                ProlinkMulValue = currentValue;
                                break;
                            case "TotalizerMultiplier":
                                TotalizerMulValue = currentValue;
                                break;
                            case "MODComMultiplier":
                                ModcomMulValue = currentValue;
                                break;
                            case "HistorianDataFileMultiplier":
                                HistDataFileMulValue = currentValue;
                                break;
                        }

                    }
                }
                IsClean = true;
            }
            else
            {
                DVTMessageBox.Show(ResourceProvider.GetString("FileExistPopup"), ResourceProvider.GetString("ConfigurationPopup"), DVTMessageBoxButtons.OK, MessageBoxImage.Error);
                IsClean = false;
            }

        }

        /// <summary>
        /// Reloads the current document so that entries and attributes this class does not manage
        /// are kept, then overwrites only the value attributes of the five known keys.
        /// </summary>
        public void WriteValuesForTheConfigurationFields()
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(installationPath + "\\ProcessViz.dll.config"))
            {
                doc.Load(installationPath + "\\ProcessViz.dll.config");

                var appSettingsNodeAttributes =
                                #region assignment to variables
                                        from XmlNode aNode in doc.SelectNodes("/configuration/appSettings/add")
                                        let valueAttribute = aNode.Attributes["value"]
                                        let keyAttribute = aNode.Attributes["key"]
                                        where valueAttribute != null && keyAttribute != null
                                        let currentValue = valueAttribute.Value
                                        let currentkey = keyAttribute.Value
                                        select new
                                        {
                                            // The attribute node itself is kept so the loop can
                                            // assign to it; assigning edits the loaded
                                            // XmlDocument, which Save later writes out.
                                            nodeAttribute = valueAttribute,
                                            currentValue,
                                            currentkey
                                        };
                #endregion
                foreach (var element in appSettingsNodeAttributes)
                {
                    XmlAttribute attribute = element.nodeAttribute;
                    string currentValue = element.currentValue;
                    string currentkey = element.currentkey;

                    // An entry whose value is currently empty is left alone, so a key that is
                    // blank in the file is never filled in here, even if its property has been
                    // set.
                    if (!string.IsNullOrEmpty(currentValue))
                    {
                        switch (currentkey)
                        {
                            case "5700FileMultiplier":
                                attribute.Value = FileMul5700Value.ToString();
                                break;
                            case "ProlinkMultiplier":
                                attribute.Value = ProlinkMulValue.ToString();
                                break;
                            case "TotalizerMultiplier":
                                attribute.Value = TotalizerMulValue.ToString();
                                break;
                            case "MODComMultiplier":
                                attribute.Value = ModcomMulValue.ToString();
                                break;
                            case "HistorianDataFileMultiplier":
                                attribute.Value = HistDataFileMulValue.ToString();
                                break;
                        }
                    }
                }

                IsClean = true;
                // The edits above exist only in memory until this call writes them to disk.
                doc.Save(installationPath + "\\ProcessViz.dll.config");
            }
            else
            {
                DVTMessageBox.Show(ResourceProvider.GetString("FileExistPopup"), ResourceProvider.GetString("ConfigurationPopup"), DVTMessageBoxButtons.OK, MessageBoxImage.Error);
                IsClean = false;
            }
        }
    }
}
