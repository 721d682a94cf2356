/*
 * Supplies the data analysis view with twenty labels and one tooltip message as bindable string
 * properties. The constructor fills every property through loadlabels and subscribes to the
 * provider's LanguageChanged event, which runs loadlabels again, so all properties are rewritten
 * together on each language change. Every setter stores the value and calls OnPropertyChanged with
 * its own property name.
 */
using SOLRELIO.Localization;
using ProcessViz.Desktop;
using System;
using System.Text;

namespace ProcessViz
{
    /// <summary>
    /// MVVM ViewModel for providing Resource data to UI data bindings
    /// </summary>
    public class DataAnalysisViewLocalization : BaseViewModel
    {

        #region UI Labels

        /// <summary>
        /// Labels to be displayed for Dataanalysis
        /// </summary>
        private string _HomeLabel;
        /// <summary>
        /// These backing fields are assigned only by their properties' setters, which loadlabels
        /// uses.
        /// </summary>
        private string _AddFieldLabel;
        private string _SaveLabel;
        private string _OptionsLabel;
        private string _AboutLabel;
        private string _ModelNoLabel;
        private string _SerialNoLabel;
        private string _TimeZoneLabel;
        private string _SensorModelLabel;
        private string _SensorSerialNoLabel;
        private string _DataFieldsLabel;
        private string _AlertsLabel;
        private string _FlowRangeLabel;
        private string _MultiphaseLabel;
        private string _ChangeLogLabel;
        private string _TotHistDataLabel;
        private string _SlowDataLabel;
        private string _NotesLabel;
        private string _ConfigurationLabel;
        private string _SectionsLabel;
        /// <summary>
        /// Unlike the other fields, this holds tooltip text, read from the key of the same name.
        /// </summary>
        private string _NotesTooltipMessage;
        /// <summary>
        /// Provide Resource data to UI
        /// </summary>
        private readonly IResourceProvider _ResourceProvider;


        /// <summary>
        /// Locales Labels for UI
        /// </summary>
        public String HomeLabel
        {
            get { return _HomeLabel; }
            // Each setter notifies even when the new text equals the old. The name string must
            // match the property's name, so renaming a property means renaming its string too.
            set { _HomeLabel = value; OnPropertyChanged("HomeLabel"); }
        }

        public String AddFieldLabel
        {
            get { return _AddFieldLabel; }
            // The resource key for this label is "AddFields", not the property name, and keys are
            // matched exactly as written in loadlabels.
            set { _AddFieldLabel = value; OnPropertyChanged("AddFieldLabel"); }
        }

        public String SaveLabel
        {
            get { return _SaveLabel; }
            set { _SaveLabel = value; OnPropertyChanged("SaveLabel"); }
        }
        public String OptionsLabel
        {
            get { return _OptionsLabel; }
            set { _OptionsLabel = value; OnPropertyChanged("OptionsLabel"); }
        }
        public String AboutLabel
        {
            get { return _AboutLabel; }
            set { _AboutLabel = value; OnPropertyChanged("AboutLabel"); }
        }

        /// <summary>
        /// Model and serial number labels come in two pairs, one for the device and one for the
        /// sensor, each read from its own key.
        /// </summary>
        public String ModelNoLabel
        {
            get { return _ModelNoLabel; }
            set { _ModelNoLabel = value; OnPropertyChanged("ModelNoLabel"); }
        }

        public String SerialNoLabel
        {
            get { return _SerialNoLabel; }
            set { _SerialNoLabel = value; OnPropertyChanged("SerialNoLabel"); }
        }

        public String TimeZoneLabel
        {
            get { return _TimeZoneLabel; }
            set { _TimeZoneLabel = value; OnPropertyChanged("TimeZoneLabel"); }
        }

        public String SensorModelLabel
        {
            get { return _SensorModelLabel; }
            set { _SensorModelLabel = value; OnPropertyChanged("SensorModelLabel"); }
        }

        public String SensorSerialNoLabel
        {
            get { return _SensorSerialNoLabel; }
            set { _SensorSerialNoLabel = value; OnPropertyChanged("SensorSerialNoLabel"); }
        }

        public String DataFieldsLabel
        {
            get { return _DataFieldsLabel; }
            set { _DataFieldsLabel = value; OnPropertyChanged("DataFieldsLabel"); }
        }


