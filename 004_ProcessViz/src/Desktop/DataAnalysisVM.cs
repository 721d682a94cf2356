using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using NLog;
using ProcessViz.Infrastructure;
using RecentFileList;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using Document = DVT.Document;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Drawing;
using Microsoft.Practices.Prism.Events;
using SOLRELIO.Localization;
using DVT;
using System.Windows.Controls;
using SOLRELIO.Configuration;

namespace ProcessViz.Desktop
{
    /// <summary>
    /// Relies on BaseViewModel for OnPropertyChanged, for the IsDirty flag with MarkDirty and
    /// MarkClean, and for the Dispose pattern that the override at the end of the class extends.
    /// </summary>
    public class DataAnalysisVM : BaseViewModel
    {
        #region declarations
        bool _ChangeLogVisibility = true;
        string _AuditTrailDataNotAvailable = string.Empty;
        string _AlertsNotAvailable = string.Empty;
        string _NotesNotAvailable = string.Empty;
        IUnityContainer _Container = null;      
        IEventAggregator _EventAggregator = null;
        RegistryPersister _RegistryPersister = null;
        protected IResourceProvider _ResourceProvider = null;
        SmallSummaryChartVM _SmallSummaryChart = null;
        Document _DocumentModel;
        bool _IsApplicationCloseRequest = false;
        bool _isProcessing = false;
        string _BusyText;
        int _ProgressValue = 0;
        UserNote _UserNoteData = new UserNote();
        bool _VerticleSliceBarEnable = true;
        /// <summary>
        /// Visible X range used by the slice-bar checks and by the zoom and summary-chart calls.
        /// LoadSmallSummaryChartView overwrites its Min and Max with the summary chart's range.
        /// Both are read through Convert.ToDateTime, so they must hold DateTime values.
        /// </summary>
        IRange _XAxisVisibleRange = new DateRange();
        string _ModelNumber = string.Empty;
        string _OneSecondData = string.Empty;
        string _OneMinuteData = string.Empty;
        string _SerialNumber = string.Empty;
        string _SensorModel = string.Empty;
        string _TimeZone = string.Empty;
        string _TextBlockVisible = string.Empty;
        /// <summary>
        /// -1 means no selected row. UnsubscribeChangeLogData puts it back to -1, and
        /// SubscribeChangeLogData sets it to a row index in the audit-trail table.
        /// </summary>
        int _SelectedIndexOfChangeLog = -1;
        WorksheetVM _WorksheetVM = null;
        bool _ExpandedState = false;
        ObservableCollection<PlottableData> _MeasurementVariables = new ObservableCollection<PlottableData>();
        ObservableCollection<UserNote> _UserNoteList = new ObservableCollection<UserNote>();
        DataRowView _SelectedAlaramLogItem = null;
        DataRowView _SelectedAuditTrailDataItem = null;
        UserNote _SelectedUserNote = null;
        /// <summary>
        /// Updated only by ChartVisibleRangeChangedEvent. While it still holds a default or
        /// DateTime.MaxValue bound, AlarmLogData and AuditTrailData return null instead of
        /// querying.
        /// </summary>
        IRange _ChartPlotterVisibleRange = new DateRange();
        int _SeletedIndexofAlerts = -1;
        bool _IsOptionEnableDisable = true;
        bool _IsSectionsMenuVisible = true;
        bool _IsSliderEnableDisable = true;
        bool _LoadFromSaveFile = false;
        bool _AlertsVisibility = true;
        /// <summary>
        /// Replaced on every AlarmLogData read. Its row order is the order shown in the alert list,
        /// and SubscribeAlarmLogData relies on that order when it turns a matching row into
        /// SeletedIndexofAlerts.
        /// </summary>
        DataTable _AlaramDataTable = new DataTable();
        DataTable _UserNoteTable = null;
        DataAnalysisViewLocalization _DataAnalysisViewLocalize;
        /// <summary>
        /// Replaced on every AuditTrailData read. SubscribeChangeLogData turns a row position in
        /// this table into SelectedIndexOfChangeLog, so list order and table order must agree.
        /// </summary>
        DataTable _AuditTrailtable = new DataTable();
        /// <summary>
        /// Re-entry guard for adding a variable. OnClickOfAddChart ignores clicks while it is false
        /// and sets it false before starting the asynchronous add. The add paths set it back to
        /// true once a variable has been placed on a chart.
        /// </summary>
        bool _IsChartAddedContinuous = true;
        DataView _AlarmLogData;
        object _SenderObject;
        bool _CircularProgressVisibility;
        bool _OnLoadingCircularVisibility;
        double _DataAnalystWidth;
        DataView _AuditTrailData;
        string _CheckForAddedVariableDataType = string.Empty;
        /// <summary>
        /// Distinct name endings, each taken from the last underscore to the end. LoadPlottableData
        /// collects them for ModCom files and then lists every variable that ends with one of them.
        /// </summary>
        List<string> ModComSubstring = new List<string>();
        bool _IsFilterAlertConfigurationList = true;
        bool _IsChartAddedToAdjacentChart = true;
        bool _IsLaunchScreen = false;
        bool _IsSubMenuCloseAfterClick = false;
        bool _ButtonEnableDisable = true;
        bool _IsGoBackToLaunchScreen = true;
        Cursor _ChartCursor = Cursors.Arrow;
        DataTable _ChangeLogTable;
        /// <summary>
        /// The 1000-slot array is replaced by the result of DataTable.Select in
        /// CheckUnitConversionForVariable and reset to an empty array after each variable. Its
        /// initial size therefore never limits the number of matches.
        /// </summary>
        DataRow[] _FoundRows = new DataRow[1000];
        /// <summary>
        /// Variable base names, with any "Avg" suffix removed, that have entries in the audit trail
        /// for their mapped address. The series readers pass values of these variables through
        /// ConvertOlderToNewerUnitValue instead of appending them as read.
        /// </summary>
        public List<string> _UnitChange = new List<string>();
        string _ModBit;
        /// <summary>
        /// Set through the FileFromOutlok event. While it is true, saving copies the file from
        /// ProjectPath, a clean home click deletes the file at ProjectPath, and GoBackToLauchScreen
        /// skips the post-save step.
        /// </summary>
        public bool _IsFileFromOutLook = false;
        /// <summary>
        /// The one note whose deletion can still be undone. DeleteNote replaces it after committing
        /// the previous pending note, and UndoNote clears it when that same note is restored.
        /// </summary>
        UserNote _UndoUserNote;
        UnitBasedValueConversion _UnitBasedConversion;
        int _SelectedIndexUserNote;
        bool _IsPanelHeightAdjustable = false;
        bool _IsPanelHeightUserNote = false;
        /// <summary>
        /// Enables the clamp in the ConfigurationPanelHeight setter. The setter sets it back to
        /// true after every change, so a caller that sets it false affects only the next
        /// assignment.
        /// </summary>
        bool _IsConfigurationPaneHeightChange = true;
        bool _IsConfigurationHeightAdjustable = false;
        /// <summary>
        /// These two flags gate the automatic enlargement of the configuration and alert panels
        /// when rows appear. Initialize sets both false when a saved project is reopened. They
        /// become true again when a filtered range turns out empty.
        /// </summary>
        bool _IsFromProjectOpenChangeLogLength = true;
        bool _IsFromProjectOpenAlertLength = true;
        Rectangle _Resolution;
        double _AlertPanelMaxHeight;
        double _DataAnalysMaxHeight;
        double _DataAnalysMinWidth;
        double _UserNoteMaxHeight;
        bool _IsClickOnHomeClick = false;
        /// <summary>
        /// Y range copied from the cached series of a variable that is being plotted again, so the
        /// new axis for it starts with the same extent. It is only applied while
        /// _IsVariableInCollection is true.
        /// </summary>
        public double _YaxisMin;
        public double _YaxisMax;
        /// <summary>
        /// True from the moment OnClickOfAddChart finds the variable already cached until the add
        /// path has applied _YaxisMin and _YaxisMax. NewChart, CreateNewChart and the append
        /// branches reset it.
        /// </summary>
        bool _IsVariableInCollection = false;
        /// <summary>
        /// Time of the last row appended by any series reader, used as the left end when gap
        /// markers are inserted. It is shared across variables and tables and is not reset between
        /// series, so the first row of a new series is compared with the last row of the series
        /// read before it.
        /// </summary>
        DateTime _PreviousFastDateTime = new DateTime();
        public AverageGapInFile _AverageGapInFile = null;
        /// <summary>
        /// Format provider from AssignFormatter.AssignIFormatter. It parses stored values that
        /// contain no comma; values containing a comma use
        /// AssignFormatter.AssignFormatterForChangedLocale instead.
        /// </summary>
        readonly CultureInfo _AssignFormatter;
        /// <summary>
        /// Plain flag without change notification. FilterAlertConfigurationList sets it true, and
        /// OnCheckValueisWithinLimit refreshes the alert and change-log lists only while it is
        /// true.
        /// </summary>
        public bool IsFilterAlertConfigurationList
        {
            get
            {
                return _IsFilterAlertConfigurationList;
            }
            set
            {
                _IsFilterAlertConfigurationList = value;
            }
        }

        #endregion
        #region Properties
        Mapping _UnitCodeMapping { get; set; }
        Mapping _UnitStringMapping { get; set; }
        DVTUnits _DVTUnits { get; set; }
        IConfiguration _Configuration { get; set; }
        /// <summary>
        /// Maps variable names to the audit-trail Address values that
        /// CheckUnitConversionForVariable searches for. It stays null until
        /// InitializeUnitConversionMappings resolves it.
        /// </summary>
        Mapping _VariableUnitMapping { get; set; }
        Section _VariableSection { get; set; }

        /// <summary>
        /// Set once in the constructor to 12.5% of the primary screen width, e.g. 240 on a
        /// 1920-pixel-wide screen.
        /// </summary>
        public double DataAnalysMinWidth
        {
            get
            {
                return _DataAnalysMinWidth;
            }
            set
            {
                _DataAnalysMinWidth = value;
                OnPropertyChanged("DataAnalysMinWidth");
            }
        }

        public double DataAnalysMaxHeight
        {
            get
            {
                return _DataAnalysMaxHeight;
            }

            set
            {
                _DataAnalysMaxHeight = value;
                OnPropertyChanged("DataAnalysMaxHeight");
            }
        }

        public double UserNoteMaxHeight
        {
            get
            {
                return _UserNoteMaxHeight;
            }
            set
            {
                _UserNoteMaxHeight = value;
                OnPropertyChanged("UserNoteMaxHeight");
            }
        }

        public double AlertPanelMaxHeight
        {
            get
            {
                return _AlertPanelMaxHeight;
            }

            set
            {
                _AlertPanelMaxHeight = value;
                OnPropertyChanged("AlertPanelMaxHeight");
            }
        }

        /// <summary>
        /// Gets or sets the 'Resolution'
        /// </summary>
        public Rectangle Resolution
        {
            get
            {
                return _Resolution;
            }
            set
            {
                _Resolution = value;
                OnPropertyChanged("Resolution");
            }
        }

        /// <summary>
        /// Gets or sets the 'SelectedIndexUserNote'
        /// </summary>
        public int SelectedIndexUserNote
        {
            get
            {
                return _SelectedIndexUserNote;
            }
            set
            {
                _SelectedIndexUserNote = value;
                OnPropertyChanged("SelectedIndexUserNote");
            }
        }
        /// <summary>
        /// Gets or sets the 'AddChart' value.
        /// </summary>
        public RelayCommand AddChart { get; private set; }

        /// <summary>
        /// Gets or sets the 'CanAddUserNote'
        /// </summary>
        public RelayCommand CanAddUserNote { get; private set; }

        RelayCommand _SaveClick;
        /// <summary>
        /// Gets the 'SaveClick'
        /// </summary>
        public RelayCommand SaveClick
        {
            get
            {
                // Each command is created on first read and then reused. Dispose later drops the
                // About and Home commands.
                if (_SaveClick == null)
                {
                    _SaveClick = new RelayCommand(param => OnSaveClick());
                }
                return _SaveClick;
            }
        }
        RelayCommand _HomeClick;
        /// <summary>
        /// Gets the 'HomeClick'
        /// </summary>
        public RelayCommand HomeClick
        {
            get
            {
                if (_HomeClick == null)
                    _HomeClick = new RelayCommand(param => OnHomeClick());
                return _HomeClick;
            }
        }

        RelayCommand _AboutClick;
        /// <summary>
        /// Gets the 'AboutClick'
        /// </summary>
        public RelayCommand AboutClick
        {
            get
            {
                if (_AboutClick == null)
                    _AboutClick = new RelayCommand(param => OnAboutClick());
                return _AboutClick;
            }
        }

        RelayCommand _SectionsClick;
        /// <summary>
        /// Gets the 'SectionsClick'
        /// </summary>
        public RelayCommand SectionsClick
        {
            get
            {
                if (_SectionsClick == null)
                    _SectionsClick = new RelayCommand(param => OnSectionsClick());
                return _SectionsClick;
            }
        }

        RelayCommand _OptionsClick;
        /// <summary>
        /// Gets the 'OptionsClick'
        /// </summary>
        public RelayCommand OptionsClick
        {
            get
            {
                if (_OptionsClick == null)
                    _OptionsClick = new RelayCommand(param => OnOptionsClick());
                return _OptionsClick;
            }
        }
        public bool CircularProgressVisibility
        {
            get
            {
                return _CircularProgressVisibility;
            }
            set
            {
                _CircularProgressVisibility = value;
                OnPropertyChanged("CircularProgressVisibility");
            }
        }
        public bool OnLoadingCircularVisibility
        {
            get
            {
                return _OnLoadingCircularVisibility;
            }
            set
            {
                _OnLoadingCircularVisibility = value;
                OnPropertyChanged("OnLoadingCircularVisibility");
            }
        }

        /// <summary>
        /// Gets the 'IsTotalizerDataAvailable'.
        /// </summary>
        public bool IsTotalizerDataAvailable
        {
            get
            {
                // Reads the row count that GetPlotVariableForTopGraph fills on the Document. The
                // three sibling properties work the same way, and a count still at 0 reads as no
                // data.
                return _DocumentModel.TotalizerDataRowCount > 0;
            }
        }

        /// <summary>
        /// Gets the 'IsFastDataAvailable'.
        /// </summary>
        public bool IsFastDataAvailable
        {
            get
            {
                return _DocumentModel.FastDataRowCount > 0;
            }
        }
        /// <summary>
        /// Gets the 'IsProLinkDataAvailable'.
        /// </summary>
        public bool IsProLinkDataAvailable
        {
            get
            {
                return _DocumentModel.ProLinkDataRowCount > 0;
            }
        }

        /// <summary>
        /// Reads the chart plotter width from DVTSettings on every get and caches it in the field.
        /// There is no setter, so a binding sees a new width only when it reads the property again.
        /// </summary>
        public double DataAnalystWidth
        {
            get
            {
                _DataAnalystWidth = DVTSettings.ChartPlotterPosition.Width;
                return _DataAnalystWidth;
            }
        }

        public object SenderObject
        {
            get
            {
                return _SenderObject;
            }
            set
            {
                _SenderObject = value;
                OnPropertyChanged("SenderObject");
            }
        }

        double _DataAnalysisMinWidth;

        public double DataAnalysisMinWidth
        {
            get
            {
                return _DataAnalysisMinWidth;
            }
            set
            {
                _DataAnalysisMinWidth = value;
                OnPropertyChanged("DataAnalysisMinWidth");
            }
        }
        double _DataAnalysisMaxWidth;

        public double DataAnalysisMaxWidth
        {
            get
            {
                return _DataAnalysisMaxWidth;
            }
            set
            {
                _DataAnalysisMaxWidth = value;
                OnPropertyChanged("DataAnalysisMaxWidth");
            }
        }

        public double DataAnalystValuePanel
        {
            get
            {
                return DVTSettings.DataAnalysisViewSettings.Width;
            }
        }
        double _ValuePanelHeight;
        double _AlertPanelHeight;
        /// <summary>
        /// Upper bound for the sum of the value, alert and configuration panel heights, computed
        /// from the screen height in SetMaxHeightCondition.
        /// </summary>
        double _CheckForMaxHeight;
        /// <summary>
        /// The Document stores this height: the getter always reads it back. The setter writes it
        /// first, so the nested AlertPanelHeight and ConfigurationPanelHeight setters it calls
        /// already see the new value.
        /// </summary>
        public double ValuePanelHeight
        {
            get
            {
                _ValuePanelHeight = _DocumentModel.ValuePanelHeight;
                return _ValuePanelHeight;
            }
            set
            {
                // Returning early on an equal value lets the chained panel setters, which assign
                // one another, stop once no height changes, and it avoids redundant notifications.
                if (value != _DocumentModel.ValuePanelHeight)
                {
                    _DocumentModel.ValuePanelHeight = value;
                    _ValuePanelHeight = value;
                    // When the three panels would reach _CheckForMaxHeight, the alert panel takes
                    // what the value and configuration panels leave, and the configuration panel
                    // is then set to the remainder minus 34. Example with a limit of 800, value
                    // 500, alert 200 and configuration 150: the sum is 850, the alert panel
                    // becomes 150, and the configuration panel becomes 800 - 500 - 150 - 34 = 116.
                    if (value + AlertPanelHeight + ConfigurationPanelHeight >= _CheckForMaxHeight)
                    {
                        double x = _CheckForMaxHeight - (value + Math.Abs(ConfigurationPanelHeight));
                        AlertPanelHeight = Math.Abs(x);
                        ConfigurationPanelHeight = _CheckForMaxHeight - value - Math.Abs(AlertPanelHeight) - 34;

                        // If that leaves the configuration panel below 5% of the screen height, it
                        // is raised to 7.222% of it and the alert panel gets the rest. On a
                        // 1080-pixel screen the floor is 54 and the raised height about 78.
                        if (ConfigurationPanelHeight < 0.05 * Resolution.Height)
                        {
                            ConfigurationPanelHeight = (0.07222 * Resolution.Height);
                            AlertPanelHeight = _CheckForMaxHeight - value - ConfigurationPanelHeight;
                        }
                    }
                    OnPropertyChanged("ValuePanelHeight");
                }
            }
        }
        /// <summary>
        /// The setter stores the absolute value, so negative heights produced by subtractions in
        /// the other panel setters turn positive. The getter reads the Document, like
        /// ValuePanelHeight.
        /// </summary>
        public double AlertPanelHeight
        {
            get
            {
                _AlertPanelHeight = _DocumentModel.AlertPanelHeight;
                return _AlertPanelHeight;
            }
            set
            {
                if (value != _DocumentModel.AlertPanelHeight)
                {
                    _DocumentModel.AlertPanelHeight = Math.Abs(value);
                    _AlertPanelHeight = Math.Abs(value);

                    // Over the limit, the Document's alert height is cut to what the configuration
                    // and value panels leave. The configuration panel is then set to the limit
                    // minus the requested alert height and the value panel. Example with a limit
                    // of 800, value 500 and configuration 150: a request of 250 sums to 900, the
                    // alert height becomes 150, and the configuration panel becomes |800 - 250 -
                    // 500| = 50.
                    if (Math.Abs(value) + ValuePanelHeight + Math.Abs(ConfigurationPanelHeight) >= _CheckForMaxHeight)
                    {
                        _DocumentModel.AlertPanelHeight = Math.Abs(_CheckForMaxHeight - Math.Abs(ConfigurationPanelHeight) - ValuePanelHeight);

                        ConfigurationPanelHeight = Math.Abs(_CheckForMaxHeight - value - ValuePanelHeight);

                        // Continuing that example on a 1080-pixel screen: 50 is below the floor of
                        // 54, so the configuration panel becomes about 78 and the alert panel is
                        // set again to 800 - 500 - 78 = 222.
                        if (ConfigurationPanelHeight < 0.05 * Resolution.Height)
                        {
                            ConfigurationPanelHeight = (0.07222 * Resolution.Height);
                            AlertPanelHeight = _CheckForMaxHeight - ValuePanelHeight - ConfigurationPanelHeight;
                        }
                    }
                    OnPropertyChanged("AlertPanelHeight");
                }
            }
        }
        /// <summary>
        /// The getter returns the absolute stored value. The setter compares the signed request
        /// with the stored value but always stores its absolute value.
        /// </summary>
        public double ConfigurationPanelHeight
        {
            get
            {
                return Math.Abs(_DocumentModel.ConfigurationPanelHeight);
            }
            set
            {
                if (value != _DocumentModel.ConfigurationPanelHeight)
                {
                    _DocumentModel.ConfigurationPanelHeight = Math.Abs(value);
                    // Over the limit, and while the clamp flag is set, the configuration panel
                    // gets exactly the remainder. Example: alert 150 and value 500 with a limit of
                    // 800 turn a request of 200 into 150.
                    if (AlertPanelHeight + ValuePanelHeight + value >= _CheckForMaxHeight && _IsConfigurationPaneHeightChange)
                    {
                        _DocumentModel.ConfigurationPanelHeight = _CheckForMaxHeight - (AlertPanelHeight + ValuePanelHeight);
                    }
                    OnPropertyChanged("ConfigurationPanelHeight");
                    _IsConfigurationPaneHeightChange = true;
                }
            }
        }
        /// <summary>
        /// Gets the 'IsSlowDataAvailable'.
        /// </summary>
        public bool IsSlowDataAvailable
        {
            get
            {
                return _DocumentModel.SlowDataRowCount > 0;
            }
        }

