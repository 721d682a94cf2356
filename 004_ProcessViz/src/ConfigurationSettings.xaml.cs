/*
 * Code-behind for a dialog that edits five multiplier values held by ConfigurationSettingsVM. On
 * load it localizes the labels and copies the view model's values into the text boxes, or closes
 * at once if the view model is not IsClean. The text boxes accept only digits and one decimal
 * point, refuse copy, cut and paste, and turn their border red on key up when the text is not a
 * number up to 10. OK copies the space-stripped texts back to the view model and writes them only
 * when no box is red.
 */
using SOLRELIO.Localization;
using ProcessViz.Desktop;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ProcessViz
{
    public partial class ConfigurationSettings : Window
    {
        /// <summary>
        /// Kept for the Loaded handler and the tooltips; the view model gets the same provider in
        /// the constructor.
        /// </summary>
        private IResourceProvider ResourceProvider;
        private ConfigurationSettingsVM _ConfigurationSettings;

        public ConfigurationSettings(IResourceProvider resourceProvider)
        {
            InitializeComponent();
            _ConfigurationSettings = new ConfigurationSettingsVM(resourceProvider);
            ResourceProvider = resourceProvider;
            Loaded += ConfigurationSettingsOptions_Loaded;

        }

        private void ConfigurationSettingsOptions_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a provider no labels are set and no values are shown, and the window keeps
            // whatever its controls already hold.
            if (ResourceProvider != null)
            {
                ApplyLabels();
                ReadAndDisplayConfigValues();
            }
        }

        #region Helper Methods

        public void ApplyLabels()
        {
            //Configuration Settings
            Title = ResourceProvider.GetString("ConfigSettings");
            btnOk.Content = ResourceProvider.GetString("OK");
            btnCancel.Content = ResourceProvider.GetString("Cancel");
            FileMul5700.Content = ResourceProvider.GetString("5700FileMultiplier");
            ProlinkMul.Content = ResourceProvider.GetString("ProlinkMultiplier");
            TotalizerMul.Content = ResourceProvider.GetString("TotalizerMultiplier");
            MODComMul.Content = ResourceProvider.GetString("MODComMultiplier");
            HistDataFileMul.Content = ResourceProvider.GetString("HistorianDataFileMultiplier");
            noteLabel.Text = ResourceProvider.GetString("NoteLabelForConfigFile");
            NoteHeader.Header = ResourceProvider.GetString("NoteHeader");

        }

        #endregion

        #region Events

        #region Cancel Button

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
            this.Loaded -= ConfigurationSettingsOptions_Loaded;
        }

        #endregion

        #region Tooltip

        private void processViz5700FileMultiplierHelpString_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Reads the Name of the hovered control to pick which tooltip to fill. The text is
            // fetched on every mouse move, so it follows the current language, and unknown names
            // leave all tooltips untouched.
            var tag = (sender as DependencyObject).GetValue(FrameworkElement.NameProperty) as String;
            switch (tag)
            {
                case "FileMul5700Help":
                    FileMul5700Help.ToolTip = ResourceProvider.GetString("5700FileMultiplierHelpString");
                    break;
                case "ProlinkMulHelp":
                    ProlinkMulHelp.ToolTip = ResourceProvider.GetString("ProlinkMultiplierHelpString");
                    break;
                case "TotalizerMulHelp":
                    TotalizerMulHelp.ToolTip = ResourceProvider.GetString("TotalizerMultiplierHelpString");
                    break;
                case "MODComMulHelp":
                    MODComMulHelp.ToolTip = ResourceProvider.GetString("MODComMultiplierHelpString");
                    break;
                case "HistDataFileMulHelp":
                    HistDataFileMulHelp.ToolTip = ResourceProvider.GetString("HistorianDataFileMultiplierHelpString");
                    break;
            }
        }

        #endregion

        #region Configuration File

        private void ReadAndDisplayConfigValues()
        {
            // A view model that is not IsClean closes the dialog right after it loads.
            if (_ConfigurationSettings.IsClean)
            {
                FileMul5700TextBox.Text = _ConfigurationSettings.FileMul5700Value;
                ProlinkMulTextBox.Text = _ConfigurationSettings.ProlinkMulValue;
                TotalizerMulTextBox.Text = _ConfigurationSettings.TotalizerMulValue;
                MODComMulTextBox.Text = _ConfigurationSettings.ModcomMulValue;
                HistDataFileMulTextBox.Text = _ConfigurationSettings.HistDataFileMulValue;
            }
            else
            {
                Close();
            }
        }
        #endregion

        #region OK button

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Red is the brush that KeyUp assigns to invalid input, and the check below compares
            // against that same instance.
            Brush valid = Brushes.Red;
            // Spaces are removed from each text before it reaches the view model, even when the
            // save is then refused.
            _ConfigurationSettings.FileMul5700Value = FileMul5700TextBox.Text.Replace(" ", string.Empty);
            _ConfigurationSettings.ProlinkMulValue = ProlinkMulTextBox.Text.Replace(" ", string.Empty);
            _ConfigurationSettings.TotalizerMulValue = TotalizerMulTextBox.Text.Trim().Replace(" ", string.Empty);
            _ConfigurationSettings.ModcomMulValue = MODComMulTextBox.Text.Trim().Replace(" ", string.Empty);
            _ConfigurationSettings.HistDataFileMulValue = HistDataFileMulTextBox.Text.Trim().Replace(" ", string.Empty);

            // Any red border blocks the write and keeps the dialog open, so the user can correct
            // the value.
            if (FileMul5700TextBox.BorderBrush == valid || ProlinkMulTextBox.BorderBrush == valid || TotalizerMulTextBox.BorderBrush == valid || MODComMulTextBox.BorderBrush == valid || HistDataFileMulTextBox.BorderBrush == valid)
            {
                DVTMessageBox.Show(ResourceProvider.GetString("InvalidConfigurationPopup"), ResourceProvider.GetString("ConfigurationPopup"), DVTMessageBoxButtons.OK, MessageBoxImage.Hand);
            }
            else
            {
                _ConfigurationSettings.WriteValuesForTheConfigurationFields();
                // IsClean is checked again after writing. The dialog closes whether or not the
                // write succeeded, but the success message appears only when it did.
                if (_ConfigurationSettings.IsClean)
                {
                    DVTMessageBox.Show(ResourceProvider.GetString("ConfigurationSuccessPopup"), ResourceProvider.GetString("ConfigurationPopup"), DVTMessageBoxButtons.OK, MessageBoxImage.Asterisk);
                    this.Loaded -= ConfigurationSettingsOptions_Loaded;
                }
                Close();
            }
            
        }
        #endregion


        #region Textbox

        private void processViz5700FileMultiplierTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string inputText = (sender as TextBox).Text;
            // Any non-digit input is rejected, and then a single "." is let through only when the
            // box has no dot yet. For example, typing "." into "15" gives "15.", but typing it
            // into "1.5" is refused.
            var regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);

            if (e.Text == "." && !inputText.Contains("."))
            {
                e.Handled = false;
            }
        }
        private void textBox_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //CTRL+V, CTRL+C, CTRL+X
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }


        private void FileMul5700TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            var t = sender as TextBox;
            var text = (sender as TextBox).Text.Replace(" ", string.Empty);
            double number;
            // Spaces are stripped first. Then empty text, text that double.TryParse cannot read,
            // or a value above 10 turns the border red, and anything else turns it blue. For
            // example, "9" and "10" are blue, while "12" and "" are red.
            t.BorderBrush = (string.IsNullOrWhiteSpace(text) || !double.TryParse(text, out number) || number > 10) ? Brushes.Red : Brushes.Blue;
        }

        #endregion

        #endregion

    }
}
