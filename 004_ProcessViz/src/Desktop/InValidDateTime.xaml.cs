/*
 * A dialog window that lists InvalidDate rows and lets the user copy the selected rows to the
 * clipboard as text. Each selection change rebuilds the view model's _MultiSelectionInvalidDates
 * list from the ListView, and the copy command reads only that list, so a copy reflects the last
 * selection change. Two click handlers close the window, and a left mouse press lets the user drag
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SOLRELIO.Localization;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Events;

namespace ProcessViz.Desktop
{
    public partial class InValidDateTime : Window
    {
        /// <summary>
        /// Supplied by the caller; its _MultiSelectionInvalidDates list is written by
        /// listView_SelectionChanged and read by the copy handler.
        /// </summary>
        LaunchScreenVM _InValidDateVm;

        public InValidDateTime(LaunchScreenVM launch)
        {
            InitializeComponent();
            _InValidDateVm = launch;
        }

        void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            ListView listview = ((ListView)sender);
            // The sender is cast to ListView, so this binding must sit on a ListView; the command
            // is enabled only while at least one row is selected.
            e.CanExecute = listview.SelectedItems.Count > 0;
        }

        private void RightClickCopyCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The copy command is always enabled; with nothing selected it puts an empty string on
            // the clipboard.
            e.CanExecute = true;
        }

        private void RightClickCopyCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            String strToBeCopied = string.Empty;
            foreach (InvalidDate item in _InValidDateVm._MultiSelectionInvalidDates)
            {
                // Each row becomes one line of FileName, StartTime, StopTime and Status joined by
                // single spaces, so two selected rows give two newline-terminated lines.
                strToBeCopied = strToBeCopied + item.FileName + " " + item.StartTime + " " + item.StopTime + " " + item.Status + Environment.NewLine;
            }
            Clipboard.SetText(strToBeCopied);
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clearing the selection raises SelectionChanged, which empties the shared list as
            // well.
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
            // The list is cleared and refilled from the whole SelectedItems collection rather than
            // patched from the added and removed items, so it always matches the current
            // selection.
            _InValidDateVm._MultiSelectionInvalidDates.Clear();
            foreach (InvalidDate item in ((System.Windows.Controls.ListView)sender).SelectedItems)
            {
                _InValidDateVm._MultiSelectionInvalidDates.Add(item);
            }
        }
    }
}