        /// <summary>
        /// Gets or sets the 'SelectedAlaramLogItem'.
        /// </summary>
        public DataRowView SelectedAlaramLogItem
        {
            get
            {
                return _SelectedAlaramLogItem;
            }
            set
            {
                // Only a change of selection has effect. Column 0 of the AlarmLogData query
                // (DateTime) moves the Document's vertical cursor, and columns 1 and 2 (name and
                // action) go out as an AlaramLogEvent annotation.
                if (_SelectedAlaramLogItem != value)
                {
                    _SelectedAlaramLogItem = value;
                    if (_SelectedAlaramLogItem != null)
                    {
                        _DocumentModel.VerticalLineCursorAxisRange = Convert.ToDateTime(_SelectedAlaramLogItem.Row.ItemArray[0]);
                        AnnotaionDataItems anno = new AnnotaionDataItems(_SelectedAlaramLogItem.Row.ItemArray[1].ToString(), _SelectedAlaramLogItem.Row.ItemArray[2].ToString(), _AlertsNotAvailable, string.Empty);
                        _EventAggregator.GetEvent<AlaramLogEvent>().Publish(anno);
                        // When the Document's IsAlertChecked flag is false, a "Not Available"
                        // audit-trail annotation is published as well.
                        if (!DocumentModel.IsAlertChecked)
                        {
                            _EventAggregator.GetEvent<AuditTrailDataItem>().Publish(new ChangeLogAnnotaionDataItems("Not Available"));
                        }
                    }
                    OnPropertyChanged("SelectedAlaramLogItem");
                }
            }
        }
        public bool ButtonEnableDisable
        {
            get
            {
                return _ButtonEnableDisable;
            }
            set
            {
                _ButtonEnableDisable = value;
                OnPropertyChanged("ButtonEnableDisable");
            }
        }
        /// <summary>
        /// Gets or sets the 'SelectedAuditTrailDataItem'.
        /// </summary>
        public DataRowView SelectedAuditTrailDataItem
        {
            get
            {
                return _SelectedAuditTrailDataItem;
            }
            set
            {
                // Columns follow the AuditTrailData query: 0 DateTime moves the cursor, and 2
                // name, 3 old value, 4 new value and 5 unit form the annotation. The "Old Value :
                // " and "New Value : " prefixes must stay identical to the ones
                // SubscribeChangeLogData adds when it matches rows back.
                if (_SelectedAuditTrailDataItem != value)
                {
                    _SelectedAuditTrailDataItem = value;
                    if (DocumentModel != null && _SelectedAuditTrailDataItem != null)
                    {
                        _DocumentModel.VerticalLineCursorAxisRange = Convert.ToDateTime(_SelectedAuditTrailDataItem.Row.ItemArray[0]);
                        _EventAggregator.GetEvent<AuditTrailDataItem>().Publish(new ChangeLogAnnotaionDataItems(_SelectedAuditTrailDataItem.Row.ItemArray[2].ToString(),
                                                                                                "Old Value : " + _SelectedAuditTrailDataItem.Row.ItemArray[3].ToString(), "New Value : " + _SelectedAuditTrailDataItem.Row.ItemArray[4].ToString(),
                                                                                                _SelectedAuditTrailDataItem.Row.ItemArray[5].ToString(), string.Empty, string.Empty));

                        // When the Document's IsChangeLogChecked flag is false, a "Not Available"
                        // alarm annotation is published too.
                        if (!DocumentModel.IsChangeLogChecked)
                        {
                            _EventAggregator.GetEvent<AlaramLogEvent>().Publish(new AnnotaionDataItems("Not Available"));
                        }
                    }
                }
            }
        }
        public bool AlertsVisibility
        {
            get
            {
                return _AlertsVisibility;
            }
            set
            {
                _AlertsVisibility = value;
                OnPropertyChanged("AlertsVisibility");
            }
        }
        /// <summary>
        /// The getter queries the database and changes panel state on every read, so each binding
        /// refresh re-queries the AlarmLog table for the current chart range. The setter only
        /// stores the view and raises PropertyChanged, which makes bindings call the getter again.
        /// </summary>
        public DataView AlarmLogData
        {
            get
            {
                // A default or DateTime.MaxValue bound means no chart range has been reported yet,
                // so null is returned and neither a query nor a panel change happens.
                if (Convert.ToDateTime(_ChartPlotterVisibleRange.Min) == DateTime.MaxValue || Convert.ToDateTime(_ChartPlotterVisibleRange.Min) == new DateTime() || Convert.ToDateTime(_ChartPlotterVisibleRange.Max) == DateTime.MaxValue || Convert.ToDateTime(_ChartPlotterVisibleRange.Max) == new DateTime())
                {
                    return null;
                }
                // Without a Document, the table from the previous query is shown unchanged.
                if (DocumentModel == null)
                {
                    return _AlaramDataTable.AsDataView();
                }
                // Range bounds are converted to whole seconds since the Unix epoch and compared
                // with the stored DateTime column; a minimum one day after the epoch becomes
                // 86400. The selected DateTime is returned as text through SQLite's datetime
                // function with 'unixepoch'.
                using (_AlaramDataTable = DocumentModel.GetDataTable(@"SELECT datetime(DateTime,'unixepoch') as DateTime,name,action FROM AlarmLog  where 
                            datetime BETWEEN '" + Convert.ToInt64(Convert.ToDateTime(_ChartPlotterVisibleRange.Min).Subtract(new DateTime(1970, 1, 1)).TotalSeconds) + "' and '" +
                                                                                            Convert.ToInt64(Convert.ToDateTime(_ChartPlotterVisibleRange.Max).Subtract(new DateTime(1970, 1, 1)).TotalSeconds) + "' order by datetime "))
                {
                    // An empty range collapses the alert panel to 7.222% of the screen height
                    // (about 78 pixels at 1080) and shows the "NoActiveAlerts" text. It also
                    // re-arms both flags, so the panel grows again when rows reappear.
                    if (_AlaramDataTable.Rows.Count == 0)
                    {
                        DocumentModel.IsAlertDataPresent = false;
                        AlertsVisibility = false;
                        AlertPanelHeight = (0.07222 * Resolution.Height);
                        AlertsNotAvailable = _ResourceProvider.GetString("NoActiveAlerts");
                        _IsPanelHeightAdjustable = true;
                        _IsFromProjectOpenAlertLength = true;
                    }
                    else if (_AlaramDataTable.Rows.Count > 0)
                    {
                        DocumentModel.IsAlertDataPresent = true;
                        DocumentModel.IsAlertLogEnableDisable = true;
                        // With rows present, the panel is enlarged to 27.778% of the screen height
                        // (300 pixels at 1080) only if three conditions hold: it is at most 65,
                        // the re-arm flag is set, and the project was not just reopened. The flag
                        // is then cleared, so later reads keep the user's size.
                        if (AlertPanelHeight <= 65 && _IsPanelHeightAdjustable && _IsFromProjectOpenAlertLength)
                        {
                            AlertPanelHeight = (0.27778 * Resolution.Height);
                            _IsPanelHeightAdjustable = false;
                        }
                        AlertsVisibility = true;
                        AlertsNotAvailable = string.Empty;
                    }
                    // Checked after the range result: if the whole file has no alarm rows, the
                    // text becomes "NotAvailable", the panel collapses, a not-available annotation
                    // is published and an empty view is returned. The whole-file table is the
                    // Document's AlaramLogTable, loaded in GetPlotVariableForTopGraph.
                    if (_AlaramDataTable == null || _DocumentModel.AlaramLogTable.Rows.Count == 0)
                    {
                        AlertsNotAvailable = _ResourceProvider.GetString("NotAvailable");
                        AlertPanelHeight = (0.07222 * Resolution.Height);
                        AlertsNotAvailableInTheRange();
                        return new DataTable().AsDataView();
                    }
                    return _AlaramDataTable.AsDataView();
                }
            }
            set
            {
                _AlarmLogData = value;
                OnPropertyChanged("AlarmLogData");
            }
        }

        /// <summary>
        /// Gets or sets the 'SelectedUserNote'
        /// </summary>
        public UserNote SelectedUserNote
        {
            get
            {
                return _SelectedUserNote;
            }
            set
            {
                _SelectedUserNote = value;
                if (_SelectedUserNote != null && _EventAggregator != null)
                {
                    _EventAggregator.GetEvent<SelectChartUserNote>().Publish(_SelectedUserNote);
                }
                OnPropertyChanged("SelectedUserNote");
            }
        }

        public bool IsChartAddedToAdjacentChart
        {
            get
            {
                return _IsChartAddedToAdjacentChart;
            }
            set
            {
                _IsChartAddedToAdjacentChart = value;
                OnPropertyChanged("IsChartAddedToAdjacentChart");
            }
        }
        public string ProjectPath { get; set; }
        public Chart Chart { get; set; }

        public ProjectMode ProjectTypeMode { get; set; }
        /// <summary>
        /// Gets the 'About Info Tool Tip'.
        /// </summary>
        public string AboutInfoToolTip { get; private set; }
        private readonly NLog.Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets or sets the 'Default Templates'.
        /// </summary>
        public Dictionary<string, string> DefaultTemplates { get; set; }

        public bool ChangeLogVisibility
        {
            get
            {
                return _ChangeLogVisibility;
            }
            set
            {
                _ChangeLogVisibility = value;
                OnPropertyChanged("ChangeLogVisibility");
            }
        }
        public string NotesNotAvailable
        {
            get
            {
                return _NotesNotAvailable;
            }
            set
            {
                _NotesNotAvailable = value;
                OnPropertyChanged("NotesNotAvailable");
            }
        }
        public string AlertsNotAvailable
        {
            get
            {
                return _AlertsNotAvailable;
            }
            set
            {
                _AlertsNotAvailable = value;
                OnPropertyChanged("AlertsNotAvailable");
            }
        }
        public string AuditTrailDataNotAvailable
        {
            get
            {
                return _AuditTrailDataNotAvailable;
            }
            set
            {
                _AuditTrailDataNotAvailable = value;
                OnPropertyChanged("AuditTrailDataNotAvailable");
            }
        }
        /// <summary>
        /// Same pattern as AlarmLogData, applied to the AuditTrail table. It drives
        /// ChangeLogVisibility, the configuration panel height and the AuditTrailDataNotAvailable
        /// text instead of the alert counterparts.
        /// </summary>
        public DataView AuditTrailData
        {
            get
            {
                if (Convert.ToDateTime(_ChartPlotterVisibleRange.Min) == DateTime.MaxValue || Convert.ToDateTime(_ChartPlotterVisibleRange.Min) == new DateTime() || Convert.ToDateTime(_ChartPlotterVisibleRange.Max) == DateTime.MaxValue || Convert.ToDateTime(_ChartPlotterVisibleRange.Max) == new DateTime())
                {
                    return null;
                }
                if (DocumentModel == null)
                {
                    return _AuditTrailtable.AsDataView();
                }
                // Columns are DateTime, Address, name, OldValue, Newvalue, unit and host, in that
                // order. SelectedAuditTrailDataItem and SubscribeChangeLogData index into this
                // order.
                using (_AuditTrailtable = DocumentModel.GetDataTable(@"SELECT datetime(DateTime,'unixepoch') as DateTime,Address,name,OldValue,Newvalue,unit,host FROM AuditTrail  where 
                            datetime BETWEEN '" + Convert.ToInt64(Convert.ToDateTime(_ChartPlotterVisibleRange.Min).Subtract(new DateTime(1970, 1, 1)).TotalSeconds) + "' and '" + Convert.ToInt64(Convert.ToDateTime(_ChartPlotterVisibleRange.Max).Subtract(new DateTime(1970, 1, 1)).TotalSeconds) +
                            "'order by datetime"))
                {
                    // An empty range collapses the configuration panel to about 78 pixels on a
                    // 1080-pixel screen, shows "NoActiveConfiguration" and re-arms the enlargement
                    // flags.
                    if (_AuditTrailtable.Rows.Count == 0)
                    {
                        ChangeLogVisibility = false;
                        DocumentModel.IsChangeLogDataPresent = false;
                        ConfigurationPanelHeight = (0.07222 * Resolution.Height);
                        AuditTrailDataNotAvailable = _ResourceProvider.GetString("NoActiveConfiguration");
                        _IsConfigurationHeightAdjustable = true;
                        _IsFromProjectOpenChangeLogLength = true;
                    }
                    else if (_AuditTrailtable.Rows.Count > 0)
                    {
                        DocumentModel.IsChangeLogEnableDisable = true;
                        DocumentModel.IsChangeLogDataPresent = true;
                        // The enlargement to 27.778% of the screen height follows the same three
                        // conditions as the alert panel, and the flag is cleared afterwards.
                        if (ConfigurationPanelHeight <= 65 && _IsConfigurationHeightAdjustable && _IsFromProjectOpenChangeLogLength)
                        {
                            ConfigurationPanelHeight = (0.27778 * Resolution.Height);
                            _IsConfigurationHeightAdjustable = false;
                        }
                        ChangeLogVisibility = true;
                        AuditTrailDataNotAvailable = string.Empty;
                    }
                    // If the whole file has no audit rows, the Document's AuditTrailTable decides:
                    // the text becomes "NotAvailable", the panel collapses, a not-available
                    // annotation is published and an empty view is returned.
                    if (_AuditTrailtable == null || _DocumentModel.AuditTrailTable.Rows.Count == 0)
                    {
                        DocumentModel.IsChangeLogDataPresent = false;
                        AuditTrailDataNotAvailable = _ResourceProvider.GetString("NotAvailable");
                        ConfigurationPanelHeight = (0.07222 * Resolution.Height);
                        ChangeLogNotAvailbleInTheRange();
                        return new DataTable().AsDataView();
                    }
                    return _AuditTrailtable.AsDataView();
                }

            }
            set
            {
                _AuditTrailData = value;
                OnPropertyChanged("AuditTrailData");
            }
        }

        /// <summary>
        /// Gets or sets the 'UserNoteData'.
        /// </summary>
        public UserNote UserNoteData
        {
            get
            {
                return _UserNoteData;
            }
            set
            {
                _UserNoteData = value;
                OnPropertyChanged("UserNoteData");
            }
        }
        /// <summary>
        /// Gets or sets the 'VerticleSliceBarEnable'.
        /// </summary>
        public bool VerticleSliceBarEnable
        {
            get
            {
                return _VerticleSliceBarEnable;
            }
            set
            {
                _VerticleSliceBarEnable = value;

                OnPropertyChanged("VerticleSliceBarEnable");
            }
        }

