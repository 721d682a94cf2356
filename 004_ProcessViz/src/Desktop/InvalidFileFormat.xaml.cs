/*
 * A dialog window that lists files of type InValidFormatFile and copies the selected file names to
 * the clipboard. It follows the same selection pattern as the invalid date dialog: each selection
 * change rebuilds the view model's _MultiSelectionInvalidFiles list, and the copy command reads
 * only that list. The constructor stores an optional resource provider and subscribes to Loaded.
 * When the window loads it fills its title, heading, tooltip, text, column header and button from
 * localized strings, but only if a provider was given. Without a provider the controls keep
 * whatever the XAML sets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SOLRELIO.Localization;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Events;
using System.Collections;
using System.Data;

namespace ProcessViz.Desktop
{
    public partial class InvalidFileFormat : Window
    {
        /// <summary>
        /// Shared with the caller, and it holds the multi-selection list that the copy handler
        /// reads.
        /// </summary>
        LaunchScreenVM _InValidDateVm;
        /// <summary>
        /// This may be null. The Loaded handler checks for that, but LoadLabels itself does not.
        /// </summary>
        SOLRELIO.Localization.IResourceProvider ResourseProvider;

        public InvalidFileFormat(LaunchScreenVM launch, SOLRELIO.Localization.IResourceProvider resourceProvider)
        {
            InitializeComponent();
            _InValidDateVm = launch;
            ResourseProvider = resourceProvider;
            this.Loaded += InvalidFileFormat_Loaded;
        }
        
        private void InvalidFileFormat_Loaded(object sender, RoutedEventArgs e)
        {
            // A null provider skips localization entirely instead of failing on the first
            // GetString call.
            if (ResourseProvider != null)
            {
                LoadLabels();
            }
        }

        /// <summary>
        /// The window title and the heading text use the same "InValidDateTime" key. Because the
        /// method is public and does no null check, a direct caller must make sure a provider was
        /// supplied.
        /// </summary>
        public void LoadLabels()
        {
            this.Title = ResourseProvider.GetString("InValidDateTime");
            txtTitle.Text = ResourseProvider.GetString("InValidDateTime");
            btnClose.ToolTip = ResourseProvider.GetString("Close");
            txt.Text = ResourseProvider.GetString("InvalidTimeStampFile");
            gridViewCol.Header = ResourseProvider.GetString("FileName");
            btnOK.Content = ResourseProvider.GetString("OK");
        }

        void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            System.Collections.IList selectedItems = ((ListView)sender).SelectedItems;
            // Returning early leaves e.CanExecute at its default of false, so the command stays
            // disabled.
            if (selectedItems == null)
            {
                return;
            }
            e.CanExecute = selectedItems.Count > 0;
        }

        private void RightClickCopyCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
                // The copy command is always enabled; with nothing selected the clipboard receives
                // an empty string.
                e.CanExecute = true;
        }

        private void RightClickCopyCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            String strToBeCopied = string.Empty;
            foreach (InValidFormatFile item in _InValidDateVm._MultiSelectionInvalidFiles)
            {
                // Each selected entry adds one line holding only its file name, so three
                // selections give three newline-terminated names.
                strToBeCopied = strToBeCopied + item.InValidFileName + Environment.NewLine;
            }
            Clipboard.SetText(strToBeCopied);
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the grid background clears the selection, and SelectionChanged then empties
            // the shared list.
            listView.SelectedItem = null;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MouseLeftClick(object sender, MouseButtonEventArgs e)
        {
            // Moves the window while the left button is held down.
            this.DragMove();
        }

        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list is rebuilt from the full SelectedItems collection so that it mirrors the
            // current selection exactly.
            _InValidDateVm._MultiSelectionInvalidFiles.Clear();
            foreach (InValidFormatFile item in ((System.Windows.Controls.ListView)sender).SelectedItems)
            {
                _InValidDateVm._MultiSelectionInvalidFiles.Add(item);
            }
        }
    }
}
