/*
 * Dialog for choosing the interface language. When loaded, it applies its labels, fills the combo
 * box from the language settings file and preselects the entry whose code matches
 * DVTSettings.Language. OK on a different language shows that language's own warning text, and
 * only if the user confirms does it store the new code and pass it to the resource provider.
 * Cancel, or OK on the unchanged language, just closes.
 */
using SOLRELIO.Localization;
using NLog;
using ProcessViz.Infrastructure;
using System;
using System.Collections.Generic;
using System.Windows;
using Desktop = ProcessViz.Desktop;
namespace ProcessViz
{
    /// <summary>
    /// Interaction logic for ProcessVizLanguageOptions.xaml
    /// </summary>
    public partial class ProcessVizLanguageOptions : System.Windows.Window
    {
        /// <summary>
        /// Instance Varibles
        ///  </summary>
        private IResourceProvider ResourceProvider;

        /// <summary>
        /// Selected Language
        /// </summary>
        private string SelectedLanguage;

        /// <summary>
        /// Filled by LoadLanguages and bound as the combo box source, which shows each entry's
        /// Label.
        /// </summary>
        List<ApplicationLanguage> langList = new List<ApplicationLanguage>();

        readonly Logger log = LogManager.GetCurrentClassLogger();

        public ProcessVizLanguageOptions(IResourceProvider resourceProvider)
        {
            InitializeComponent();
            ResourceProvider = resourceProvider;
            this.Loaded += ProcessVizLanguageOptions_Loaded;
        }

        private void ProcessVizLanguageOptions_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a provider, the title, the button captions and the caption text stay empty.
            if (ResourceProvider != null)
                ApplyLabels();

            LoadLanguages();

            string currentLanguageCode = DVTSettings.Language;

            // If several entries share the stored code, the last one wins. If none matches,
            // nothing is selected and SelectedLanguage stays null.
            langList.ForEach((L) =>
            {
                if (L.Code == currentLanguageCode)
                {
                    processVizLanguageOptions.SelectedValue = L;
                    // Name of the language in effect when the dialog opened; btnOk_Click compares
                    // against it to decide whether anything changed.
                    SelectedLanguage = L.Name;
                }
            });
        }

        /// <summary>
        /// Applies the labels.
        /// </summary>
        public void ApplyLabels()
        {
            this.Title = ResourceProvider.GetString("Title");
            btnOk.Content = ResourceProvider.GetString("OK");
            btnCancel.Content = ResourceProvider.GetString("Cancel");
            processVizLanguage.Text = ResourceProvider.GetString("Language");
        }

        /// <summary>
        /// Loads the languages.
        /// </summary>
        private void LoadLanguages()
        {
            try
            {
                var iterator = InternalizationXmlHandler.Singleton.GetRootIterator();

                while (iterator.MoveNext())
                {
                    ApplicationLanguage lang = new ApplicationLanguage();

                    // GetAttribute returns an empty string for a missing attribute, so incomplete
                    // elements still produce entries.
                    lang.Name = iterator.Current.GetAttribute("name", "");
                    lang.Code = iterator.Current.GetAttribute("code", "");
                    lang.Label = iterator.Current.GetAttribute("label", "");
                    lang.WarningMessage = iterator.Current.GetAttribute("warningMessage", "");
                    lang.OKButtonLabel = iterator.Current.GetAttribute("okButtonLabel", "");

                    langList.Add(lang);
                }

                // Reached only if every element was read. An exception, including one from a null
                // iterator, leaves the list unbound and is logged.
                processVizLanguageOptions.ItemsSource = langList;
            }
            catch (Exception e)
            {
                log.Error("ProcessVizLanguageOptions : Exception occured while loading LanguageSettings.xml file" + e);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            ApplicationLanguage lang = new ApplicationLanguage();

            // Null when nothing is selected, and in that case the dialog simply closes.
            lang = processVizLanguageOptions.SelectedValue as ApplicationLanguage;

            if (lang != null && SelectedLanguage != lang.Name)
            {
                // Any answer other than OK returns below and leaves the dialog open.
                if (Desktop.DVTMessageBox.Show(lang.WarningMessage, ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OKCancel, MessageBoxImage.Asterisk, DVTMessageBoxResults.Cancel) == DVTMessageBoxResults.OK)
                {
                    // The setting is written first, so if the provider fails to switch language,
                    // the failure is logged and the stored code is kept.
                    DVTSettings.Language = lang.Code;
                    try
                    {
                        ResourceProvider.LanguageChange = lang.Code;
                    }
                    catch (Exception ex)
                    {
                        log.Error("ProcessVizLanguageOptions : Exception occured on Language Change" + ex);
                    }
                }
                else
                {
                    return;
                }

            }
            this.Close();
        }
    }
}
