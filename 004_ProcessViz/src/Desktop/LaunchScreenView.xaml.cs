/*
 * The launch screen control builds its own LaunchScreenVM, sets it as the DataContext, and
 * forwards drops, paste, recent-project clicks and cancellation to it. The constructor runs
 * startup checks that can end the process: one on the running instance count and one on the
 * storage figure from the view model. Drag handling depends on order. PreviewDragEnter sets
 * _IsFromOutlook from the data format, and DragEnter, DragOver and DragLeave then give shell
 * drop-target feedback only for ordinary file drops. The view model's IsAllowDrop flag is cleared
 * when the mouse enters or presses on the control and set again on mouse leave and on every
 * DragOver.
 */
using SOLRELIO.Localization;
using NLog;
using ProcessViz.Infrastructure;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using DPI.Util;

namespace ProcessViz.Desktop
{
    public partial class LaunchScreenView : UserControl
    {
        /// <summary>
        /// Created by this view rather than injected, and used as the DataContext so XAML bindings
        /// reach it.
        /// </summary>
        private LaunchScreenVM _LaunchScreenVM;
        private readonly IResourceProvider ResourceProvider;
        #region Constructor

        Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Starts as true, so no drop-target feedback is shown until PreviewDragEnter sees
        /// file-drop data.
        /// </summary>
        private bool _IsFromOutlook = true;
        public LaunchScreenView(IUnityContainer container, IRegionManager regionManager, IEventAggregator aggregator)
        {
            InitializeComponent();
            _LaunchScreenVM = new LaunchScreenVM(container, regionManager, aggregator);
            this.DataContext = _LaunchScreenVM;
            _LaunchScreenVM.IsAllowDrop = true;
            // Resolves the concrete ResourceProvider type from the container.
            ResourceProvider = container.Resolve<ResourceProvider>();

            // Read up front, although it is only compared with 500 in the else branch below.
            var availableFreeSpace = _LaunchScreenVM.GetStorageInformation();
            // When the instance count equals 36, this process's id is stored in RestrictionId
            // while the error box is shown. After OK it is reset to "0" and the process exits with
            // code 1. Any other result lets construction continue.
            if (PackUtil.InstanceCount() == 36)
            {
                DVTSettings.RestrictionId = Process.GetCurrentProcess().Id.ToString();
                if (DVTMessageBox.Show(ResourceProvider.GetString("InstanceRestrict"),
                    ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Error) == DVTMessageBoxResults.OK)
                {
                    DVTSettings.RestrictionId = "0";
                    Environment.Exit(1);
                }
            }

            else if (availableFreeSpace < 500 && DVTMessageBox.Show(string.Format(ResourceProvider.GetString("MemoryLimitExceed"), availableFreeSpace),
                    ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OKCancel, MessageBoxImage.Error) == DVTMessageBoxResults.Cancel)
            {
                // This is reached only when the instance count check did not apply, the value is
                // below 500, and the user chose Cancel on the box, which shows that value.
                // Choosing OK lets startup continue.
                Environment.Exit(1);
            }
        }
        #endregion

        private void LoadDataVizFiles_Drop(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            // The drop is passed to the shell helper with a None effect before the data is
            // examined.
            DropTargetHelper.Drop(e.Data, e.GetPosition(this), e.Effects);
            // Plain file paths are checked first. Only when those are absent is
            // "FileGroupDescriptor" data handed to the view model's Outlook path, which receives
            // the whole event args.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] allFileNames = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (allFileNames != null)
                {
                    _LaunchScreenVM.ProcessDroppedFiles(allFileNames);
                    // Both flags are set only after ProcessDroppedFiles returns.
                    _LaunchScreenVM.IsFileFromOutLook = false;
                    _LaunchScreenVM.IsPasteFileLoadingComplete = true;
                }
            }
            else if (e.Data.GetDataPresent("FileGroupDescriptor"))
            {
                _LaunchScreenVM.ProcessFileFromOutLook(e);
            }
            // The event is marked handled for every drop, including data in neither format.
            e.Handled = true;   
        }

        private void ListBox_MouseDoubleClick(Object osender, MouseButtonEventArgs e)
        {
            // Recent-list items are Tuple<string, string>, and Item2 is used as the project file
            // path.
            var val = (Tuple<string, string>)RecentProjectList.SelectedItem;
            // A left double-click on an entry whose file exists opens it. If the file is missing,
            // the entry goes to AlreadyDeleted and the selection is cleared. Other buttons, or an
            // empty selection, do nothing.
            if (e.ChangedButton == MouseButton.Left && (val != null && File.Exists(val.Item2)))
            {
                _LaunchScreenVM.IsFileFromOutLook = false;
                _LaunchScreenVM.OpenProject(val.Item2);
            }
            else if (val != null && e.ChangedButton == MouseButton.Left)
            {
                _LaunchScreenVM.AlreadyDeleted(val);
                RecentProjectList.SelectedIndex = -1;
            }
        }

