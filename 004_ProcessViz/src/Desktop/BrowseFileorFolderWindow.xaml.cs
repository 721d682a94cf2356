/*
 * Dialog for choosing the data file, the folder of data files, the zip file or the project to
 * load: a tree of the drives, their folders and files, filled a level ahead as the user opens it.
 * OK with an item chosen ends the dialog with true and the item's full path in SelectedPath.
 */
using System;
using System.IO;
using System.Windows;
using ProcessViz.Desktop.FileorFolderBrowse;
using SOLRELIO.Localization;

namespace ProcessViz.Desktop
{
    public partial class BrowseFileorFolderWindow : Window
    {
        private readonly TreeItem _Root = new TreeItem(string.Empty, null);

        public string SelectedPath { get; private set; }

        public BrowseFileorFolderWindow(IResourceProvider resourceProvider)
        {
            InitializeComponent();
            Title = resourceProvider.GetString("Browse");
            btnOK.Content = resourceProvider.GetString("OK");
            btnCancel.Content = resourceProvider.GetString("Cancel");
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.IsReady)
                {
                    var item = new TreeItem(drive.Name, _Root) { Type = "Drive" };
                    _Root.Childs.Add(item);
                    LoadChilds(item);
                }
            }
            treeView.ItemsSource = _Root.Childs;
        }

        // The folders and files of a drive or folder; unreadable ones stay empty.
        private static void LoadChilds(TreeItem item)
        {
            item.IsFullyLoaded = true;
            try
            {
                string path = item.GetFullPath();
                foreach (string folder in Directory.GetDirectories(path))
                {
                    item.Childs.Add(new TreeItem(Path.GetFileName(folder), item) { Type = "Folder" });
                }
                foreach (string file in Directory.GetFiles(path))
                {
                    item.Childs.Add(new TreeItem(Path.GetFileName(file), item) { Type = "File" });
                }
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
            }
        }

        private void TreeView_Expanded(object sender, RoutedEventArgs e)
        {
            var item = ((FrameworkElement)e.OriginalSource).DataContext as TreeItem;
            if (item == null)
            {
                return;
            }
            foreach (TreeItem child in item.Childs)
            {
                if (!child.IsFullyLoaded && child.Type == "Folder")
                {
                    LoadChilds(child);
                }
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            var item = treeView.SelectedItem as TreeItem;
            if (item != null)
            {
                SelectedPath = item.GetFullPath();
                DialogResult = true;
            }
        }
    }
}