        /// <summary>
        /// Gets or sets the 'SmallSummaryChart'.
        /// </summary>
        public SmallSummaryChartVM SmallSummaryChart
        {
            get
            {
                return _SmallSummaryChart;
            }
            set
            {
                _SmallSummaryChart = value;
                OnPropertyChanged("SmallSummaryChart");
            }
        }
        public DataAnalysisViewLocalization DataAnalysisViewLocalize
        {
            get
            {
                return _DataAnalysisViewLocalize;
            }
            set
            {
                _DataAnalysisViewLocalize = value;
                OnPropertyChanged("DataAnalysisViewLocalize");
            }
        }
        /// <summary>
        /// Gets or sets the 'XAxisVisibleRange'.
        /// </summary>
        public IRange XAxisVisibleRange
        {
            get
            {
                return _XAxisVisibleRange;
            }

            set
            {
                // Null assignments are ignored, so the range cannot be cleared through this
                // property; Dispose clears the field directly.
                if (value != null)
                {
                    _XAxisVisibleRange = value;
                    OnPropertyChanged("XAxisVisibleRange");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Document
        /// </summary>
        public Document DocumentModel
        {
            get
            {
                return _DocumentModel;
            }
            set
            {
                _DocumentModel = value;
                OnPropertyChanged("DocumentModel");
            }
        }

        /// <summary>
        /// Gets or sets the 'IsApplicationCloseRequest'.
        /// </summary>
        public bool IsApplicationCloseRequest
        {
            get
            {
                return _IsApplicationCloseRequest;
            }

            set
            {
                _IsApplicationCloseRequest = value;
            }
        }
        /// <summary>
        /// Gets or sets the 'MeasurementVariables'.
        /// </summary>
        public ObservableCollection<PlottableData> MeasurementVariables
        {
            get
            {
                return _MeasurementVariables;
            }

            set
            {
                _MeasurementVariables = value;
                OnPropertyChanged("MeasurementVariables");
            }
        }

        /// <summary>
        /// Gets or sets the 'WorksheetVM'
        /// </summary>
        public WorksheetVM WorksheetVM
        {
            get
            {
                // Reading the worksheet also refreshes TextBlockVisible. It is empty while any
                // chart host exists, otherwise the localized "DefaultDeviceVariableNotAvail" text.
                if (_WorksheetVM != null)
                {
                    TextBlockVisible = _WorksheetVM.ChartHostList.Any() ? string.Empty : _ResourceProvider.GetString("DefaultDeviceVariableNotAvail");
                }

                return _WorksheetVM;
            }
            set
            {
                _WorksheetVM = value;
                OnPropertyChanged("WorksheetVM");
            }
        }

        public ObservableCollection<UserNote> UserNoteList
        {
            get
            {
                return _UserNoteList;
            }
            set
            {
                _UserNoteList = value;
                OnPropertyChanged("UserNoteList");
            }
        }

        public bool ExpandedState
        {
            get
            {
                return _ExpandedState;
            }
            set
            {
                _ExpandedState = value;
                OnPropertyChanged("ExpandedState");
            }
        }
        /// <summary>
        /// Gets or sets the 'ModelNumber'.
        /// </summary>
        public string ModelNumber
        {
            get
            {
                // The getter also sets OneSecondData and may change Document flags. For Is5700File
                // files, an empty model falls back to the localized "NotAvailable". Fast data is
                // unchecked and disabled when there are no fast rows but slow or totalizer rows
                // exist together with ProLink rows.
                if (_DocumentModel.Is5700File)
                {
                    OneSecondData = _ResourceProvider.GetString("1SecData");
                    _ModelNumber = !string.IsNullOrEmpty(_DocumentModel.DeviceModel) ? _DocumentModel.DeviceModel : _ResourceProvider.GetString("NotAvailable");
                    if (!IsFastDataAvailable && (IsSlowDataAvailable || IsTotalizerDataAvailable) && IsProLinkDataAvailable)
                    {
                        _DocumentModel.IsFastDataChecked = false;
                        _DocumentModel.IsFastDataEnableDisable = false;
                    }
                }
                else if (DocumentModel.DeviceModel != null)
                {
                    OneSecondData = _ResourceProvider.GetString("ProLinkData");
                    _ModelNumber = DocumentModel.DeviceModel;
                }

                return _ModelNumber;
            }
            set
            {
                _ModelNumber = value;
                OnPropertyChanged("ModelNumber");
            }
        }

        /// <summary>
        /// Gets or sets the 'OneSecondData'.
        /// </summary>
        public string OneSecondData
        {
            get
            {
                return _OneSecondData;
            }
            set
            {
                _OneSecondData = value;
                OnPropertyChanged("OneSecondData");
            }
        }

        /// <summary>
        /// Gets or sets the 'OneMinuteData'.
        /// </summary>
        public string OneMinuteData
        {
            get
            {
                return _OneMinuteData;
            }
            set
            {
                _OneMinuteData = value;
                OnPropertyChanged("OneMinuteData");
            }
        }

        /// <summary>
        /// Gets or sets the 'SerialNumber'.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                // A null or empty tag list gives the localized "NotAvailable". Several tags are
                // joined with commas, e.g. tags A1 and B2 give "A1,B2".
                if (DocumentModel.DeviceTags == null || DocumentModel.DeviceTags.Count == 0)
                {
                    _SerialNumber = _ResourceProvider.GetString("NotAvailable");

                    return _SerialNumber;
                }

                return _SerialNumber = string.Join(",", DocumentModel.DeviceTags);
            }
            set
            {
                _SerialNumber = value;
                OnPropertyChanged("SerialNumber");
            }
        }

        /// <summary>
        /// Gets or sets the 'SensorModel'.
        /// </summary>
        public string SensorModel
        {
            get
            {
                // An empty or null model, including one assigned through the setter, is replaced
                // by the localized "NotAvailable" on the next read.
                if (string.IsNullOrEmpty(_SensorModel))
                {
                    _SensorModel = _ResourceProvider.GetString("NotAvailable");
                }
                return _SensorModel;
            }
            set
            {
                _SensorModel = value;
                OnPropertyChanged("SensorModel");
            }
        }

        /// <summary>
        /// Gets the 'TimeZone'.
        /// </summary>
        public string TimeZone
        {
            get
            {
                if (DocumentModel.TimeZones == null || DocumentModel.TimeZones.Count == 0)
                {
                    return _TimeZone = _ResourceProvider.GetString("NotAvailable");
                }
                else if (DocumentModel.TimeZones.Count > 1)
                {
                    // With several entries, an entry starting with ":" names a section time zone:
                    // colons are removed and the first letter capitalized. That name is added for
                    // its own entry and for every later entry until the next ":" entry, and
                    // entries before the first ":" entry only set the result to the first entry.
                    // Example: ":utc" and ":cet" give "Utc,Cet".
                    string sectionTimeZone = string.Empty;
                    List<string> sectionTimeZonelist = new List<string>();
                    foreach (var line in DocumentModel.TimeZones)
                    {
                        if (line.ToString().StartsWith(":"))
                        {
                            sectionTimeZone = line.ToString().Trim().Replace(":", "");
                        }
                        if (!string.IsNullOrEmpty(sectionTimeZone))
                        {
                            if (sectionTimeZone.Length > 0)
                            {
                                sectionTimeZone = sectionTimeZone.First().ToString().ToUpper() + sectionTimeZone.Substring(1);
                            }
                            sectionTimeZonelist.Add(sectionTimeZone);
                            _TimeZone = string.Join(",", sectionTimeZonelist);
                        }
                        else
                        {
                            _TimeZone = DocumentModel.TimeZones[0];
                        }
                    }
                    return _TimeZone;
                }
                // A single entry is cleaned the same way, so ":utc" becomes "Utc".
                _TimeZone = string.Join(",", DocumentModel.TimeZones);
                _TimeZone = _TimeZone.Replace(":", "");
                _TimeZone = _TimeZone.First().ToString().ToUpper() + _TimeZone.Substring(1);
                return _TimeZone;
            }
        }

        /// <summary>
        /// Gets or sets whether the processing is on going
        /// </summary>
        public bool IsProcessing
        {
            get
            {
                return _isProcessing;
            }
            set
            {
                _isProcessing = value;
                OnPropertyChanged("IsProcessing");
            }
        }

        /// <summary>
        /// Gets or sets the text shown while processing
        /// </summary>
        public string BusyText
        {
            get
            {
                return _BusyText;
            }
            set
            {
                _BusyText = value;
                OnPropertyChanged("BusyText");
            }
        }

        /// <summary>
        /// Gets or sets the 'IsSubMenuCloseAfterClick'
        /// </summary>
        public bool IsSubMenuCloseAfterClick
        {
            get
            {
                return _IsSubMenuCloseAfterClick;
            }
            set
            {
                _IsSubMenuCloseAfterClick = value;
                OnPropertyChanged("IsSubMenuCloseAfterClick");
            }
        }

        /// <summary>
        /// Gets or sets the 'ProgressValue'
        /// </summary>
        public int ProgressValue
        {
            get
            {
                return _ProgressValue;
            }
            set
            {
                _ProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }

        /// <summary>
        /// Gets or sets the 'TextBlockVisible'.
        /// </summary>
        public string TextBlockVisible
        {
            get
            {
                return _TextBlockVisible;
            }

            set
            {
                _TextBlockVisible = value;
                OnPropertyChanged("TextBlockVisible");
            }
        }

        /// <summary>
        /// Gets or sets the 'SelectedIndexOfChangeLog'.
        /// </summary>
        public int SelectedIndexOfChangeLog
        {
            get
            {
                return _SelectedIndexOfChangeLog;
            }
            set
            {
                _SelectedIndexOfChangeLog = value;
                OnPropertyChanged("SelectedIndexOfChangeLog");
            }
        }

        /// <summary>
        /// Gets or sets the 'SeletedIndexofAlerts'
        /// </summary>
        public int SeletedIndexofAlerts
        {
            get
            {
                return _SeletedIndexofAlerts;
            }
            set
            {
                _SeletedIndexofAlerts = value;
                OnPropertyChanged("SeletedIndexofAlerts");
            }
        }

        /// <summary>
        /// Gets or sets the 'IsOptionEnableDisable'
        /// </summary>
        public bool IsOptionEnableDisable
        {
            get
            {
                return _IsOptionEnableDisable;
            }
            set
            {
                _IsOptionEnableDisable = value;
                OnPropertyChanged("IsOptionEnableDisable");
            }
        }

        public bool IsSectionsMenuVisible
        {
            get
            {
                return _IsSectionsMenuVisible;
            }
            set
            {
                _IsSectionsMenuVisible = value;
                OnPropertyChanged("IsSectionsMenuVisible");
            }
        }
        /// <summary>
        /// Gets or sets the 'IsSliderEnableDisable'
        /// </summary>
        public bool IsSliderEnableDisable
        {
            get
            {
                return _IsSliderEnableDisable;
            }
            set
            {
                _IsSliderEnableDisable = value;
                OnPropertyChanged("IsSliderEnableDisable");
            }
        }
        public bool LoadFromSaveFile
        {
            get
            {
                return _LoadFromSaveFile;
            }
            set
            {
                _LoadFromSaveFile = value;
                OnPropertyChanged("LoadFromSaveFile");
            }
        }

        /// <summary>
        /// Gets or sets the 'ChartCursor'.
        /// </summary>
        public Cursor ChartCursor
        {
            get
            {
                return _ChartCursor;
            }
            set
            {
                _ChartCursor = value;
                OnPropertyChanged("ChartCursor");
            }
        }

        double _FirstRowActualHeight;

        public double FirstRowActualHeight
        {
            get
            {
                return _FirstRowActualHeight;
            }
            set
            {
                _FirstRowActualHeight = value;
                OnPropertyChanged("FirstRowActualHeight");
            }
        }
        double _SecondRowHeight;

        public double SecondRowHeight
        {
            get
            {
                return _SecondRowHeight;
            }
            set
            {
                _SecondRowHeight = value;
                OnPropertyChanged("SecondRowHeight");
            }
        }
        double _ThirdRowHeight;

        public double ThirdRowHeight
        {
            get
            {
                return _ThirdRowHeight;
            }
            set
            {
                _ThirdRowHeight = value;
                OnPropertyChanged("ThirdRowHeight");
            }
        }

        double _DisplayMaximumHeightWidth;

        public double DisplayMaximumHeightWidth
        {
            get
            {
                return _DisplayMaximumHeightWidth;
            }
            set
            {
                _DisplayMaximumHeightWidth = value;
                OnPropertyChanged("DisplayMaximumHeightWidth");
            }
        }

        public string NameLabel { get; set; }
        public string ActionLabel { get; set; }
        public string AddressLabel { get; set; }
        public string OldValueLabel { get; set; }
        public string NewValueLabel { get; set; }
        public string UnitLabel { get; set; }
        public string HostLabel { get; set; }
        public string OneDeletedLabel { get; set; }
        public string UndoLabel { get; set; }
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the DataAnalysisVM class
        /// </summary>
        /// <param name="container"></param>
        /// <param name="eventAggregator"></param>
        public DataAnalysisVM(IUnityContainer container, IEventAggregator eventAggregator)
        {

            // Order matters here. The resource provider must exist before the localization object
            // and the tooltip, the screen Resolution before SetMaxHeightCondition and the width
            // limits, and the Document before the unit conversion, the mappings and the user-note
            // query.
            _Container = container;
            _EventAggregator = eventAggregator;
            _ResourceProvider = _Container.Resolve<ResourceProvider>();
            _AverageGapInFile = _Container.Resolve<AverageGapInFile>("AverageGapInFile");
            SelectedAlaramLogItem = null;
            _IsPanelHeightAdjustable = true;
            _IsPanelHeightUserNote = true;
            // The primary screen's bounds drive every panel limit. On a 1920 by 1080 screen the
            // maximum width below is 1920 × 0.32 = 614.4 and the minimum 240.
            Resolution = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            SetMaxHeightCondition();
            DataAnalysisMaxWidth = Resolution.Width * 0.32;
            DataAnalysMinWidth = Resolution.Width * 0.125;
            _IsConfigurationHeightAdjustable = true;
            SeletedIndexofAlerts = -1;
            _DVTUnits = new DVTUnits();
            _RegistryPersister = _Container.Resolve<RegistryPersister>("RecentFileList");
            DocumentModel = _Container.Resolve<Document>("Document");
            _AssignFormatter = AssignFormatter.AssignIFormatter();
            _UnitBasedConversion = new UnitBasedValueConversion(_Container, DocumentModel);
            // InitializeUnitConversionMappings loads _ChangeLogTable and the variable mapping that
            // CheckUnitConversionForVariable needs. In the opposite order the check would return
            // at once and leave _UnitChange empty.
            InitializeUnitConversionMappings();
            CheckUnitConversionForVariable();
            // The parameter is cast to PlottableData with "as", so any other type arrives as null
            // and OnClickOfAddChart ignores it.
            AddChart = new RelayCommand(parm => OnClickOfAddChart(parm as PlottableData));
            CanAddUserNote = new RelayCommand(parm => CanInsertUserNote());
            _DataAnalysisViewLocalize = new DataAnalysisViewLocalization(_ResourceProvider);
            IntializeAboutInfoToolTip();
            // Subscriptions are made before Initialize, so events published while Initialize runs,
            // such as ApplicationModifiedEvent from MarkAsDirty, already reach this view model's
            // handlers.
            InitializeEvents();
            // Starts clean. Initialize marks a new project dirty later through MarkAsDirty.
            MarkClean();
            // Only the DateTime column of the user notes is read; the row count decides the
            // initial value-panel height in SetUserNotePanelHeight.
            _UserNoteTable = DocumentModel.GetDataTable("SELECT datetime(DateTime,'unixepoch') as DateTime from usernotetable");
            SetUserNotePanelHeight();
            _AverageGapInFile.ResourceProvider = _ResourceProvider;
        }


        /// <summary>
        /// Fills the captions for the log grids and the undo bar. They are plain auto-properties
        /// without change notification and are filled at the end of Initialize.
        /// </summary>
        private void ApplyLabels()
        {
            OneDeletedLabel = _ResourceProvider.GetString("OneDeleted");
            UndoLabel = _ResourceProvider.GetString("Undo");
            NameLabel = _ResourceProvider.GetString("Name");
            ActionLabel = _ResourceProvider.GetString("Action");
            AddressLabel = _ResourceProvider.GetString("Address");
            OldValueLabel = _ResourceProvider.GetString("OldValue");
            NewValueLabel = _ResourceProvider.GetString("NewValue");
            UnitLabel = _ResourceProvider.GetString("Unit");
            HostLabel = _ResourceProvider.GetString("Host");
        }

        /// <summary>
        /// Enlarges the value panel for existing notes only when it is at most 10% of the screen
        /// height and the stored height is below 22.23% of it. One note gives 11.11% and two or
        /// more give 27.5%, so on a 1080-pixel screen a stored 100 becomes about 120 for one note
        /// and 297 for several.
        /// </summary>
        private void SetUserNotePanelHeight()
        {
            if (_UserNoteTable.Rows.Count > 0)
            {
                if (ValuePanelHeight <= (0.1 * Resolution.Height))
                {
                    if (_UserNoteTable.Rows.Count == 1)
                    {
                        if (_DocumentModel.ValuePanelHeight < (0.2223 * Resolution.Height))
                        {
                            ValuePanelHeight = (0.1111 * Resolution.Height);
                        }
                    }
                    else if (_UserNoteTable.Rows.Count > 1)
                    {
                        if (_DocumentModel.ValuePanelHeight < (0.2223 * Resolution.Height))
                        {
                            ValuePanelHeight = (0.275 * Resolution.Height);
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Example on a 1080-pixel screen with a 23-pixel caption: 1080 × 0.91 - 74 - 60 - 23 =
        /// 825.8 is the shared limit for the three panels, and the alert and user-note panels may
        /// each reach 648.
        /// </summary>
        private void SetMaxHeightCondition()
        {
            _CheckForMaxHeight = (Resolution.Height * 0.91) - 74 - 60 - SystemParameters.CaptionHeight;
            AlertPanelMaxHeight = Resolution.Height * 0.6;
            UserNoteMaxHeight = Resolution.Height * 0.6;
        }
        /// <summary>
        /// Runs as async void: it returns to its caller at the first await while the rest continues
        /// on the captured context. Exceptions after that point go to the synchronization context,
        /// not to the caller.
        /// </summary>
        public async void Initialize()
        {
            // A Document without a worksheet gets an empty one, because the saved-project test
            // below reads Worksheet.ChartCollection.
            if (DocumentModel.Worksheet == null)
            {
                DocumentModel.Worksheet = new DVT.Worksheet();
            }
            // Subscribed here and removed in GoBackToLauchScreen. Only VerticalLineCursorAxisRange
            // and IsVerticleSliceBarEnableDisable changes are handled.
            DocumentModel.PropertyChanged += DocumentModel_PropertyChanged;
            if (!string.IsNullOrEmpty(DocumentModel.DocumentName))
            {
                _EventAggregator.GetEvent<ShellTitleChangeEvent>().Publish(DocumentModel.DocumentName);
            }

            LoadPlottableData();
            // Building the summary chart also fills the Document's row counts through
            // GetPlotVariableForTopGraph. The data-availability properties and the add logic read
            // those counts.
            LoadSmallSummaryChartView();
            // Average gaps are computed before any series is built. The series readers compare row
            // spacing against AverageGapInFastData, AverageGapinSlowData and
            // AverageGapInTotalizerData.
            await _AverageGapInFile.GetAverageGapInData(DocumentModel);

            // && binds tighter than ||. The saved-worksheet path runs for a reopened project not
            // entered through the sections dialog, or for a sections-dialog entry whose worksheet
            // already has charts; everything else builds a new worksheet.
            if (ProjectTypeMode == ProjectMode.OPENPROJECT && !DocumentModel.SectionTabClick || DocumentModel.SectionTabClick && DocumentModel.Worksheet.ChartCollection.Count != 0)
            {
                // Controls are disabled and the loading spinner is shown while the series are
                // rebuilt on a worker thread; they are restored once the task reports true.
                ButtonEnableDisable = false;
                DocumentModel.IsBoolean = true;
                IsOptionEnableDisable = false;
                IsSliderEnableDisable = false;

                OnLoadingCircularVisibility = true;
                VerticleSliceBarEnable = false;
                _IsFromProjectOpenChangeLogLength = false;
                _IsFromProjectOpenAlertLength = false;
                _EventAggregator.GetEvent<UpdatePlottedString>().Publish("FastData");
                // Series for every trend variable of every saved chart are built off the UI
                // thread. ModCom files use the ModCom reader, names ending in "TotHist" use the
                // totalizer reader, and the rest use the generic reader; all of them fill
                // DataVizDataSet.Instance.
                Task<Boolean> result = Task<Boolean>.Run(() =>
                 {
                     foreach (var chart in DocumentModel.Worksheet.ChartCollection)
                     {
                         chart.TrendVariables.ForEach(variable =>
                         {
                             if (_DocumentModel.IsModComFile)
                             {
                                 CreateDataSeriesForModcomVariable(variable);
                             }
                             else
                             {
                                 if (variable.VariableName.EndsWith("TotHist"))
                                 {
                                     CreateDataSeriesForTotalizerVariable(variable);
                                 }
                                 else
                                 {
                                     CreateDataSeriesForAddedVariable(variable);
                                 }
                             }
                         });
                     }
                     return true;
                 });
                await result;
                if (result.Result)
                {
                    ButtonEnableDisable = true;
                    IsOptionEnableDisable = true;
                    IsSliderEnableDisable = true;
                    VerticleSliceBarEnable = true;
                    OnLoadingCircularVisibility = false;
                }
                // Created after the background build has been awaited, so every series in
                // DataVizDataSet.Instance is complete when the worksheet view model is
                // constructed.
                WorksheetVM = new WorksheetVM(_Container, _EventAggregator, ProjectMode.OPENPROJECT);

                // A saved project without a cursor position gets the Document's initial axis value
                // and is flagged as using the default cursor.
                if (_DocumentModel.VerticalLineCursorAxisRange == new DateTime())
                {
                    _DocumentModel.IsDefaultLoadCursor = true;
                    _DocumentModel.VerticalLineCursorAxisRange = DocumentModel._InitalVerticalLineAxis;
                }
                _EventAggregator.GetEvent<OnReopenChartVisibleAxis>().Publish(true);
                ProjectPath = _DocumentModel.DocumentPhysicalPath;
                LoadFromSaveFile = true;
            }
            else
            {
                // New project: AddNewWorksheet iterates DefaultTemplates, so that property must be
                // set before Initialize. The project is marked dirty, so leaving it prompts for a
                // save.
                ProjectPath = _DocumentModel.DocumentPhysicalPath;
                WorksheetVM = new WorksheetVM(_Container, _EventAggregator, ProjectMode.NEWPROJECT);
                AddNewWorksheet();
                MarkAsDirty();
                LoadSmallSummaryChartView();
            }

            // Published on both paths, so other views receive the worksheet instance that now
            // exists.
            _EventAggregator.GetEvent<WorksheetEvent>().Publish(WorksheetVM);
            UserNoteCollectionChanged();
            _DocumentModel.IsMinRangeSetManually = true;
            _DocumentModel.IsMaxRangeSetManually = true;
            // New project: the summary chart shows the Document's fixed zoom range, and the cursor
            // goes halfway between the visible minimum and maximum. A range from 10:00 to 12:00
            // places it at 11:00.
            if (!LoadFromSaveFile)
            {
                if (SmallSummaryChart != null)
                {
                    SmallSummaryChart.MaxAxisRange = _DocumentModel.FixedMaxZoomRange;
                    SmallSummaryChart.MinAxisRange = _DocumentModel.FixedMinZoomRange;
                    _EventAggregator.GetEvent<SummaryChartVisibleChangedEvent>().Publish(new DateRange(_DocumentModel.FixedMinZoomRange, _DocumentModel.FixedMaxZoomRange));
                    _DocumentModel.VerticalLineCursorAxisRange = new DateTime((_DocumentModel.VisibleRangeMax.Ticks + _DocumentModel.VisibleRangeMin.Ticks) / 2);
                }
            }
            else
            {
                if (SmallSummaryChart != null)
                {
                    // Reopened project: LoadFromSaveFile is raised on the summary chart only while
                    // the saved range is applied and the saved zoom window is published, then
                    // lowered again.
                    SmallSummaryChart.LoadFromSaveFile = true;
                    SmallSummaryChart.MinAxisRange = _DocumentModel.VisibleRangeMin;
                    SmallSummaryChart.MaxAxisRange = _DocumentModel.VisibleRangeMax;
                    _EventAggregator.GetEvent<SummaryChartVisibleChangedEvent>().Publish(new DateRange(_DocumentModel.SaveChartZoomMin, _DocumentModel.SaveChartZoomMax));
                    SmallSummaryChart.LoadFromSaveFile = false;
                    _EventAggregator.GetEvent<OnReopenChartVisibleAxis>().Publish(false);

                }
            }



            // Published with whatever cursor is set at this point. The check below fills in a
            // midpoint only if the cursor still holds the default value.
            _EventAggregator.GetEvent<UpdateSavedAlerts>().Publish(DocumentModel.VerticalLineCursorAxisRange);
            if (DocumentModel != null)
            {
                if (DocumentModel.VerticalLineCursorAxisRange == new DateTime())
                {
                    DocumentModel.VerticalLineCursorAxisRange = new DateTime((DocumentModel.VisibleRangeMax.Ticks + DocumentModel.VisibleRangeMin.Ticks) / 2);
                }
            }

            // The first term requires SectionTabClick to be false, so the middle term reduces to
            // SectionsCount > 1. The sections menu therefore shows only when the project mode is
            // not OPENPROJECT, the sections dialog has not been used and DVTSettings.SectionsCount
            // parses to more than 1.
            IsSectionsMenuVisible = !_DocumentModel.SectionTabClick && (_DocumentModel.SectionTabClick || Convert.ToInt32(DVTSettings.SectionsCount) > 1) && ProjectTypeMode != ProjectMode.OPENPROJECT ? true : false;
            // Captions are filled last, after both load paths.
            ApplyLabels();
        }


        /// <summary>
        /// Invokes when the user clicks on home button
        /// </summary>
        public void OnHomeClick()
        {
            // A dirty worksheet without charts is left without asking, which matches SaveProject's
            // refusal to save a worksheet that has no chart.
            if (IsDirty)
            {
                if (_WorksheetVM != null && _WorksheetVM.ChartHostList.Count == 0)
                {
                    GoBackToLauchScreen();
                    return;
                }

                // Yes saves through OnSaveHomeClick, No leaves without saving, and Cancel stays on
                // the screen. The leading "-" that SaveProject puts in front of DocumentName is
                // trimmed for the prompt.
                DVTMessageBoxResults result = DVTMessageBox.Show(string.Format(_ResourceProvider.GetString("SaveOptionToProject"), _DocumentModel.DocumentName.Trim('-'), StringSplitOptions.RemoveEmptyEntries), _ResourceProvider.GetString("Title"), DVTMessageBoxButtons.YesNoCancel, MessageBoxImage.Question);

                if (result == DVTMessageBoxResults.Yes)
                {
                    // This flag makes SaveProject write the Document JSON again after it reopens
                    // the connection.
                    _IsClickOnHomeClick = true;
                    OnSaveHomeClick();
                }
                else if (result == DVTMessageBoxResults.No)
                {
                    GoBackToLauchScreen();
                }
            }
            else
            {
                // A clean document flagged with _IsFileFromOutLook has its file at ProjectPath
                // deleted. The database connection is closed first, and a failed delete is only
                // logged.
                if (_IsFileFromOutLook && (File.Exists(ProjectPath)))
                {
                    _DocumentModel.DBConnectionClose();
                    try
                    {
                        File.Delete(ProjectPath);
                    }
                    catch (Exception ex)
                    {
                        log.Debug(ex.Message);
                    }
                }
                GoBackToLauchScreen();
            }
            // Reset after every home click whatever the answer, including Cancel.
            DVTSettings.SectionsCount = "0";
        }

        /// <summary>
        /// Sets the auto range of every chart's Y-axes to Never
        /// </summary>
        public void SetAutoRangeNever()
        {
            if (WorksheetVM == null)
            {
                return;
            }
            // OfType skips chart hosts that are not ChartVM, so other host kinds keep their axis
            // settings.
            foreach (ChartVM chartHost in WorksheetVM.ChartHostList.OfType<ChartVM>())
            {
                foreach (IAxis axis in chartHost.GraphPlotter.YAxes)
                {
                    axis.AutoRange = AutoRange.Never;
                }
            }
        }


        /// <summary>
        /// Called When the user Clicks on AutoRangin Zoom of Y-Axises 
        /// </summary>
        public void OnZoomInClick()
        {
            if (_WorksheetVM != null && WorksheetVM.ChartHostList != null)
            {
                foreach (ChartVM chartHost in WorksheetVM.ChartHostList.OfType<ChartVM>())
                {
                    foreach (IAxis axis in chartHost.GraphPlotter.YAxes)
                    {
                        axis.AutoRange = AutoRange.Always;
                    }
                }
            }
        }


        /// <summary>
        /// Checks whether 1.5% of the visible X range is smaller than the small summary chart range,
        /// in which case the vertical slice bar can be moved.
        /// </summary>
        public bool EnableVerticlSliceBarMovement()
        {
            bool isVerticleSliceEnable = true;
            if (_SmallSummaryChart != null)
            {
                var dt = Convert.ToDateTime(XAxisVisibleRange.Min);
                // Example: a visible range of 10 hours gives a slice of 0.015 × 10 h = 9 minutes.
                // With a 1-hour summary range the bar stays movable; with a 5-minute summary range
                // it does not. Without a summary chart the result stays true.
                double verticaleSliceRange = ((Convert.ToDateTime(XAxisVisibleRange.Max)).Ticks - dt.Ticks) * 0.015;
                double totalmMinmMaxRange = (_SmallSummaryChart.MaxAxisRange.Ticks - _SmallSummaryChart.MinAxisRange.Ticks);
                isVerticleSliceEnable = (verticaleSliceRange < totalmMinmMaxRange);
            }
            return isVerticleSliceEnable;
        }


        /// <summary>
        /// Loads the small summary chart.
        /// </summary>
        private void LoadSmallSummaryChartView()
        {
            List<PlottableData> variables = new List<PlottableData>();
            // The summary chart plots the variable chosen by GetPlotVariableForTopGraph plus an
            // "AlarmLog" pseudo variable; the first entry is null when nothing was chosen.
            variables.Add(GetPlotVariableForTopGraph());
            variables.Add(new PlottableData() { DeviceID = string.Empty, VariableLabel = "AlarmLog", VariableName = "AlarmLog" });

            Template template = new Template();
            template.TemplateName = "Summary chart";
            template.TrendVariables = variables;
            LineSeries chart = new LineSeries();
            // Each call builds a new chart model with a fresh Guid and replaces SmallSummaryChart.
            chart.ChartID = Guid.NewGuid();
            chart.ChartName = template.TemplateName;
            chart.ChartType = KnownChartTypes.LINESERIES;

            SmallSummaryChart = new SmallSummaryChartVM(_Container, _EventAggregator, chart, template);
            // The summary chart's range is copied into XAxisVisibleRange, so later slice-bar and
            // zoom calculations start from the full summary range.
            XAxisVisibleRange.Min = _SmallSummaryChart.MinAxisRange;
            XAxisVisibleRange.Max = _SmallSummaryChart.MaxAxisRange;
        }

        /// <summary>
        /// Initializes all the events.
        /// </summary>
        private void InitializeEvents()
        {
            // Each event maps to one handler in this class, which the aggregator calls with the
            // published payload. For example, a published SlectedIndexofAlert annotation selects
            // the matching alert row.
            _EventAggregator.GetEvent<ApplicationModifiedEvent>().Subscribe((bool isDirty) =>
            {
                AppModified(isDirty);
            });
            _EventAggregator.GetEvent<SliderControlVisibleRange>().Subscribe(obj =>
            {
                UpdateSliderControlRange(obj);
            });
            _EventAggregator.GetEvent<UserNoteCollectionModifiedEvent>().Subscribe(note =>
            {
                UserNoteCollectionChanged();
            });
            _EventAggregator.GetEvent<UserNoteSelectedEvent>().Subscribe(note =>
            {
                OnUserNoteSelected(note as UserNote);
            });
            _EventAggregator.GetEvent<UserNoteDeleteEvent>().Subscribe(note =>
            {
                OnUserNoteDelete(note as UserNote);
            });

            // Zoom-out and zoom-in from the summary chart both switch every Y axis to
            // AutoRange.Always. Only zoom-out also moves the summary chart to the current X range.
            _EventAggregator.GetEvent<SubscribeSmallSummaryZoomOut>().Subscribe(x => OnZoomOutClick());
            _EventAggregator.GetEvent<SlectedIndexofAlert>().Subscribe(value =>
            {
                SubscribeAlarmLogData(value);
            });
            _EventAggregator.GetEvent<DeselectIndexofAlert>().Subscribe(value =>
            {
                UnsubscribeAlarmLogData();
            });
            _EventAggregator.GetEvent<SelectedIndexofChangLog>().Subscribe(index =>
            {
                SubscribeChangeLogData(index);
            });
            _EventAggregator.GetEvent<DeselectIndexofChangLog>().Subscribe(value =>
            {
                UnsubscribeChangeLogData();
            });

            // BeforeClosingWindow runs SaveBeforeClose, which saves and then publishes
            // OnSaveCompleted instead of returning to the launch screen.
            _EventAggregator.GetEvent<BeforeClosingWindow>().Subscribe(value =>
            {
                SaveBeforeClose();
            });

            // Every chart range change updates _ChartPlotterVisibleRange and refilters the alert
            // and change-log lists.
            _EventAggregator.GetEvent<ChartVisibleRangeChangedEvent>().Subscribe(value =>
            {
                OnCheckValueisWithinLimit(value);
            });

            _EventAggregator.GetEvent<ResetZoomEvent>().Subscribe(reset =>
                 {
                     OnZoomReset();
                 });
            _EventAggregator.GetEvent<DeleteSavedDB>().Subscribe(value =>
            {
                DeleteSavedDbInTemp();
            });
            _EventAggregator.GetEvent<SaveInRegistry>().Subscribe(z => SaveIfNotDirty());
            _EventAggregator.GetEvent<SubscribeSmallSummaryZoomIn>().Subscribe(y => OnZoomInClick());
            _EventAggregator.GetEvent<AutoRangeNever>().Subscribe(z => SetAutoRangeNever());
            _EventAggregator.GetEvent<CallUserNoteWindow>().Subscribe(keypressed => UserNoteWindowInitialization());
            _EventAggregator.GetEvent<RemoveChartPlotterEvent>().Subscribe(obj =>
            {
                FocusChartPlotter();
            });
            _EventAggregator.GetEvent<FileFromOutlok>().Subscribe(value => SetvalueFileFromOutLook(value));
            _EventAggregator.GetEvent<UndoRedoFromChartUserNote>().Subscribe(value =>
            {
                DeleteNote(value);
            });
            _EventAggregator.GetEvent<ChangeMouseCursorIcon>().Subscribe(value =>
            {
                UpdateMouseCursor();
            });
            _EventAggregator.GetEvent<DeleteUndoNoteFromChartVm>().Subscribe(value =>
            {
                DeleteUndoNoteFormChart();
            });
        }

        private void DeleteUndoNoteFormChart()
        {
            // Commits the pending undoable deletion, if any, by publishing the selection and
            // delete events for that note.
            if (_UndoUserNote != null)
            {
                DeleteUserNote(_UndoUserNote);
            }
        }

        private void UpdateMouseCursor()
        {
            ChartCursor = Cursors.Arrow;
        }

        private void SetvalueFileFromOutLook(bool value)
        {
            _IsFileFromOutLook = value;
        }

        /// <summary>
        /// Gives keyboard focus to the first chart when it is a LineSeriesVM. It then republishes
        /// the worksheet, so subscribers see the host list after a chart was removed.
        /// </summary>
        private void FocusChartPlotter()
        {
            if (WorksheetVM != null)
            {
                if (WorksheetVM.ChartHostList.Count > 0)
                {
                    LineSeriesVM chart = WorksheetVM.ChartHostList.FirstOrDefault() as LineSeriesVM;
                    if (chart != null)
                    {
                        chart.GraphPlotter.Focus();
                    }
                }
            }
            if (WorksheetVM != null)
            {
                _EventAggregator.GetEvent<WorksheetEvent>().Publish(WorksheetVM);
            }
        }

        private void UserNoteWindowInitialization()
        {
            if (UserNoteList != null)
            {

            }
        }

        /// <summary>
        /// While chart added into adjacent chart
        /// </summary>
        public void CheckChartAddedToAdjacentChart()
        {
            // The last chart has room when it is a LineSeriesVM holding at most two trend
            // variables; any other last host, or none, gives false. _WorksheetVM must already
            // exist.
            LineSeriesVM chart = _WorksheetVM.ChartHostList.LastOrDefault() as LineSeriesVM;
            if ((chart != null) && chart.Chart.TrendVariables.Count <= 2)
            {
                IsChartAddedToAdjacentChart = true;
            }
            else
            {
                IsChartAddedToAdjacentChart = false;
            }
        }

        public void DeleteUserNote(UserNote userNote)
        {
            // The note is selected on the charts first and the delete event follows, so
            // subscribers receive both events in that order.
            _EventAggregator.GetEvent<SelectChartUserNote>().Publish(userNote);
            _EventAggregator.GetEvent<DeleteUserNote>().Publish(userNote);
        }

        private void UpdateSliderControlRange(DateRange newDateRange)
        {
            // Nothing happens without a summary chart. Otherwise only differing bounds are
            // assigned, and the range is forwarded to the chart view models through
            // NewRangeForChartVm.
            if (SmallSummaryChart != null)
            {
                if (SmallSummaryChart.MinAxisRange != newDateRange.Min)
                {
                    SmallSummaryChart.MinAxisRange = newDateRange.Min;
                }
                if (SmallSummaryChart.MaxAxisRange != newDateRange.Max)
                {
                    SmallSummaryChart.MaxAxisRange = newDateRange.Max;
                }
                _EventAggregator.GetEvent<NewRangeForChartVm>().Publish(newDateRange);
            }
        }

        private void DeleteSavedDbInTemp()
        {
            // DeleteSavedDB goes straight back to the launch screen without saving.
            GoBackToLauchScreen();
        }

        public void SaveIfNotDirty()
        {
            // The project path enters the recent-file list only when nothing is unsaved and the
            // launch screen has not yet been reached.
            if (!IsDirty && !_IsLaunchScreen)
            {
                _RegistryPersister.InsertFile(ProjectPath, 10);
            }
        }

        private void OnZoomReset()
        {
            if (WorksheetVM != null)
            {
                // ZoomExtentsY fits each ChartVM's Y axes to their data; X ranges are untouched.
                foreach (ChartVM chartHost in WorksheetVM.ChartHostList.OfType<ChartVM>())
                {
                    chartHost.GraphPlotter.ZoomExtentsY();
                }
            }
        }

        /// <summary>
        /// Initializes the about info tool tip.
        /// </summary>
        private void IntializeAboutInfoToolTip()
        {
            Assembly currentAssembly = Assembly.GetEntryAssembly();
            Version current_version = currentAssembly.GetName().Version;

            string copyright = ((AssemblyCopyrightAttribute)currentAssembly.GetCustomAttributes(
                   typeof(AssemblyCopyrightAttribute), true)[0]).Copyright;

            string firstLine = string.Format("{0}: {1}.{2}", _ResourceProvider.GetString("Version"), current_version.Major, current_version.Minor);
            string secondLine = string.Format(" {0} {1} {2} {3}", _ResourceProvider.GetString("BuildNo"), current_version.Build, _ResourceProvider.GetString("Revision"), current_version.Revision);
            AboutInfoToolTip = firstLine + secondLine + Environment.NewLine + copyright;
        }


        private void DocumentModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only two Document properties matter. A cursor move marks the project dirty and
            // rechecks the slice bar. A change of IsVerticleSliceBarEnableDisable enables the bar
            // only when the Document allows it and EnableVerticlSliceBarMovement returns true.
            string propName = e.PropertyName;
            if (propName != "VerticalLineCursorAxisRange")
            {
                if (propName != "IsVerticleSliceBarEnableDisable")
                {
                    return;
                }
                else
                {
                    VerticleSliceBarEnable = (DocumentModel.IsVerticleSliceBarEnableDisable && EnableVerticlSliceBarMovement()) ? true : false;
                    return;
                }
            }
            else
            {
                MarkAsDirty();
                UpdateVerticalAxisRange();
            }
        }
        private void OnCheckValueisWithinLimit(IRange value)
        {
            // Reference comparison: each new range object replaces the stored one. Both lists are
            // then refreshed while filtering is enabled.
            if (value != _ChartPlotterVisibleRange)
            {
                _ChartPlotterVisibleRange = value;
            }
            if (IsFilterAlertConfigurationList)
            {
                FilterAlertConfigurationList();
            }
        }

        public void ResetVerticleLineAxis()
        {
            // Republishes the summary chart's current range as a visible-range change;
            // SmallSummaryChart must not be null.
            _EventAggregator.GetEvent<SummaryChartVisibleChangedEvent>().Publish(new DateRange(SmallSummaryChart.MinAxisRange, SmallSummaryChart.MaxAxisRange));
        }

        /// <summary>
        /// Filters the alert configuration list.
        /// </summary>
        public async void FilterAlertConfigurationList()
        {

            // Async void, so it runs on the caller's context until the first await.
            IsFilterAlertConfigurationList = true;

            // Reading AlarmLogData in the condition already runs the range query and replaces
            // _AlaramDataTable. The assignment inside Task.Run then raises PropertyChanged, so
            // bound lists read the getter again. The audit-trail pair below works the same way.
            if (_AlaramDataTable != null && AlarmLogData != null)
            {
                await Task.Run(() => AlarmLogData = _AlaramDataTable.AsDataView());
            }
            if (_AuditTrailtable != null && AuditTrailData != null)
            {
                await Task.Run(() => AuditTrailData = _AuditTrailtable.AsDataView());
            }
        }
        /// <summary>
        /// Disables the vertical slice bar when the cursor lies within the summary range
        /// and 1.5% of the visible X range exceeds the summary range.
        /// </summary>
        private void UpdateVerticalAxisRange()
        {
            // Only disables the bar, and uses the test opposite to EnableVerticlSliceBarMovement.
            // With a summary chart and the cursor strictly inside its range, the bar is turned off
            // when 1.5% of the visible range exceeds the summary range. It is turned back on here
            // only when no summary chart exists.
            if (_SmallSummaryChart != null)
            {
                if (_DocumentModel.VerticalLineCursorAxisRange < _SmallSummaryChart.MaxAxisRange && _DocumentModel.VerticalLineCursorAxisRange > _SmallSummaryChart.MinAxisRange)
                {
                    var dt = Convert.ToDateTime(XAxisVisibleRange.Min);
                    double verticaleSliceRange = ((Convert.ToDateTime(XAxisVisibleRange.Max)).Ticks - dt.Ticks) * 0.015;
                    double totalmMinmMaxRange = (_SmallSummaryChart.MaxAxisRange.Ticks - _SmallSummaryChart.MinAxisRange.Ticks);
                    if (verticaleSliceRange > totalmMinmMaxRange)
                    {
                        VerticleSliceBarEnable = false;
                    }
                }
            }
            else
            {
                VerticleSliceBarEnable = true;
            }
        }

        /// <summary>
        /// Handler for Add Note
        /// </summary>
        private void CanInsertUserNote()
        {
            // Switches the chart cursor to Cursors.No and tells the charts that a note may be
            // placed; CancelAddingNote and UpdateMouseCursor restore the arrow.
            ChartCursor = Cursors.No;
            _EventAggregator.GetEvent<CanUserNoteCreateEvent>().Publish(true);
        }

        /// <summary>
        /// Cancel add USer note
        /// </summary>
        public void CancelAddingNote()
        {
            ChartCursor = Cursors.Arrow;
            _EventAggregator.GetEvent<CanUserNoteCreateEvent>().Publish(false);
        }

        /// <summary>
        /// invokes on Usernote selected
        /// </summary>
        /// <param name="note"></param>
        private void OnUserNoteSelected(UserNote note)
        {
            // Selecting a note first commits any pending undoable deletion. It then records the
            // note's Y position in the Document's UserListYPositionChange, replacing an earlier
            // entry for the same UserNoteID so each note keeps at most one entry. Finally the note
            // is published through SelectedUserNote.
            ChartCursor = Cursors.Arrow;
            if (note != null)
            {
                if (_UndoUserNote != null)
                {
                    DeleteUserNote(_UndoUserNote);
                }
                if (WorksheetVM != null)
                {
                    _EventAggregator.GetEvent<WorksheetEvent>().Publish(WorksheetVM);
                    UpdatedUserNote userNotePostion = _DocumentModel.UserListYPositionChange.FirstOrDefault(userNote1 => userNote1.UserNoteID == note.UserNoteID);
                    if (userNotePostion == null)
                    {
                        _DocumentModel.UserListYPositionChange.Add(new UpdatedUserNote() { UserNoteID = note.UserNoteID, Y = note.Y });
                    }
                    else
                    {
                        // The existing entry is removed and a new one added rather than edited.
                        // ExpandedState is raised only in this replace case.
                        _DocumentModel.UserListYPositionChange.Remove(userNotePostion);
                        _DocumentModel.UserListYPositionChange.Add(new UpdatedUserNote() { UserNoteID = note.UserNoteID, Y = note.Y });
                        ExpandedState = true;
                    }
                }
                SelectedUserNote = note;
            }
        }

        private void OnUserNoteDelete(UserNote userNote)
        {
            if (userNote != null)
            {
                // Removes the note from the side list only; the charts keep their own UserNotes
                // collections.
                if (UserNoteList != null && UserNoteList.Contains(userNote))
                {
                    UserNoteList.Remove(userNote);
                }
            }
        }

        /// <summary>
        /// Rebuilds UserNoteList from the notes of every ChartVM, puts those charts into
        /// note-selection mode and resizes the value panel for the note count.
        /// </summary>
        private void UserNoteCollectionChanged()
        {
            if (WorksheetVM == null)
            {
                return;
            }

            // Without charts, the summary chart zooms out to the current X range, the cursor moves
            // to its midpoint, and the option and slider controls are disabled.
            if (WorksheetVM.ChartHostList.Count == 0 && _SmallSummaryChart != null && DocumentModel != null)
            {
                _SmallSummaryChart.ZoomOutSummaryChart(Convert.ToDateTime(XAxisVisibleRange.Min), Convert.ToDateTime(XAxisVisibleRange.Max));
                // Midpoint of the tick values; a range from 08:00 to 10:00 gives 09:00.
                var middlePoint = (_SmallSummaryChart.MinAxisRange.Ticks + _SmallSummaryChart.MaxAxisRange.Ticks) / 2;
                _DocumentModel.VerticalLineCursorAxisRange = new DateTime(middlePoint);
                IsOptionEnableDisable = false;
                IsSliderEnableDisable = false;
            }
            UserNoteList.Clear();
            foreach (ChartVM chartHost in WorksheetVM.ChartHostList.Where(WsheetVM => WsheetVM is ChartVM))
            {
                chartHost.CanAddNote = false;
                chartHost.IsUserNoteSelectionEnabled = true;
                chartHost.Chart.UserNotes.ToList().ForEach(note =>
                {
                    UserNoteList.Add(note);
                    ExpandedState = true;
                });
            }

            // The first call after construction only reapplies the stored value-panel height.
            // Later calls follow the SetUserNotePanelHeight rule with the current note count:
            // 11.11% of the screen height for one note and 27.5% for more, when the stored height
            // is below 22.23%.
            if (_IsPanelHeightUserNote)
            {
                ValuePanelHeight = _DocumentModel.ValuePanelHeight;
                _IsPanelHeightUserNote = false;
            }
            else
            {
                if (UserNoteList.Count == 1)
                {
                    if (_DocumentModel.ValuePanelHeight < (0.2223 * Resolution.Height))
                    {
                        ValuePanelHeight = (0.1111 * Resolution.Height);
                    }
                }
                else if (UserNoteList.Count > 1)
                {
                    if (_DocumentModel.ValuePanelHeight < (0.2223 * Resolution.Height))
                    {
                        ValuePanelHeight = (0.275 * Resolution.Height);
                    }

                }
            }
        }
        /// <summary>
        /// Chooses the variable drawn in the summary chart, and on the way loads the Document's row
        /// counts, column names and the whole-file alarm and audit tables. A count of zero is
        /// treated as not yet loaded, so an empty table is counted again on every call.
        /// </summary>
        private PlottableData GetPlotVariableForTopGraph()
        {
            int ColumnIndex = 0;
            PlottableData variable = null;
            if (_DocumentModel.FastDataRowCount == 0) _DocumentModel.FastDataRowCount = _DocumentModel.GetRowCount("SELECT COUNT (*) FROM FastData");
            if (_DocumentModel.SlowDataRowCount == 0) _DocumentModel.SlowDataRowCount = _DocumentModel.GetRowCount("SELECT COUNT (*) FROM SlowData");
            // Totalizer rows are counted only for files flagged IsdvpFile. For an older DVP
            // totalizer file with rows, totalizer history is checked and FastDataRowCount is
            // forced to zero, which steers later choices away from fast data.
            if (_DocumentModel.TotalizerDataRowCount == 0)
            {
                if (_DocumentModel.IsdvpFile)
                {
                    _DocumentModel.TotalizerDataRowCount = _DocumentModel.GetTotalizerHistoryRowCount();
                }
                if (_DocumentModel.TotalizerDataRowCount > 0 && _DocumentModel.IsdvpFile && _DocumentModel.IsTotalizerOldDVPFile)
                {
                    _DocumentModel.IsTotHistDataChecked = true;
                    _DocumentModel.FastDataRowCount = 0;
                }
            }
            if (_DocumentModel.VariableNames != null && _DocumentModel.VariableNames.Count == 0) _DocumentModel.GetColumnName();
            if (_DocumentModel.ProLinkDataRowCount == 0) _DocumentModel.ProLinkDataRowCount = _DocumentModel.GetRowCount("SELECT COUNT (*) FROM ProLinkData");
            // Each whole-file table is loaded only when present and empty, over the Document's
            // full DateTimeMin to DateTimeMax range in Unix seconds. AlarmLogData and
            // AuditTrailData test these tables to tell "nothing in the file" from "nothing in
            // range".
            if (_DocumentModel.AlaramLogTable != null && _DocumentModel.AlaramLogTable.Rows.Count == 0)
            {
                _DocumentModel.AlaramLogTable = _DocumentModel.GetDataTable(@"SELECT datetime(DateTime,'unixepoch') as DateTime,name,action FROM AlarmLog where 
                            datetime BETWEEN '" + Convert.ToInt64(Convert.ToDateTime(_DocumentModel.DateTimeMin).Subtract(new DateTime(1970, 1, 1)).TotalSeconds) + "' and '" + Convert.ToInt64(Convert.ToDateTime(_DocumentModel.DateTimeMax).Subtract(new DateTime(1970, 1, 1)).TotalSeconds) + "' order by datetime");
            }
            if (_DocumentModel.AuditTrailTable != null && _DocumentModel.AuditTrailTable.Rows.Count == 0)
            {
                _DocumentModel.AuditTrailTable = _DocumentModel.GetDataTable(@"SELECT datetime(DateTime,'unixepoch') as DateTime,Address,name,OldValue,Newvalue,unit,host FROM AuditTrail where 
                            datetime BETWEEN '" + Convert.ToInt64(Convert.ToDateTime(_DocumentModel.DateTimeMin).Subtract(new DateTime(1970, 1, 1)).TotalSeconds) + "' and '" + Convert.ToInt64(Convert.ToDateTime(_DocumentModel.DateTimeMax).Subtract(new DateTime(1970, 1, 1)).TotalSeconds) + "' order by datetime");
            }
            // ColumnIndex stays 0 unless "MassFlowRate" is in VariableNames, in which case the
            // fallbacks below use its position.
            if (_DocumentModel.VariableNames.Contains("MassFlowRate"))
            {
                ColumnIndex = _DocumentModel.VariableNames.IndexOf("MassFlowRate");
            }
            // Preferred names are tried in order, and the first one whose column exists wins. For
            // Is5700File files a missing name just moves on, e.g. to Temperature when MassFlowRate
            // is absent. For other files that have variable names, the first missing name already
            // triggers the fallbacks below.
            foreach (string variableName in new[] { "MassFlowRate", "Temperature", "Density", "DriveGain", "MassFlowRateAvg", "TemperatureAvg", "DensityAvg", "DriveGainAvg" })
            {
                if (_DocumentModel.IsColumnExisits(variableName))
                {
                    return new PlottableData { DeviceID = string.Empty, VariableLabel = string.Empty, VariableName = variableName };
                }
                else
                {
                    if (_DocumentModel.VariableNames.Count > 0 && !_DocumentModel.Is5700File)
                    {


                        // With no fast rows, the first variable whose name ends in "Avg" or
                        // "Value" is taken.
                        if (_DocumentModel.FastDataRowCount == 0)
                        {
                            foreach (var variable1 in _DocumentModel.VariableNames)
                            {
                                if (variable1.EndsWith("Avg"))
                                {
                                    return new PlottableData { VariableName = variable1 };
                                }
                                else if (variable1.EndsWith("Value"))
                                {
                                    return new PlottableData { VariableName = variable1 };
                                }
                            }
                        }
                        // ProLink and ModCom files take DataLogSummaryChartVariable when it is
                        // set.
                        if (_DocumentModel.IsValidProlinkFile || _DocumentModel.IsModComFile)
                        {
                            if (!string.IsNullOrEmpty(_DocumentModel.DataLogSummaryChartVariable))
                            {
                                return new PlottableData { VariableName = _DocumentModel.DataLogSummaryChartVariable };
                            }
                        }
                        // ModCom files otherwise take the second variable name.
                        if (_DocumentModel.IsModComFile)
                        {
                            if (_DocumentModel.VariableNames.Count > 1)
                            {
                                return new PlottableData { VariableName = _DocumentModel.VariableNames[1] };
                            }
                        }
                        // Last fallback: the variable at ColumnIndex, which is the first variable
                        // when MassFlowRate is not among the names.
                        if (_DocumentModel.VariableNames.Count >= ColumnIndex)
                        {
                            return new PlottableData { VariableName = _DocumentModel.VariableNames[ColumnIndex] };
                        }
                    }

                }
            }
            // After the loop, a totalizer history file with more than one variable takes the
            // variable at ColumnIndex.
            if (_DocumentModel.IsTotalizerHistoryFile && _DocumentModel.VariableNames.Count > 1 && _DocumentModel.VariableNames.Count >= ColumnIndex)
            {
                return new PlottableData { VariableName = _DocumentModel.VariableNames[ColumnIndex] };
            }
            // null when nothing matched; LoadSmallSummaryChartView passes it on unchanged.
            return variable;
        }

        /// <summary>
        /// Method for align the charts Y-axis range to its maximum Extent
        /// </summary>
        private void OnZoomOutClick()
        {
            // Y axes switch to auto-range. With a summary chart, the Document records the current
            // X range as the loaded chart range and the summary chart zooms to it.
            if (WorksheetVM == null || WorksheetVM.ChartHostList == null)
            {
                return;
            }
            foreach (ChartVM chartHost in WorksheetVM.ChartHostList.OfType<ChartVM>())
            {
                foreach (IAxis axis in chartHost.GraphPlotter.YAxes)
                {
                    axis.AutoRange = AutoRange.Always;
                }
            }
            if (_SmallSummaryChart != null)
            {
                DocumentModel.LoadedChartMin = Convert.ToDateTime(XAxisVisibleRange.Min);
                DocumentModel.LoadedChartMax = Convert.ToDateTime(XAxisVisibleRange.Max);
                _SmallSummaryChart.SetZoomToMinMaxValue(Convert.ToDateTime(XAxisVisibleRange.Min), Convert.ToDateTime(XAxisVisibleRange.Max));
            }
        }
        private void SubscribeAlarmLogData(AnnotaionDataItems annotationItem)
        {
            if (XAxisVisibleRange != null && XAxisVisibleRange.Min != null && XAxisVisibleRange.Max != null)
            {
                try
                {
                    for (int i = 0; i < _AlaramDataTable.Rows.Count; i++)
                    {
                        var item = _AlaramDataTable.Rows[i];
                        // Selects the first row of the last alarm query whose name, action and
                        // DateTime text equal the annotation's Name, Status and DateTime. No match
                        // leaves the selection as it was, and exceptions are only logged.
                        if (Convert.ToString(item.ItemArray[1]) == annotationItem.Name && item.ItemArray[2].ToString() == annotationItem.Status && item.ItemArray[0].ToString() == annotationItem.DateTime)
                        {
                            SeletedIndexofAlerts = i;
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error("DataAnalysisVM : SubscribeAlarmLogData " + ex.Message);
                }
            }
        }
        private void UnsubscribeAlarmLogData()
        {
            SeletedIndexofAlerts = -1;
        }
        private void UnsubscribeChangeLogData()
        {
            SelectedIndexOfChangeLog = -1;
        }
        /// <summary>
        /// Launches the about form.
        /// </summary>
        private void OnAboutClick()
        {
            // The dialog's owner is requested through SetWindowOwnerEvent before the modal
            // ShowDialog call; the Sections and Options dialogs follow the same order.
            AboutDataWiz form = new AboutDataWiz(_ResourceProvider);
            _EventAggregator.GetEvent<SetWindowOwnerEvent>().Publish(form);
            form.ShowDialog();
        }

        private void OnSectionsClick()
        {
            // Set before the dialog opens. Initialize, SaveProject and IsSectionsMenuVisible read
            // this flag, and it makes the next save show the save-as dialog.
            _DocumentModel.SectionTabClick = true;
            SectionsList form = new SectionsList(this, DocumentModel, _ResourceProvider);
            _EventAggregator.GetEvent<SetWindowOwnerEvent>().Publish(form);
            form.ShowDialog();
        }

        /// <summary>
        /// Launches the option form.
        /// </summary>
        private void OnOptionsClick()
        {
            DateTimeControl form = new DateTimeControl(_Container, _EventAggregator, DocumentModel, _ResourceProvider);
            _EventAggregator.GetEvent<SetWindowOwnerEvent>().Publish(form);
            form.ShowDialog();
        }

        /// <summary>
        /// Go back to lauch screen.
        /// </summary>
        private void GoBackToLauchScreen()
        {
            // Does nothing when no worksheet exists. The teardown runs in this order: post-save
            // steps for DVP files not flagged _IsFileFromOutLook, SaveDataAnalysisSettings,
            // worksheet disposal, removal of the Document handler, a cleared title, and summary
            // chart disposal.
            if (WorksheetVM != null)
            {
                if (_DocumentModel.IsdvpFile && !_IsFileFromOutLook)
                {
                    PerformPostSaveAction();
                }
                _IsFileFromOutLook = false;
                _EventAggregator.GetEvent<SaveDataAnalysisSettings>().Publish(true);
                WorksheetVM.Dispose();
                DocumentModel.PropertyChanged -= DocumentModel_PropertyChanged;
                _EventAggregator.GetEvent<ShellTitleChangeEvent>().Publish(string.Empty);
                if (_SmallSummaryChart != null)
                {
                    _SmallSummaryChart.Dispose();
                }
                _SmallSummaryChart = null;
                // The series cache is reset and the Unity container disposed. The launch window is
                // then activated and this view model disposed.
                DataVizDataSet.Instance.Reset();
                ((IDisposable)_Container).Dispose();
                IsProcessing = false;
                _IsLaunchScreen = true;
                _EventAggregator.GetEvent<ActivateShellWindowEvent>().Publish("MainWindow");
                // Dispose runs last because it nulls the Document, aggregator and resource
                // provider that the steps above still use.
                Dispose();
            }
        }

        public void OnClickOfAddChart(PlottableData pltData)
        {
            // Ignored for null data, without a Document, or while a previous add is still running.
            if (pltData != null && DocumentModel != null && _IsChartAddedContinuous)
            {
                IsOptionEnableDisable = true;
                IsSliderEnableDisable = true;
                IsSubMenuCloseAfterClick = false;

                // The cache is keyed by variable name; a hit means the series was read before, and
                // its Y extent is copied for the new axis.
                if (DataVizDataSet.Instance.DataSetCollection.ContainsKey(pltData.VariableName))
                {
                    _IsVariableInCollection = true;
                    SetYAxesRangeForAddedVariable(pltData.VariableName);
                }

                // Is5700File, ProLink, flow-history and trend files go through Add5700Variable.
                // The exception is a "…Value" variable of a file with ProLink rows, which goes to
                // AddProLinkVariable; all other file types go there too.
                if ((DocumentModel.Is5700File || DocumentModel.IsValidProlinkFile || DocumentModel.IsValidProLinkFlowHistoryFile || DocumentModel.IsValidTrendFile) && !(IsProLinkDataAvailable && pltData.VariableName.EndsWith("Value")))
                {
                    // The guard drops before the asynchronous add starts and is raised again by
                    // the add path.
                    _IsChartAddedContinuous = false;
                    Add5700Variable(pltData);
                }
                else
                {
                    _IsChartAddedContinuous = false;
                    AddProLinkVariable(pltData);
                }
                // Both add methods are async void. This range event is therefore published as soon
                // as they reach their first await, before the new series is on a chart.
                _EventAggregator.GetEvent<ChartVisibleRangeChangedEvent>().Publish(_XAxisVisibleRange);
            }
        }
        /// <summary>
        /// Add Prolink variable's to Chart
        /// </summary>
        /// <param name="pltData"></param>
        private async void AddProLinkVariable(PlottableData pltData)
        {
            PlottableData variableProLinkTable = null;
            PlottableData variableTable = null;
            string variableNameUnit = string.Empty;
            // ProLink rows take precedence over fast rows; only one of the two holders is ever
            // filled.
            if (DocumentModel.ProLinkDataRowCount > 0)
            {
                variableProLinkTable = new PlottableData();
                _DocumentModel.UnitLabels.TryGetValue(pltData.VariableName, out variableNameUnit);
                variableProLinkTable.DeviceID = string.Empty;
                variableProLinkTable.VariableLabel = string.Format("{0} ({1})", _ResourceProvider.GetString(pltData.VariableName.Trim()), variableNameUnit);
                variableProLinkTable.VariableName = pltData.VariableName.Trim();
                variableProLinkTable.TableName = "ProLinkData";
            }
            else if (DocumentModel.FastDataRowCount > 0)
            {
                variableTable = new PlottableData();
                _DocumentModel.UnitLabels.TryGetValue(pltData.VariableName, out variableNameUnit);
                variableTable.DeviceID = string.Empty;
                variableTable.VariableLabel = string.Format("{0} ({1})", _ResourceProvider.GetString(pltData.VariableName.Trim()), variableNameUnit);
                variableTable.VariableName = pltData.VariableName.Trim();
                variableTable.TableName = "FastData";
            }
            // On a worker thread, fast-table variables are read with the ModCom reader, which
            // rebuilds a cached series whose first time has zero milliseconds. ProLink variables
            // are read with the generic reader.
            await Task.Run<Boolean>(() =>
            {
                if (variableTable != null)
                {
                    CreateDataSeriesForModcomVariable(variableTable);
                }
                else if (variableProLinkTable != null)
                {
                    CreateDataSeriesForAddedVariable(variableProLinkTable);
                }
                return true;
            });
            if (_WorksheetVM.ChartHostList.Count > 0)
            {
                LineSeriesVM chart = _WorksheetVM.ChartHostList.LastOrDefault() as LineSeriesVM;
                // A last chart with fewer than two variables gets this variable as a second
                // series, and its name is extended with " & " and the localized variable name. If
                // the variable was cached before, the chart's secondary Y axis (index 1) takes the
                // copied range. Otherwise a new chart is created.
                if (chart != null && chart.Chart.TrendVariables.Count < 2)
                {
                    if (variableTable != null)
                    {
                        chart.ChartName = chart.ChartName + " & " + _ResourceProvider.GetString(variableTable.VariableName);
                        AssignVariableToFastVariable(variableTable, variableTable.VariableName.Trim());
                        chart.AddVariable(variableTable);
                    }
                    else if (variableProLinkTable != null)
                    {
                        chart.ChartName = chart.ChartName + " & " + _ResourceProvider.GetString(variableProLinkTable.VariableName);
                        AssignVariableToProLinkVariable(variableProLinkTable, variableProLinkTable.VariableName.Trim());
                        chart.AddVariable(variableProLinkTable);
                    }
                    if (pltData != null && _IsVariableInCollection)
                    {
                        chart.ChartYAxes[1].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                    }
                    _IsChartAddedContinuous = true;
                    _IsVariableInCollection = false;
                }
                else
                {
                    if (variableTable != null)
                    {
                        NewChart(variableTable, null, null, null);
                    }
                    else if (variableProLinkTable != null)
                    {
                        NewChart(null, null, null, variableProLinkTable);
                    }
                }
            }
            else
            {
                // With no charts yet, a new chart is created from whichever holder was filled.
                NewChart(variableTable, null, null, variableProLinkTable);
            }
        }

        /// <summary>
        /// Quotes a table or column name for use in a SQLite statement.
        /// </summary>
        private static string QuoteIdentifier(string identifier)
        {
            // Wraps the name in double quotes and doubles any embedded quote, so a column named
            // my"col becomes "my""col" and null becomes "". The result can be placed into SQLite
            // statements as a table or column name.
            return "\"" + (identifier ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        private void CreateDataSeriesForModcomVariable(PlottableData plt)
        {
            // Reads one column in time order into a new series, stored under the variable name in
            // DataVizDataSet.Instance. A missing column is only logged.
            if (DocumentModel.IsColumnExisits(plt.VariableName))
            {
                var dataSeries = new XyDataSeries<DateTime, double>(0) { SeriesName = plt.VariableName };
                IDataSeries<DateTime, double> timeSeries = dataSeries;
                // With AcceptsUnsortedData set, Append accepts X values that do not increase.
                timeSeries.AcceptsUnsortedData = true;
                if (DataVizDataSet.Instance.DataSetCollection.ContainsKey(plt.VariableName))
                {
                    // A cached series is rebuilt when its first X value has zero milliseconds and
                    // kept as it is otherwise. A series read earlier by the generic reader, whose
                    // times are whole seconds, is therefore replaced here.
                    if (DataVizDataSet.Instance.DataSetCollection[plt.VariableName].XValues[0].Millisecond == 0)
                    {
                        IDataSeries<DateTime, double> data;
                        DataVizDataSet.Instance.DataSetCollection.TryRemove(plt.VariableName, out data);
                    }
                    else
                    {

                        return;
                    }
                }
                // The empty series is stored first; rows are then appended to the stored entry
                // looked up by name.
                DataVizDataSet.Instance.DataSetCollection.TryAdd(plt.VariableName, timeSeries);

                string modBit = string.Empty;
                // When the Document's measurement columns include "mS", that column is selected as
                // well. Its value is appended after a dot to the SQLite date text before parsing,
                // so a row at 10:00:05 with mS 250 is read as 10:00:05.250.
                if (DocumentModel.MeasurementVariable.Contains("mS"))
                {
                    modBit = string.Format("SELECT datetime(DateTime,'unixepoch') as DateTime,mS,{0} FROM {1} ORDER BY DateTime", QuoteIdentifier(plt.VariableName), QuoteIdentifier(plt.TableName));
                }
                else
                {
                    modBit = string.Format("SELECT datetime(DateTime,'unixepoch') as DateTime,{0} FROM {1} ORDER BY DateTime", QuoteIdentifier(plt.VariableName), QuoteIdentifier(plt.TableName));
                }
                using (SQLiteCommand command = new SQLiteCommand(modBit, DocumentModel.dbConnection))
                {
                    using (SQLiteDataReader dbReader = command.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            double variableValue = 0;
                            DateTime dt = DocumentModel.MeasurementVariable.Contains("mS") ? Convert.ToDateTime(dbReader["DateTime"].ToString() + "." + dbReader["mS"].ToString()) : Convert.ToDateTime(dbReader["DateTime"].ToString());
                            string variableStringValue = Convert.ToString(dbReader[plt.VariableName]);
                            CheckValueISStringOrNan(variableStringValue, plt.VariableName);
                            // The unit lookup name drops an "Avg" suffix, so MassFlowRateAvg is
                            // looked up as MassFlowRate.
                            string variableNameUnit = plt.VariableName.EndsWith("Avg") ? plt.VariableName.Split(new[] { "Avg" }, StringSplitOptions.RemoveEmptyEntries)[0] : plt.VariableName;

                            // "nan" in any letter case becomes NaN. Other text is parsed with the
                            // comma-aware provider, and a failed parse leaves 0.
                            if (variableStringValue.ToLower() == "nan")
                            {
                                variableValue = double.Parse("NaN", CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                double.TryParse(variableStringValue, NumberStyles.Any, variableStringValue.Contains(",") ? AssignFormatter.AssignFormatterForChangedLocale() : _AssignFormatter, out variableValue);
                            }

                            // Gap markers are added when an average fast-data gap is known and
                            // CheckValueContainsGapInSeries returns false for this row. The
                            // variable is then recorded in MissingData, and four NaN points are
                            // spaced evenly between the previous and current time; SciChart line
                            // series draw NaN as breaks by default. Example: previous 10:00:00 and
                            // current 10:00:50 give a 10 s step, with NaN at 10:00:10, :20, :30
                            // and :40.
                            if (_AverageGapInFile.AverageGapInFastData != 0 && !(_AverageGapInFile.CheckValueContainsGapInSeries(dt, plt.TableName.ToLower(), _PreviousFastDateTime, _AverageGapInFile.AverageGapInFastData)))
                            {
                                if (!_DocumentModel.MissingData.Contains(plt.VariableName))
                                {
                                    _DocumentModel.MissingData.Add(plt.VariableName);
                                }
                                double difference = (dt - _PreviousFastDateTime).TotalSeconds / 5;
                                for (int a = 0; a < 4; a++)
                                {
                                    DateTime dt1 = _PreviousFastDateTime.AddSeconds(difference * (a + 1));
                                    DataVizDataSet.Instance.DataSetCollection[plt.VariableName].Append(dt1, double.Parse("NaN", CultureInfo.InvariantCulture));
                                }
                            }
                            // Variables listed in _UnitChange are appended after
                            // ConvertOlderToNewerUnitValue, even when the stored text was empty
                            // and parsed as 0. Other variables are appended only for non-empty
                            // text.
                            if (_UnitChange.Contains(variableNameUnit))
                            {
                                DataVizDataSet.Instance.DataSetCollection[plt.VariableName].Append(dt, _UnitBasedConversion.ConvertOlderToNewerUnitValue(plt.VariableName, variableValue));
                            }
                            else if (!string.IsNullOrEmpty(variableStringValue))
                            {
                                DataVizDataSet.Instance.DataSetCollection[plt.VariableName].Append(dt, variableValue);
                            }

                            // Remembered for the next row's gap test, and carried into whichever
                            // series is read next.
                            _PreviousFastDateTime = dt;
                        }
                    }
                }
            }
            else
            {
                log.Debug("DataAnalysisVM : CreateDataSeriesForAddedVariableThe table doesn't contain {0} column name", plt.VariableName);
            }
        }

        private void CreateDataSeriesForAddedVariable(PlottableData plt)
        {
            // Generic reader. A variable already in the cache is left untouched; otherwise its
            // column is read into a new series with the same parsing, gap and unit rules as the
            // ModCom reader.
            if (DocumentModel.IsColumnExisits(plt.VariableName))
            {
                var dataSeries = new XyDataSeries<DateTime, double>(0) { SeriesName = plt.VariableName };
                IDataSeries<DateTime, double> timeSeries = dataSeries;
                timeSeries.AcceptsUnsortedData = true;

                if (!DataVizDataSet.Instance.DataSetCollection.ContainsKey(plt.VariableName))
                {
                    DataVizDataSet.Instance.DataSetCollection.TryAdd(plt.VariableName, timeSeries);
                    string modBit = string.Empty;
                    // One row per stored time: NULL and blank values are excluded in SQL, and rows
                    // are grouped by time, so several values within the same second collapse to
                    // one.
                    modBit = string.Format("SELECT distinct datetime(DateTime,'unixepoch') as DateTime,{0} FROM {1} where {0} IS NOT NULL and TRIM({0}) <> '' group by datetime order by datetime", QuoteIdentifier(plt.VariableName), QuoteIdentifier(plt.TableName));
                    using (SQLiteCommand command = new SQLiteCommand(modBit, DocumentModel.dbConnection))
                    {
                        using (SQLiteDataReader dbReader = command.ExecuteReader())
                        {
                            while (dbReader.Read())
                            {
                                double variableValue = 0;
                                DateTime dt = Convert.ToDateTime(dbReader["DateTime"] as string);
                                string variableStringValue = dbReader[plt.VariableName] as string;
                                double.TryParse(variableStringValue, NumberStyles.Any, variableStringValue.Contains(",") ? AssignFormatter.AssignFormatterForChangedLocale() : _AssignFormatter, out variableValue);
                                CheckValueISStringOrNan(variableStringValue, plt.VariableName);
                                string variableNameUnit = plt.VariableName.EndsWith("Avg") ? plt.VariableName.Split(new[] { "Avg" }, StringSplitOptions.RemoveEmptyEntries)[0] : plt.VariableName;
                                if (variableStringValue != null && variableStringValue.ToLower() == "nan")
                                {
                                    variableValue = double.Parse("NaN", CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    double.TryParse(variableStringValue, NumberStyles.Any, variableStringValue.Contains(",") ? AssignFormatter.AssignFormatterForChangedLocale() : _AssignFormatter, out variableValue);
                                }

                                // Gap markers for the slow and fast tables each use that table's
                                // average gap, follow the same five-step spacing, and are skipped
                                // for flow-history files.
                                if (plt.TableName.ToLower() == "slowdata" && _AverageGapInFile.AverageGapinSlowData != 0 && !(_AverageGapInFile.CheckValueContainsGapInSeries(dt, plt.TableName.ToLower(), _PreviousFastDateTime, _AverageGapInFile.AverageGapinSlowData)) && !DocumentModel.IsValidProLinkFlowHistoryFile)
                                {
                                    if (!_DocumentModel.MissingData.Contains(plt.VariableName))
                                    {
                                        _DocumentModel.MissingData.Add(plt.VariableName);
                                    }
                                    double difference = (dt - _PreviousFastDateTime).TotalSeconds / 5;
                                    for (int a = 0; a < 4; a++)
                                    {
                                        DateTime dt1 = _PreviousFastDateTime.AddSeconds(difference * (a + 1));
                                        DataVizDataSet.Instance.DataSetCollection[plt.VariableName].Append(dt1, double.Parse("NaN", CultureInfo.InvariantCulture));
                                    }
                                }
                                else if (plt.TableName.ToLower() == "fastdata" && _AverageGapInFile.AverageGapInFastData != 0 && !(_AverageGapInFile.CheckValueContainsGapInSeries(dt, plt.TableName.ToLower(), _PreviousFastDateTime, _AverageGapInFile.AverageGapInFastData)) && !DocumentModel.IsValidProLinkFlowHistoryFile)
                                {
                                    if (!_DocumentModel.MissingData.Contains(plt.VariableName))
                                    {
                                        _DocumentModel.MissingData.Add(plt.VariableName);
                                    }
                                    double difference = (dt - _PreviousFastDateTime).TotalSeconds / 5;
                                    for (int a = 0; a < 4; a++)
                                    {
                                        DateTime dt1 = _PreviousFastDateTime.AddSeconds(difference * (a + 1));
                                        DataVizDataSet.Instance.DataSetCollection[plt.VariableName].Append(dt1, double.Parse("NaN", CultureInfo.InvariantCulture));
                                    }
                                }
                                // the row's own value, after the gap markers if there was a gap
                                {
                                    // When no change-log unit changes were found, the Document's
                                    // per-section list is used. From then on _UnitChange refers to
                                    // that same list object.
                                    if (_UnitChange.Count == 0 && DocumentModel._UnitChangeForSections.Count > 0)
                                    {
                                        _UnitChange = DocumentModel._UnitChangeForSections;
                                    }
                                    if (_UnitChange.Contains(variableNameUnit))
                                    {
                                        DataVizDataSet.Instance.DataSetCollection[plt.VariableName].Append(dt, _UnitBasedConversion.ConvertOlderToNewerUnitValue(plt.VariableName, variableValue));

                                    }
                                    else if (!string.IsNullOrEmpty(variableStringValue))
                                    {

                                        DataVizDataSet.Instance.DataSetCollection[plt.VariableName].Append(dt, variableValue);
                                    }
                                }
                                // Every row time is also added to the Document's FastDataTimeList,
                                // whatever the source table.
                                _DocumentModel.FastDataTimeList.Add(dt);
                                _PreviousFastDateTime = dt;
                            }
                        }
                    }
                }
            }
            else
            {
                log.Debug("DataAnalysisVM : CreateDataSeriesForAddedVariableThe table doesn't contain {0} column name", plt.VariableName);
            }
        }

        /// <summary>
        /// Creates the data series for a totalizer history variable
        /// </summary>
        /// <param name="plt"></param>
        private void CreateDataSeriesForTotalizerVariable(PlottableData plt)
        {
            // Same as the generic reader, except that gap markers use AverageGapInTotalizerData
            // with no table-name condition and are spaced in minutes.
            if (DocumentModel.IsColumnExisits(plt.VariableName))
            {
                var dataSeries = new XyDataSeries<DateTime, double>(0) { SeriesName = plt.VariableName };
                IDataSeries<DateTime, double> timeSeries = dataSeries;
                timeSeries.AcceptsUnsortedData = true;

                if (!DataVizDataSet.Instance.DataSetCollection.ContainsKey(plt.VariableName))
                {
                    DataVizDataSet.Instance.DataSetCollection.TryAdd(plt.VariableName, timeSeries);
                    string modBit = string.Empty;
                    modBit = string.Format("SELECT distinct datetime(DateTime,'unixepoch') as DateTime,{0} FROM {1} where {0} IS NOT NULL and TRIM({0}) <> '' group by datetime order by datetime", QuoteIdentifier(plt.VariableName), QuoteIdentifier(plt.TableName));
                    using (SQLiteCommand command = new SQLiteCommand(modBit, DocumentModel.dbConnection))
                    {
                        using (SQLiteDataReader dbReader = command.ExecuteReader())
                        {
                            while (dbReader.Read())
                            {
                                double variableValue = 0;
                                DateTime dt = Convert.ToDateTime(dbReader["DateTime"] as string);
                                string variableStringValue = dbReader[plt.VariableName] as string;
                                double.TryParse(variableStringValue, NumberStyles.Any, variableStringValue.Contains(",") ? AssignFormatter.AssignFormatterForChangedLocale() : _AssignFormatter, out variableValue);
                                CheckValueISStringOrNan(variableStringValue, plt.VariableName);
                                string variableNameUnit = plt.VariableName.EndsWith("Avg") ? plt.VariableName.Split(new[] { "Avg" }, StringSplitOptions.RemoveEmptyEntries)[0] : plt.VariableName;
                                if (variableStringValue != null && variableStringValue.ToLower() == "nan")
                                {
                                    variableValue = double.Parse("NaN", CultureInfo.InvariantCulture);
                                }
                                else
                                {
                                    double.TryParse(variableStringValue, NumberStyles.Any, variableStringValue.Contains(",") ? AssignFormatter.AssignFormatterForChangedLocale() : _AssignFormatter, out variableValue);
                                }

                                if (_AverageGapInFile.AverageGapInTotalizerData != 0 && !(_AverageGapInFile.CheckValueContainsGapInSeries(dt, plt.TableName.ToLower(), _PreviousFastDateTime, _AverageGapInFile.AverageGapInTotalizerData)))
                                {
                                    if (!_DocumentModel.MissingData.Contains(plt.VariableName))
                                    {
                                        _DocumentModel.MissingData.Add(plt.VariableName);
                                    }
                                    // Example: previous 10:00 and current 11:00 give a 12-minute
                                    // step, with NaN at 10:12, 10:24, 10:36 and 10:48. Here
                                    // _PreviousFastDateTime itself advances through the markers
                                    // before being set to the row time.
                                    TimeSpan ts = dt - _PreviousFastDateTime;
                                    double difference = ts.TotalMinutes / 5;
                                    for (int i = 0; i < 4; i++)
                                    {
                                        _PreviousFastDateTime = _PreviousFastDateTime.AddMinutes(difference);
                                        DataVizDataSet.Instance.DataSetCollection[plt.VariableName].Append(_PreviousFastDateTime, double.Parse("NaN", CultureInfo.InvariantCulture));
                                    }

                                }
                                if (_UnitChange.Contains(variableNameUnit))
                                {
                                    DataVizDataSet.Instance.DataSetCollection[plt.VariableName].Append(dt, _UnitBasedConversion.ConvertOlderToNewerUnitValue(plt.VariableName, variableValue));
                                }
                                else if (!string.IsNullOrEmpty(variableStringValue))
                                {
                                    DataVizDataSet.Instance.DataSetCollection[plt.VariableName].Append(dt, variableValue);
                                }
                                _PreviousFastDateTime = dt;
                            }
                        }
                    }

                }
            }
            else
            {
                log.Debug("DataAnalysisVM : CreateDataSeriesForAddedVariableThe table doesn't contain {0} column name", plt.VariableName);
            }
        }

        /// <summary>
        /// Records the variable as missing data when the value is empty, or as NaN data when it contains NaN
        /// </summary>
        /// <param name="value"></param>
        private void CheckValueISStringOrNan(String value, string variable)
        {
            // Only exact matches count. "" goes to MissingData, and the four spellings Nan, NaN,
            // NAN and nan go to NanData. A value such as "nAN" is read as NaN by the readers but
            // not recorded here, and null falls to the default case.
            switch (value)
            {
                case "":
                    if (!DocumentModel.MissingData.Contains(variable))
                    {
                        DocumentModel.MissingData.Add(variable);
                    }
                    break;
                case "Nan":
                case "NaN":
                case "NAN":
                case "nan":
                    if (!DocumentModel.NanData.Contains(variable))
                    {
                        DocumentModel.NanData.Add(variable);
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Verify if unit conversion was done within time frame for the available variable
        /// </summary>
        private void CheckUnitConversionForVariable()
        {
            // For each Document variable with a mapped address, any audit-trail row for that
            // Address puts the base name into _UnitChange. Both X and XAvg add X, so one name can
            // appear twice, which the readers' Contains checks tolerate. The method returns at
            // once until the mappings and the change log are loaded.
            if (_DocumentModel == null || _DocumentModel.VariableNames == null || _ChangeLogTable == null)
            {
                return;
            }
            foreach (string variable in _DocumentModel.VariableNames)
            {
                if (_VariableUnitMapping != null && _VariableUnitMapping.MappingDictonary != null && _VariableUnitMapping.MappingDictonary.Keys.Contains(variable))
                {
                    _FoundRows = new DataRow[1000];
                    // Single quotes in the mapped address are doubled for the DataTable.Select
                    // filter, so O'B is searched as 'O''B'.
                    _FoundRows = _ChangeLogTable.Select(string.Format("Address = '{0}'", (Convert.ToString(_VariableUnitMapping.MappingDictonary[variable]) ?? string.Empty).Replace("'", "''")));
                    if (_FoundRows.Any())
                    {
                        if (variable.EndsWith("Avg"))
                        {
                            _UnitChange.Add(variable.Split(new[] { "Avg" }, StringSplitOptions.RemoveEmptyEntries)[0]);
                        }
                        else
                        {
                            _UnitChange.Add(variable);
                        }
                    }
                }
                _FoundRows = new DataRow[0];
            }
        }

        private void InitializeUnitConversionMappings()
        {
            _UnitCodeMapping = _Container.Resolve<DVT.Mapping>("UnitCodeMapping");
            _UnitStringMapping = _Container.Resolve<DVT.Mapping>("UnitStringMapping");
            _VariableUnitMapping = _Container.Resolve<DVT.Mapping>("variableUnitMapping");
            _Configuration = _Container.Resolve<SOLRELIO.Configuration.IConfiguration>();
            _VariableSection = _Configuration.GetSection("variableSection");
            // The change log is loaded newest first; it serves only the Address lookup in
            // CheckUnitConversionForVariable.
            _ChangeLogTable = DocumentModel.GetDataTable("SELECT datetime(DateTime,'unixepoch') as DateTime,Address,name,OldValue,Newvalue,unit,host FROM AuditTrail order by datetime DESC");
        }

        /// <summary>
        /// Builds holders for the fast, slow, totalizer and ProLink tables and reads the needed
        /// series on a worker thread. It then restores the controls, rebuilds the summary chart,
        /// and adds the series to the last chart or starts a new one. That choice depends on which
        /// data kinds the file has, the last chart's variable count, and whether its first variable
        /// comes from TotalizerData.
        /// </summary>
        private async void Add5700Variable(PlottableData pltData)
        {
            PlottableData variableTable = null;
            PlottableData variableSlowTable = null;
            PlottableData variableTotalizerTable = null;
            PlottableData variableProLinkTable = null;
            // Also disables options, buttons and slider and shows the spinner until the read
            // finishes.
            CheckFastDataSlowDataAvailable(pltData, out variableTable, out variableSlowTable, out variableTotalizerTable, out variableProLinkTable);
            Task<bool> result = Task.Run<bool>(() =>
             {
                 // Fast series are read only for names without an Avg or TotHist suffix, and
                 // totalizer series only for TotHist names. The slow holder's name always ends in
                 // "Avg", so a slow series is read whenever that holder exists and slow rows are
                 // present.
                 if (variableTable != null && DocumentModel.FastDataRowCount > 0 && IsFastDataAvailable && !pltData.VariableName.EndsWith("Avg") && !pltData.VariableName.EndsWith("TotHist"))
                 {
                     CreateDataSeriesForAddedVariable(variableTable);
                 }
                 if (variableSlowTable != null)
                 {
                     if (DocumentModel.SlowDataRowCount > 0 && IsSlowDataAvailable)
                     {
                         if (variableSlowTable.VariableName.EndsWith("Avg") || pltData.VariableName.EndsWith("Avg"))
                         {
                             CreateDataSeriesForAddedVariable(variableSlowTable);
                         }
                     }
                 }
                 if (DocumentModel.TotalizerDataRowCount > 0 && IsTotalizerDataAvailable && pltData.VariableName.EndsWith("TotHist"))
                 {
                     CreateDataSeriesForTotalizerVariable(variableTotalizerTable);
                 }
                 return true;
             });
            await result;
            // The summary chart is rebuilt after every added variable.
            LoadSmallSummaryChartView();
            if (result.Result)
            {
                ButtonEnableDisable = true;
                IsOptionEnableDisable = true;
                IsSliderEnableDisable = true;
                CircularProgressVisibility = false;
            }
            if (_WorksheetVM.ChartHostList.Count > 0)
            {
                LineSeriesVM chart = _WorksheetVM.ChartHostList.LastOrDefault() as LineSeriesVM;
                if (chart != null)
                {
                    // This branch applies when all three data kinds are present and the last chart
                    // starts with a totalizer variable. A chart with one variable takes the new
                    // series. A chart with two gets a new chart when its second variable is
                    // totalizer, fast or slow data, and more than two always gets a new chart.
                    if (IsFastDataAvailable && IsSlowDataAvailable && IsTotalizerDataAvailable && chart.Chart.TrendVariables.FirstOrDefault()?.TableName == "TotalizerData")
                    {
                        if (chart.Chart.TrendVariables.Count < 2)
                        {
                            if (variableTable != null)
                            {
                                chart.ChartName = chart.ChartName + " & " + _ResourceProvider.GetString(variableTable.VariableName);
                                if (variableSlowTable != null)
                                {
                                    // The secondary Y axis (index 1) takes the copied range
                                    // whenever the variable was cached before.
                                    if (pltData != null && _IsVariableInCollection)
                                    {
                                        chart.ChartYAxes[1].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                                    }
                                    chart.AddVariable(variableSlowTable);
                                }
                                chart.AddVariable(variableTable);
                            }
                            if (variableSlowTable != null && variableTable == null)
                            {
                                if (pltData != null && _IsVariableInCollection)
                                {
                                    chart.ChartYAxes[1].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                                }
                                chart.AddVariable(variableSlowTable);
                            }
                            if (variableTotalizerTable != null)
                            {
                                if (pltData != null && _IsVariableInCollection)
                                {
                                    chart.ChartYAxes[1].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                                }
                                chart.ChartName = chart.ChartName + " & " + _ResourceProvider.GetString(variableTotalizerTable.VariableName);
                                chart.AddVariable(variableTotalizerTable);
                            }
                            if (pltData != null && _IsVariableInCollection)
                            {
                                chart.ChartYAxes[1].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                            }
                            _IsChartAddedContinuous = true;
                            _IsVariableInCollection = false;
                        }
                        else if (chart.Chart.TrendVariables.Count <= 2)
                        {
                            if (chart.Chart.TrendVariables[0].TableName == "TotalizerData" && chart.Chart.TrendVariables[1].TableName == "TotalizerData")
                            {
                                NewChart(variableTable, variableSlowTable, variableTotalizerTable, null);
                            }
                            else if (chart.Chart.TrendVariables[0].TableName == "TotalizerData" && (chart.Chart.TrendVariables[1].TableName == "FastData" || chart.Chart.TrendVariables[1].TableName == "SlowData"))
                            {
                                NewChart(variableTable, variableSlowTable, variableTotalizerTable, null);
                            }
                        }
                        else
                        {
                            NewChart(variableTable, variableSlowTable, variableTotalizerTable, null);
                        }
                    }
                    else
                    {
                        // Otherwise, with fast and slow rows and at most two variables on the last
                        // chart, the new series are added there. For example, a chart named
                        // "Density" adding MassFlowRate is renamed "Density & " followed by the
                        // localized MassFlowRate text.
                        if (IsFastDataAvailable && IsSlowDataAvailable && chart.Chart.TrendVariables.Count <= 2)
                        {
                            if (variableTable != null)
                            {
                                chart.ChartName = chart.ChartName + " & " + _ResourceProvider.GetString(variableTable.VariableName);
                                if (variableSlowTable != null)
                                {
                                    chart.AddVariable(variableSlowTable);
                                }
                                if (pltData != null && _IsVariableInCollection)
                                {
                                    chart.ChartYAxes[1].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                                }
                                chart.AddVariable(variableTable);
                            }
                            if (variableSlowTable != null && variableTable == null)
                            {
                                if (pltData != null && _IsVariableInCollection)
                                {
                                    chart.ChartYAxes[1].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                                }
                                chart.ChartName = chart.ChartName + " & " + _ResourceProvider.GetString(variableSlowTable.VariableName) + " " + _ResourceProvider.GetString("Avg");
                                chart.AddVariable(variableSlowTable);
                            }
                            if (variableTotalizerTable != null)
                            {
                                if (pltData != null && _IsVariableInCollection)
                                {
                                    chart.ChartYAxes[1].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                                }
                                chart.ChartName = chart.ChartName + " & " + _ResourceProvider.GetString(variableTotalizerTable.VariableName);
                                chart.AddVariable(variableTotalizerTable);
                            }
                            if (pltData != null && _IsVariableInCollection)
                            {
                                chart.ChartYAxes[1].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                            }
                            _IsChartAddedContinuous = true;
                            _IsVariableInCollection = false;
                        }
                        else
                        {
                            // Otherwise, a file with all three data kinds gets a new chart. For
                            // files lacking one kind, a last chart with one variable takes the new
                            // series and a fuller one triggers a new chart.
                            if (IsFastDataAvailable && IsSlowDataAvailable && IsTotalizerDataAvailable)
                            {
                                NewChart(variableTable, variableSlowTable, variableTotalizerTable, null);
                            }
                            else
                            {
                                if (chart.Chart.TrendVariables.Count < 2)
                                {
                                    string variableNameForToolTip = null;
                                    // The title part comes from the totalizer holder, then the
                                    // fast holder, then the slow name with its three-letter "Avg"
                                    // removed, so DensityAvg gives Density.
                                    if (IsTotalizerDataAvailable && variableTotalizerTable != null)
                                    {
                                        variableNameForToolTip = variableTotalizerTable.VariableName;
                                    }
                                    else if (IsFastDataAvailable && variableTable != null)
                                    {
                                        variableNameForToolTip = variableTable.VariableName;
                                    }
                                    else
                                    {
                                        variableNameForToolTip = variableSlowTable.VariableName.Remove(variableSlowTable.VariableName.Count() - 3, 3);
                                        AssignVariableToSlowVariable(variableSlowTable, variableNameForToolTip.Trim());
                                    }
                                    // Additions with only a slow series also add the localized
                                    // "Avg" word to the title.
                                    if (variableSlowTable != null && variableTable == null && variableTotalizerTable == null)
                                    {
                                        chart.ChartName = chart.ChartName + " & " + _ResourceProvider.GetString(variableNameForToolTip) + " " + _ResourceProvider.GetString("Avg");
                                        if (pltData != null && _IsVariableInCollection)
                                        {
                                            chart.ChartYAxes[1].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                                        }
                                    }
                                    else
                                    {
                                        chart.ChartName = chart.ChartName + " & " + _ResourceProvider.GetString(variableNameForToolTip);
                                        if (pltData != null && _IsVariableInCollection)
                                        {
                                            chart.ChartYAxes[1].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                                        }
                                    }
                                    // Labels are filled only where still empty; the slow label is
                                    // built from the base name, the others from their full names.
                                    if (variableSlowTable != null)
                                    {
                                        if (string.IsNullOrEmpty(variableSlowTable.VariableLabel))
                                        {
                                            AssignVariableToSlowVariable(variableSlowTable, variableNameForToolTip.Trim());
                                        }
                                        chart.AddVariable(variableSlowTable);
                                    }
                                    if (variableTable != null)
                                    {
                                        if (string.IsNullOrEmpty(variableTable.VariableLabel))
                                        {
                                            AssignVariableToFastVariable(variableTable, variableTable.VariableName.Trim());
                                        }
                                        chart.AddVariable(variableTable);
                                    }
                                    if (variableTotalizerTable != null)
                                    {
                                        if (string.IsNullOrEmpty(variableTotalizerTable.VariableLabel))
                                        {
                                            AssignVariableToTotalizerVariable(variableTotalizerTable, variableTotalizerTable.VariableName.Trim());
                                        }
                                        chart.AddVariable(variableTotalizerTable);
                                    }

                                    _IsChartAddedContinuous = true;
                                    _IsVariableInCollection = false;
                                }
                                else
                                {
                                    NewChart(variableTable, variableSlowTable, variableTotalizerTable, null);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // With no charts on the worksheet, a new chart is always created.
                NewChart(variableTable, variableSlowTable, variableTotalizerTable, null);
            }
        }

        /// <summary>
        /// Creates the chart, runs the after-add steps, releases the add guard and clears the
        /// cached-range flag.
        /// </summary>
        private void NewChart(PlottableData fastDataTable, PlottableData slowDataTable, PlottableData totalizerDataTable, PlottableData proLinkDataTable)
        {
            CreateNewChart(fastDataTable, slowDataTable, totalizerDataTable, proLinkDataTable);
            OnAfterChartAdded();
            _IsChartAddedContinuous = true;
            _IsVariableInCollection = false;
        }
        /// <summary>
        /// Builds up to four holders from one clicked name; each stays null unless its data kind is
        /// present and the name fits. With fast and slow data, "Density" gives a FastData holder
        /// named Density and a SlowData holder named DensityAvg, "DensityAvg" gives only the slow
        /// holder, and "XTotHist" only a totalizer holder.
        /// </summary>
        private void CheckFastDataSlowDataAvailable(PlottableData pltData, out PlottableData variableTable, out PlottableData variableSlowTable, out PlottableData variableTotalizerTable, out PlottableData variableProLinkTable)
        {
            variableTable = null;
            if (IsFastDataAvailable && !pltData.VariableName.EndsWith("TotHist") && !pltData.VariableName.EndsWith("Avg"))
            {
                string variableNameUnit = string.Empty;
                _DocumentModel.UnitLabels.TryGetValue(pltData.VariableName, out variableNameUnit);
                variableTable = new PlottableData();
                variableTable.DeviceID = string.Empty;
                variableTable.VariableLabel = string.Format("{0} ({1})",
                _ResourceProvider.GetString(pltData.VariableName.Trim()), variableNameUnit);
                variableTable.VariableName = pltData.VariableName.Trim();
                variableTable.VariableUnit = variableNameUnit;
                variableTable.TableName = "FastData";
            }
            variableSlowTable = null;
            if (IsSlowDataAvailable && !pltData.VariableName.EndsWith("TotHist"))
            {
                string variableNameUnit = string.Empty;
                _DocumentModel.UnitLabels.TryGetValue(pltData.VariableName, out variableNameUnit);
                variableSlowTable = new PlottableData();
                variableSlowTable.DeviceID = string.Empty;
                variableSlowTable.TableName = "SlowData";
                variableSlowTable.VariableName = pltData.VariableName.EndsWith("Avg") ? pltData.VariableName.Trim() : pltData.VariableName.Trim() + "Avg";
                // Slow labels cut localized names longer than 40 characters to their first 32 plus
                // "...", then add the localized "Avg" word and the unit in parentheses.
                variableSlowTable.VariableLabel = string.Format("{0} {1} ({2})",
                _ResourceProvider.GetString(pltData.VariableName.Trim()).Length > 40 ? _ResourceProvider.GetString(pltData.VariableName.Trim()).Substring(0, 32) + "..." : _ResourceProvider.GetString(pltData.VariableName.Trim()), _ResourceProvider.GetString("Avg"), variableNameUnit);
                variableSlowTable.VariableUnit = variableNameUnit;
            }
            variableTotalizerTable = null;
            if (IsTotalizerDataAvailable && pltData.VariableName.EndsWith("TotHist") && !pltData.VariableName.EndsWith("Avg"))
            {
                string variableNameUnit = string.Empty;
                _DocumentModel.UnitLabels.TryGetValue(pltData.VariableName, out variableNameUnit);
                variableTotalizerTable = new PlottableData();
                variableTotalizerTable.DeviceID = string.Empty;
                variableTotalizerTable.VariableLabel = string.Format("{0} ({1})",
                    _ResourceProvider.GetString(pltData.VariableName.Trim()), variableNameUnit);
                variableTotalizerTable.TableName = "TotalizerData";
                variableTotalizerTable.VariableName = pltData.VariableName.EndsWith("TotHist") ? pltData.VariableName.Trim() : pltData.VariableName.Trim() + "TotHist";
                variableTotalizerTable.VariableUnit = variableNameUnit;
            }
            variableProLinkTable = null;
            // ProLink holders exist only for "…Value" names and are labelled with the localized
            // name alone.
            if (IsProLinkDataAvailable && pltData.VariableName.EndsWith("Value"))
            {
                variableProLinkTable = new PlottableData();
                variableProLinkTable.DeviceID = string.Empty;
                variableProLinkTable.VariableLabel = string.Format("{0}", _ResourceProvider.GetString(pltData.VariableName.Trim()));
                variableProLinkTable.TableName = "ProLinkData";
                variableProLinkTable.VariableName = pltData.VariableName.Trim();
            }
            // The UI stays locked and the spinner visible until Add5700Variable finishes its read.
            IsOptionEnableDisable = false;
            ButtonEnableDisable = false;
            IsSliderEnableDisable = false;
            CircularProgressVisibility = true;
        }

        /// <summary>
        /// Updates the cursor, annotations and dirty state after a new chart has been added.
        /// </summary>
        private void OnAfterChartAdded()
        {

            // For the first chart on the worksheet, the summary chart's range becomes the saved
            // zoom range and is published with ChartEmptyNewlyAddedAxisRange. The cursor then
            // moves to the middle of that range, so 06:00 to 18:00 puts it at 12:00.
            if (DocumentModel != null && _WorksheetVM.ChartHostList.Count == 1)
            {
                DocumentModel.SaveChartZoomMax = _SmallSummaryChart.MaxAxisRange;
                DocumentModel.SaveChartZoomMin = _SmallSummaryChart.MinAxisRange;
                _EventAggregator.GetEvent<ChartEmptyNewlyAddedAxisRange>().Publish(_SmallSummaryChart);
                var middlePoint = (SmallSummaryChart.MinAxisRange.Ticks + SmallSummaryChart.MaxAxisRange.Ticks) / 2;
                DocumentModel.VerticalLineCursorAxisRange = new DateTime(middlePoint);
            }
            // Placeholder annotations are published for alerts or change log whenever the Document
            // has them unchecked.
            if (!DocumentModel.IsAlertChecked)
            {
                var value = new AnnotaionDataItems("Not Available");
                _EventAggregator.GetEvent<AlaramLogEvent>().Publish(value);
            }
            if (!DocumentModel.IsChangeLogChecked)
            {
                var value1 = new ChangeLogAnnotaionDataItems("Not Available");
                _EventAggregator.GetEvent<AuditTrailDataItem>().Publish(value1);
            }

            // ChartAddedToAdjacentChart is published, the hint text cleared and the project marked
            // dirty.
            _EventAggregator.GetEvent<ChartAddedToAdjacentChart>().Publish(true);
            TextBlockVisible = string.Empty;
            MarkAsDirty();
        }

        /// <summary>
        /// Creates a LineSeriesVM, names it, fills the labels, appends it to the worksheet, and
        /// adds every holder whose data kind exists, in the order slow, fast, totalizer, ProLink.
        /// Exceptions are logged and not rethrown, so a failure leaves the worksheet in whatever
        /// state it reached.
        /// </summary>
        private void CreateNewChart(PlottableData variableTable, PlottableData variableSlowTable, PlottableData variableTotalizerTable, PlottableData variableProLinkTable)
        {
            string variableNameForToolTip = null;
            try
            {
                // The title comes from the totalizer holder first, which also sets
                // IsTotHistDataChecked, then ProLink, then fast, then slow without "Avg".
                if (variableTotalizerTable != null)
                {
                    variableNameForToolTip = variableTotalizerTable.VariableName;
                    DocumentModel.IsTotHistDataChecked = true;
                }
                else if (variableProLinkTable != null)
                {
                    variableNameForToolTip = variableProLinkTable.VariableName;
                }
                else
                {
                    variableNameForToolTip = variableTable != null ? variableTable.VariableName : variableSlowTable.VariableName.Remove(variableSlowTable.VariableName.Count() - 3, 3);
                }
                LineSeries chart = new LineSeries();
                chart.ChartID = Guid.NewGuid();
                chart.ChartName = _ResourceProvider.GetString(variableNameForToolTip);
                chart.ChartType = KnownChartTypes.LINESERIES;
                LineSeriesVM chartVM = new LineSeriesVM(_Container, _EventAggregator, chart, ProjectMode.NEWPROJECT, null);
                // When other charts exist and the variable was cached before, the new chart's
                // primary Y axis (index 0) starts with the copied range.
                if (_WorksheetVM.ChartHostList.Count > 0)
                {
                    if (variableTable != null && _IsVariableInCollection)
                    {
                        chartVM.ChartYAxes[0].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                    }
                    else if (variableSlowTable != null && _WorksheetVM.ChartHostList.Count > 0 && _IsVariableInCollection)
                    {
                        chartVM.ChartYAxes[0].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                    }
                    else if (variableTotalizerTable != null && _WorksheetVM.ChartHostList.Count > 0 && _IsVariableInCollection)
                    {
                        chartVM.ChartYAxes[0].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                    }
                    else if (variableProLinkTable != null && _WorksheetVM.ChartHostList.Count > 0 && _IsVariableInCollection)
                    {
                        chartVM.ChartYAxes[0].VisibleRange = new DoubleRange(_YaxisMin, _YaxisMax);
                    }
                }
                if (variableTable != null)
                {
                    AssignVariableToFastVariable(variableTable, variableTable.VariableName.Trim());
                }
                if (variableSlowTable != null)
                {
                    AssignVariableToSlowVariable(variableSlowTable, variableNameForToolTip);
                }
                if (variableTotalizerTable != null)
                {
                    AssignVariableToTotalizerVariable(variableTotalizerTable, variableNameForToolTip);
                }
                if (variableProLinkTable != null)
                {
                    AssignVariableToProLinkVariable(variableProLinkTable, variableNameForToolTip);
                }
                // Before the new chart joins the list, AddedAxiesRange(false) is published,
                // followed by the X range of the current last host through
                // NewlyAddedChartAxisRange. A last host that is not a LineSeriesVM throws
                // InvalidCastException, which the catch logs, and the chart is then not added.
                if (_WorksheetVM.ChartHostList.Count >= 1)
                {
                    _EventAggregator.GetEvent<AddedAxiesRange>().Publish(false);
                    var ChartRange = ((LineSeriesVM)_WorksheetVM.ChartHostList.Last()).XVisibleRange;
                    _EventAggregator.GetEvent<NewlyAddedChartAxisRange>().Publish(ChartRange);
                }
                // A slow-only chart gets the "Avg" word in its title; this replaces the title
                // already set on the LineSeries model.
                if (variableSlowTable != null && variableTable == null && variableTotalizerTable == null)
                {
                    chartVM.ChartName = _ResourceProvider.GetString(variableNameForToolTip) + " " + _ResourceProvider.GetString("Avg");
                }
                else
                {
                    chartVM.ChartName = _ResourceProvider.GetString(variableNameForToolTip);
                }
                // The chart is added to the host list before its variables, and its WorksheetVM is
                // set right after.
                _WorksheetVM.ChartHostList.Add(chartVM);
                chartVM.WorksheetVM = _WorksheetVM;
                if (variableSlowTable != null && IsSlowDataAvailable)
                {
                    chartVM.AddVariable(variableSlowTable);
                }
                if (variableTable != null && IsFastDataAvailable)
                {
                    chartVM.AddVariable(variableTable);
                }
                if (variableTotalizerTable != null && IsTotalizerDataAvailable)
                {
                    chartVM.AddVariable(variableTotalizerTable);
                }
                if (variableProLinkTable != null && IsProLinkDataAvailable)
                {
                    chartVM.AddVariable(variableProLinkTable);
                }
                _IsVariableInCollection = false;
            }
            catch (Exception ex)
            {
                log.Error("DataAnalysis : CreateNewChart : Exception Occured" + ex);
            }
        }
        private void SetYAxesRangeForAddedVariable(string variableName)
        {
            // Copies YMin and YMax of the cached series, so a series holding values from 2.5 to
            // 7.0 gives the next axis for that variable the range 2.5 to 7.0.
            if (DataVizDataSet.Instance.DataSetCollection.ContainsKey(variableName))
            {
                var data = DataVizDataSet.Instance.DataSetCollection[variableName];
                _YaxisMin = Convert.ToDouble(data.YMin);
                _YaxisMax = Convert.ToDouble(data.YMax);
            }
        }
        /// <summary>
        /// Label = localized name, cut to its first 32 characters plus "..." when longer than 38,
        /// followed by the unit in parentheses. The unit is looked up by the holder's VariableName,
        /// the text by the variableName argument. A 45-character name becomes 35 characters before
        /// the unit, and a 39- or 40-character name kept whole by CheckFastDataSlowDataAvailable is
        /// cut here.
        /// </summary>
        private void AssignVariableToTotalizerVariable(PlottableData variableTotalizerTable, string variableName)
        {
            string variableNameUnit = string.Empty;
            _DocumentModel.UnitLabels.TryGetValue(variableTotalizerTable.VariableName, out variableNameUnit);
            variableTotalizerTable.VariableUnit = variableNameUnit;
            variableTotalizerTable.VariableLabel = string.Format("{0} ({1})", _ResourceProvider.GetString(variableName.Trim()).Length > 38 ? _ResourceProvider.GetString(variableName.Trim()).Substring(0, 32) + "..." : _ResourceProvider.GetString(variableName.Trim()), variableNameUnit);
        }

        /// <summary>
        /// Same truncation and unit rule, applied to a FastData holder.
        /// </summary>
        private void AssignVariableToFastVariable(PlottableData variableFastTable, string variableName)
        {
            string variableNameUnit = string.Empty;
            _DocumentModel.UnitLabels.TryGetValue(variableFastTable.VariableName, out variableNameUnit);
            variableFastTable.VariableUnit = variableNameUnit;
            variableFastTable.VariableLabel = string.Format("{0} ({1})", _ResourceProvider.GetString(variableName.Trim()).Length > 38 ? _ResourceProvider.GetString(variableName.Trim()).Substring(0, 32) + "..." : _ResourceProvider.GetString(variableName.Trim()), variableNameUnit);
        }

        /// <summary>
        /// Same truncation, plus the localized "Avg" word before the unit; the unit is looked up by
        /// the holder's Avg name, e.g. DensityAvg.
        /// </summary>
        private void AssignVariableToSlowVariable(PlottableData variableSlowTable, string variableName)
        {
            string variableNameUnit = string.Empty;
            _DocumentModel.UnitLabels.TryGetValue(variableSlowTable.VariableName, out variableNameUnit);
            variableSlowTable.VariableUnit = variableNameUnit;
            variableSlowTable.VariableLabel = string.Format("{0} {1} ({2})",
            _ResourceProvider.GetString(variableName.Trim()).Length > 38 ? _ResourceProvider.GetString(variableName.Trim()).Substring(0, 32) + "..." : _ResourceProvider.GetString(variableName.Trim()), _ResourceProvider.GetString("Avg"), variableNameUnit);
        }
        /// <summary>
        /// Same rule for ProLink holders. Unlike CheckFastDataSlowDataAvailable, this label
        /// includes the unit.
        /// </summary>
        private void AssignVariableToProLinkVariable(PlottableData variableProLinkTable, string variableName)
        {
            string variableNameUnit = string.Empty;
            _DocumentModel.UnitLabels.TryGetValue(variableProLinkTable.VariableName, out variableNameUnit);
            variableProLinkTable.VariableUnit = variableNameUnit;
            variableProLinkTable.VariableLabel = string.Format("{0} ({1})",
                _ResourceProvider.GetString(variableName.Trim()).Length > 38 ? _ResourceProvider.GetString(variableName.Trim()).Substring(0, 32) + "..." : _ResourceProvider.GetString(variableName.Trim()), variableNameUnit);
        }
        /// <summary>
        /// Result of the last Readfiles call. CopyAndDeleteFile reads it to choose between the
        /// per-section file and the default file.
        /// </summary>
        bool FilePresent;
        /// <summary>
        /// Two way where we can open new project or open existing project as an empty project , Read method helps to identify whether the file is available or not , so that after save
        /// and close of current project in Temp folder file can delete
        /// </summary>
        /// <param name="Title"></param>
        /// <param name="serializePath"></param>
        public void Readfiles(string Title, string serializePath)
        {
            // Sets FilePresent to whether serializePath holds a file named exactly Title + ".dvp";
            // the ordinal comparison matches Report.dvp for "Report" but not report.dvp. The loop
            // stops at the first match, and an empty directory leaves FilePresent as it was.
            var fileList = Directory.GetFiles(string.Format("{0}", serializePath)).Select(filename => new { filename, newfileName = Path.GetFileName(filename) }).Select(a => new { a.filename, a.newfileName });
            foreach (var file in fileList)
            {
                string newProjectName = file.newfileName;
                FilePresent = newProjectName == Title + ".dvp" ? true : false;
                if (FilePresent)
                {
                    break;
                }
            }
        }
        private async Task<int> SaveProject()
        {
            // Returns 0 when the save dialog is dismissed and 1 otherwise, including when an empty
            // worksheet is refused. It reads the window title, picks the folder for temporary
            // databases, may ask for a file name, writes the Document on a worker thread, copies
            // the database file into place for new or flagged projects, then reopens the database
            // and runs the post-save steps.
            Process currentProcess = Process.GetCurrentProcess();
            string windowTitle = currentProcess.MainWindowTitle;
            // The document part of the window title is everything after its first space, so "App
            // -Report*" yields "-Report*". The leading "-" and trailing "*" come from the
            // DocumentName and MarkAsDirty formats.
            int startOfFileName = windowTitle.IndexOf(" ");
            var processWindowTitle = windowTitle.Substring(startOfFileName + 1);
            string serializePath = string.Empty;
            string path = string.Empty;
            string filePath = string.Empty;
            if (!string.IsNullOrEmpty(ProjectPath))
            {
                filePath = Path.GetDirectoryName(ProjectPath);
            }
            // An empty worksheet gets a warning and no save, and the result is 1.
            if (_WorksheetVM.ChartHostList.Count == 0)
            {
                DVTMessageBox.Show(_ResourceProvider.GetString("OneDetailedChartRequired"), _ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Warning);
                return 1;
            }

            // Multi-section files keep the database next to the project or in TemporaryFolderPath.
            // Single-section files default to a "Temp" folder under the application data
            // directory.
            if (_DocumentModel.SectionNameAndDateTimeTuple.Count > 1)
            {
                if (string.IsNullOrEmpty(DocumentModel.TemporaryFolderPath))
                {
                    serializePath = filePath;
                }
                else
                {
                    serializePath = DocumentModel.TemporaryFolderPath;
                }
            }
            else
            {
                serializePath = string.IsNullOrEmpty(DocumentModel.TemporaryFolderPath) ? System.IO.Path.Combine(SpecialDirectory.GetDataVizAppDir(), "Temp") : DocumentModel.TemporaryFolderPath;
            }


            // The save-as dialog appears only when there are unsaved changes and one of three
            // holds: there is no project path, the file is flagged _IsFileFromOutLook, or the
            // project came from the sections dialog. A project from the sections dialog always
            // loses its old path here.
            if (string.IsNullOrEmpty(ProjectPath) || _IsFileFromOutLook || _DocumentModel.SectionTabClick)
            {

                if (IsDirty)
                {
                    if (_DocumentModel.SectionTabClick)
                    {
                        ProjectPath = string.Empty;
                    }
                    // The previous project path is kept in TemporaryFolderPath.
                    // PerformPostSaveAction later treats it as a file to delete for flagged files.
                    if (!string.IsNullOrEmpty(ProjectPath))
                    {
                        _DocumentModel.TemporaryFolderPath = ProjectPath;
                    }
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.DefaultExt = ".dvp";
                    saveFileDialog.Filter = "ProcessViz Project |*.dvp";
                    saveFileDialog.FileName = _DocumentModel.DocumentName != null ? _DocumentModel.DocumentName.Trim('-') : string.Empty;

                    bool? dialogResult = saveFileDialog.ShowDialog();
                    if (dialogResult == false)
                    {
                        _IsGoBackToLaunchScreen = false;
                    }

                    if (dialogResult == true)
                    {
                        // Semicolons in the chosen name become underscores, so a;b.dvp is saved as
                        // a_b.dvp.
                        if (saveFileDialog.FileName.Contains(';'))
                        {
                            path = saveFileDialog.FileName.Replace(';', '_');
                        }
                        else
                        {
                            path = saveFileDialog.FileName;
                        }

                        _DocumentModel.DocumentPhysicalPath = path;

                        // DocumentName becomes "-" plus the last path part, so a path ending in
                        // \Report.dvp gives "-Report.dvp". Paths over 200 characters use the last
                        // part of their first 150 characters instead.
                        if (path.Length > 200)
                        {
                            string shortPath = path.Substring(0, 150);
                            _DocumentModel.DocumentName = "-" + new System.IO.DirectoryInfo(shortPath).Name;
                        }
                        else
                        {
                            _DocumentModel.DocumentName = "-" + new System.IO.DirectoryInfo(path).Name;
                        }
                        _EventAggregator.GetEvent<ShellTitleChangeEvent>().Publish(_DocumentModel.DocumentName);
                    }
                    else
                    {
                        // Cancel or a closed dialog publishes CancelClose and stops.
                        // _IsGoBackToLaunchScreen was cleared above only for an explicit false
                        // result.
                        _EventAggregator.GetEvent<CancelClose>().Publish(true);
                        return 0;
                    }
                }

            }
            // Everything inside runs on a worker thread, including the IsProcessing and BusyText
            // changes and the event publishing.
            Task<int> saveStatus = Task.Run(() =>
              {

                  // A pending undoable note deletion is committed synchronously before the
                  // Document is serialized.
                  if (_UndoUserNote != null)
                  {
                      new Task(() => DeleteUserNote(_UndoUserNote)).RunSynchronously();
                  }
                  if (DocumentModel != null)
                  {
                      if (IsDirty || _IsFileFromOutLook)
                      {
                          _EventAggregator.GetEvent<UpdateIsprocessing>().Publish(false);
                          IsProcessing = true;
                          // File names longer than 60 characters appear in the busy text as their
                          // first 40 plus ". .".
                          string filePathInWord = (Path.GetFileNameWithoutExtension(_DocumentModel.DocumentPhysicalPath).Length <= 60) ? Path.GetFileNameWithoutExtension(_DocumentModel.DocumentPhysicalPath) : Path.GetFileNameWithoutExtension(_DocumentModel.DocumentPhysicalPath).Substring(0, 40) + ". .";
                          _EventAggregator.GetEvent<ShellTitleChangeEvent>().Publish(string.Format("{0}", DocumentModel.DocumentName));
                          // For new or flagged projects, the JSON is written first. The connection
                          // is then closed on a separate thread that is joined before the database
                          // file is copied.
                          if (string.IsNullOrEmpty(ProjectPath) || _IsFileFromOutLook)
                          {
                              BusyText = string.Format("{0} {1} . . .", _ResourceProvider.GetString("SavingFileNames"), filePathInWord);
                              UpdateDocumentToDB();
                              _DocumentModel.IsdvpFile = true;
                              Thread closeConn = new Thread(DocumentModel.DBConnectionClose);
                              closeConn.Start();
                              closeConn.Join();
                              if (!_IsFileFromOutLook)
                              {
                                  ProjectPath = path;
                              }
                              try
                              {

                                  // Title parsing for the copy source: "-Report.dvp*" (12
                                  // characters) gives Substring(1, 6) = "Report", and "-Report*"
                                  // gives "Report" too. Any other title only loses its last
                                  // character.
                                  if (processWindowTitle.StartsWith("-") && IsDirty)
                                  {
                                      if (processWindowTitle.Contains(".dvp"))
                                      {
                                          processWindowTitle = processWindowTitle.Substring(1, processWindowTitle.Length - 6);
                                          CopyAndDeleteFile(serializePath, processWindowTitle);
                                      }
                                      else
                                      {
                                          processWindowTitle = processWindowTitle.Substring(1, processWindowTitle.Length - 2);
                                          CopyAndDeleteFile(serializePath, processWindowTitle);
                                      }
                                  }
                                  else
                                  {
                                      CopyAndDeleteFile(serializePath, processWindowTitle.Remove(processWindowTitle.Length - 1));
                                  }
                              }
                              catch (Exception e)
                              {
                                  log.Error("DataAnalysisVM : SaveProject " + e.Message);
                              }
                          }
                          else
                          {
                              BusyText = string.Format("{0} {1} . . .", _ResourceProvider.GetString("SavingFileNames"), filePathInWord);
                              UpdateDocumentToDB();
                          }
                      }
                  }
                  return 1;
              });
            // Back on the caller's context, the database is reopened at the Document's path, which
            // may just have changed.
            await saveStatus;
            _DocumentModel.DBConnectionOpen(_DocumentModel.DocumentPhysicalPath);
            // The JSON is written again after a home-triggered save or when nothing is left
            // unsaved. && binds tighter than ||, so the Document null test applies only to the
            // second case.
            if (_IsClickOnHomeClick || !IsDirty && DocumentModel != null)
            {
                UpdateDocumentToDB();
                _IsClickOnHomeClick = false;
            }
            // The post-save steps run even when the worker wrote nothing.
            PerformPostSaveAction();
            MarkClean();
            IsProcessing = false;
            return saveStatus.Result;
        }
        private void CopyAndDeleteFile(string serializePath, string windowTitle)
        {
            // Replaces the file at DocumentPhysicalPath with a copy. Flagged files copy from
            // ProjectPath. Multi-section projects copy the section's own title file from
            // serializePath when Readfiles found it and the target path contains "_Section_".
            // Everything else copies the fixed default file in serializePath. The flag is cleared
            // afterwards.
            Readfiles(windowTitle, serializePath);
            if (File.Exists(_DocumentModel.DocumentPhysicalPath))
            {
                File.Delete(_DocumentModel.DocumentPhysicalPath);
            }
            if (_IsFileFromOutLook)
            {
                File.Copy(string.Format("{0}", ProjectPath), _DocumentModel.DocumentPhysicalPath);
            }
            else if (_DocumentModel.SectionNameAndDateTimeTuple.Count > 1 && FilePresent && _DocumentModel.DocumentPhysicalPath.Contains("_Section_"))
            {
                File.Copy(string.Format("{0}\\{1}.dvp", serializePath, windowTitle), _DocumentModel.DocumentPhysicalPath);

            }
            else
            {
                File.Copy(string.Format("{0}\\ProcessViz.dvp", serializePath), _DocumentModel.DocumentPhysicalPath);
            }
            _IsFileFromOutLook = false;
        }

        private void UpdateDocumentToDB()
        {
            // Serializes the whole Document with Json.NET and stores it with the modification time
            // in Unix seconds. The statement has no WHERE clause, so every row of the Document
            // table receives the data. Only SQLiteException is caught and logged.
            string jsonData = JsonConvert.SerializeObject(_DocumentModel);
            try
            {
                using (SQLiteCommand connection = new SQLiteCommand(_DocumentModel.dbConnection))
                {
                    // Parameters are named with a ":" prefix in the SQL and bound by their bare
                    // names below.
                    connection.CommandText = "update Document set DocumentModel = :data,LastModified =:lastModified";
                    connection.Parameters.Add("data", DbType.String).Value = jsonData;
                    connection.Parameters.Add("lastModified", DbType.String).Value = Convert.ToInt64(DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
                    connection.ExecuteNonQuery();
                }
            }
            catch (SQLiteException sqlEx)
            {
                log.Error("DataAnalysisVM : UpdateDocumentToDB " + sqlEx.Message);
            }
        }
        private async void OnSaveClick()
        {
            if (DocumentModel == null)
            {
                return;
            }
            // _WorksheetVM must already exist; an empty worksheet gets the same warning
            // SaveProject shows.
            if (_WorksheetVM.ChartHostList.Count == 0)
            {
                DVTMessageBox.Show(_ResourceProvider.GetString("OneDetailedChartRequired"), _ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Warning);
                return;
            }
            await SaveProject();
        }
        public async void OnSaveHomeClick()
        {
            if (DocumentModel == null)
            {
                return;
            }
            // Starts true, and SaveProject clears it when the save dialog returns false.
            _IsGoBackToLaunchScreen = true;
            await SaveProject();
            // After a close request from SaveBeforeClose, the temporary folder's files are
            // deleted, then the folder itself, and OnSaveCompleted is published. Otherwise the
            // screen returns to the launch screen, unless the save dialog was dismissed with a
            // false result.
            if (IsApplicationCloseRequest && _IsGoBackToLaunchScreen)
            {
                _DocumentModel.DBConnectionClose();
                if (Directory.Exists(_DocumentModel.TemporaryFolderPath))
                {
                    string[] FileList = Directory.GetFiles(_DocumentModel.TemporaryFolderPath);
                    try
                    {
                        foreach (string filename in FileList)
                        {
                            // The continuation runs on the caller's context, so the one-second
                            // sleep before each delete blocks that thread; five files take about
                            // five seconds.
                            Thread.Sleep(1000);
                            File.Delete(filename);
                        }
                        Directory.Delete(_DocumentModel.TemporaryFolderPath);
                    }
                    catch (Exception e)
                    {
                        log.Error("DataAnalysisVM : OnSaveHomeClick " + e.Message);
                    }
                }
                _EventAggregator.GetEvent<OnSaveCompleted>().Publish(true);
            }
            else if (_IsGoBackToLaunchScreen)
            {
                GoBackToLauchScreen();
            }
        }

        /// <summary>
        /// The Below method performs post save action such as addiding file into windows recent files
        /// Update the Documentname with dirty charecter. Set the isDirty to false
        /// </summary>
        private void PerformPostSaveAction()
        {
            // Records the path in the recent-file list, restores the title without "*", marks the
            // project clean and publishes ApplicationModifiedEvent(false). AppModified ignores
            // false, so only other subscribers react.
            if (DocumentModel != null)
            {
                if (_IsFileFromOutLook)
                {
                    // For flagged files, TemporaryFolderPath may hold the old project file path
                    // that SaveProject stored there, and that file is deleted; failures are only
                    // logged.
                    if (File.Exists(DocumentModel.TemporaryFolderPath))
                    {
                        try
                        {
                            File.Delete(DocumentModel.TemporaryFolderPath);
                        }
                        catch (Exception e)
                        {
                            log.Debug(e.Message);
                        }
                    }
                }
                _RegistryPersister.InsertFile(_DocumentModel.DocumentPhysicalPath, 10);
                _EventAggregator.GetEvent<ShellTitleChangeEvent>().Publish(_DocumentModel.DocumentName);
                MarkClean();
                _EventAggregator.GetEvent<ApplicationModifiedEvent>().Publish(false);
            }
        }
        private void AddNewWorksheet()
        {
            // Each DefaultTemplates key is an "&"-separated list of variable names, and its value
            // is the chart title. Each name can produce up to four holders, in the order slow,
            // fast, totalizer, ProLink, and a chart is added only when at least one exists. For
            // example, "MassFlowRate&Density" on an Is5700File file with fast and slow data gives
            // MassFlowRateAvg, MassFlowRate, DensityAvg and Density on one chart.
            foreach (KeyValuePair<string, string> kvp in DefaultTemplates)
            {
                Template defaultTemplate = new Template();
                defaultTemplate.TemplateName = kvp.Value;
                defaultTemplate.ChartType = KnownChartTypes.LINESERIES;
                List<PlottableData> trendVariables = new List<PlottableData>();

                string[] fastVariables = kvp.Key.Split('&');
                foreach (var variable in fastVariables)
                {
                    string variableNameUnit = string.Empty;
                    string averageVariable = variable.Trim() + "Avg";
                    // The unit string passes through the four calls only as a starting value; each
                    // generator that matches overwrites it with its own lookup.
                    variableNameUnit = GenerateSlowTableMetaData(trendVariables, variable, variableNameUnit, averageVariable);
                    variableNameUnit = GenerateFastTableMetaData(trendVariables, variable, variableNameUnit);
                    variableNameUnit = GenerateTotalizerTabelMetaData(trendVariables, variable, variableNameUnit);
                    variableNameUnit = GenerateProLinkTableMetaData(trendVariables, variable, variableNameUnit);
                }
                defaultTemplate.TrendVariables = trendVariables;
                if (defaultTemplate.TrendVariables.Count > 0)
                {
                    WorksheetVM.AddChart(defaultTemplate.ChartType, defaultTemplate);
                }
            }
            log.Debug(string.Concat("DataAnalysisVM : AddNewWorksheetEnd loading default variables", DateTime.Now));
        }

        private string GenerateTotalizerTabelMetaData(List<PlottableData> trendVariables, string variable, string VariableNameUnit)
        {
            // Totalizer holders need totalizer rows, an existing column and a name ending in
            // "TotHist".
            if (_DocumentModel.TotalizerDataRowCount > 0 && _DocumentModel.IsColumnExisits(variable.Trim()) && variable.EndsWith("TotHist"))
            {
                PlottableData templateVariable = new PlottableData();
                _DocumentModel.UnitLabels.TryGetValue(variable.Trim(), out VariableNameUnit);
                templateVariable.VariableUnit = VariableNameUnit;
                templateVariable.DeviceID = string.Empty;
                templateVariable.TableName = "TotalizerData";
                templateVariable.VariableLabel = string.Format("{0} ({1})", _ResourceProvider.GetString(variable.Trim()), VariableNameUnit);
                templateVariable.VariableName = variable.Trim();
                trendVariables.Add(templateVariable);
            }
            return VariableNameUnit;
        }

        private string GenerateFastTableMetaData(List<PlottableData> trendVariables, string variable, string VariableNameUnit)
        {
            // Fast holders need only fast rows and an existing column, so a "…TotHist" name with
            // an existing column also gets a FastData holder when fast rows exist.
            if (_DocumentModel.FastDataRowCount > 0 && _DocumentModel.IsColumnExisits(variable.Trim()))
            {
                PlottableData templateVariable = new PlottableData();
                _DocumentModel.UnitLabels.TryGetValue(variable.Trim(), out VariableNameUnit);
                templateVariable.VariableUnit = VariableNameUnit;
                templateVariable.DeviceID = string.Empty;
                templateVariable.TableName = "FastData";
                templateVariable.VariableLabel = string.Format("{0} ({1})", _ResourceProvider.GetString(variable.Trim()), VariableNameUnit);
                templateVariable.VariableName = variable.Trim();
                trendVariables.Add(templateVariable);
            }
            return VariableNameUnit;
        }

        private string GenerateSlowTableMetaData(List<PlottableData> trendVariables, string variable, string VariableNameUnit, string averageVariable)
        {
            // Slow holders are made only for Is5700File files, using the "Avg" column of the name.
            if (DocumentModel != null && _DocumentModel.Is5700File && _DocumentModel.SlowDataRowCount > 0 && _DocumentModel.IsColumnExisits(averageVariable))
            {
                PlottableData templateVariable = new PlottableData();
                _DocumentModel.UnitLabels.TryGetValue(averageVariable, out VariableNameUnit);
                templateVariable.VariableUnit = VariableNameUnit;
                templateVariable.DeviceID = string.Empty;
                templateVariable.TableName = "SlowData";
                templateVariable.VariableName = averageVariable;
                templateVariable.VariableLabel = string.Format("{0} {1} ({2})", _ResourceProvider.GetString(variable.Trim()), _ResourceProvider.GetString("Avg"), VariableNameUnit);
                trendVariables.Add(templateVariable);
            }
            return VariableNameUnit;
        }

        private string GenerateProLinkTableMetaData(List<PlottableData> trendVariables, string variable, string VariableNameUnit)
        {
            // ProLink holders are made only for names containing FlowRangeValue or
            // MultiphaseflowValue, and their label has no unit.
            if (variable.Contains("FlowRangeValue") || variable.Contains("MultiphaseflowValue"))
            {
                if (_DocumentModel.ProLinkDataRowCount > 0 && _DocumentModel.IsColumnExisits(variable.Trim()))
                {
                    PlottableData templateVariable = new PlottableData();
                    _DocumentModel.UnitLabels.TryGetValue(variable.Trim(), out VariableNameUnit);
                    templateVariable.VariableUnit = VariableNameUnit;
                    templateVariable.DeviceID = string.Empty;
                    templateVariable.TableName = "ProLinkData";
                    templateVariable.VariableLabel = string.Format("{0}", _ResourceProvider.GetString(variable.Trim()));
                    templateVariable.VariableName = variable.Trim();
                    trendVariables.Add(templateVariable);
                }
            }
            return VariableNameUnit;
        }

        private void LoadPlottableData()
        {
            // Builds the pick list from the Document's column names. In non-ModCom files, "Avg"
            // names show the localized base name plus the localized "Avg" word, "TotHist" names
            // show their localized text without "TotHist", and all other names show their
            // localized name.
            if (_DocumentModel.VariableNames != null)
            {
                _DocumentModel.VariableNames.ForEach(label =>
                {
                    if (!_DocumentModel.IsModComFile)
                    {
                        // "Time" never ends in "Avg", so this condition simply leaves out the
                        // DateTime, TimeZone, Host and Time columns.
                        if (label.Trim() != "DateTime" && label.Trim() != "TimeZone" && label.Trim() != "Host" && (label.EndsWith("Avg") || label.Trim() != "Time"))
                        {
                            if (label.EndsWith("Avg"))
                            {
                                string[] actualVariableName = label.Split(new[] { "Avg" }, StringSplitOptions.RemoveEmptyEntries);
                                _MeasurementVariables.Add(new PlottableData(string.Concat(_ResourceProvider.GetString(actualVariableName[0]), " ", _ResourceProvider.GetString("Avg")), label));
                            }
                            else if (label.EndsWith("TotHist"))
                            {
                                string trendVariableLabel = _ResourceProvider.GetString(label);
                                trendVariableLabel = trendVariableLabel.EndsWith("TotHist") ? trendVariableLabel.Replace("TotHist", string.Empty) : trendVariableLabel;
                                _MeasurementVariables.Add(new PlottableData(trendVariableLabel, string.Empty, label));
                            }
                            else if (label.Trim() != "Time")
                            {
                                _MeasurementVariables.Add(new PlottableData(_ResourceProvider.GetString(label), String.Empty, label));
                            }
                            else if (label.EndsWith("Value"))
                            {
                                string trendVariableLabel = _ResourceProvider.GetString(label);
                                _MeasurementVariables.Add(new PlottableData(trendVariableLabel, String.Empty, label));
                            }
                        }
                    }
                    else
                    {
                        if (_DocumentModel.IsModComFile)
                        {
                            // ModCom files collect the ending from the last underscore, so
                            // "Flow_T1" gives "_T1"; names without an underscore are not listed.
                            if (label.Contains("_"))
                            {
                                int stringStartPos = label.LastIndexOf('_');
                                string tagName = label.Substring(stringStartPos);
                                if (!ModComSubstring.Contains(tagName))
                                {
                                    ModComSubstring.Add(tagName);
                                }
                            }

                        }
                    }
                });
                // Every variable ending with a collected suffix is listed with its raw name as
                // label. Each suffix holds exactly one underscore, at its start, so no variable
                // matches two suffixes.
                ModComSubstring.ForEach(substring =>
                {
                    _DocumentModel.VariableNames.ForEach(variable =>
                    {
                        if (variable.EndsWith(substring))
                        {
                            _MeasurementVariables.Add(new PlottableData(variable, String.Empty, variable));
                        }
                    });
                });
            }
        }

        /// <summary>
        /// The title gains a "*", e.g. "-Report.dvp*". ApplicationModifiedEvent(true) is then
        /// published, which also reaches AppModified in this class and marks the project dirty
        /// again.
        /// </summary>
        public void MarkAsDirty()
        {
            if (DocumentModel != null)
            {
                MarkDirty();
                if (!string.IsNullOrEmpty(_DocumentModel.DocumentName))
                {
                    _EventAggregator.GetEvent<ShellTitleChangeEvent>().Publish(string.Format("{0}*", _DocumentModel.DocumentName));
                }
                _EventAggregator.GetEvent<ApplicationModifiedEvent>().Publish(true);
            }
        }

        /// <summary>
        /// False leaves IsDirty unchanged; only MarkClean, called by the save path, clears it.
        /// </summary>
        private void AppModified(bool isDirty)
        {
            if (isDirty)
            {
                MarkDirty();
            }
        }

        private void SubscribeChangeLogData(ChangeLogAnnotaionDataItems obj)
        {
            if (XAxisVisibleRange != null && XAxisVisibleRange.Min != null && XAxisVisibleRange.Max != null)
            {
                if (_AuditTrailtable != null)
                {
                    try
                    {
                        DataRow item;
                        for (int j = 0; j < _AuditTrailtable.Rows.Count; j++)
                        {
                            item = _AuditTrailtable.Rows[j];
                            // Matches name, the prefixed old and new values, and the DateTime text
                            // against the annotation built in SelectedAuditTrailDataItem. The
                            // first hit is selected, no hit keeps the current selection, and
                            // exceptions are only logged.
                            if (Convert.ToString(item.ItemArray[2]) == obj.Name && ("Old Value : " + item.ItemArray[3].ToString() == obj.OldValue) && ("New Value : " + item.ItemArray[4].ToString() == obj.NewValue) && item.ItemArray[0].ToString() == obj.DateTime)
                            {
                                SelectedIndexOfChangeLog = j;
                                break;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        log.Error("DataAnalysisVM : SubscribeChangeLogData " + ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Sets the close request, so OnSaveHomeClick ends by cleaning the temporary folder and
        /// publishing OnSaveCompleted instead of returning to the launch screen.
        /// </summary>
        private void SaveBeforeClose()
        {
            IsApplicationCloseRequest = true;
            OnSaveHomeClick();
        }
        private void AlertsNotAvailableInTheRange()
        {
            if (DocumentModel != null)
            {
                AlertsVisibility = false;
                DocumentModel.IsAlertDataPresent = false;
                // Writes the field, not the property, so no PropertyChanged fires for the text
                // here. AlarmLogData has already set the property to the same text before calling
                // this.
                _AlertsNotAvailable = _ResourceProvider.GetString("NotAvailable");
                var value = new AnnotaionDataItems(_AlertsNotAvailable);
                _EventAggregator.GetEvent<AlaramLogEvent>().Publish(value);
            }
        }
        private void ChangeLogNotAvailbleInTheRange()
        {
            if (DocumentModel != null)
            {
                ChangeLogVisibility = false;
                DocumentModel.IsChangeLogDataPresent = false;
                // Same as for alerts: the field is written directly, and AuditTrailData has
                // already set the property before calling.
                _AuditTrailDataNotAvailable = _ResourceProvider.GetString("NotAvailable");
                var value = new ChangeLogAnnotaionDataItems(_AuditTrailDataNotAvailable);
                _EventAggregator.GetEvent<AuditTrailDataItem>().Publish(value);
            }
        }
        public void UndoNote(UserNote userNote)
        {
            // Shows the note again, hides its undo button and publishes it with false. The pending
            // slot is cleared only when it holds this note.
            userNote.IsNoteItemVisible = true;
            userNote.IsUndoButtonVisible = false;
            _EventAggregator.GetEvent<UndoRedoUserNote>().Publish(new Tuple<UserNote, bool>(userNote, false));
            if (_UndoUserNote == userNote)
            {
                _UndoUserNote = null;
            }
            MarkDirty();
        }
        public void DeleteNote(UserNote userNote)
        {
            if (_EventAggregator == null)
            {
                return;
            }
            // Single-level undo: hiding a note makes it the pending one, and a different note that
            // was pending is committed through DeleteUserNote first. Example: delete A (A
            // pending), delete B (A committed, B pending), then UndoNote(B) (B restored, nothing
            // pending).
            if (_UndoUserNote != null && _UndoUserNote != userNote)
            {
                DeleteUserNote(_UndoUserNote);
                _UndoUserNote = userNote;
            }
            else
            {
                MarkAsDirty();
                _UndoUserNote = userNote;
            }
            // The note is hidden and its undo button shown until UndoNote or a later commit.
            userNote.IsNoteItemVisible = false;
            userNote.IsUndoButtonVisible = true;
            _EventAggregator.GetEvent<UndoRedoUserNote>().Publish(new Tuple<UserNote, bool>(userNote, true));
            MarkDirty();
            MarkAsDirty();
        }

        #region Dispose Implementation
        /// <summary>
        /// Dispose method
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Clears collections and drops references. IsdvpFile is reset on the Document before
            // that reference is nulled. The container is only dereferenced here, since
            // GoBackToLauchScreen disposes it before calling Dispose.
            if (disposing)
            {
                if (_MeasurementVariables != null)
                {
                    _MeasurementVariables.Clear();
                    _MeasurementVariables = null;
                }
                if (_UnitBasedConversion != null)
                {
                    _UnitBasedConversion.Dispose();
                    _UnitBasedConversion = null;
                }
                if (_UnitChange != null)
                {
                    _UnitChange.Clear();
                }
                DocumentModel.IsdvpFile = false;
                WorksheetVM = null;
                _DocumentModel = null;
                _SmallSummaryChart = null;
                _EventAggregator = null;
                _ResourceProvider = null;
                _AlertsNotAvailable = null;
                _NotesNotAvailable = null;
                _ModelNumber = null;
                _OneSecondData = null;
                _SerialNumber = null;
                _SensorModel = null;
                _ChartPlotterVisibleRange = null;
                _XAxisVisibleRange = null;
                // Goes through the setter, which raises PropertyChanged only if a row was
                // selected.
                SelectedAlaramLogItem = null;
                _TimeZone = null;
                _UndoUserNote = null;
                if (_UserNoteList != null)
                {
                    _UserNoteList.Clear();
                    _UserNoteList = null;
                }
                _SelectedAlaramLogItem = null;
                _SelectedAuditTrailDataItem = null;
                _AuditTrailDataNotAvailable = null;

                if (_Container != null)
                {
                    _Container = null;
                }
                if (AddChart != null)
                {
                    AddChart = null;
                }
                if (_AboutClick != null)
                {
                    _AboutClick = null;
                }
                if (_HomeClick != null)
                {
                    _HomeClick = null;
                }
                if (ModComSubstring != null)
                {
                    ModComSubstring.Clear();
                    ModComSubstring = null;
                }
                if (_CheckForAddedVariableDataType != null)
                {
                    _CheckForAddedVariableDataType = string.Empty;
                }
                if (_UserNoteTable != null)
                {
                    _UserNoteTable.Clear();
                    _UserNoteTable = null;
                }
                AboutInfoToolTip = null;
                DefaultTemplates = null;
                ProjectPath = null;
                _UserNoteData = null;
                _Configuration = null;
                _VariableSection = null;
                if (_RegistryPersister != null)
                {
                    _RegistryPersister = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
