/*
 * Main window of the application, with its data bound to ShellVM. On load it adds language,
 * configuration and about items to the window's system menu, and hooks the message loop to open
 * the matching dialog when one is chosen. The window's size, position and maximized state are
 * restored from DVTSettings in the constructor and written back when it closes. While closing, it
 * asks whether to save a modified project and collects the titles of running ProcessViz windows.
 * Window_Closed then saves settings, uses that list to decide whether shared temp folders are
 * removed, and shuts the application down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

using SOLRELIO.Localization;

using ProcessViz.Desktop;
using ProcessViz.Infrastructure;
using ProcessViz.Properties;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System.Windows.Interop;

using NLog;
using PackUtil = DPI.Util.PackUtil;

namespace ProcessViz
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell
    {
        #region Win32 declaration

        /// <summary>
        /// Unlike the other flags this one is public and an int, but it is combined with the uint
        /// separator flag when inserting menu items.
        /// </summary>
        public const int MF_BYPOSITION = 0x400;
        /// <summary>
        /// 274 is 0x112, the system menu command message that WndProc listens for.
        /// </summary>
        private const uint WM_SYSCOMMAND = 274;
        private const uint MF_BYCOMMAND = 0;
        private const uint MF_SEPARATOR = 0x800;
        /// <summary>
        /// MF_STRING and MF_BYCOMMAND are both zero, so passing MF_STRING alone also selects
        /// by-command mode.
        /// </summary>
        private const uint MF_STRING = 0;
        private ShellVM _ViewModel;
        private IUnityContainer _container;

        /// <summary>
        /// Command IDs for the custom system menu items; WndProc compares the WM_SYSCOMMAND wParam
        /// against them.
        /// </summary>
        public const int _LicenceSysMenuID = 1000;
        public const int _ProcessVizLanguage = 1001;
        public const int _AboutSysMenuID = 1002;
        public const int _ConfigSettingID = 1003;
        private IntPtr systemMenu;

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool InsertMenu(IntPtr hmenu, Int32 position, UInt32 flags, UInt32 item_id,
                                              [MarshalAs(UnmanagedType.LPTStr)] string item_text);

        private readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Filled at construction and refilled in Window_Closing before it is read.
        /// </summary>
        Process[] _ProcessList = Process.GetProcesses();
        /// <summary>
        /// Titles of running ProcessViz windows with the leading word removed, built in
        /// Window_Closing and read by DirectoryDelete.
        /// </summary>
        List<string> _ActiveInstanceName = new List<string>();

        #endregion

        public Shell(IUnityContainer container, IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            _container = container;

            InitializeComponent();
            // Bounds are restored right after InitializeComponent so the window opens at its saved
            // size and place.
            LoadSettings();

            // Replaced again by ResourceProviderInitialization, which the bootstrapper calls with
            // the same registered instance.
            _ResourceProvider = _container.Resolve<ResourceProvider>();
            _ViewModel = new ShellVM(container, eventAggregator, regionManager);
            DataContext = _ViewModel;
        }

        private IResourceProvider _ResourceProvider;

        public void ResourceProviderInitialization(IResourceProvider resourceProvider)
        {
            _ResourceProvider = resourceProvider;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper interopHelper = new WindowInteropHelper(this);

            // Passing false returns the window's own system menu so it can be modified, rather
            // than resetting it to the default.
            systemMenu = GetSystemMenu(interopHelper.Handle, false);
            // Each call inserts at position 0, so the about item ends up above configuration,
            // which is above language.
            InsertMenu(systemMenu, 0, MF_STRING, _ProcessVizLanguage, _ResourceProvider.GetString("LanguageMenu"));
            InsertMenu(systemMenu, 0, MF_STRING, _ConfigSettingID, _ResourceProvider.GetString("ConfigSettings"));
            InsertMenu(systemMenu, 0, MF_STRING, _AboutSysMenuID, string.Format("{0} {1}",
                _ResourceProvider.GetString("About"), _ResourceProvider.GetString("Title")));
            // Separators are placed by position (MF_BYPOSITION) at indexes 5, 7 and 9 of the menu
            // as it stands after the three inserts.
            InsertMenu(systemMenu, 5, MF_BYPOSITION | MF_SEPARATOR, 0, string.Empty);
            InsertMenu(systemMenu, 7, MF_BYPOSITION | MF_SEPARATOR, 0, string.Empty);
            InsertMenu(systemMenu, 9, MF_BYPOSITION | MF_SEPARATOR, 0, string.Empty);

            HwndSource source = HwndSource.FromHwnd(interopHelper.Handle);
            // The hook is added only after the window has a handle, which is why this runs on
            // Loaded and not in the constructor.
            source.AddHook(new HwndSourceHook(WndProc));
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SYSCOMMAND)
            {
                // Only the three custom IDs are handled; any other system command leaves handled
                // false, so default processing continues.
                switch (wParam.ToInt32())
                {
                    case _AboutSysMenuID:
                        {
                            Window aboutDialog = new AboutDataWiz(_ResourceProvider);
                            aboutDialog.Owner = this;
                            aboutDialog.ShowDialog();
                            handled = true;
                            break;
                        }

                    case _ProcessVizLanguage:
                        {
                            Window languageDialog = new ProcessVizLanguageOptions(_ResourceProvider) { Owner = this };
                            languageDialog.ShowDialog();
                            handled = true;
                            break;
                        }

                    case _ConfigSettingID:
                        {
                            Window configSettingWindow = new ConfigurationSettings(_ResourceProvider);
                            configSettingWindow.Owner = this;
                            configSettingWindow.ShowDialog();
                            handled = true;
                            break;
                        }
                }
            }

            // Zero is returned in every case; whether the message was consumed is reported through
            // handled.
            return IntPtr.Zero;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Runs after Window_Closing has filled _ActiveInstanceName, which DirectoryDelete
            // depends on.
            SaveSettings();
            DirectoryDelete();
            Application.Current.Shutdown();
        }

        private void LoadSettings()
        {
            try
            {
                // When maximized, only the flag is used and the last saved normal bounds are left
                // in the settings.
                if (DVTSettings.LandingWindowSize.IsMaximized)
                {
                    WindowState = WindowState.Maximized;
                }
                else
                {
                    WindowState = WindowState.Normal;
                    Width = DVTSettings.LandingWindowSize.Width;
                    Height = DVTSettings.LandingWindowSize.Height;
                    Left = DVTSettings.LandingWindowSize.Left;
                    Top = DVTSettings.LandingWindowSize.Top;
                }
            }
            catch (Exception exception)
            {
                // Failures in the saved settings are logged and the window keeps its XAML defaults
                // instead of failing to open.
                log.Error("Exception Captured", exception);
            }
        }

        private void SaveSettings()
        {
            try
            {
                // A maximized window stores only the flag, so the previously saved normal size and
                // position are kept for the next restore.
                if (WindowState == WindowState.Maximized)
                {
                    DVTSettings.LandingWindowSize.IsMaximized = true;
                }
                else
                {
                    DVTSettings.LandingWindowSize.IsMaximized = false;
                    DVTSettings.LandingWindowSize.Height = Height;
                    DVTSettings.LandingWindowSize.Width = Width;
                    DVTSettings.LandingWindowSize.Left = Left;
                    DVTSettings.LandingWindowSize.Top = Top;
                }
            }
            catch (Exception exception)
            {
                log.Error("Exception Captured", exception);
            }
        }

        private void DirectoryDelete()
        {
            // Temp folders are removed only when exactly one ProcessViz window title was found
            // while closing.
            if (_ActiveInstanceName.Count == 1)
            {
                // The match is a substring test on the full path, so any temp subfolder whose path
                // contains ProcessVizTemp, such as ProcessVizTemp2, is deleted recursively.
                var sImageDirectories = Directory.GetDirectories(Path.GetTempPath());
                foreach (
                    var directory in
                        sImageDirectories.Where(directory => directory.Contains("ProcessVizTemp")))
                {
                    try
                    {
                        Directory.Delete(directory, true);
                    }
                    catch (IOException exception)
                    {
                        // A folder still in use raises IOException; it is logged and the loop
                        // moves on to the next folder.
                        log.Error("Exception Captured", exception);
                    }
                }
            }
            // Cleared whether or not anything was deleted, so the next close starts from an empty
            // list.
            _ActiveInstanceName.Clear();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_ViewModel.IsDirty)
            {
                // The project name is the text after "ProcessViz " in WindowTitle with asterisks
                // trimmed, e.g. "ProcessViz Plant1*" gives "Plant1"; this requires the title to
                // contain that prefix.
                DVTMessageBoxResults result = DVTMessageBox.Show(
                    String.Format(_ResourceProvider.GetString("SaveOptionToProject"),
                    _ViewModel.WindowTitle.Split(new string[] { "ProcessViz " }, StringSplitOptions.None)[1].Trim('*')),
                    "ProcessViz",
                    DVTMessageBoxButtons.YesNoCancel,
                    MessageBoxImage.Question);

                if (result == DVTMessageBoxResults.Yes)
                {
                    // After saving, the close is still cancelled and the window stays open.
                    _ViewModel.SaveBeforeClose();
                    e.Cancel = true;
                }
                else if (result == DVTMessageBoxResults.No)
                {
                    // Discarding changes removes the temporary saved database and lets the close
                    // go ahead.
                    _ViewModel.DeleteSavedDbInTemp();
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                _ViewModel.NotDirty();
            }

            // The process list is refreshed here so the count reflects windows open at the moment
            // of closing.
            _ProcessList = Process.GetProcesses();
            _ActiveInstanceName.Clear();
            foreach (var procs in _ProcessList.Where(procs => procs.MainWindowTitle.StartsWith("ProcessViz")))
            {
                // Takes the text after the first space, e.g. "ProcessViz Plant1" gives "Plant1";
                // with no space IndexOf returns -1, so the whole title is kept.
                string instanceName = procs.MainWindowTitle.Substring(procs.MainWindowTitle.IndexOf(' ') + 1);
                _ActiveInstanceName.Add(instanceName);
            }
            // This window's own title counts when it starts with ProcessViz, so one match can mean
            // only this instance is open.
            if (_ActiveInstanceName.Count >= 1)
            {
                DVTSettings.SectionsCount = "0";
            }
            else
            {
                if (_ViewModel.IsProcessing)
                {
                    // When no ProcessViz window is found and processing is under way, the close is
                    // allowed, even if an earlier answer above had cancelled it.
                    e.Cancel = false;
                }
            }
        }
    }
}
