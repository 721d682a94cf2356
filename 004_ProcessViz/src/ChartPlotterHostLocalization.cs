/*
 * Holds the chart plotter host's localized text as bindable string properties. The constructor
 * loads every label from the resource provider and then subscribes to LanguageChanged, so each
 * label is filled at once and rewritten whenever the language changes. Each setter passes its own
 * property name to OnPropertyChanged.
 */
using SOLRELIO.Localization;
using ProcessViz.Desktop;
using System;
using System.Text;

namespace ProcessViz
{
    public class ChartPlotterHostLocalization : BaseViewModel
    {

        #region UI Labels

        /// <summary>
        ///Labels to be displayed for chartplotterhost
        /// </summary>
        private string _AlertsLabel;
        /// <summary>
        /// These backing fields are written only through the matching properties, so every change
        /// raises a notification.
        /// </summary>
        private string _ChangeLogLabel;
        private string _FlowRangeLabel;
        private string _MultiphaseLabel;
        private string _MissingLabel;
        private string _NaNLabel;

        /// <summary>
        /// Provide Resource data to UI
        /// </summary>
        private readonly IResourceProvider _ResourceProvider;


        /// <summary>
        /// Locales Labels for UI
        /// </summary>
        public String AlertsLabel
        {
            get { return _AlertsLabel; }
            set { _AlertsLabel = value; OnPropertyChanged("AlertsLabel"); }
        }
        public String ChangeLogLabel
        {
            get { return _ChangeLogLabel; }
            set { _ChangeLogLabel = value; OnPropertyChanged("ChangeLogLabel"); }
        }
        public String FlowRangeLabel
        {
            get { return _FlowRangeLabel; }
            set { _FlowRangeLabel = value; OnPropertyChanged("FlowRangeLabel"); }
        }
        public String MultiphaseLabel
        {
            get { return _MultiphaseLabel; }
            set { _MultiphaseLabel = value; OnPropertyChanged("MultiphaseLabel"); }
        }
        public String MissingLabel
        {
            get { return _MissingLabel; }
            set { _MissingLabel = value; OnPropertyChanged("MissingLabel"); }
        }
        public String NaNLabel
        {
            get { return _NaNLabel; }
            set { _NaNLabel = value; OnPropertyChanged("NaNLabel"); }
        }
        #endregion

        public ChartPlotterHostLocalization(IResourceProvider resourceProvider)
        {
            _ResourceProvider = resourceProvider;
            Loadlabels();
            _ResourceProvider.LanguageChanged += _ResourceProvider_LanguageChanged;
        }

        /// <summary>
        /// The culture argument is unused; the reload asks the provider again for each key.
        /// </summary>
        private void _ResourceProvider_LanguageChanged(string culture)
        {
            Loadlabels();
        }

        /// <summary>
        /// Public, so outside code can force a reload as well as the language event.
        /// </summary>
        public void Loadlabels()
        {
            AlertsLabel = _ResourceProvider.GetString("Alerts");
            ChangeLogLabel= _ResourceProvider.GetString("ChangeLog");
            FlowRangeLabel = _ResourceProvider.GetString("FlowRange");
            MultiphaseLabel = _ResourceProvider.GetString("Multiphase");
            // The missing-data and NaN labels get a trailing " :" so they read as captions. For
            // example, if the provider returns "Missing", the label becomes "Missing :".
            MissingLabel = _ResourceProvider.GetString("MissingData") + " :";
            NaNLabel = _ResourceProvider.GetString("NaNData") + " :";
        }
    }
}