        /// <summary>
        /// Declared among the labels but filled last in loadlabels, after SectionsLabel.
        /// </summary>
        public String NotesTooltipMessage
        {
            get { return _NotesTooltipMessage; }
            set { _NotesTooltipMessage = value; OnPropertyChanged("NotesTooltipMessage"); }
        }
        /// <summary>
        /// These four read the same keys as ChartPlotterHostLocalization, so both classes show the
        /// same text for a given language.
        /// </summary>
        public String AlertsLabel
        {
            get { return _AlertsLabel; }
            set { _AlertsLabel = value; OnPropertyChanged("AlertsLabel"); }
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
        public String ChangeLogLabel
        {
            get { return _ChangeLogLabel; }
            set { _ChangeLogLabel = value; OnPropertyChanged("ChangeLogLabel"); }
        }
        public String TotHistDataLabel
        {
            get { return _TotHistDataLabel; }
            set { _TotHistDataLabel = value; OnPropertyChanged("TotHistDataLabel"); }
        }
        /// <summary>
        /// SlowDataLabel and TotHistDataLabel read the keys "SlowData" and "TotHistData". A key
        /// absent from the resources yields whatever GetString returns for it.
        /// </summary>
        public String SlowDataLabel
        {
            get { return _SlowDataLabel; }
            set { _SlowDataLabel = value; OnPropertyChanged("SlowDataLabel"); }
        }

        public String NotesLabel
        {
            get { return _NotesLabel; }
            set { _NotesLabel = value; OnPropertyChanged("NotesLabel"); }
        }
        public String ConfigurationLabel
        {
            get { return _ConfigurationLabel; }
            set { _ConfigurationLabel = value; OnPropertyChanged("ConfigurationLabel"); }
        }
        public String SectionsLabel
        {
            get { return _SectionsLabel; }
            set { _SectionsLabel = value; OnPropertyChanged("SectionsLabel"); }
        }

        #endregion

        /// <summary>
        /// Loading before subscribing means every property already holds text when the first
        /// binding reads it. Those first setter calls also raise notifications.
        /// </summary>
        public DataAnalysisViewLocalization(IResourceProvider resourceProvider)
        {
            _ResourceProvider = resourceProvider;
            loadlabels();
            _ResourceProvider.LanguageChanged += _ResourceProvider_LanguageChanged;
        }

        /// <summary>
        /// The culture argument is ignored; loadlabels asks the provider again for every key.
        /// </summary>
        private void _ResourceProvider_LanguageChanged(string culture)
        {
            loadlabels();
        }
        /// <summary>
        /// Private here, unlike the public Loadlabels of ChartPlotterHostLocalization and
        /// LaunchScreenViewLocalization, so only construction and a language change refresh these
        /// strings.
        /// </summary>
        private void loadlabels()
        {
            // Keys are read in a fixed order, and each assignment raises its own notification, so
            // a view sees twenty-one separate updates per reload.
            HomeLabel = _ResourceProvider.GetString("Home");
            AddFieldLabel = _ResourceProvider.GetString("AddFields");
            SaveLabel = _ResourceProvider.GetString("Save");
            OptionsLabel = _ResourceProvider.GetString("Options");
            AboutLabel = _ResourceProvider.GetString("About");
            ModelNoLabel = _ResourceProvider.GetString("ModelNo");
            SerialNoLabel = _ResourceProvider.GetString("SerialNo");
            TimeZoneLabel = _ResourceProvider.GetString("TimeZone");
            SensorModelLabel = _ResourceProvider.GetString("SensorModel");
            SensorSerialNoLabel = _ResourceProvider.GetString("SensorSerialNo");
            DataFieldsLabel = _ResourceProvider.GetString("DataFields");
            AlertsLabel = _ResourceProvider.GetString("Alerts");
            FlowRangeLabel = _ResourceProvider.GetString("FlowRange");
            MultiphaseLabel = _ResourceProvider.GetString("Multiphase");
            ChangeLogLabel = _ResourceProvider.GetString("ChangeLog");
            TotHistDataLabel = _ResourceProvider.GetString("TotHistData");
            SlowDataLabel = _ResourceProvider.GetString("SlowData");
            NotesLabel = _ResourceProvider.GetString("Notes");
            ConfigurationLabel = _ResourceProvider.GetString("Configuration");
            SectionsLabel = _ResourceProvider.GetString("Sections");
            NotesTooltipMessage = _ResourceProvider.GetString("NotesTooltipMessage");
        }

    }
}
