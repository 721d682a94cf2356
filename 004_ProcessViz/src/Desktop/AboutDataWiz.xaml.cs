/*
 * Shows an about window whose text comes from a resource provider and whose version numbers come
 * from the started program's assembly. The constructor only stores the provider and hooks the
 * Loaded event. The Loaded handler fills every label, the title and the button text, and starts
 * listening for keys. Escape, Space or the OK button closes the window. Without a provider, the
 * controls keep whatever the markup gave them.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SOLRELIO.Localization;

namespace ProcessViz.Desktop
{
    /// <summary>
    /// Interaction logic for AboutDataWiz.xaml
    /// </summary>
    public partial class AboutDataWiz : Window
    {
        #region Fields=========================================
        /// <summary>
        /// Kept until the window loads; when null, the Loaded handler replaces no text at all.
        /// </summary>
        private IResourceProvider _ResourseProvider;
        #endregion=============================================

        #region Constructor====================================
        public AboutDataWiz(IResourceProvider resourseProvider)
        {
            InitializeComponent();
            _ResourseProvider = resourseProvider;
            this.Loaded += AboutDataWiz_Loaded;
        }
        #endregion=============================================

        #region Functions======================================
        private void AboutDataWiz_Loaded(object sender, RoutedEventArgs e)
        {
            // PreviewKeyDown sees a key before the focused control does, so Escape or Space closes
            // the window even while the OK button has focus.
            this.PreviewKeyDown += new KeyEventHandler(HandleEsc);
            // GetEntryAssembly gives the version of the program that was started, not of the
            // library holding this window.
            Version v = Assembly.GetEntryAssembly().GetName().Version;
            if(_ResourseProvider != null)
            {
                this.Title =  String.Format("{0} {1}", 
                    _ResourseProvider.GetString("About"), 
                    _ResourseProvider.GetString("Title"));
                lblVersion.Text = String.Format("{0}: {1}.{2}", 
                    _ResourseProvider.GetString("Version"),
                    v.Major,v.Minor);
                lblBuildNumber.Text = String.Format("{0} {1} {2} {3}", 
                    _ResourseProvider.GetString("BuildNo"), v.Build,
                    _ResourseProvider.GetString("Revision"), v.Revision);
                lblCopyRight.Text = _ResourseProvider.GetString("Copyright");
                lblCompany.Text = _ResourseProvider.GetString("AllRightsReserved");
                btnOK.Content = _ResourseProvider.GetString("OK");

            }
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            // Space is handled here too, so pressing it anywhere in the window closes it, not just
            // when the button has focus.
            if (e.Key == Key.Escape || e.Key == Key.Space)
                this.Close();
        }
        #endregion=============================================

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
