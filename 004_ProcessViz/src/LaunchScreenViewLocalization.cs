/*
 * Holds the launch screen's eight localized strings as bindable properties. Loadlabels fills all
 * of them from the resource provider. The constructor calls it once and then subscribes to
 * LanguageChanged so that each change reloads them, and every setter reports its own name through
 * OnPropertyChanged.
 */
using SOLRELIO.Localization;
using ProcessViz.Desktop;
using System;
using System.Text;

namespace ProcessViz
{
    public class LaunchScreenViewLocalization : BaseViewModel
    {
        #region UI Labels

        /// <summary>
        /// Labels to be displayed for Launchscreen
        /// </summary>
        private string _UploadFilesLabel;
        /// <summary>
        /// These fields are written only through the properties below, so every load raises
        /// notifications.
        /// </summary>
        private string _DragDropFileLabel;
        private string _DragIndividualFileLabel;
        private string _BrowseLabel;
        private string _RecentFilesLabel;
        private string _TxtPasteLabel;
        /// <summary>
        /// CopyText holds tooltip text from the "CopyToolTip" key rather than a label.
        /// </summary>
        private string _CopyText;
        private string _AboutLabel;
        /// <summary>
        /// Provide Resource data to UI
        /// </summary>
        private readonly IResourceProvider _ResourceProvider;

        public String UploadFilesLabel
        {
            get { return _UploadFilesLabel; }
            set { _UploadFilesLabel = value; OnPropertyChanged("UploadFilesLabel"); }
        }

        public String DragDropFileLabel
        {
            get { return _DragDropFileLabel; }
            set { _DragDropFileLabel = value; OnPropertyChanged("DragDropFileLabel"); }
        }

        public String DragIndividualFileLabel
        {
            get { return _DragIndividualFileLabel; }
            set { _DragIndividualFileLabel = value; OnPropertyChanged("DragIndividualFileLabel"); }
        }

        public String BrowseLabel
        {
            get { return _BrowseLabel; }
            set { _BrowseLabel = value; OnPropertyChanged("BrowseLabel"); }
        }
        public String RecentFilesLabel
        {
            get { return _RecentFilesLabel; }
            set { _RecentFilesLabel = value; OnPropertyChanged("RecentFilesLabel"); }
        }
        public String TxtPasteLabel
        {
            // The property and key names differ here, as they do for CopyText: TxtPasteLabel reads
            // "Paste".
            get { return _TxtPasteLabel; }
            set { _TxtPasteLabel = value; OnPropertyChanged("TxtPasteLabel"); }
        }
        public String CopyText
        {
            get { return _CopyText; }
            set { _CopyText = value; OnPropertyChanged("CopyText"); }
        }
        public String AboutLabel
        {
            get { return _AboutLabel; }
            set { _AboutLabel = value; OnPropertyChanged("AboutLabel"); }
        }

        #endregion

        public LaunchScreenViewLocalization(IResourceProvider resourceProvider)
        {
            _ResourceProvider = resourceProvider;
            // Labels are loaded before subscribing, so they are set even if the language never
            // changes.
            Loadlabels();
            _ResourceProvider.LanguageChanged += _ResourceProvider_LanguageChanged;
        }

        /// <summary>
        /// The culture parameter is not used; the reload asks the provider for each key again.
        /// </summary>
        private void _ResourceProvider_LanguageChanged(string culture)
        {
            Loadlabels();
        }

        /// <summary>
        /// Public, so callers can force a reload. Each of the eight setters raises its own
        /// notification.
        /// </summary>
        public void Loadlabels()
        {
            UploadFilesLabel = _ResourceProvider.GetString("UploadFiles");
            DragDropFileLabel = _ResourceProvider.GetString("DragDropFileToOpen");
            DragIndividualFileLabel = _ResourceProvider.GetString("DragIndividualFile");
            BrowseLabel = _ResourceProvider.GetString("Browse");
            RecentFilesLabel = _ResourceProvider.GetString("RecentFiles");
            TxtPasteLabel = _ResourceProvider.GetString("Paste");
            CopyText = _ResourceProvider.GetString("CopyToolTip");
            AboutLabel = _ResourceProvider.GetString("About");
        }

    }
}