        private void RecentProjectList_KeyDown(object sender, KeyEventArgs e)
        {
            // Any V key press, with or without modifiers, is marked handled so the list box does
            // not act on it.
            if (e.Key == Key.V)
                e.Handled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Finds the ListBoxItem that contains the clicked delete button and passes that item's
            // content to the DeleteSavedFile command.
            var item = (ListBoxItem)RecentProjectList.ContainerFromElement((Button)sender);
            var context = item.Content;
            _LaunchScreenVM.DeleteSavedFile.Execute(context);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Lets the view model open a view from command-line arguments each time the control
            // loads.
            if (this._LaunchScreenVM != null)
                this._LaunchScreenVM.CheckAndOpenViewFromCommandLine();
        }

        private void StopLoadingData(object sender, RoutedEventArgs e)
        {
            _LaunchScreenVM.CancelProcessing();
        }

        private void UserControl_DragOver(object sender, DragEventArgs e)
        {
            _LaunchScreenVM.IsAllowDrop = true;
            // IsAllowDrop is set back to true on every drag movement, and the helper is updated
            // only for non-Outlook drags.
            if (!_IsFromOutlook)
            {
                e.Effects = DragDropEffects.None;
                DropTargetHelper.DragOver(e.GetPosition(this), e.Effects);
            }
        }

        private void UserControl_DragEnter(object sender, DragEventArgs e)
        {
            // Feedback is shown only when drops are allowed and the drag is not the Outlook
            // format. The event is handled only in that case.
            if (_LaunchScreenVM.IsAllowDrop && !_IsFromOutlook)
            {
                log.Debug("UserControl_DragEnter");
                e.Effects = DragDropEffects.Copy;
                DropTargetHelper.DragEnter(Window.GetWindow(this), e.Data, e.GetPosition(this), e.Effects, "Drop", string.Empty);
                e.Handled = true;
            }
        }

        private void UserControl_PreviewDragEnter(object sender, DragEventArgs e)
        {
            // The preview event tunnels before DragEnter bubbles, so _IsFromOutlook is already set
            // when DragEnter and DragOver read it. Data in any other format leaves the flag as the
            // previous drag left it.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                log.Debug("UserControl_PreviewDragEnter");
                _IsFromOutlook = false;
                string[] FileList = (string[])e.Data.GetData(DataFormats.FileDrop);
                // The dropped paths are handed to the view model for validation before the drop
                // happens.
                if (FileList != null) _LaunchScreenVM.CheckForValidFile(FileList);
            }
            else if (e.Data.GetDataPresent("FileGroupDescriptor"))
            {
                _IsFromOutlook = true;
                _LaunchScreenVM.IsAllowDrop = true;
            }
        }

        private void UserControl_DragLeave(object sender, DragEventArgs e)
        {
            // Mirrors DragEnter, so the helper is told to leave only for drags it was told had
            // entered.
            if (!_IsFromOutlook)
            {
                DropTargetHelper.DragLeave(e.Data);
                e.Handled = true;
            }
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the control with the mouse re-enables drops, while entering or pressing on
            // the control clears the flag in the two handlers below.
            _LaunchScreenVM.IsAllowDrop = true;
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            _LaunchScreenVM.IsAllowDrop = false;
        }

        private void UserControl_MouseDown(object sender, MouseEventArgs e)
        {
            _LaunchScreenVM.IsAllowDrop = false;
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Takes keyboard focus and clears the recent-project selection.
            this.Focus();
            RecentProjectList.SelectedIndex = -1;
        }

        private void Border_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        { 
            // The context menu is positioned on the sender cast to Button, and the menu is then
            // opened.
            ContextMenu contextmenu = this.FindResource("columnHeaderMenu") as ContextMenu;
            contextmenu.PlacementTarget = sender as Button;
            contextmenu.IsOpen = true;
            contextmenu.StaysOpen = true;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Clipboard content that offers "FileGroupDescriptor" goes to the Outlook path.
            // Otherwise the clipboard's file drop list, which is empty if there is none, is passed
            // to PasteFileOrFolder as a string array.
            if (Clipboard.GetDataObject().GetFormats().Contains("FileGroupDescriptor"))
            {
                _LaunchScreenVM.ProcessFilefromOutLook();
            }
            else
            {
                _LaunchScreenVM.PasteFileOrFolder(Clipboard.GetFileDropList().Cast<string>().ToArray());
            }
        }

        /// <summary>
        /// The view model is set as the menu's DataContext on each opening, because a context menu
        /// is not in the control's visual tree and would not otherwise inherit it.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            (sender as ContextMenu).DataContext = _LaunchScreenVM;
        }

        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Focus();
        }
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the grid background clears the recent-project selection.
            RecentProjectList.SelectedIndex = -1;
        }
    }
}
