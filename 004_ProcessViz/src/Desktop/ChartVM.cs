using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DVT;
using SOLRELIO.Localization;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using NLog;
using ProcessViz.Infrastructure;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using SciChart.Core;
using SciChart.Charting.Model;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Model.ChartData;
using SciChart.Charting.Visuals.Axes.LabelProviders;
using System.Windows.Threading;

namespace ProcessViz.Desktop
{
    /// <summary>
    /// Abstract base for chart view models; subclasses supply PlotGraph. The base constructor calls
    /// Initialize, which may call PlotGraph, so PlotGraph first runs before the body of the derived
    /// constructor has executed (derived field initializers have already run by then).
    /// </summary>
    public abstract class ChartVM : BaseViewModel
    {
        /// <summary>
        /// One NLog logger for the class; every catch block below logs through it and does not
        /// rethrow.
        /// </summary>
        private readonly Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static, so a single bitmap is shared by all chart instances. Each grid render in
        /// SaveCharttoImageWithoutNotes or the Grid overload of SaveCharttoImage replaces it.
        /// </summary>
        private static RenderTargetBitmap _GridBitmap { get; set; }
        /// <summary>
        /// Render target for the notes window in the Window overload of SaveCharttoImage; replaced
        /// on each export.
        /// </summary>
        private RenderTargetBitmap _WindowBitmap;
        /// <summary>
        /// Rebuilt on every CreateDataSeries call from the container and the current DocumentModel,
        /// and used to convert each appended value.
        /// </summary>
        private UnitBasedValueConversion _UnitBasedConversion;
        public IResourceProvider ResourceProvider;

        /// <summary>
        /// Starts as an empty DateRange. In Open mode, Initialize and the zoom handlers change its
        /// Min and Max in place, which skips the publishing logic in the XVisibleRange setter.
        /// </summary>
        private SciChart.Data.Model.DateRange _XVisibleRange = new SciChart.Data.Model.DateRange();
        private ChartPlotterHostLocalization _ChartPlotterHostLocalize;

        private bool _IsUserNoteSelectionEnabled;
        private bool _IsSaveReopen;

        private AnnotaionDataItems _AlertAnnotaionData;

        private ChangeLogAnnotaionDataItems _AuditTrailAnnotaionData;

        private FlowHistoryAnnotaionDataItems _FlowRangeAnnotaionData;

        private FlowHistoryAnnotaionDataItems _MultiPhaseAnnotaionData;

        /// <summary>
        /// Used only by OnUpdateVisibleAxisRange. It becomes true after a call that did not
        /// recenter the cursor and false after a call that did, which selects between clamping the
        /// cursor and centring it.
        /// </summary>
        private bool isDefaltCursurLoaded;
        private bool _IsEnabled;

        /// <summary>
        /// Makes SetDateTimeRange copy the document's time span into _FastDataRange only once per
        /// instance.
        /// </summary>
        private bool _IsFastDataRangeSet;
        /// <summary>
        /// Makes sure the database notes are loaded only once during Initialize for a new
        /// (non-Open) chart.
        /// </summary>
        private bool _IsDefaultNoteAdded;

        private bool _IsReopenProject;

        /// <summary>
        /// Public and only cleared in this class (MakeNullLastPoint and the slice-bar click
        /// handlers); it is never read here.
        /// </summary>
        public Point? _lastPoint;
        /// <summary>
        /// Running serial counter for EnableDisableNoteText. It is a field so that both annotation
        /// loops in that method number notes in a single sequence.
        /// </summary>
        private int k;
        /// <summary>
        /// Set by CheckIsHitOnChartSurface; it is not read elsewhere in this class.
        /// </summary>
        public bool _IsHitOnSurface = false;

        private bool _IsEnableDisableUserNoteGraph;
        private Document _DocumentModel;
        private WorksheetVM _WorksheetVM;
        private bool _AlertToolTipEnable;
        private bool _ChangLogToolTipEnableDisable;
        private bool _UserNoteEnableDisable;
        private bool _CanAddNote;
        /// <summary>
        /// Shared helper resolved by name from the container. CreateDataSeries uses it for the
        /// average sampling gap of each table and for gap detection.
        /// </summary>
        private readonly AverageGapInFile _AverageGapInFile;
        /// <summary>
        /// Culture used to parse numeric cell text in CreateDataSeries when the text has no comma.
        /// </summary>
        private readonly CultureInfo _AssignFormatter;
        private bool _IsChartLoaded;
        private bool _FlowRangeStatusToolTipEnable;
        private bool _MultiphaseStatusToolTipEnable;
        private Color _FirstRectColor;
        private Color _SecondRectColor;
        private bool _IsSecondStringVisible;
        private RelayCommand _ZoomIn;
        private RelayCommand _ZoomOut;
        private string _TextFormattingString;
        /// <summary>
        /// Timestamp of the previously processed row in CreateDataSeries. Because it is a field, it
        /// survives between calls, so the first row of a new series is compared with the last row
        /// handled by the previous call.
        /// </summary>
        private DateTime _PreviousDateTime;
        private ObservableCollection<UserNote> _UserNoteListWindow;

        /// <summary>
        /// While true, OnUpdateVisibleAxisRange may move the cursor to the middle of the range. The
        /// AddedAxiesRange event sets it to false, and nothing in this class sets it back to true.
        /// </summary>
        private bool _DefaultVerticleAxis = true;
        /// <summary>
        /// Two colour/axis palettes keyed 0 and 1. The inner key is the variable slot (1 to 4).
        /// GraphSettings gives even-indexed charts palette 0 and odd-indexed charts palette 1.
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, DVTColors>> _GraphSettings = new Dictionary<int, Dictionary<int, DVTColors>>();
        /// <summary>
        /// Holds whichever palette the GraphSettings getter selected most recently.
        /// </summary>
        private Dictionary<int, DVTColors> _Settings = new Dictionary<int, DVTColors>();
        private AxisCollection _ChartYAxes = new AxisCollection();
        private AxisCollection _ChartXAxes = new AxisCollection();
        private AnnotationCollection _Annotations = new AnnotationCollection();
        private AnnotationCollection _EmbaddedAnnotations = new AnnotationCollection();
        /// <summary>
        /// Numeric format applied to the right Y axis when AddYAxisIfNotExist creates it; later
        /// changes to FormatText do not reach an axis that already exists.
        /// </summary>
        private string _FormatText = "0.#####";
        /// <summary>
        /// Written once by SetDateTimeRange with the document's time span; no other member reads
        /// it.
        /// </summary>
        private readonly IRange _FastDataRange = new DateRange();
        private string _ChangeLogNotAvailable = string.Empty;
        private string _AlertsNotAvailable = string.Empty;
        private UserNote _UserNoteData = new UserNote();
        /// <summary>
        /// Lazily filled cache behind AlarmLogDateTimeList. Its indexes must line up with
        /// AlaramLogTable rows, because lookups turn a list index into a row index.
        /// </summary>
        private List<string> _AlarmLogDateTimeList = new List<string>();
        /// <summary>
        /// Lazily filled cache behind AuditTrailDateTimeList, aligned row-for-row with
        /// AuditTrailTable in the same way.
        /// </summary>
        private List<string> _AuditTrailDateTimeList = new List<string>();
        /// <summary>
        /// Rebuilt by LoadChangeLogList on each hover or click with the audit times that fall near
        /// the cursor.
        /// </summary>
        public List<DateTime> ChangeLogDataItems = new List<DateTime>();
        /// <summary>
        /// Rebuilt by LoadAlertsList with the alarm times that fall near the cursor.
        /// </summary>
        public List<DateTime> AlarmDataItems = new List<DateTime>();
        private List<AnnotaionDataItems> _AlertsToolTip = new List<AnnotaionDataItems>();
        private List<ChangeLogAnnotaionDataItems> _ChangeLogToolTip = new List<ChangeLogAnnotaionDataItems>();
        private ObservableCollection<UserNote> _FilterUserNoteList = new ObservableCollection<UserNote>();
        public List<string> NanList = new List<string>();
        public List<string> MissingList = new List<string>();
        private string _Missing = string.Empty;
        private string _ImageName = string.Empty;
        private string _NanData = string.Empty;
        private string _FirstStringName = string.Empty;
        private string _SecondStringName = string.Empty;
        /// <summary>
        /// Cursor used where notes cannot be placed. It switches to Cursors.No while note-insert
        /// mode is on.
        /// </summary>
        private Cursor _InvalidCursor = Cursors.Arrow;
        private Cursor _ChartCursor = Cursors.Arrow;

        /// <summary>
        /// The order of these steps matters. ChartName is localized before it is split into first
        /// and second strings, and Initialize needs Chart, DocumentModel and ResourceProvider to be
        /// set first.
        /// </summary>
        protected ChartVM(IUnityContainer container, IEventAggregator eventAggregator, Chart chart, ProjectMode mode, Template template)
        {
            this.Container = container;
            this.Eventaggregator = eventAggregator;
            // All services come from the container. The Document and AverageGapInFile
            // registrations are resolved by name, so every chart shares the same named instances.
            this.TemplateCollection = this.Container.Resolve<Templates>();
            ResourceProvider = this.Container.Resolve<ResourceProvider>();
            this.DocumentModel = this.Container.Resolve<Document>("Document");
            this._AverageGapInFile = this.Container.Resolve<AverageGapInFile>("AverageGapInFile");
            this._AssignFormatter = AssignFormatter.AssignIFormatter();
            this.Chart = chart;
            // Rewrites the variable labels and may replace Chart.ChartName. SetValueOfStringName
            // must run after it so the legend strings come from the localized name.
            this.ChangeStringsToCurrentLang(Chart);
            this.SetValueOfStringName();
            // This may plot series and load notes. FlowRangeAnnotaionData and
            // MultiPhaseAnnotaionData are still null while it runs, because they are assigned only
            // after it returns.
            this.Initialize(mode, template);
            this.ChartPlotterHostLocalize = new ChartPlotterHostLocalization(ResourceProvider);
            // Starts the flow-range and multiphase tooltips in their "no data at cursor" state,
            // using the document's current check-box values.
            this.FlowRangeAnnotaionData = new FlowHistoryAnnotaionDataItems(ResourceProvider, "Flow Range", DocumentModel.IsFlowRangeChecked);
            this.MultiPhaseAnnotaionData = new FlowHistoryAnnotaionDataItems(ResourceProvider, "Multiphase", DocumentModel.IsMultiphaseChecked);
        }

        #region Properties

        /// <summary>
        /// Gets or sets the tag to command.
        /// </summary>
        /// <value>The tag to command.</value>
        public string TagToCommand { get; set; }

        /// <summary>
        /// Gets or sets the container.
        /// </summary>
        /// <value>The container.</value>
        protected IUnityContainer Container { get; set; }

        /// <summary>
        /// Gets or sets the eventaggregator.
        /// </summary>
        /// <value>The eventaggregator.</value>
        public IEventAggregator Eventaggregator { get; set; }

        /// <summary>
        /// Gets or sets the Y axis visible range.
        /// </summary>
        /// <value>The Y axis visible range.</value>
        public IRange YAxisVisibleRange { get; set; }

        /// <summary>
        /// Gets or sets the graph plotter.
        /// </summary>
        /// <value>The graph plotter.</value>
        public SciChartSurface GraphPlotter { get; set; }

        /// <summary>
        /// Surface for alarm-log markers. This class reads it but never assigns it, so every user
        /// checks it for null first.
        /// </summary>
        internal SciChartSurface AlertGraphPlotter { get; set; }

        /// <summary>
        /// Surface whose renderable series carry the flow-range status colours that
        /// LoadFlowRangeDataList and LoadFlowRangeWithPixel read.
        /// </summary>
        public SciChartSurface FlowRangeGraphPlotter { get; set; }

        public SciChartSurface MultiPhaseGraphPlotter { get; set; }

        /// <summary>
        /// Surface for audit-trail markers. Hover and click handlers convert mouse pixels to times
        /// through its first X axis.
        /// </summary>
        internal SciChartSurface ChangeLogEventPlotter { get; set; }

        /// <summary>
        /// Gets or sets the UserNote chart view.
        /// </summary>
        /// <value>The UserNote chart view.</value>
        public SciChartSurface UserNoteChartView { get; set; }

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        /// <value>The mode.</value>
        protected ProjectMode Mode { get; set; }

        /// <summary>
        /// Gets or sets the document model.
        /// </summary>
        /// <value>The document model.</value>
        public Document DocumentModel
        {
            get
            {
                return _DocumentModel;
            }
            // Private set: the instance is resolved once in the constructor and set to null only
            // in Dispose.
            private set
            {
                _DocumentModel = value;
                OnPropertyChanged("DocumentModel");
            }
        }

        /// <summary>
        /// Gets the template collection.
        /// </summary>
        /// <value>The template collection.</value>
        protected Templates TemplateCollection { get; private set; }

        /// <summary>
        /// Gets or sets the chart.
        /// </summary>
        /// <value>The chart.</value>
        public Chart Chart { get; set; }

        /// <summary>
        /// Gets the chart series.
        /// </summary>
        /// <value>The chart series.</value>
        public ObservableCollection<IRenderableSeries> ChartSeries { get; private set; }
        /// <summary>
        /// This and the other series collections below are created in Initialize before any
        /// PlotGraph call and are cleared in Dispose.
        /// </summary>
        public ObservableCollection<IRenderableSeries> AlarmChartSeries { get; private set; }

        public ObservableCollection<IRenderableSeries> ChangeLogChartSeries { get; private set; }

        public ObservableCollection<IRenderableSeries> UserNoteSeries { get; private set; }

        public ObservableCollection<IRenderableSeries> FlowRangeChartSeries { get; private set; }

        public ObservableCollection<IRenderableSeries> MultiphaseChartSeries { get; private set; }


        /// <summary>
        /// No change notification is raised. The flag only gates LoadNotesBasedOnDataPoints inside
        /// the XVisibleRange setter.
        /// </summary>
        public bool IsChartLoaded
        {
            get { return _IsChartLoaded; }
            set { _IsChartLoaded = value; }
        }

        /// <summary>
        /// Gets or sets the missing data situation.
        /// </summary>
        /// <value>The missing data situation.</value>
        public string Missing
        {
            // Initialize sets this and NanData to the localized "No" text.
            get { return _Missing; }
            set
            {
                _Missing = value;
                OnPropertyChanged("Missing");
            }
        }

        /// <summary>
        /// Gets or sets the nan situation.
        /// </summary>
        /// <value>The nan situation.</value>
        public string NanData
        {
            get { return _NanData; }
            set
            {
                _NanData = value;
                OnPropertyChanged("NanData");
            }
        }

        /// <summary>
        /// Gets or sets the UserNote enable disable.
        /// </summary>
        /// <value>The UserNote enable disable.</value>
        public bool UserNoteEnableDisable
        {
            get { return _UserNoteEnableDisable; }
            set
            {
                _UserNoteEnableDisable = value;
                OnPropertyChanged("UserNoteEnableDisable");
            }
        }

        /// <summary>
        /// Gets or sets the filter user note list.
        /// </summary>
        /// <value>The filter user note list.</value>
        public ObservableCollection<UserNote> FilterUserNoteList
        {
            get { return _FilterUserNoteList; }
            set
            {
                _FilterUserNoteList = value;
                OnPropertyChanged("FilterUserNoteList");
            }
        }

        /// <summary>
        /// Plain storage with no change notification.
        /// </summary>
        public ObservableCollection<UserNote> UserNoteListWindow
        {
            get { return _UserNoteListWindow; }
            set
            {
                _UserNoteListWindow = value;
            }
        }

        /// <summary>
        /// Gets or sets the Change log tool tip enable disable.
        /// </summary>
        /// <value>The Change log tool tip enable disable.</value>
        public bool ChangLogToolTipEnableDisable
        {
            get { return _ChangLogToolTipEnableDisable; }
            set
            {
                _ChangLogToolTipEnableDisable = value;
                OnPropertyChanged("ChangLogToolTipEnableDisable");
            }
        }

        /// <summary>
        /// Gets or sets the is enable disable UserNote graph.
        /// </summary>
        /// <value>The is enable disable UserNote graph.</value>
        public bool IsEnableDisableUserNoteGraph
        {
            get { return _IsEnableDisableUserNoteGraph; }
            set
            {
                _IsEnableDisableUserNoteGraph = value;
                OnPropertyChanged("IsEnableDisableUserNoteGraph");
            }
        }


        /// <summary>
        /// Gets or sets the alerts tool tip.
        /// </summary>
        /// <value>The alerts tool tip.</value>
        public List<AnnotaionDataItems> AlertsToolTip
        {
            get { return _AlertsToolTip; }
            set
            {
                _AlertsToolTip = value;
                OnPropertyChanged("AlertsToolTip");
            }
        }

        /// <summary>
        /// Gets or sets the Change log tool tip.
        /// </summary>
        /// <value>The Change log tool tip.</value>
        public List<ChangeLogAnnotaionDataItems> ChangeLogToolTip
        {
            get { return _ChangeLogToolTip; }
            set
            {
                _ChangeLogToolTip = value;
                OnPropertyChanged("ChangeLogToolTip");
            }
        }

        public bool FlowRangeStatusToolTipEnable
        {
            get { return _FlowRangeStatusToolTipEnable; }
            set
            {
                _FlowRangeStatusToolTipEnable = value;
                OnPropertyChanged("FlowRangeStatusToolTipEnable");
            }
        }

        public bool MultiphaseStatusToolTipEnable
        {
            get { return _MultiphaseStatusToolTipEnable; }
            set
            {
                _MultiphaseStatusToolTipEnable = value;
                OnPropertyChanged("MultiphaseStatusToolTipEnable");
            }
        }


        /// <summary>
        /// Gets or sets the alert tool tip enable.
        /// </summary>
        /// <value>The alert tool tip enable.</value>
        public bool AlertToolTipEnable
        {
            get { return _AlertToolTipEnable; }
            set
            {
                _AlertToolTipEnable = value;
                OnPropertyChanged("AlertToolTipEnable");
            }
        }

        public ChartPlotterHostLocalization ChartPlotterHostLocalize
        {
            get { return _ChartPlotterHostLocalize; }
            set
            {
                _ChartPlotterHostLocalize = value;
                OnPropertyChanged("ChartPlotterHostLocalize");
            }
        }

        /// <summary>
        /// Gets or sets the worksheet VM.
        /// </summary>
        /// <value>The worksheet VM.</value>
        public WorksheetVM WorksheetVM
        {
            get { return _WorksheetVM; }
            set
            {
                _WorksheetVM = value;
                OnPropertyChanged("WorksheetVM");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is user note selection enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is user note selection enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserNoteSelectionEnabled
        {
            get { return _IsUserNoteSelectionEnabled; }
            set
            {
                _IsUserNoteSelectionEnabled = value;
                OnPropertyChanged("IsUserNoteSelectionEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the is user note selection reopen.
        /// </summary>
        /// <value>The is user note selection reopen.</value>
        public bool IsSaveReopen
        {
            get { return _IsSaveReopen; }
            set
            {
                _IsSaveReopen = value;
                OnPropertyChanged("IsSaveReopen");
            }
        }

        public AnnotaionDataItems AlertAnnotaionData
        {
            get { return _AlertAnnotaionData; }
            set
            {
                _AlertAnnotaionData = value;
                OnPropertyChanged("AlertAnnotaionData");
            }
        }

        public ChangeLogAnnotaionDataItems AuditTrailAnnotaionData
        {
            get { return _AuditTrailAnnotaionData; }
            set
            {
                _AuditTrailAnnotaionData = value;
                OnPropertyChanged("AuditTrailAnnotaionData");
            }
        }

        public FlowHistoryAnnotaionDataItems FlowRangeAnnotaionData
        {
            get { return _FlowRangeAnnotaionData; }
            set
            {
                _FlowRangeAnnotaionData = value;
                OnPropertyChanged("FlowRangeAnnotaionData");
            }
        }

        public FlowHistoryAnnotaionDataItems MultiPhaseAnnotaionData
        {
            get { return _MultiPhaseAnnotaionData; }
            set
            {
                _MultiPhaseAnnotaionData = value;
                OnPropertyChanged("MultiPhaseAnnotaionData");
            }
        }

        public bool IsReopenProject
        {
            get { return _IsReopenProject; }
            set
            {
                _IsReopenProject = value;
                OnPropertyChanged("IsReopenProject");
            }
        }

        /// <summary>
        /// Time range shown on the X axis. Only the setter publishes, so changes made to Min and
        /// Max in place reach no listeners.
        /// </summary>
        public DateRange XVisibleRange
        {
            get
            {
                return _XVisibleRange;
            }
            set
            {
                // The zoom is saved to the document only when the project is not being reopened,
                // the document exists and the range spans more than 5000 ticks (half a
                // millisecond). This runs even when the value equals the current range.
                if (value != null)
                {
                    if (IsReopenProject == false)
                    {
                        if (DocumentModel != null)
                        {
                            if ((value.Max.Ticks - value.Min.Ticks) > 5000)
                            {
                                DocumentModel.SaveChartZoomMax = Convert.ToDateTime(value.Max);
                                DocumentModel.SaveChartZoomMin = Convert.ToDateTime(value.Min);
                            }
                        }
                    }
                }

                // A range is accepted only if it differs from the stored one and is wider than
                // 5000 ticks. A zero-width range, for example, is dropped without notice.
                if (value != null && _XVisibleRange != value)
                {
                    if (value.Max.Ticks - value.Min.Ticks > 5000)
                    {
                        _XVisibleRange = value;
                        if (IsChartLoaded)
                        {
                            // Pulls notes on every chart in the worksheet back into the visible Y
                            // range once the chart has loaded.
                            LoadNotesBasedOnDataPoints();
                        }
                        // Publishes the new range to the other views. UpdateVisibleAxisRange then
                        // feeds it back into this setter, which stops at the inequality check
                        // because the same range is already stored.
                        Eventaggregator.GetEvent<ChartVisibleRangeChangedEvent>().Publish(_XVisibleRange);
                        Eventaggregator.GetEvent<SliderControlVisibleRange>().Publish(_XVisibleRange);
                        UpdateVisibleAxisRange(_XVisibleRange);
                        OnPropertyChanged("XVisibleRange");
                    }
                }
            }
        }

        /// <summary>
        /// Publishes AutoRangeNever only for true; false does nothing.
        /// </summary>
        public void DisableAutoRange(bool value)
        {
            if (value)
            {
                Eventaggregator.GetEvent<AutoRangeNever>().Publish(true);
            }
        }

        /// <summary>
        /// Defaults to true, so MoveVerticleSliceBarOnMouseClick ignores clicks until
        /// CheckIsHitOnSurface reports a hit that is not on the X axis.
        /// </summary>
        public bool _IsHitOnXAxis = true;
        public void CheckIsHitOnSurface(bool value)
        {
            _IsHitOnXAxis = value;
        }

        /// <summary>
        /// A click on the chart surface publishes a cursor reset and leaves note-insert mode; false
        /// only stores the flag.
        /// </summary>
        public void CheckIsHitOnChartSurface(bool value)
        {
            _IsHitOnSurface = value;
            if (value)
            {
                Eventaggregator.GetEvent<ChangeMouseCursorIcon>().Publish(true);
                OnInsertUserNote(false);
            }
        }

        /// <summary>
        /// Covers every ChartVM hosted in the worksheet, not only this one. Notes with no worksheet
        /// or host list are left alone.
        /// </summary>
        public void LoadNotesBasedOnDataPoints()
        {
            if (_WorksheetVM == null || _WorksheetVM.ChartHostList == null)
            {
                return;
            }

            foreach (ChartVM cvm in _WorksheetVM.ChartHostList.OfType<ChartVM>())
            {
                cvm.Chart.UserNotes.ToList().ForEach(note =>
                {
                    // Only notes placed in the app (IsNoteAddedByDataViz) move; notes loaded from
                    // the file stay on their own axis.
                    if (note.IsNoteAddedByDataViz)
                    {
                        if (cvm.ChartYAxes.Count > 0)
                        {
                            if (cvm.ChartYAxes[0] != null && cvm.ChartYAxes[0].VisibleRange != null)
                            {
                                // A note outside the first Y axis's visible range is moved to that
                                // range's Max on either side. With a range of 0–50, both Y = 70
                                // and Y = -5 become 50.
                                if (Convert.ToDouble(note.Y) > Convert.ToDouble(cvm.ChartYAxes[0].VisibleRange.Max) || Convert.ToDouble(note.Y) < Convert.ToDouble(cvm.ChartYAxes[0].VisibleRange.Min))
                                {
                                    note.Y = Convert.ToDouble(cvm.ChartYAxes[0].VisibleRange.Max);
                                }
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Picks the palette by chart position. ChartIndex 2 gives palette 0 and 3 gives palette 1.
        /// A chart missing from the collection has index -1, and since -1 % 2 is -1, it also gets
        /// palette 1.
        /// </summary>
        internal Dictionary<int, DVTColors> GraphSettings
        {
            get
            {
                _Settings = ChartIndex % 2 == 0 ? _GraphSettings[0] : _GraphSettings[1];
                return _Settings;
            }
        }

        /// <summary>
        /// Gets or sets the chart Y axes.
        /// </summary>
        /// <value>The chart Y axes.</value>
        public AxisCollection ChartYAxes
        {
            get { return _ChartYAxes; }
            set
            {
                _ChartYAxes = value;
                OnPropertyChanged("ChartYAxes");
            }
        }

        /// <summary>
        /// Gets or sets the chart X axes.
        /// </summary>
        /// <value>The chart X axes.</value>
        public AxisCollection ChartXAxes
        {
            get { return _ChartXAxes; }
            set
            {
                _ChartXAxes = value;
                OnPropertyChanged("ChartXAxes");
            }
        }

        /// <summary>
        /// Gets or sets the name of the chart.
        /// </summary>
        /// <value>The name of the chart.</value>
        public string ChartName
        {
            // Reads through to the model. The setter also refreshes the first and second legend
            // strings.
            get { return Chart.ChartName; }
            set
            {
                Chart.ChartName = value;
                SetValueOfStringName();
                this.OnPropertyChanged("ChartName");
            }
        }

        public string FirstStringName
        {
            get { return _FirstStringName; }
            set
            {
                _FirstStringName = value;
                OnPropertyChanged("FirstStringName");
            }
        }

        public Color FirstRectColor
        {
            get { return _FirstRectColor; }
            set
            {
                _FirstRectColor = value;
                OnPropertyChanged("FirstRectColor");
            }
        }

        public Color SecondRectColor
        {
            get { return _SecondRectColor; }
            set
            {
                _SecondRectColor = value;
                OnPropertyChanged("SecondRectColor");
            }
        }

        public string SecondStringName
        {
            get { return _SecondStringName; }
            set
            {
                _SecondStringName = value;
                // Sets the visibility flag for the second legend entry together with the text: an
                // empty name hides it.
                IsSecondStringVisible = _SecondStringName != string.Empty ? true : false;
                OnPropertyChanged("SecondStringName");
            }
        }

        public bool IsSecondStringVisible
        {
            get { return _IsSecondStringVisible; }
            set
            {
                _IsSecondStringVisible = value;
                OnPropertyChanged("IsSecondStringVisible");
            }
        }

        public string MultiphaseTooltipLbl { get; set; }

        public string FlowRangeTooltipLbl { get; set; }

        public Brush FlowStatusColor { get; set; }

        public Brush MultiphaseStatusColor { get; set; }

        /// <summary>
        /// Localizes each trend variable's label in place and builds the chart title from up to
        /// four localized names. Any exception is logged and leaves the chart partly updated.
        /// </summary>
        private void ChangeStringsToCurrentLang(Chart chart)
        {
            string variableName = string.Empty;
            string variableLabel = string.Empty;
            string getVariableName = string.Empty;
            string unit = string.Empty;
            string localVariableLabel = string.Empty;
            List<string> chartNameList = new List<string>();
            try
            {
                if (chart != null)
                {
                    chart.TrendVariables.ForEach(Variable =>
                    {
                        variableName = Variable.VariableName;
                        variableLabel = Variable.VariableLabel;
                        // The unit is everything from the first "(" to the end, so "Flow (kg/s)"
                        // gives "(kg/s)". The variable is shared by the lambda, so a label without
                        // "(" reuses the previous variable's unit.
                        if (variableLabel.Contains('('))
                        {
                            int unitIndex = variableLabel.IndexOf("(");
                            unit = variableLabel.Substring(unitIndex);
                        }
                        // A name ending in "Avg" loses those three characters. The stem and the
                        // word "Avg" are looked up separately, so "FlowAvg" becomes the localized
                        // "Flow" plus the localized "Avg".
                        if (variableName.EndsWith("Avg"))
                        {
                            getVariableName = variableName.Remove(variableName.Length - 3);
                        }
                        localVariableLabel = (variableName.EndsWith("Avg")) ? ResourceProvider.GetString(getVariableName) + " " + ResourceProvider.GetString("Avg") : ResourceProvider.GetString(variableName);
                        Variable.VariableLabel = localVariableLabel + " " + unit;
                        chartNameList.Add(localVariableLabel);
                    });
                    // The count is taken before the "Average" entry may be removed, so the switch
                    // below follows the original number of variables.
                    int count = chartNameList.Count;
                    string avgString = ResourceProvider.GetString("Avg");
                    // When both fast and slow parsers are available and there are one or two
                    // names, the first name ending in "Average" is dropped; Remove(null) does
                    // nothing when there is no such name.
                    if (chartNameList.Count <= 2 && chartNameList.Count != 0 && DocumentModel.FastDataParserAccess == true && DocumentModel.SlowDataParserAccess == true)
                    {
                        var matchedString = chartNameList.FirstOrDefault(i => i.EndsWith("Average"));
                        chartNameList.Remove(matchedString);
                    }
                    // Counts of 1 and 2 join all names. Counts of 3 and 4 pick two of them. Any
                    // other count leaves ChartName unchanged.
                    switch (count)
                    {
                        case 1:
                            chart.ChartName = chartNameList[0];
                            break;
                        case 2:
                            chart.ChartName = chartNameList[0] + " & " + chartNameList[1];
                            break;
                        case 3:
                            // With three names, if the first is an average, the title uses the
                            // second and third names; otherwise it uses the first and third.
                            if (chartNameList[0].Contains(avgString) || chartNameList[0].Contains("Avg"))
                            {
                                chart.ChartName = chartNameList[1] + " & " + chartNameList[2];
                            }
                            else
                            {
                                chart.ChartName = chartNameList[0] + " & " + chartNameList[2];
                            }
                            break;
                        case 4:
                            chart.ChartName = chartNameList[1] + " & " + chartNameList[3];
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("ChartVM :: ChangeSomeStringsToCurrentLang() : Exception Occured" + e);
            }
        }

        /// <summary>
        /// Sets the value of string name.
        /// </summary>
        private void SetValueOfStringName()
        {
            // A name without '&' sets only the first string and leaves SecondStringName as it was.
            if (!ChartName.Contains("&"))
            {
                FirstStringName = ChartName;
            }
            else
            {
                string[] chartName = ChartName.Split('&');
                if (chartName.Length != 0)
                {
                    FirstStringName = chartName[0];
                }
                if (chartName.Length > 1)
                {
                    SecondStringName = chartName[1];
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ChartVM"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the annotations.
        /// </summary>
        /// <value>The annotations.</value>
        public AnnotationCollection Annotations
        {
            get { return _Annotations; }
            set
            {
                _Annotations = value;
                OnPropertyChanged("Annotations");
            }
        }

        /// <summary>
        /// Gets or sets the embadded annotations.
        /// </summary>
        /// <value>The embadded annotations.</value>
        public AnnotationCollection EmbaddedAnnotations
        {
            get { return _EmbaddedAnnotations; }
            set
            {
                _EmbaddedAnnotations = value;
                OnPropertyChanged("EmbaddedAnnotations");
            }
        }

        /// <summary>
        /// Gets or sets the format text.
        /// </summary>
        /// <value>The format text.</value>
        public string FormatText
        {
            get { return _FormatText; }
            set
            {
                _FormatText = value;
                OnPropertyChanged("FormatText");
            }
        }

        /// <summary>
        /// The getter recomputes the format on every read, so a value passed to the setter is
        /// replaced the next time the property is read.
        /// </summary>
        public string TextFormattingString
        {
            get
            {
                // ModCom files use a 12-hour format with milliseconds. Other files use the
                // document's own time format, falling back to 24-hour "HH:mm:ss".
                if (DocumentModel.IsModComFile)
                {
                    _TextFormattingString = "hh:mm:ss.fff tt";
                }
                else
                {
                    if (!string.IsNullOrEmpty(_DocumentModel.FileTimeFormat))
                    {
                        _TextFormattingString = _DocumentModel.FileTimeFormat;
                    }
                    else
                    {
                        _TextFormattingString = "HH:mm:ss";
                    }
                }
                return _TextFormattingString;
            }
            set
            {
                _TextFormattingString = value;
                this.OnPropertyChanged("TextFormattingString");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can add note.
        /// </summary>
        /// <value><c>true</c> if this instance can add note; otherwise, <c>false</c>.</value>
        public bool CanAddNote
        {
            get
            {
                return _CanAddNote;
            }
            set
            {
                _CanAddNote = value;
                OnPropertyChanged("CanAddNote");
            }
        }

        public string ChangeLogNotAvailable
        {
            get { return _ChangeLogNotAvailable; }
            set
            {
                _ChangeLogNotAvailable = value;
                OnPropertyChanged("ChangeLogNotAvailable");
            }
        }

        public string AlertsNotAvailable
        {
            get { return _AlertsNotAvailable; }
            set
            {
                _AlertsNotAvailable = value;
                OnPropertyChanged("AlertsNotAvailable");
            }
        }

        public UserNote UserNoteData
        {
            get { return _UserNoteData; }
            set
            {
                _UserNoteData = value;
                OnPropertyChanged("UserNoteData");
            }
        }

        /// <summary>
        /// Position of this chart in the worksheet's chart collection, matched by ChartID, or -1
        /// when it is not there. It is recomputed on every read.
        /// </summary>
        public int ChartIndex
        {
            get
            {
                return DocumentModel.Worksheet.ChartCollection.ToList().FindIndex(x => x.ChartID == Chart.ChartID);
            }
        }

        /// <summary>
        /// Gets or sets the Change log date time list.
        /// </summary>
        /// <value>The Change log date time list.</value>
        public List<string> AlarmLogDateTimeList
        {
            // Reads the "DateTime" column of the alarm table as strings once, in row order, so
            // list index equals row index. An empty table is queried again on each read.
            get
            {
                if (_AlarmLogDateTimeList.Count == 0)
                {
                    if (DocumentModel.AlaramLogTable != null)
                    {
                        _AlarmLogDateTimeList = DocumentModel.AlaramLogTable.AsEnumerable().Select(dr => dr.Field<string>("DateTime")).ToList();
                    }
                }
                return _AlarmLogDateTimeList;
            }
        }

        /// <summary>
        /// Gets or sets the audit trail date time list.
        /// </summary>
        /// <value>The audit trail date time list.</value>
        public List<string> AuditTrailDateTimeList
        {
            // Same lazy, row-aligned load for the audit-trail table; the hover and slice lookups
            // depend on that alignment.
            get
            {
                if (_AuditTrailDateTimeList.Count == 0)
                {
                    if (DocumentModel.AuditTrailTable != null)
                    {
                        _AuditTrailDateTimeList = DocumentModel.AuditTrailTable.AsEnumerable().Select(dr => dr.Field<string>("DateTime")).ToList();
                    }
                }
                return _AuditTrailDateTimeList;
            }
        }

        public Cursor InvalidCursor
        {
            get { return _InvalidCursor; }
            set
            {
                _InvalidCursor = value;
                OnPropertyChanged("InvalidCursor");
            }
        }

        public Cursor ChartCursor
        {
            get { return _ChartCursor; }
            set
            {
                _ChartCursor = value;
                OnPropertyChanged("ChartCursor");
            }
        }

        /// <summary>
        /// Created on first use and cached afterwards.
        /// </summary>
        public RelayCommand ZoomIn
        {
            get
            {
                if (_ZoomIn == null)
                    _ZoomIn = new RelayCommand(param => OnZoomInClick());
                return _ZoomIn;
            }
        }

        public RelayCommand ZoomOut
        {
            get
            {
                if (_ZoomOut == null)
                    _ZoomOut = new RelayCommand(param => OnZoomOutClick());
                return _ZoomOut;
            }
        }

        /// <summary>
        /// Gets the SaveAsTemplate.
        /// </summary>
        /// <value>The SaveAsTemplate.</value>
        public RelayCommand SaveAsTemplate { get; private set; }

        /// <summary>
        /// Gets the ChartClose.
        /// </summary>
        /// <value>The ChartCloses.</value>
        public RelayCommand ChartClose { get; private set; }

        /// <summary>
        /// Gets the save as image command.
        /// </summary>
        /// <value>The save as image command.</value>
        public RelayCommand SaveAsImageCommand { get; private set; }

        public RelayCommand SaveAsImageWithoutNotesCommand { get; private set; }

        /// <summary>
        /// Gets the copy to clip board command.
        /// </summary>
        /// <value>The copy to clip board command.</value>
        public RelayCommand CopyToClipBoardCommand { get; private set; }

        public RelayCommand CopyToClipBoardWithoutNotesCommand { get; private set; }

        /// <summary>
        /// Gets the remove chart.
        /// </summary>
        /// <value>The remove chart.</value>
        public RelayCommand RemoveChart { get; private set; }

        /// <summary>
        /// Gets the remove alarm logs.
        /// </summary>
        /// <value>The remove alarm logs.</value>
        public RelayCommand RemoveAlarmLogs { get; private set; }

        /// <summary>
        /// Gets the remove audit trails.
        /// </summary>
        /// <value>The remove audit trails.</value>
        public RelayCommand RemoveAuditTrails { get; private set; }

        public RelayCommand AnnotationCreated { get; private set; }

        /// <summary>
        /// Gets the load UserNote annotations.
        /// </summary>
        /// <value>The load UserNote annotations.</value>
        public RelayCommand LoadUserNotesAnnotation { get; private set; }

        /// <summary>
        /// Gets the UserNote delete command.
        /// </summary>
        /// <value>The UserNote delete command.</value>
        public RelayCommand DeleteUserNoteAnnotation { get; private set; }

        public RelayCommand LoadSavedAlertChangeLog { get; private set; }

        #endregion

        #region  RemoveFirstChartorAll



        /// <summary>
        /// Removes only the first selected series. It also removes the trend variable whose
        /// VariableName equals the series name; when none matches, Find returns null and Remove
        /// does nothing.
        /// </summary>
        public void OnRemoveSelectedChart()
        {
            IRenderableSeries series = GraphPlotter.SelectedRenderableSeries.FirstOrDefault();
            if (series == null || series.DataSeries == null)
            {
                return;
            }
            GraphPlotter.RenderableSeries.Remove(series);
            Chart.TrendVariables.Remove(Chart.TrendVariables.Find(variable => variable.VariableName == series.DataSeries.SeriesName));
            MarkAsDirty();
        }

        /// <summary>
        /// Removes the fist chart.
        /// </summary>
        public void RemoveFistChart()
        {
            DocumentModel.Worksheet.ChartCollection.RemoveAt(0);
            this.WorksheetVM.ChartHostList.RemoveAt(0);
            Eventaggregator.GetEvent<UserNoteCollectionModifiedEvent>().Publish(true);
            MarkClean();
        }

        /// <summary>
        /// Called when [click to chart close].
        /// </summary>
        /// <param name="obj">The obj.</param>
        public void OnClickToChartClose(object obj)
        {
            if (ChartSeries == null || ChartSeries.Count == 0)
            {
                if (obj != null)
                {
                    this.Eventaggregator.GetEvent<RemoveChartPlotterEvent>().Publish(this);
                    this.MarkAsDirty();
                    this.Dispose();
                }
            }
            else
            {
                // The command parameter is cast to LineSeriesVM to read the chart name for the
                // prompt.
                string removechart = string.Format(ResourceProvider.GetString("SaveChart"), ((LineSeriesVM)obj).Chart.ChartName);
                DVTMessageBoxResults chartClose = DVTMessageBox.Show(removechart, ResourceProvider.GetString("Title"), DVTMessageBoxButtons.YesNo, MessageBoxImage.Question);
                if (chartClose == DVTMessageBoxResults.Yes)
                {
                    if (obj != null)
                    {
                        CanAddNote = true;
                        IsUserNoteSelectionEnabled = false;
                        Eventaggregator.GetEvent<RemoveChartPlotterEvent>().Publish(this);
                        MarkAsDirty();
                        if (this.WorksheetVM != null && this.WorksheetVM.ChartHostList != null)
                        {
                            foreach (ChartVM chartvm in this.WorksheetVM.ChartHostList.OfType<ChartVM>())
                            {
                                chartvm.ChartCursor = Cursors.Arrow;
                                chartvm.InvalidCursor = Cursors.Arrow;
                            }
                        }
                        Eventaggregator.GetEvent<ChangeMouseCursorIcon>().Publish(true);
                    }
                }
            }
        }
        #endregion

        #region UserNote Notes

        /// <summary>
        /// Adds the UserNote.
        /// </summary>
        /// <param name="point">The point.</param>
        public UserNote AddUserNote(Point point)
        {
            if (!CanAddNote)
            {
                return null;
            }
            // X and Y are chart data values (X in ticks). The note is marked as added in the app,
            // which makes it editable and places it on the main Y axis.
            UserNote newUserNoteNote = new UserNote
            {
                UserNoteID = Guid.NewGuid(),
                X = point.X,
                Y = point.Y,
                NoteText = UserNoteData.NoteText,
                ToolTip = "",
                NoteAddedTime = DateTime.Now.ToString(),
                SystemUserName = Environment.UserName,
                ChartName = ChartName,
                IsNoteAddedByDataViz = true
            };
            // Adding raises UserNotes_CollectionChanged, which stamps ChartName and NoteText onto
            // the note again.
            Chart.UserNotes.Add(newUserNoteNote);
            CanAddNote = false;
            // Stops the click that placed the note from also moving the slice bar;
            // MoveVerticleSliceBarOnMouseClick sets the flag back on that click.
            _IsMoveVerticleSliceBar = false;
            MarkAsDirty();
            return newUserNoteNote;
        }

        #endregion

        #region AddindaVariableinaExistingChart

        /// <summary>
        /// Adds the variable.
        /// </summary>
        /// <param name="variable">The variable.</param>
        public void AddVariable(PlottableData variable)
        {
            Chart.TrendVariables.Add(variable);
            PlotGraph(variable, Chart.TrendVariables.Count);
            LoadNoteUserNotes();
            MarkAsDirty();
        }

        #endregion

        /// <summary>
        /// Turns every note into an annotation: app-added notes go to Annotations, file notes to
        /// EmbaddedAnnotations.
        /// </summary>
        public void LoadDefaultNote()
        {
            if (Chart.UserNotes.Count > 0)
            {
                Chart.UserNotes.ToList().ForEach(note =>
                {
                    if (note.IsNoteAddedByDataViz)
                    {
                        LoadUserNotes(note);
                    }
                    else
                    {
                        LoadEmbaddedNotes(note);
                    }
                });
            }
        }

        #region UserNote Note Operation

        /// <summary>
        /// Deletes the UserNote.
        /// </summary>
        public void DeleteUserNote()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IAnnotation userNoteAnnotation = null;
                if (GraphPlotter == null || GraphPlotter.Annotations == null)
                {
                    return;
                }
                foreach (IAnnotation selectedUserNote in GraphPlotter.Annotations.ToList())
                {
                    if (selectedUserNote is UserNoteControl && selectedUserNote.IsSelected)
                    {
                        userNoteAnnotation = selectedUserNote;
                        break;
                    }
                }
                if (userNoteAnnotation != null)
                {
                    UserNote userNote = userNoteAnnotation.DataContext as UserNote;
                    if (userNote != null)
                    {
                        if (Chart.UserNotes.Contains(userNote) && userNote.IsNoteAddedByDataViz)
                        {
                            Chart.UserNotes.Remove(userNote);
                            // Other views are told which note was removed.
                            Eventaggregator.GetEvent<UserNoteDeleteEvent>().Publish(userNote);
                        }
                        if (userNote.IsNoteAddedByDataViz)
                        {
                            GraphPlotter.Annotations.Remove(userNoteAnnotation);
                            MarkAsDirty();
                            if (FilterUserNoteList.Contains(userNote))
                            {
                                FilterUserNoteList.Remove(userNote);
                            }
                        }
                    }
                }
            }), null);
        }

        /// <summary>
        /// Selects the UserNote in chart.
        /// </summary>
        /// <param name="userNote">The UserNote.</param>
        public void SelectUserNoteInChart(UserNote userNote)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (GraphPlotter == null || GraphPlotter.Annotations == null)
                {
                    return;
                }
                if (userNote != null && userNote.IsNoteAddedByDataViz)
                {
                    foreach (IAnnotation annotation in GraphPlotter.Annotations.AsEnumerable<IAnnotation>().Where(userNotes => userNotes is UserNoteControl))
                    {
                        if (annotation.DataContext == userNote)
                        {
                            annotation.IsSelected = true;
                        }
                        else
                        {
                            annotation.IsSelected = false;
                        }
                    }
                }
            }), null);
        }

        #endregion

        #region  OnClickofZoomIn/ZoomIn


        /// <summary>
        /// Called when [zoom in click].
        /// </summary>
        public void OnZoomInClick()
        {
            // Negative fractions narrow the first X axis at both ends; the small summary chart is
            // told to zoom in as well.
            MarkAsDirty();
            this.GraphPlotter.XAxes[0].ZoomBy(-0.1, -0.1);
            Eventaggregator.GetEvent<SubscribeSmallSummaryZoomIn>().Publish(true);
        }

        /// <summary>
        /// Called when [zoom out click].
        /// </summary>
        public void OnZoomOutClick()
        {
            MarkAsDirty();
            // Positive fractions widen the first X axis at both ends. Both zoom commands mark the
            // document modified.
            this.GraphPlotter.XAxes[0].ZoomBy(0.125, 0.125);
            Eventaggregator.GetEvent<SubscribeSmallSummaryZoomOut>().Publish(true);
        }

        /// <summary>
        /// Called when [zoom extent].
        /// </summary>
        public void OnZoomExtent()
        {
            MarkAsDirty();
            Eventaggregator.GetEvent<ZoomExtentEvent>().Publish(true);
            Eventaggregator.GetEvent<ResetZoomEvent>().Publish(true);
            if (this.DocumentModel.UserListYPositionChange.Count > 0)
            {
                ResetUserNoteYAxis();
            }
        }


        /// <summary>
        /// For every chart, a note whose UserNoteID appears in the document's recorded list gets
        /// its recorded Y back.
        /// </summary>
        private void ResetUserNoteYAxis()
        {
            if (_WorksheetVM == null || _WorksheetVM.ChartHostList == null)
            {
                return;
            }
            foreach (ChartVM cvm in _WorksheetVM.ChartHostList.OfType<ChartVM>())
            {
                cvm.Chart.UserNotes.ToList().ForEach(note =>
                {
                    (DocumentModel.UserListYPositionChange).ForEach(user =>
                    {
                        if (user.UserNoteID == note.UserNoteID)
                        {
                            note.Y = user.Y;
                        }
                    });
                });
            }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Initializes the specified mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="template">The template.</param>
        private void Initialize(ProjectMode mode, Template template)
        {
            // Both status strings start as the localized "No" before anything is plotted.
            Missing = NanData = ResourceProvider.GetString("No");
            IntitializeGraphSettings();
            InitializeCommands();
            // Creates the left and right Y axes that series and annotations refer to by the ids
            // "LeftAxisId" and "RightAxisId".
            AddYAxisIfNotExist();
            ChartSeries = new ObservableCollection<IRenderableSeries>();
            AlarmChartSeries = new ObservableCollection<IRenderableSeries>();
            ChangeLogChartSeries = new ObservableCollection<IRenderableSeries>();
            UserNoteSeries = new ObservableCollection<IRenderableSeries>();
            FlowRangeChartSeries = new ObservableCollection<IRenderableSeries>();
            MultiphaseChartSeries = new ObservableCollection<IRenderableSeries>();
            // Open mode replays saved variables and notes, then applies the document's slow, fast
            // and totalizer visibility to the new series.
            if (mode == ProjectMode.Open)
            {
                IsSaveReopen = true;
                this.OpenProject();
                EnableSlowDataGraph(DocumentModel.IsSlowDataChecked);
                EnableFastDataGraph(DocumentModel.IsFastDataChecked);
                EnableTotHistDataGraph(DocumentModel.IsTotHistDataChecked);
                // The saved zoom is written straight into the current range, skipping the setter,
                // so restoring it publishes nothing and re-saves nothing.
                if (DocumentModel.SaveChartZoomMax != default(DateTime))
                {
                    XVisibleRange.Max = DocumentModel.SaveChartZoomMax;
                }
                if (DocumentModel.SaveChartZoomMin != default(DateTime))
                {
                    XVisibleRange.Min = DocumentModel.SaveChartZoomMin;
                }
            }
            else
            {
                // A new chart registers itself with the document before plotting the template, so
                // ChartIndex finds it.
                if (this.DocumentModel != null)
                {
                    this.DocumentModel.Worksheet.ChartCollection.Add(this.Chart);
                    this.OpenTemplate(template);
                    this.MarkAsDirty();
                }
                // Database notes are loaded once. This needs ChartSeries to have at least one
                // series, otherwise LoadNoteUserNotes adds nothing.
                if (!_IsDefaultNoteAdded)
                {
                    LoadNoteUserNotes();
                    _IsDefaultNoteAdded = true;
                }
            }
            this.InitializeEvents();
            // Note selection is enabled at the end regardless of mode.
            IsUserNoteSelectionEnabled = true;
        }

        /// <summary>
        /// Initializes the commands.
        /// </summary>
        private void InitializeCommands()
        {
            this.ChartClose = new RelayCommand(value =>
            {
                this.OnClickToChartClose(value);
            });
            this.SaveAsImageCommand = new RelayCommand(image =>
            {
                this.OnSaveAsImageClicked(image as ChartVM);
            });
            this.SaveAsImageWithoutNotesCommand = new RelayCommand(image =>
            {
                this.OnSaveAsImageWithoutNoteClicked(image as ChartVM);
            });
            this.CopyToClipBoardCommand = new RelayCommand(value =>
            {
                this.OnCopyToClipboard(value);
            });
            this.CopyToClipBoardWithoutNotesCommand = new RelayCommand(value =>
            {
                this.OnCopyToClipBoardWithoutNotes();
            });
            this.RemoveChart = new RelayCommand(value =>
            {
                this.OnRemoveSelectedChart();
            });
            this.AnnotationCreated = new RelayCommand(value =>
            {
                this.OnAnnotationCreated(value);
            });
            this.LoadUserNotesAnnotation = new RelayCommand(value =>
            {
                LoadAnnotations();
            });
            this.DeleteUserNoteAnnotation = new RelayCommand(value =>
            {
                UndoDeleteUserNote();
            });
            this.LoadSavedAlertChangeLog = new RelayCommand(value =>
            {
                OnUpdateGraphicalCursor(DocumentModel.VerticalLineCursorAxisRange);
            });
        }

        /// <summary>
        /// Does not change the chart itself. It publishes the selected note so the undo/redo
        /// handler can hide or restore it through UndoRedoAnnotations.
        /// </summary>
        private void UndoDeleteUserNote()
        {
            IAnnotation userNoteAnnotation = null;
            foreach (IAnnotation selectedUserNote in GraphPlotter.Annotations)
            {
                if (selectedUserNote is UserNoteControl && selectedUserNote.IsSelected)
                {
                    userNoteAnnotation = selectedUserNote;
                    break;
                }
            }

            if (userNoteAnnotation != null)
            {
                Eventaggregator.GetEvent<UndoRedoFromChartUserNote>().Publish(userNoteAnnotation.DataContext as UserNote);
            }
        }

        /// <summary>
        /// Initializes the totalizer graph settings.
        /// </summary>
        /// <param name="pltdata">PlottableData</param>
        protected void InitializeTotalizerGraphSettings(List<PlottableData> pltdata)
        {
            if (pltdata.Count <= 2 && pltdata[0].TableName == "TotalizerData")
            {
                int i = 0;
                foreach (Dictionary<int, DVTColors> dict in _GraphSettings.Values)
                {
                    // The keys are copied first because removing entries from a dictionary while
                    // enumerating it throws.
                    List<int> keys = new List<int>();
                    foreach (int key in dict.Keys)
                    {
                        keys.Add(key);
                    }
                    foreach (int k in keys)
                    {
                        dict.Remove(k);
                        // Every key is removed and only slot 1 is added back, aligned right.
                        // Palette 0 has {1,2} before this loop and {1} after it.
                        if (k == 1)
                        {
                            if (i == 0)
                            {
                                _GraphSettings[0].Add(1, new DVTColors("LeftAxisId", AxisAlignment.Right, Color.FromRgb(30, 110, 164), Color.FromRgb(30, 110, 164)));
                            }
                            else
                            {
                                _GraphSettings[1].Add(1, new DVTColors("LeftAxisId", AxisAlignment.Right, Color.FromRgb(106, 61, 154), Color.FromRgb(106, 61, 154)));
                            }
                        }
                    }
                    i++;
                }
                // With a second totalizer variable, slot 2 is added. With a slow or fast second
                // variable, slots 2 and 3 are added, so each palette ends with {1,2,3}.
                if (pltdata.Count == 2)
                {
                    if (pltdata[1].TableName == "TotalizerData")
                    {
                        _GraphSettings[0].Add(2, new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(227, 118, 11), Color.FromRgb(227, 118, 11)));
                        _GraphSettings[1].Add(2, new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(50, 155, 41), Color.FromRgb(50, 155, 41)));
                    }
                    else if (pltdata[1].TableName == "SlowData" || pltdata[1].TableName == "FastData")
                    {
                        _GraphSettings[0].Add(2, new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(253, 192, 82), Color.FromRgb(253, 192, 82)));
                        _GraphSettings[0].Add(3, new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(227, 118, 11), Color.FromRgb(227, 118, 11)));
                        _GraphSettings[1].Add(2, new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(146, 222, 80), Color.FromRgb(146, 222, 80)));
                        _GraphSettings[1].Add(3, new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(50, 155, 41), Color.FromRgb(50, 155, 41)));
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the graph settings.
        /// </summary>
        private void IntitializeGraphSettings()
        {
            Dictionary<int, DVTColors> graph, graph1, graph2;
            if (DocumentModel.Is5700File)
            {
                // For 5700 files, fast data without slow data, or totalizer data alone, gets
                // two-slot palettes. The inner totalizer test is true for any non-negative count.
                if (DocumentModel.FastDataRowCount > 0 && DocumentModel.SlowDataRowCount == 0 &&
                    (DocumentModel.TotalizerDataRowCount == 0 || DocumentModel.TotalizerDataRowCount > 0) ||
                    (DocumentModel.TotalizerDataRowCount > 0 && DocumentModel.SlowDataRowCount == 0 && DocumentModel.FastDataRowCount == 0))
                {
                    graph = new Dictionary<int, DVTColors> { { 1, new DVTColors("LeftAxisId", AxisAlignment.Left, Color.FromRgb(30, 110, 164), Color.FromRgb(30, 110, 164)) }, { 2, new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(227, 118, 11), Color.FromRgb(227, 118, 11)) } };
                    _GraphSettings.Add(0, graph);
                    graph = new Dictionary<int, DVTColors> { { 1, new DVTColors("LeftAxisId", AxisAlignment.Left, Color.FromRgb(106, 61, 154), Color.FromRgb(106, 61, 154)) }, { 2, new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(50, 155, 41), Color.FromRgb(50, 155, 41)) } };
                    _GraphSettings.Add(1, graph);
                }
                else if (DocumentModel.SlowDataRowCount > 0 && DocumentModel.FastDataRowCount == 0 &&
                         (DocumentModel.TotalizerDataRowCount == 0 || DocumentModel.TotalizerDataRowCount > 0))
                {
                    graph1 = new Dictionary<int, DVTColors> { { 1, new DVTColors("LeftAxisId", AxisAlignment.Left, Color.FromRgb(119, 186, 225), Color.FromRgb(119, 186, 225)) }, { 2, new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(253, 192, 82), Color.FromRgb(253, 192, 82)) } };
                    _GraphSettings.Add(0, graph1);
                    graph1 = new Dictionary<int, DVTColors> { { 1, new DVTColors("LeftAxisId", AxisAlignment.Left, Color.FromRgb(188, 126, 215), Color.FromRgb(188, 126, 215)) }, { 2, new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(146, 222, 80), Color.FromRgb(146, 222, 80)) } };
                    _GraphSettings.Add(1, graph1);
                }
                else
                {
                    // Any other 5700 mix, such as fast and slow together, gets four slots: 1 and 2
                    // on the left axis, 3 and 4 on the right.
                    graph2 = new Dictionary<int, DVTColors>
                    {
                        {
                            1,
                            new DVTColors("LeftAxisId", AxisAlignment.Left, Color.FromRgb(119, 186, 225),
                                Color.FromRgb(119, 186, 225))
                        },
                        {
                            2,
                            new DVTColors("LeftAxisId", AxisAlignment.Left, Color.FromRgb(30, 110, 164),
                                Color.FromRgb(30, 110, 164))
                        },
                        {
                            3,
                            new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(253, 192, 82),
                                Color.FromRgb(253, 192, 82))
                        },
                        {
                            4,
                            new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(227, 118, 11),
                                Color.FromRgb(227, 118, 11))
                        }
                    };
                    _GraphSettings.Add(0, graph2);
                    graph2 = new Dictionary<int, DVTColors>
                    {
                        {
                            1,
                            new DVTColors("LeftAxisId", AxisAlignment.Left, Color.FromRgb(188, 126, 215),
                                Color.FromRgb(188, 126, 215))
                        },
                        {
                            2,
                            new DVTColors("LeftAxisId", AxisAlignment.Left, Color.FromRgb(106, 61, 154),
                                Color.FromRgb(106, 61, 154))
                        },
                        {
                            3,
                            new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(146, 222, 80),
                                Color.FromRgb(146, 222, 80))
                        },
                        {
                            4,
                            new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(50, 155, 41),
                                Color.FromRgb(50, 155, 41))
                        }
                    };
                    _GraphSettings.Add(1, graph2);
                }
            }
            else
            {
                // Other file types always get two slots, left and right, with the same colours as
                // the fast-data case.
                graph = new Dictionary<int, DVTColors>
                {
                    {
                        1,
                        new DVTColors("LeftAxisId", AxisAlignment.Left, Color.FromRgb(30, 110, 164),
                            Color.FromRgb(30, 110, 164))
                    },
                    {
                        2,
                        new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(227, 118, 11),
                            Color.FromRgb(227, 118, 11))
                    }
                };
                _GraphSettings.Add(0, graph);
                graph = new Dictionary<int, DVTColors>
                {
                    {
                        1,
                        new DVTColors("LeftAxisId", AxisAlignment.Left, Color.FromRgb(106, 61, 154),
                            Color.FromRgb(106, 61, 154))
                    },
                    {
                        2,
                        new DVTColors("RightAxisId", AxisAlignment.Right, Color.FromRgb(50, 155, 41),
                            Color.FromRgb(50, 155, 41))
                    }
                };
                _GraphSettings.Add(1, graph);
            }
        }

        /// <summary>
        /// Initializes the events.
        /// </summary>
        private void InitializeEvents()
        {
            this.Eventaggregator.GetEvent<CanUserNoteCreateEvent>().Subscribe(value =>
            {
                OnInsertUserNote(value);
            });
            Eventaggregator.GetEvent<AlaramLogEvent>().Subscribe(value =>
            {
                AlarmLogData(value);
            });
            Eventaggregator.GetEvent<AuditTrailDataItem>().Subscribe(value =>
            {
                AuditTrailData(value);
            });
            Eventaggregator.GetEvent<AddedAxiesRange>().Subscribe(value =>
            {
                UpdateAddedAxiesRange();
            });
            Eventaggregator.GetEvent<ExtendedZoomOperation>().Subscribe(value =>
            {
                OnExtendedZoomEvent(value);
            });
            Eventaggregator.GetEvent<SummaryChartVisibleChangedEvent>().Subscribe((value) =>
            {
                OnUpdateVisibleAxisRange(value as DateRange);
            });
            Eventaggregator.GetEvent<NewlyAddedChartAxisRange>().Subscribe(value =>
            {
                UpdateAddedChartRange(value);
            });
            Eventaggregator.GetEvent<ChartEmptyNewlyAddedAxisRange>().Subscribe(value =>
            {
                UpdateChartEmptyNewlyAddedAxisRange(value);
            });
            Eventaggregator.GetEvent<DateTimeResSetPropertyEvent>().Subscribe(value =>
            {
                UpdateVisibleAxisRange(value);
            });

            Eventaggregator.GetEvent<OnReopenChartVisibleAxis>().Subscribe(value =>
            {
                UpdateIsReopenProject(value);
            });


            Eventaggregator.GetEvent<UpdateSavedAlerts>().Subscribe(value =>
            {
                OnUpdateGraphicalCursor(value);
            });

            Eventaggregator.GetEvent<NewRangeForChartVm>().Subscribe(value =>
            {
                OnUpdateVisibleAxisRange(value);
            });

            Eventaggregator.GetEvent<WorksheetEvent>().Subscribe(value =>
            {
                UpdateWorkSheetValue(value);
            });

            Eventaggregator.GetEvent<SelectChartUserNote>().Subscribe(value =>
            {
                SelectUserNoteInChart(value);
            });

            Eventaggregator.GetEvent<DeleteUserNote>().Subscribe(value =>
            {
                DeleteUserNote();
            });

            Eventaggregator.GetEvent<EventToAlert>().Subscribe(value =>
            {
                MakeNullLastPoint();
            });

            Eventaggregator.GetEvent<UndoRedoUserNote>().Subscribe(value =>
            {
                UndoRedoAnnotations(value);
            });

            Eventaggregator.GetEvent<ChangeMouseCursorIcon>().Subscribe((value) =>
            {
                UpdateMouseCursor();
            });

            // Every note added after this point passes through UserNotes_CollectionChanged.
            Chart.UserNotes.CollectionChanged += new NotifyCollectionChangedEventHandler(UserNotes_CollectionChanged);
            // Through this handler, changes to data visibility, the cursor and the
            // alert/change-log check boxes reach the chart.
            DocumentModel.PropertyChanged += new PropertyChangedEventHandler(DocumentModel_PropertyChanged);
        }

        /// <summary>
        /// Resets every chart's cursors to the arrow, but only while this chart is in note-insert
        /// mode.
        /// </summary>
        private void UpdateMouseCursor()
        {
            if (CanAddNote)
            {
                if (this.WorksheetVM != null && this.WorksheetVM.ChartHostList != null)
                {
                    foreach (ChartVM chartvm in this.WorksheetVM.ChartHostList.OfType<ChartVM>())
                    {
                        chartvm.ChartCursor = Cursors.Arrow;
                        chartvm.InvalidCursor = Cursors.Arrow;
                    }
                }
            }
        }

        private void MakeNullLastPoint()
        {
            _lastPoint = null;
        }

        private void UpdateWorkSheetValue(WorksheetVM value)
        {
            this.WorksheetVM = value;
        }

        /// <summary>
        /// Loads the file's own notes from UserNoteTable. If the DateTime text does not parse, X
        /// becomes 0 ticks (DateTime.MinValue).
        /// </summary>
        private void LoadNoteUserNotes()
        {
            List<UserNote> noteUserNoteList = new List<UserNote>();
            // SQLite's datetime(...,'unixepoch') turns the stored epoch seconds into "YYYY-MM-DD
            // HH:MM:SS" text, which DateTime.TryParse reads.
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT datetime(DateTime,'unixepoch') as DateTime,NoteDescription FROM UserNoteTable ORDER BY DateTime", DocumentModel.dbConnection))
            {
                using (SQLiteDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        DateTime dtm;
                        DateTime.TryParse(rdr["DateTime"].ToString(), out dtm);
                        UserNote note = new UserNote
                        {
                            X = dtm.Ticks,
                            Y = 0.0,
                            NoteAddedTime = rdr["DateTime"].ToString(),
                            NoteText = rdr["NoteDescription"].ToString(),
                            ToolTip = rdr["NoteDescription"].ToString(),
                            SystemUserName = Environment.UserName,
                            UserNoteID = Guid.NewGuid(),
                            IsNoteAddedByDataViz = false,
                            ProlinkNotesLabel = ResourceProvider.GetString("ProlinkNotesLabel")
                        };
                        noteUserNoteList.Add(note);
                    }
                }
            }
            // The chart's notes are replaced only when the table has rows and the chart has a
            // series; otherwise they stay as they are.
            if (noteUserNoteList.Count > 0 && ChartSeries.Count > 0)
            {
                List<UserNote> clearProLinkNote = new List<UserNote>();
                Chart.UserNotes.ToList().ForEach(note =>
                {
                    if (note.IsNoteAddedByDataViz == false)
                    {
                        clearProLinkNote.Add(note);
                    }
                });
                // All file notes are removed first, so reloading does not duplicate them.
                // App-added notes are kept.
                clearProLinkNote.ForEach(note => Chart.UserNotes.Remove(note));

                IRenderableSeries renderableSeries = ChartSeries.First();
                noteUserNoteList.ForEach(note =>
                {
                    if (renderableSeries != null && renderableSeries.DataSeries != null)
                    {
                        // Each file note sits at the lowest Y of the first series.
                        note.Y = renderableSeries.DataSeries.YMin;
                    }
                    Chart.UserNotes.Add(note);
                });
                // Builds annotations for every note on the chart, app-added ones included.
                LoadDefaultNote();
            }
        }

        private void UpdateIsReopenProject(bool value)
        {
            this.IsReopenProject = value;
        }

        /// <summary>
        /// Null is ignored; other ranges go through the XVisibleRange setter and its checks.
        /// </summary>
        private void UpdateVisibleAxisRange(DateRange value)
        {
            if (value != null)
            {
                XVisibleRange = value;
            }
        }

        /// <summary>
        /// Changes the current range in place, so the setter does not run. The result goes out only
        /// through BeyondSummaryVisibleRange.
        /// </summary>
        private void OnExtendedZoomEvent(bool isExtened)
        {
            if (DocumentModel == null)
            {
                return;
            }
            if (XVisibleRange.Min < XVisibleRange.Max)
            {
                // The widen step is 0.05% of the document span. For a 10-hour document that is 18
                // s added to each side.
                long tickMin = (long)((DocumentModel.DateTimeMax.Ticks - DocumentModel.DateTimeMin.Ticks) * 0.0005);
                // Despite its name, this is a quarter of the visible width. Taking it from both
                // ends halves the range: 4 h around noon becomes 2 h.
                long fiftyPercentTicks = (long)((_XVisibleRange.Max.Ticks - _XVisibleRange.Min.Ticks) * 0.25);
                if (isExtened == false)
                {
                    XVisibleRange.Max = _XVisibleRange.Max.AddTicks(tickMin);
                    XVisibleRange.Min = _XVisibleRange.Min.AddTicks(-tickMin);
                }
                else
                {
                    // Narrowing happens only above 500000 ticks (50 ms) of width.
                    if ((XVisibleRange.Max.Ticks - XVisibleRange.Min.Ticks) > 500000)
                    {
                        XVisibleRange.Min = _XVisibleRange.Min.AddTicks(fiftyPercentTicks);
                        XVisibleRange.Max = _XVisibleRange.Max.AddTicks(-fiftyPercentTicks);
                        // The cursor moves 1000 ticks inside the saved zoom bounds: after
                        // SaveChartZoomMin if it was before it, otherwise before SaveChartZoomMax.
                        // The range just narrowed here is not used for this.
                        DocumentModel.VerticalLineCursorAxisRange = DocumentModel.VerticalLineCursorAxisRange < DocumentModel.SaveChartZoomMin ? new DateTime(DocumentModel.SaveChartZoomMin.Ticks + 1000) : new DateTime(DocumentModel.SaveChartZoomMax.Ticks - 1000);
                    }
                }
                Eventaggregator.GetEvent<BeyondSummaryVisibleRange>().Publish(XVisibleRange);
            }
        }

        /// <summary>
        /// Does nothing when the range already starts at the document minimum, lies outside the
        /// document span, or the slice bar is disabled.
        /// </summary>
        public void PanXAxisLeftSide()
        {
            if (_XVisibleRange.Max > DocumentModel.DateTimeMax || _XVisibleRange.Min < DocumentModel.DateTimeMin ||
               _XVisibleRange.Min == DocumentModel.DateTimeMin || DocumentModel.IsVerticleSliceBarEnableDisable == false)
            {
                return;
            }
            // Scrolls by a fixed 100-pixel offset from the current range; the right-side pan uses
            // -100. MarkDirty is used rather than MarkAsDirty, so the title and the
            // application-modified event stay unchanged.
            this.GraphPlotter.XAxes[0].ScrollTo(this.XVisibleRange, 100);
            this.MarkDirty();
            Eventaggregator.GetEvent<CheckMinAxisBeyondDateMin>().Publish(true);
        }

        public void PanXAxisRightSide()
        {
            if (_XVisibleRange.Max > DocumentModel.DateTimeMax || _XVisibleRange.Min < DocumentModel.DateTimeMin ||
                _XVisibleRange.Max == DocumentModel.DateTimeMax || DocumentModel.IsVerticleSliceBarEnableDisable == false)
            {
                return;
            }
            this.GraphPlotter.XAxes[0].ScrollTo(this.XVisibleRange, -100);
            this.MarkDirty();
            Eventaggregator.GetEvent<CheckMaxAxisBeyondDateMax>().Publish(true);
        }

        /// <summary>
        /// Assumes the published range is a DateRange; the cast throws otherwise.
        /// </summary>
        private void UpdateAddedChartRange(IRange range)
        {
            if (range != null)
            {
                XVisibleRange = (DateRange)range;
            }
        }

        /// <summary>
        /// Copies the summary chart's bounds into the current range in place, Max then Min, without
        /// publishing.
        /// </summary>
        private void UpdateChartEmptyNewlyAddedAxisRange(SmallSummaryChartVM vm)
        {
            if (vm != null)
            {
                XVisibleRange.Max = vm.MaxAxisRange;
                XVisibleRange.Min = vm.MinAxisRange;
            }
        }

        /// <summary>
        /// Toggling a data type both shows or hides series and marks the document modified. A
        /// cursor move only calls MarkDirty and refreshes the slice lookups.
        /// </summary>
        private void DocumentModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsSlowDataChecked":
                    EnableSlowDataGraph(DocumentModel.IsSlowDataChecked);
                    MarkAsDirty();
                    break;
                case "IsFastDataChecked":
                    EnableFastDataGraph(DocumentModel.IsFastDataChecked);
                    MarkAsDirty();
                    break;
                case "IsTotHistDataChecked":
                    EnableTotHistDataGraph(DocumentModel.IsTotHistDataChecked);
                    MarkAsDirty();
                    break;
                case "VerticalLineCursorAxisRange":
                    MarkDirty();
                    OnUpdateGraphicalCursor(DocumentModel.VerticalLineCursorAxisRange);
                    break;
                // The alert and change-log check boxes mark the document modified only when their
                // table has rows.
                case "IsAlertChecked":
                    if (DocumentModel.AlaramLogTable != null && DocumentModel.AlaramLogTable.Rows.Count > 0)
                    {
                        MarkAsDirty();
                    }
                    break;
                case "IsChangeLogChecked":
                    if (DocumentModel.AuditTrailTable != null && DocumentModel.AuditTrailTable.Rows.Count > 0)
                    {
                        MarkAsDirty();
                    }
                    break;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Called when [annotation created].
        /// </summary>
        /// <param name="param">The parameter.</param>
        private void OnAnnotationCreated(object param)
        {
            if (!CanAddNote)
            {
                return;
            }
            AnnotationBase annotation = param as AnnotationBase;
            if (annotation != null)
            {
                // The click position is clamped into the visible area before it becomes the note's
                // position.
                double vX = CheckAndGetXValue(((DateTime)annotation.X1).Ticks);
                double vY = CheckAndGetYValue(Convert.ToDouble(annotation.Y1));

                // The annotation is bound to the new note. Tag carries the event aggregator to the
                // note control.
                annotation.DataContext = AddUserNote(new Point(vX, vY));
                annotation.Tag = Eventaggregator;

                IsUserNoteSelectionEnabled = true;
                Eventaggregator.GetEvent<UserNoteSelectedEvent>().Publish(annotation.DataContext);
            }
            // With no worksheet, only this chart's cursors are reset; otherwise every hosted
            // chart's cursors go back to the arrow.
            if (this.WorksheetVM == null)
            {
                ChartCursor = Cursors.Arrow;
                InvalidCursor = Cursors.Arrow;
            }
            else
            {
                foreach (ChartVM chartvm in this.WorksheetVM.ChartHostList.OfType<ChartVM>())
                {
                    chartvm.ChartCursor = Cursors.Arrow;
                    chartvm.InvalidCursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// If a chart in the worksheet has this name, x is pulled 5000 ticks inside this chart's
        /// visible range. With a range of 10:00–11:00, a click at 11:05 becomes 11:00 minus 0.5 ms.
        /// Without a match x is returned unchanged.
        /// </summary>
        private double CheckAndGetXValue(double x)
        {
            if (this.WorksheetVM == null || this.WorksheetVM.ChartHostList == null)
            {
                return x;
            }
            foreach (ChartVM cvm in this.WorksheetVM.ChartHostList.OfType<ChartVM>())
            {
                if (cvm.ChartName == ChartName)
                {
                    if (x > XVisibleRange.Max.Ticks)
                    {
                        x = XVisibleRange.Max.Ticks - 5000;
                    }
                    else if (x < XVisibleRange.Min.Ticks)
                    {
                        x = XVisibleRange.Min.Ticks + 5000;
                    }
                    break;
                }
            }
            return x;
        }

        /// <summary>
        /// Caps y at the matching chart's first Y axis maximum. Values below the minimum are not
        /// raised.
        /// </summary>
        private double CheckAndGetYValue(double y)
        {
            if (this.WorksheetVM == null || this.WorksheetVM.ChartHostList == null)
            {
                return y;
            }
            foreach (ChartVM cvm in this.WorksheetVM.ChartHostList.OfType<ChartVM>())
            {
                if (cvm.ChartName == ChartName)
                {
                    if (cvm.ChartYAxes.Count > 0 && y > Convert.ToDouble(cvm.ChartYAxes[0].VisibleRange.Max))
                    {
                        y = Convert.ToDouble(cvm.ChartYAxes[0].VisibleRange.Max);
                    }
                    break;
                }
            }
            return y;
        }

        /// <summary>
        /// Every added note, whatever its source, takes this chart's name and the current
        /// UserNoteData text. Removals and other actions only skip the publish.
        /// </summary>
        private void UserNotes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (UserNote newNote in e.NewItems)
                {
                    newNote.ChartName = ChartName;
                    newNote.NoteText = UserNoteData.NoteText;
                }
                Eventaggregator.GetEvent<UserNoteCollectionModifiedEvent>().Publish(true);
            }
        }

        /// <summary>
        /// Called when [audit trail item].
        /// </summary>
        /// <param name="changeLogItem">ChangeLogAnnotaionDataItems</param>
        private void AuditTrailData(ChangeLogAnnotaionDataItems changeLogItem)
        {
            if (DocumentModel != null)
            {
                EnableChangeLogGraph(DocumentModel.IsChangeLogChecked);
            }
            AuditTrailAnnotaionData = new ChangeLogAnnotaionDataItems(changeLogItem.Name, changeLogItem.OldValue, changeLogItem.NewValue, changeLogItem.Units, changeLogItem.ChangeLogNotAvailable, changeLogItem.DateTime);
        }

        /// <summary>
        /// Writes the alert check state back to the document, then stores a copy of the published
        /// alarm item.
        /// </summary>
        private void AlarmLogData(AnnotaionDataItems annotationItem)
        {
            if (DocumentModel != null)
            {
                EnableAlertGraph(DocumentModel.IsAlertChecked);
            }
            AlertAnnotaionData = new AnnotaionDataItems(annotationItem.Name, annotationItem.Status, annotationItem.AlertsNotAvailable, annotationItem.DateTime);
        }

        /// <summary>
        /// Called when [insert UserNote].
        /// </summary>
        /// <param name="canAddNote">if set to <c>true</c> [can add note].</param>
        private void OnInsertUserNote(bool canAddNote)
        {
            CanAddNote = canAddNote;
            if (CanAddNote)
            {
                ChartCursor = new Cursor(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Note.cur");
                InvalidCursor = Cursors.No;
                IsUserNoteSelectionEnabled = false;
            }
            else
            {
                ChartCursor = Cursors.Arrow;
                InvalidCursor = Cursors.Arrow;
                IsUserNoteSelectionEnabled = true;
            }
        }

        /// <summary>
        /// Updates the added Y axies range.
        /// </summary>
        private void UpdateAddedAxiesRange()
        {
            _DefaultVerticleAxis = false;
        }
        #endregion

        #region PlotGraph
        /// <summary>
        /// Plots the graph.
        /// </summary>
        /// <param name="chartData">The chart data.</param>
        /// <param name="count">The count.</param>
        public abstract void PlotGraph(PlottableData chartData, int count);

        #endregion

        #region OpenTemplate OpenProject
        /// <summary>
        /// Replays saved variables with slots 1–4 repeating: the fifth variable gets slot 1. Then
        /// it builds the note annotations.
        /// </summary>
        private void OpenProject()
        {
            int variableCount = 1;
            string deviceID = "";
            Chart.TrendVariables.ForEach(variable =>
            {
                if (variableCount > 4)
                {
                    variableCount = 1;
                }
                this.PlotGraph(variable, variableCount);
                deviceID = variable.DeviceID;
                variableCount++;
            });

            Chart.UserNotes.ToList().ForEach(note =>
            {
                if (note.IsNoteAddedByDataViz)
                {
                    LoadUserNotes(note);
                }
                else
                {
                    LoadEmbaddedNotes(note);
                }
            });

            this.IsEnabled = true;
        }
        /// <summary>
        /// Opens the template.
        /// </summary>
        /// <param name="template">The template.</param>
        private void OpenTemplate(Template template)
        {
            if (template != null)
            {
                int variableCount = 1;
                template.TrendVariables.ForEach(variable =>
                    {
                        if (variableCount > 4)
                        {
                            variableCount = 1;
                        }
                        Chart.TrendVariables.Add(variable);
                        variable.IsFromTemplate = true;
                        this.PlotGraph(variable, variableCount);
                        variableCount++;
                    });
            }
        }
        #endregion

        #region SaveChart
        /// <summary>
        /// Copies the chart to the clipboard without notes.
        /// </summary>
        private void OnCopyToClipBoardWithoutNotes()
        {
            Eventaggregator.GetEvent<DeleteUndoNoteFromChartVm>().Publish(true);
            // With the flag true, SaveCharttoImageWithoutNotes goes to the clipboard and never
            // reads its null FileInfo.
            _IsCopytoClipBoard = true;
            EnableDisableAnnotations(true);
            Grid shellwindowGrid = (((((System.Windows.FrameworkElement)this.GraphPlotter).Parent) as Grid).Parent as Grid);
            SaveCharttoImageWithoutNotes(null, shellwindowGrid);
            _IsCopytoClipBoard = false;
            EnableDisableAnnotations(false);
        }

        /// <summary>
        /// Saves the charts to clipboard.
        /// </summary>
        /// <param name="param">The view ModelBase</param>

        private void OnCopyToClipboard(object param)
        {
            Eventaggregator.GetEvent<DeleteUndoNoteFromChartVm>().Publish(true);
            _IsCopytoClipBoard = true;
            var tempPath = SpecialDirectory.CreatTempFolder();
            _ImageName = ((LineSeriesVM)param).Chart.ChartName;
            // Strips invalid file-name characters when one appears after the first position. The
            // result names the temporary images.
            if (_ImageName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 1)
            {
                _ImageName = Path.GetInvalidFileNameChars().Aggregate(_ImageName, (current, c) => current.Replace(c.ToString(), string.Empty));
            }
            // Two distinct temporary files: the first gets the notes window, the prefixed one gets
            // the chart grid.
            var imagePath = tempPath + @"\" + _ImageName + ".png";
            var imagepath = tempPath + @"\024" + _ImageName + ".png";
            GenerateImageCopyToClipBoard(param, null, imagePath, imagepath, tempPath);
            // Clears the note numbering that GenerateImageCopyToClipBoard switched on.
            EnableDisableNoteText(false);
            _IsCopytoClipBoard = false;
        }

        /// <summary>
        /// Called when [save as image without note clicked].
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnSaveAsImageWithoutNoteClicked(ChartVM obj)
        {
            SaveFileDialog dialog = ShowSaveImageDialog(obj);
            EnableDisableAnnotations(true);
            if (dialog.ShowDialog() == true)
            {
                FileInfo fileInfo = new FileInfo(dialog.FileName);
                Grid shellwindowGrid = (((((System.Windows.FrameworkElement)this.GraphPlotter).Parent) as Grid).Parent as Grid);
                SaveCharttoImageWithoutNotes(fileInfo, shellwindowGrid);
            }
            EnableDisableAnnotations(false);
        }

        /// <summary>
        /// Called when [save as image clicked].
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnSaveAsImageClicked(ChartVM obj)
        {
            SaveFileDialog dialog = ShowSaveImageDialog(obj);
            if (dialog.ShowDialog() == true)
            {
                var tempPath = SpecialDirectory.CreatTempFolder();
                var imagePath = tempPath + @"\" + _ImageName + ".png";
                var tempimagePath = tempPath + @"\024" + _ImageName + ".png";
                GenerateImageCopyToClipBoard(obj, dialog, imagePath, tempimagePath, tempPath);
            }
            EnableDisableNoteText(false);
        }

        /// <summary>
        /// Enables the disable annotations.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        private void EnableDisableAnnotations(bool value)
        {
            GraphPlotter.Annotations.ToList().ForEach(annotation =>
            {
                if (annotation is UserNoteControl)
                {
                    annotation.IsHidden = value;
                }
            });
        }

        /// <summary>
        /// Item2 true hides the matching note annotation; false shows it and focuses the plot. Only
        /// the first match is changed.
        /// </summary>
        private void UndoRedoAnnotations(Tuple<UserNote, bool> undoItem)
        {
            if (GraphPlotter == null || GraphPlotter.Annotations == null)
            {
                return;
            }
            foreach (IAnnotation userNoteAnnotation in GraphPlotter.Annotations)
            {
                if ((userNoteAnnotation is UserNoteControl) && (userNoteAnnotation.DataContext as UserNote) == undoItem.Item1)
                {
                    userNoteAnnotation.IsHidden = undoItem.Item2;
                    if (!undoItem.Item2)
                    {
                        GraphPlotter.Focus();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the clipboard flag so the export methods write to disk. With a null obj, FileName
        /// stays empty and _ImageName keeps its previous value.
        /// </summary>
        private Microsoft.Win32.SaveFileDialog ShowSaveImageDialog(ChartVM obj)
        {
            Eventaggregator.GetEvent<DeleteUndoNoteFromChartVm>().Publish(true);
            _IsCopytoClipBoard = false;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.DefaultExt = "png";
            dialog.AddExtension = true;
            if (obj != null)
            {
                _ImageName = ((LineSeriesVM)obj).Chart.ChartName;
                if (_ImageName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 1)  // checking for file name validation
                {
                    dialog.FileName = Path.GetInvalidFileNameChars().Aggregate(_ImageName, (current, c) => current.Replace(c.ToString(), string.Empty));
                    _ImageName = dialog.FileName;
                }
                else
                {
                    dialog.FileName = _ImageName;
                }
            }
            // The export code recognizes the extensions ".png", ".jpeg" and ".bmp"
            // case-insensitively.
            dialog.Filter = "Png Files(*.png)|*.png|JPEG file(*.JPEG)|*.JPEG|Bitmap file(*.bmp)|*.bmp";
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            return dialog;
        }

        /// <summary>
        /// Keeps the notes whose time falls inside the visible range, bounds included. X may hold a
        /// DateTime or a tick count stored as a number.
        /// </summary>
        private void FilterUserNoteListOnVisibleRange(ObservableCollection<UserNote> observableCollection)
        {
            FilterUserNoteList = new ObservableCollection<UserNote>();
            observableCollection.ToList().ForEach(userNote =>
                                                     {
                                                         if (userNote.X is DateTime)
                                                         {
                                                             if (XVisibleRange.Max >= Convert.ToDateTime(userNote.X) && XVisibleRange.Min <= Convert.ToDateTime(userNote.X))
                                                             {
                                                                 FilterUserNoteList.Add(userNote);
                                                             }
                                                         }
                                                         else
                                                         {

                                                             DateTime dateTimeUserNote = new DateTime((Int64)Convert.ToDouble(userNote.X));
                                                             if (XVisibleRange.Max >= dateTimeUserNote && XVisibleRange.Min <= dateTimeUserNote)
                                                             {
                                                                 FilterUserNoteList.Add(userNote);
                                                             }
                                                         }
                                                     });
        }

        /// <summary>
        /// Export sequence: filter and number the visible notes, render the notes window and the
        /// chart grid to temporary files, stack them, then remove the temporary files. Without
        /// visible notes the grid alone is saved.
        /// </summary>
        private void GenerateImageCopyToClipBoard(object obj, SaveFileDialog dialog, string imagePath, string tempPath, string folderPath)
        {
            FileInfo fileInfo = null;
            Eventaggregator.GetEvent<CallUserNoteWindow>().Publish(true);
            FilterUserNoteListOnVisibleRange(((LineSeriesVM)obj).Chart.UserNotes);
            EnableDisableNoteText(true);
            if (!_IsCopytoClipBoard)
            {
                // Only the file path reads the dialog. In clipboard mode fileInfo stays null and
                // is never read.
                fileInfo = new FileInfo(dialog.FileName);
            }
            var shellwindowGrid = (((((System.Windows.FrameworkElement)this.GraphPlotter).Parent) as Grid).Parent as Grid);
            UserNoteDetails window = new UserNoteDetails(FilterUserNoteList);
            // The notes window is as wide as the chart grid, so the two images line up when
            // stacked.
            window.Width = shellwindowGrid.ActualWidth;

            window.userNoteLabel.Text = ResourceProvider.GetString("UserNotes");

            // The window is shown only when there are notes; its ActualHeight is used when it is
            // rendered.
            if (FilterUserNoteList.Count > 0)
            {
                window.Show();
            }
            if (FilterUserNoteList.Count > 0)
            {
                SaveCharttoImage(imagePath, window);
                SaveCharttoImage(tempPath, shellwindowGrid);
                if (File.Exists(imagePath) && File.Exists(tempPath))
                {
                    // Both renders must have produced files. A path without one of the three known
                    // extensions writes nothing, and the merge is skipped.
                    MergeTwoImages(imagePath, tempPath, fileInfo);
                    try
                    {
                        File.Delete(imagePath);
                        File.Delete(tempPath);
                        // Directory.Delete without recursion fails if other files remain; that
                        // IOException is logged and the export still counts as done.
                        Directory.Delete(folderPath);
                    }
                    catch (IOException ioException)
                    {
                        log.Error("ChartVM OnSaveAsImageClicked Deleting the image is failed " + ioException.Message);
                    }
                }
            }
            else
            {
                SaveCharttoImageWithoutNotes(fileInfo, shellwindowGrid);
            }
            window.Close();
        }

        /// <summary>
        /// Stacks the chart image (second path) above the notes image (first path) at 96 dpi. The
        /// result goes to the clipboard or to fileInfo, and the method returns null.
        /// </summary>
        public System.Drawing.Bitmap MergeTwoImages(string iamgePath, string tempPath, FileInfo fileInfo)
        {
            // BitmapCacheOption.OnLoad decodes the whole file at once, so the caller can delete
            // the files right after.
            BitmapFrame imageBitmap1 = BitmapDecoder.Create(new Uri(iamgePath), BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames.First();
            BitmapFrame imageBitmap2 = BitmapDecoder.Create(new Uri(tempPath), BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames.First();

            // The heights are summed. An 800×400 chart and an 800×150 notes list give an 800×550
            // image with the notes starting at y = 400.
            double height = imageBitmap1.Height + imageBitmap2.Height;

            DrawingVisual drawingVisual = new DrawingVisual();

            using (DrawingContext ctx = drawingVisual.RenderOpen())
            {
                ctx.DrawImage(imageBitmap2, new Rect(0, 0, imageBitmap2.PixelWidth, imageBitmap2.PixelHeight));
                ctx.DrawImage(imageBitmap1, new Rect(0, imageBitmap2.PixelHeight, imageBitmap1.PixelWidth, imageBitmap1.PixelHeight));
            }

            // The width comes from the chart image, so anything wider in the notes image is cut
            // off.
            var drawingBitmap = new RenderTargetBitmap(imageBitmap2.PixelWidth, (int)height, 96, 96, PixelFormats.Pbgra32);
            drawingBitmap.Render(drawingVisual);
            if (_IsCopytoClipBoard)
            {
                Clipboard.SetImage(drawingBitmap);
            }
            else
            {
                string extension = fileInfo.Extension.ToLowerInvariant();
                // ".bmp" and ".jpeg" pick their encoders; any other extension, ".jpg" included, is
                // written as PNG.
                BitmapEncoder pngBitmapEncoder = extension == ".bmp" ? new BmpBitmapEncoder() : extension == ".jpeg" ? new JpegBitmapEncoder() : (BitmapEncoder)new PngBitmapEncoder();
                pngBitmapEncoder.Frames.Add(BitmapFrame.Create(drawingBitmap));
                try
                {
                    using (Stream stm = File.Create(fileInfo.FullName))
                    {
                        pngBitmapEncoder.Save(stm);
                    }
                }
                catch (IOException ioException)
                {
                    log.Error("ChartVM - MergeTwoImages - Merging the image is failed " + ioException.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Enables the disable note text.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        private void EnableDisableNoteText(bool value)
        {
            k = 0;
            GraphPlotter.Annotations.ToList().ForEach(note1 =>
            {
                UserNote noteData = note1.DataContext as UserNote;
                if (this.FilterUserNoteList != null && this.FilterUserNoteList.Contains(noteData))
                {
                    if (note1 is UserNoteControl)
                    {
                        if (value)
                        {
                            k++; noteData.NoteSerialNumber = k;
                        }
                        noteData.IsEnableNoteText = value;
                    }
                }
            });
            UserNoteChartView.Annotations.ToList().ForEach(emabddedNotes =>
            {
                UserNote noteData = emabddedNotes.DataContext as UserNote;
                if (this.FilterUserNoteList != null && this.FilterUserNoteList.Contains(noteData))
                {
                    if (emabddedNotes is UserNoteControl)
                    {
                        if (value)
                        {
                            k++; noteData.NoteSerialNumber = k;
                        }
                        noteData.IsEnableNoteText = value;
                    }
                }
            });
        }

        /// <summary>
        /// Saves the chart to image as png, bmp, jpeg. meta, wmf. with the window content
        /// </summary>
        /// <param name="fileInfo">The string of file name and location to be saved.</param>
        /// <param name="windowContent">The window content to be saved.</param>
        private void SaveCharttoImage(string fileInfo, Window windowContent)
        {
            // The width comes from Width, which GenerateImageCopyToClipBoard sets, and the height
            // from ActualHeight, which has a value only after the window has been shown.
            _WindowBitmap = new RenderTargetBitmap((int)windowContent.Width, (int)(windowContent.ActualHeight), 96d, 96d, PixelFormats.Pbgra32);
            _WindowBitmap.Render((windowContent as Window));
            // The match on the extension is case-sensitive. Paths ending in anything else produce
            // no file.
            if (fileInfo.EndsWith(".png"))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                BitmapFrame renderFrame = BitmapFrame.Create(_WindowBitmap);
                encoder.Frames.Add(renderFrame);
                using (FileStream fs = File.Create(fileInfo))
                {
                    encoder.Save(fs);
                }
            }
            else if (fileInfo.EndsWith(".bmp"))
            {
                BmpBitmapEncoder encoder = new BmpBitmapEncoder();
                BitmapFrame renderFrame = BitmapFrame.Create(_WindowBitmap);
                encoder.Frames.Add(renderFrame);
                using (FileStream stream = File.Create(fileInfo))
                {
                    encoder.Save(stream);
                }
            }
            else if (fileInfo.EndsWith(".jpeg"))
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                BitmapFrame renderFrame = BitmapFrame.Create(_WindowBitmap);
                encoder.Frames.Add(renderFrame);
                using (FileStream stream = File.Create(fileInfo))
                {
                    encoder.Save(stream);
                }
            }
        }

        /// <summary>
        /// Saves the chart to image without notes as png, bmp, jpeg. meta, wmf. with the window content
        /// </summary>
        /// <param name="fileInfo">The string of file name and location to be saved.</param>
        /// <param name="windowContent">The Grid content to be saved.</param>
        private void SaveCharttoImageWithoutNotes(FileInfo fileInfo, Grid windowContent)
        {
            _GridBitmap = new RenderTargetBitmap((int)windowContent.ActualWidth, (int)(windowContent.ActualHeight), 96d, 96d, PixelFormats.Pbgra32);
            _GridBitmap.Render(windowContent);
            if (_IsCopytoClipBoard)
            {
                Clipboard.SetImage(_GridBitmap);
                return;
            }
            switch (fileInfo.Extension.ToLowerInvariant())
            {
                case ".png":
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    BitmapFrame pngRenderFrame = BitmapFrame.Create(_GridBitmap);
                    encoder.Frames.Add(pngRenderFrame);
                    using (FileStream pngstream = File.Create(fileInfo.FullName))
                    {
                        encoder.Save(pngstream);
                    }
                    break;
                case ".bmp":
                    BmpBitmapEncoder bmpEncoder = new BmpBitmapEncoder();
                    BitmapFrame bmpRenderFrame = BitmapFrame.Create(_GridBitmap);
                    bmpEncoder.Frames.Add(bmpRenderFrame);
                    using (FileStream stream = File.Create(fileInfo.FullName))
                    {
                        bmpEncoder.Save(stream);
                    }
                    break;
                case ".jpeg":
                    JpegBitmapEncoder jpegEncoder = new JpegBitmapEncoder();
                    BitmapFrame jpegRenderFrame = BitmapFrame.Create(_GridBitmap);
                    jpegEncoder.Frames.Add(jpegRenderFrame);
                    using (FileStream stream = File.Create(fileInfo.FullName))
                    {
                        jpegEncoder.Save(stream);
                    }
                    break;
            }
        }

        /// <summary>
        /// Saves the chart to image as png, bmp, jpeg. meta, wmf. using the other overload function.
        /// </summary>
        /// <param name="fileInfo">The string of file name and location to be saved.</param>
        /// <param name="gridContent">The grid content to be saved.</param>
        private void SaveCharttoImage(string fileInfo, Grid gridContent)
        {
            _GridBitmap = new RenderTargetBitmap((int)gridContent.ActualWidth, (int)(gridContent.ActualHeight), 96d, 96d, PixelFormats.Pbgra32);
            _GridBitmap.Render(gridContent);
            if (fileInfo.EndsWith(".png"))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                BitmapFrame renderFrame = BitmapFrame.Create(_GridBitmap);
                encoder.Frames.Add(renderFrame);
                using (FileStream fs = File.Create(fileInfo))
                {
                    encoder.Save(fs);
                }
            }

            else if (fileInfo.EndsWith(".bmp"))
            {
                BmpBitmapEncoder encoder = new BmpBitmapEncoder();
                BitmapFrame renderFrame = BitmapFrame.Create(_GridBitmap);
                encoder.Frames.Add(renderFrame);
                using (FileStream stream = File.Create(fileInfo))
                {
                    encoder.Save(stream);
                }
            }
            else if (fileInfo.EndsWith(".jpeg"))
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                BitmapFrame renderFrame = BitmapFrame.Create(_GridBitmap);
                encoder.Frames.Add(renderFrame);
                using (FileStream stream = File.Create(fileInfo))
                {
                    encoder.Save(stream);
                }
            }
        }
        #endregion

        #region Annotations

        /// <summary>
        /// Loads the UserNote.
        /// </summary>
        /// <param name="note">The UserNote.</param>
        private void LoadUserNotes(UserNote note)
        {
            AnnotationBase annotation = (AnnotationBase)Activator.CreateInstance(typeof(UserNoteControl));
            if (annotation != null)
            {
                // An empty note text falls back to the tooltip, which LoadNoteUserNotes fills from
                // the description column.
                note.NoteText = note.NoteText == string.Empty ? note.ToolTip : note.NoteText;
                note.ChartName = ChartName;
                annotation.X1 = note.X;
                annotation.Y1 = note.Y;
                annotation.YAxisId = "LeftAxisId";
                annotation.XAxisId = "BottomAxisId";
                annotation.DataContext = note;
                annotation.Tag = Eventaggregator;
                annotation.IsEditable = note.IsNoteAddedByDataViz;
                this.Annotations.Add(annotation);
            }
        }

        /// <summary>
        /// Loads the UserNote.
        /// </summary>
        /// <param name="note">The UserNote.</param>
        private void LoadEmbaddedNotes(UserNote note)
        {
            AnnotationBase annotation = (AnnotationBase)Activator.CreateInstance(typeof(UserNoteControl));
            if (annotation != null)
            {
                note.NoteText = note.NoteText == string.Empty ? note.ToolTip : note.NoteText;
                note.ChartName = ChartName;
                annotation.X1 = note.X;
                annotation.Y1 = 1;
                annotation.Y2 = 1;
                annotation.YAxisId = "UserNoteID";
                annotation.XAxisId = "BottomAxisId";
                annotation.DataContext = note;
                annotation.Tag = Eventaggregator;
                annotation.IsEditable = note.IsNoteAddedByDataViz;
                annotation.IsSelected = true;
                this.EmbaddedAnnotations.Add(annotation);
            }
        }

        #endregion

        #region Update Vertical Slice bar
        /// <summary>
        /// Refreshes every slice-bar readout for a cursor time. The pixel-based lookups run when
        /// the time maps to a coordinate; otherwise a search by time is used.
        /// </summary>
        private void OnUpdateGraphicalCursor(DateTime axisRange)
        {
            AlertAnnotaionData = null;
            AuditTrailAnnotaionData = null;
            if (GraphPlotter != null && GraphPlotter.ChartModifier != null)
            {
                // Keeps the integer part of the coordinate text (412.73 becomes "412") and tests
                // it for "nan".
                var pixelValue = GraphPlotter.XAxes[0].GetCoordinate(axisRange).ToString().Split('.')[0];
                if (pixelValue.ToLower() != "nan")
                {
                    LoadMultiPhaseWithPixel(pixelValue);
                    LoadFlowRangeWithPixel(pixelValue);
                    LoadAlertLogWithPixel();
                    LoadChangeLogEventWithPixel();
                }
                else
                {
                    LoadAlertItemAndChangeLogEvents(axisRange);
                }
            }
        }

        /// <summary>
        /// Cleared by AddUserNote so the click that placed a note does not move the slice bar.
        /// </summary>
        private bool _IsMoveVerticleSliceBar = true;
        /// <summary>
        /// Turns the clicked pixel X into a time and moves the document cursor there, which
        /// DocumentModel_PropertyChanged picks up. Clicks on the X axis are ignored.
        /// </summary>
        public void MoveVerticleSliceBarOnMouseClick(Point pixelValue)
        {
            if (_IsHitOnXAxis)
            {
                return;
            }
            if (GraphPlotter != null && GraphPlotter.ChartModifier != null)
            {
                if (_IsMoveVerticleSliceBar)
                {
                    DocumentModel.VerticalLineCursorAxisRange = new DateTime((long)GraphPlotter.XAxes[0].GetCurrentCoordinateCalculator().GetDataValue(pixelValue.X));
                }
            }
            // Re-arms the flag, so only the one click after placing a note is skipped.
            if (!_IsMoveVerticleSliceBar)
            {
                _IsMoveVerticleSliceBar = true;
            }
        }
        /// <summary>
        /// Mouses the hovering onAudit trail surface.
        /// </summary>
        /// <param name="pixelValue">The pixel value.</param>
        public void MouseHoveringonAuditTrailSurface(Point pixelValue)
        {
            if (ChangeLogEventPlotter == null)
            {
                return;
            }
            ChangLogToolTipEnableDisable = false;
            LoadChangeLogList(pixelValue);

        }

        /// <summary>
        /// Collects audit rows near the hovered time into ChangeLogToolTip. The match window grows
        /// with the visible width.
        /// </summary>
        private void LoadChangeLogList(Point pixelValue)
        {
            ChangeLogDataItems = new List<DateTime>();
            ChangeLogToolTip = new List<ChangeLogAnnotaionDataItems>();
            DateTime changeLogDateTime = new DateTime((long)ChangeLogEventPlotter.XAxes[0].GetCurrentCoordinateCalculator().GetDataValue(pixelValue.X));
            // Despite the names, both values hold the visible width in seconds.
            double diffMinutes = XVisibleRange.Max.Subtract(XVisibleRange.Min).TotalSeconds;
            double diffSecs = XVisibleRange.Max.Subtract(XVisibleRange.Min).TotalSeconds;
            // num is used as minutes. For a 1-hour view, num = 3600 × 1.24e-5 = 0.04464 min, which
            // places probe points about 2.7 s on either side of the hovered time.
            double num = diffSecs * 1.24e-5;
            DateTime minusASecond = changeLogDateTime.AddMinutes(-num);
            DateTime addASecond = changeLogDateTime.AddMinutes(num);

            AuditTrailDateTimeList.ForEach(date =>
                                                   {
                                                       try
                                                       {
                                                           // The threshold is width × 0.0024, which is 8.64 s
                                                           // for 1 hour. A time within 8.64 s of the hovered
                                                           // time or of either probe point matches, so anything
                                                           // within about 11.3 s counts. Times that fail to
                                                           // convert are logged and skipped.
                                                           if (Math.Abs((Convert.ToDateTime(date).Subtract(changeLogDateTime)).TotalSeconds) < diffMinutes * 0.0024 || (Math.Abs((Convert.ToDateTime(date).Subtract(minusASecond)).TotalSeconds) < diffMinutes * 0.0024) || (Math.Abs((Convert.ToDateTime(date).Subtract(addASecond)).TotalSeconds) < diffSecs * 0.0024))
                                                           {
                                                               ChangeLogDataItems.Add(Convert.ToDateTime(date));
                                                           }
                                                       }
                                                       catch (Exception ex)
                                                       {
                                                           log.Debug("ChartVm , LoadChangeLogList " + ex.Message);
                                                       }
                                                   });
            int temp = 0;
            int start = 0;

            foreach (DateTime item in ChangeLogDataItems)
            {
                // FindIndex returns the first row with that time, so duplicate times would all map
                // to one row.
                int auditIndex = AuditTrailDateTimeList.FindIndex(alrm => Convert.ToDateTime(alrm) == item);
                if (auditIndex != -1)
                {
                    DataRow auditRow = null;
                    // temp and start move repeated matches to later rows. Matches at index 5, then
                    // 5 again, read rows 5 and then 6.
                    if (temp == auditIndex && DocumentModel.AuditTrailTable.Rows.Count > auditIndex + start)
                    {
                        auditRow = DocumentModel.AuditTrailTable.Rows[auditIndex + start];
                    }
                    else
                    {
                        auditRow = DocumentModel.AuditTrailTable.Rows[auditIndex];
                    }
                    start++;
                    // Rows need at least six columns: 2 name, 3 old value, 4 new value, 5 unit,
                    // and 0 time.
                    if (auditRow.ItemArray.Length > 5)
                    {
                        ChangLogToolTipEnableDisable = true;
                        ChangeLogToolTip.Add
                        (new ChangeLogAnnotaionDataItems(
                            auditRow.ItemArray[2].ToString(),
                            "Old Value : " + auditRow.ItemArray[3].ToString(),
                            "New Value : " + auditRow.ItemArray[4].ToString(),
                            "Unit : " + auditRow.ItemArray[5].ToString(),
                            "",
                            auditRow.ItemArray[0].ToString()));
                    }
                    temp = auditIndex;
                }
                else
                {
                    ChangLogToolTipEnableDisable = false;
                }
            }
        }

        /// <summary>
        /// Mouses the hovering on alert surface.
        /// </summary>
        /// <param name="pixelValue">The pixel value.</param>
        public void MoveVerticleSliceBaronAlertSurfaceClick(Point pixelValue)
        {
            if (AlertGraphPlotter == null)
            {
                return;
            }
            _lastPoint = null;
            LoadAlertsList(pixelValue);
            DocumentModel.VerticalLineCursorAxisRange = new DateTime((long)AlertGraphPlotter.XAxes[0].GetCurrentCoordinateCalculator().GetDataValue(pixelValue.X));
        }

        /// <summary>
        /// Clears the selection in both log lists, loads the change-log tooltip and moves the
        /// cursor.
        /// </summary>
        public void MoveVerticleSliceBArOnChangeLogClick(Point pixelValue)
        {
            if (ChangeLogEventPlotter == null)
            {
                return;
            }
            _lastPoint = null;
            Eventaggregator.GetEvent<DeselectIndexofAlert>().Publish(false);
            Eventaggregator.GetEvent<DeselectIndexofChangLog>().Publish(false);
            LoadChangeLogList(pixelValue);
            DocumentModel.VerticalLineCursorAxisRange = new DateTime((long)ChangeLogEventPlotter.XAxes[0].GetCurrentCoordinateCalculator().GetDataValue(pixelValue.X));
        }

        /// <summary>
        /// Finds notes on the embedded strip near the hovered time. The threshold factor is 0.0124
        /// (44.64 s for a 1-hour view), larger than for the logs.
        /// </summary>
        private void LoadUserNoteList(Point pixelvalue)
        {
            FilterUserNoteList = new ObservableCollection<UserNote>();
            DateTime noteDatetime = new DateTime((long)UserNoteChartView.XAxes[0].GetCurrentCoordinateCalculator().GetDataValue(pixelvalue.X));
            double diffMinutes = XVisibleRange.Max.Subtract(XVisibleRange.Min).TotalSeconds;
            double diffSecs = XVisibleRange.Max.Subtract(XVisibleRange.Min).TotalSeconds;
            double num = diffSecs * 1.24e-5;
            DateTime minusASecond = noteDatetime.AddMinutes(-num);
            DateTime addASecond = noteDatetime.AddMinutes(num);
            UserNoteChartView.Annotations.ToList().ForEach(date =>
            {
                UserNote note = date.DataContext as UserNote;
                if (note.X is DateTime)
                {
                    if (Math.Abs((Convert.ToDateTime(note.X).Subtract(noteDatetime)).TotalSeconds) < diffMinutes * 0.0124 || (Math.Abs((Convert.ToDateTime(note.X).Subtract(minusASecond)).TotalSeconds) < diffMinutes * 0.0124) || (Math.Abs((Convert.ToDateTime(note.X).Subtract(addASecond)).TotalSeconds) < diffSecs * 0.0124))
                    {
                        UserNoteEnableDisable = true;
                        FilterUserNoteList.Add(note);
                    }
                }
                else
                {
                    DateTime dateTimeUserNote = new DateTime((Int64)Convert.ToDouble(note.X));
                    if (Math.Abs((Convert.ToDateTime(dateTimeUserNote).Subtract(noteDatetime)).TotalSeconds) < diffMinutes * 0.0124 || (Math.Abs((Convert.ToDateTime(dateTimeUserNote).Subtract(minusASecond)).TotalSeconds) < diffMinutes * 0.0124) || (Math.Abs((Convert.ToDateTime(dateTimeUserNote).Subtract(addASecond)).TotalSeconds) < diffSecs * 0.0124))
                    {
                        UserNoteEnableDisable = true;
                        FilterUserNoteList.Add(note);
                    }
                }
            });
        }

        /// <summary>
        /// Same time matching as LoadChangeLogList, over the alarm list. Columns 1 (name), 2
        /// (status) and 0 (time) fill each tooltip entry.
        /// </summary>
        private void LoadAlertsList(Point pixelValue)
        {
            AlarmDataItems = new List<DateTime>();
            AlertsToolTip = new List<AnnotaionDataItems>();
            DateTime alertDateTime = new DateTime((long)AlertGraphPlotter.XAxes[0].GetCurrentCoordinateCalculator().GetDataValue(pixelValue.X));
            double diffMinutes = XVisibleRange.Max.Subtract(XVisibleRange.Min).TotalSeconds;
            double diffSecs = XVisibleRange.Max.Subtract(XVisibleRange.Min).TotalSeconds;
            double num = diffSecs * 1.24e-5;
            DateTime minusASecond = alertDateTime.AddMinutes(-num);
            DateTime addASecond = alertDateTime.AddMinutes(num);
            AlarmLogDateTimeList.ForEach(date =>
                                                 {
                                                     if (Math.Abs((Convert.ToDateTime(date).Subtract(alertDateTime)).TotalSeconds) < diffMinutes * 0.0024 || (Math.Abs((Convert.ToDateTime(date).Subtract(minusASecond)).TotalSeconds) < diffMinutes * 0.0024) || (Math.Abs((Convert.ToDateTime(date).Subtract(addASecond)).TotalSeconds) < diffSecs * 0.0024))
                                                     {
                                                         AlarmDataItems.Add(Convert.ToDateTime(date));
                                                     }
                                                 });
            int temp = 0;
            int start = 0;
            foreach (DateTime item in AlarmDataItems)
            {
                int alarmIndex = AlarmLogDateTimeList.FindIndex(alrm => Convert.ToDateTime(alrm) == item);
                if (alarmIndex != -1)
                {
                    DataRow alarmRow = null;
                    // Repeated times step to later rows, as in LoadChangeLogList.
                    if (temp == alarmIndex && DocumentModel.AlaramLogTable.Rows.Count > alarmIndex + start)
                    {
                        alarmRow = DocumentModel.AlaramLogTable.Rows[alarmIndex + start];
                    }
                    else
                    {
                        alarmRow = DocumentModel.AlaramLogTable.Rows[alarmIndex];
                    }
                    start++;
                    if (alarmRow != null)
                    {
                        AlertToolTipEnable = true;
                        AlertsToolTip.Add
                        (new AnnotaionDataItems(
                            alarmRow.ItemArray[1].ToString(),
                            alarmRow.ItemArray[2].ToString(),
                            "",
                            alarmRow.ItemArray[0].ToString()));
                        temp = alarmIndex;
                    }
                }
                else
                {
                    AlertToolTipEnable = false;
                }
            }
        }

        /// <summary>
        /// Shows the flow-range status at the hovered time. The stroke colour of the first series
        /// covering that time selects the label.
        /// </summary>
        private void LoadFlowRangeDataList(Point pixelValue)
        {
            DateTime flowRangeDateTime = new DateTime((long)FlowRangeGraphPlotter.XAxes[0].GetCurrentCoordinateCalculator().GetDataValue(pixelValue.X));
            // Gets the cached flow-range series, which on first use is read from the ProLinkData
            // table, and uses it only for its overall time span.
            var currentSeries = GetOrCreateDataSeries(new PlottableData() { VariableLabel = "FlowRangeValue", VariableName = "FlowRangeValue", TableName = "ProLinkData" });
            try
            {
                DateTime maxXTime;
                DateTime.TryParse(currentSeries.XMax.ToString(), out maxXTime);
                DateTime minXTime;
                DateTime.TryParse(currentSeries.XMin.ToString(), out minXTime);
                if ((maxXTime >= flowRangeDateTime) && (minXTime <= flowRangeDateTime))
                {
                    var seriesCount = FlowRangeGraphPlotter.RenderableSeries.Count;
                    for (var v = 0; v < seriesCount; v++)
                    {
                        DateTime.TryParse(FlowRangeGraphPlotter.RenderableSeries[v].DataSeries.XMax.ToString(), out maxXTime);
                        DateTime.TryParse(FlowRangeGraphPlotter.RenderableSeries[v].DataSeries.XMin.ToString(), out minXTime);
                        if ((maxXTime >= flowRangeDateTime) && (minXTime <= flowRangeDateTime))  // to check the max and the pixel value
                        {
                            // A stroke that is none of the three known colours still sets the
                            // colour, but the label keeps its previous text. The colour and label
                            // properties raise no change notification.
                            var currentColor = FlowRangeGraphPlotter.RenderableSeries[v].Stroke;
                            FlowRangeStatusToolTipEnable = true;
                            FlowStatusColor = new SolidColorBrush(currentColor);
                            if (currentColor == DataVizColorConstants.GrayColor)
                            {
                                FlowRangeTooltipLbl = ResourceProvider.GetString("FlowToolow_label");
                                break;
                            }
                            if (currentColor == DataVizColorConstants.YellowColor)
                            {
                                FlowRangeTooltipLbl = ResourceProvider.GetString("VerifyZero_label");
                                break;
                            }
                            if (currentColor == DataVizColorConstants.GreenColor)
                            {
                                FlowRangeTooltipLbl = ResourceProvider.GetString("Optimum_label");
                                break;
                            }
                        }
                    }
                }
                else
                {
                    FlowRangeStatusToolTipEnable = false;
                }
            }
            catch (Exception exception)
            {
                log.Error("ChartVM.cs :LoadFlowRangeDataList : Exception Occurred : Unable to get the Flow Range tooltip information " + exception);
            }
        }

        /// <summary>
        /// Same lookup on the multiphase surface. The three known stroke colours map to severe,
        /// moderate and single-phase labels.
        /// </summary>
        private void LoadMultiphaseDataList(Point pixelValue)
        {
            DateTime multiphaseDateTime = new DateTime((long)MultiPhaseGraphPlotter.XAxes[0].GetCurrentCoordinateCalculator().GetDataValue(pixelValue.X));
            var currentSeries = GetOrCreateDataSeries(new PlottableData() { VariableLabel = "MultiphaseflowValue", VariableName = "MultiphaseflowValue", TableName = "ProLinkData" });
            try
            {
                DateTime maxXTime;
                DateTime.TryParse(currentSeries.XMax.ToString(), out maxXTime);
                DateTime minXTime;
                DateTime.TryParse(currentSeries.XMin.ToString(), out minXTime);
                if ((maxXTime >= multiphaseDateTime) && (minXTime <= multiphaseDateTime))
                {
                    var seriesCount = MultiPhaseGraphPlotter.RenderableSeries.Count;
                    for (var v = 0; v < seriesCount; v++)
                    {
                        DateTime.TryParse(MultiPhaseGraphPlotter.RenderableSeries[v].DataSeries.XMax.ToString(), out maxXTime);
                        DateTime.TryParse(MultiPhaseGraphPlotter.RenderableSeries[v].DataSeries.XMin.ToString(), out minXTime);
                        if ((maxXTime >= multiphaseDateTime) && (minXTime <= multiphaseDateTime))  // to check the max and the pixel value
                        {
                            var currentColor = MultiPhaseGraphPlotter.RenderableSeries[v].Stroke;
                            MultiphaseStatusToolTipEnable = true;
                            MultiphaseStatusColor = new SolidColorBrush(currentColor);
                            if (currentColor == DataVizColorConstants.RedColor)
                            {
                                MultiphaseTooltipLbl = ResourceProvider.GetString("SeverePhase_label");
                                break;
                            }
                            if (currentColor == DataVizColorConstants.YellowColor)
                            {
                                MultiphaseTooltipLbl = ResourceProvider.GetString("ModeratePhase_label");
                                break;
                            }
                            if (currentColor == DataVizColorConstants.GreenColor)
                            {
                                MultiphaseTooltipLbl = ResourceProvider.GetString("SinglePhase_label");
                                break;
                            }
                        }
                    }
                }
                else
                {
                    MultiphaseStatusToolTipEnable = false;
                }
            }
            catch (Exception exception)
            {
                log.Error("ChartVM.cs : LoadMultiphaseDataList : Exception Occurred : unable to get multiphase tooltip information " + exception);
            }
        }
        /// <summary>
        /// Moves the cursor to the clicked time on the change-log surface; the surface must be set.
        /// </summary>
        public void MoveVerticleSliceBaronChangeLogSurfaceClick(Point pixelValue)
        {
            DocumentModel.VerticalLineCursorAxisRange = new DateTime((long)ChangeLogEventPlotter.XAxes[0].GetCurrentCoordinateCalculator().GetDataValue(pixelValue.X));
        }

        /// <summary>
        /// Resets the note flag; LoadUserNoteList sets it back on a match.
        /// </summary>
        public void MouseHoveringOnEmbaddedSurface(Point pixelValue)
        {
            if (UserNoteChartView == null)
            {
                return;
            }
            UserNoteEnableDisable = false;
            LoadUserNoteList(pixelValue);
        }

        /// <summary>
        /// Mouses the hovering on alert surface.
        /// </summary>
        /// <param name="pixelValue">The pixel value.</param>
        public void MouseHoveringOnAlertSurface(Point pixelValue)
        {
            if (AlertGraphPlotter == null)
            {
                return;
            }
            AlertToolTipEnable = false;
            LoadAlertsList(pixelValue);
        }

        public void MouseHoveringOnFlowRangeSurface(Point pixelValue)
        {
            if (FlowRangeGraphPlotter == null)
            {
                return;
            }
            LoadFlowRangeDataList(pixelValue);
        }

        public void MouseHoveringOnMultiphaseSurface(Point pixelValue)
        {
            if (MultiPhaseGraphPlotter == null)
            {
                return;
            }
            LoadMultiphaseDataList(pixelValue);
        }

        /// <summary>
        /// Loads the alarm log and auditiItem.
        /// </summary>
        /// <param name="axisRange">The axis range.</param>
        private void LoadAlertItemAndChangeLogEvents(DateTime axisRange)
        {
            LoadAlertItems(axisRange);
            LoadAlaramItems(axisRange);
        }

        /// <summary>
        /// Loads the Alert items.
        /// </summary>
        private void LoadAlertItems(DateTime axisRange)
        {
            if (AlarmLogDateTimeList.Count > 0 && axisRange != default(DateTime))
            {
                AlertAnnotaionData = null;
                DateTime minusASecond = axisRange.AddMinutes(-1);
                DateTime addASecond = axisRange.AddMinutes(1);
                DateTime alarmItem = default(DateTime);
                AlarmLogDateTimeList.ForEach(date =>
                {
                    if (Math.Abs((Convert.ToDateTime(date).Subtract(axisRange)).TotalSeconds) < 2 || (Math.Abs((Convert.ToDateTime(date).Subtract(minusASecond)).TotalSeconds) < 2) || (Math.Abs((Convert.ToDateTime(date).Subtract(addASecond)).TotalSeconds) < 2))
                    {
                        alarmItem = Convert.ToDateTime(date);
                    }
                });
                // When alarms exist but none match, AlertAnnotaionData stays null.
                if (alarmItem != default(DateTime))
                {
                    int alarmIndex = AlarmLogDateTimeList.FindIndex(alrm => Convert.ToDateTime(alrm) == alarmItem);
                    if (alarmIndex != -1)
                    {
                        DataRow alarmRow = DocumentModel.AlaramLogTable.Rows[alarmIndex];
                        if (alarmRow != null)
                        {
                            AlertAnnotaionData = new AnnotaionDataItems(

                                                                        alarmRow.ItemArray[1].ToString(),
                                                                        alarmRow.ItemArray[2].ToString(),
                                                                        "",
                                                                        alarmRow.ItemArray[0].ToString());
                            Eventaggregator.GetEvent<SlectedIndexofAlert>().Publish(AlertAnnotaionData);
                        }
                    }
                }
            }
            else
            {
                AlertsNotAvailable = ResourceProvider.GetString("NotAvailable");
                AlertAnnotaionData = new AnnotaionDataItems(AlertsNotAvailable);
            }
        }
        /// <summary>
        /// Loads the audit trails.
        /// </summary>
        private void LoadAlaramItems(DateTime axisRange)
        {
            if (AuditTrailDateTimeList.Count > 0 && axisRange != default(DateTime))
            {
                AuditTrailAnnotaionData = null;
                DateTime minusASecond = axisRange.AddMinutes(-1);
                DateTime addASecond = axisRange.AddMinutes(1);
                DateTime changeLogItem = default(DateTime);
                AuditTrailDateTimeList.ForEach(date =>
                {
                    if (Math.Abs((Convert.ToDateTime(date).Subtract(axisRange)).TotalSeconds) < 2 || (Math.Abs((Convert.ToDateTime(date).Subtract(minusASecond)).TotalSeconds) < 2) || (Math.Abs((Convert.ToDateTime(date).Subtract(addASecond)).TotalSeconds) < 2))
                    {
                        changeLogItem = Convert.ToDateTime(date);
                    }
                });

                if (changeLogItem != default(DateTime))
                {
                    int auditIndex = AuditTrailDateTimeList.FindIndex(changeLog => Convert.ToDateTime(changeLog) == changeLogItem);
                    if (auditIndex != -1 && DocumentModel.AuditTrailTable != null)
                    {
                        DataRow auditRow = DocumentModel.AuditTrailTable.Rows[auditIndex];
                        if (auditRow != null)
                        {
                            AuditTrailAnnotaionData = new ChangeLogAnnotaionDataItems(
                                                                                    auditRow.ItemArray[2].ToString(),
                                                                                    "Old Value : " + auditRow.ItemArray[3].ToString(),
                                                                                    "New Value : " + auditRow.ItemArray[4].ToString(),
                                                                                    "Unit : " + auditRow.ItemArray[5].ToString(),
                                                                                    "",
                                                                                    auditRow.ItemArray[0].ToString());
                            Eventaggregator.GetEvent<SelectedIndexofChangLog>().Publish(AuditTrailAnnotaionData);
                        }
                    }
                }
            }
            else
            {
                ChangeLogNotAvailable = ResourceProvider.GetString("NotAvailable");
                AuditTrailAnnotaionData = new ChangeLogAnnotaionDataItems("Not Available");
            }
        }

        /// <summary>
        /// Defaults to true. The save dialog sets it to false and the copy commands set it to true,
        /// which decides whether exports go to a file or the clipboard.
        /// </summary>
        private bool _IsCopytoClipBoard = true;
        /// <summary>
        /// Loads the change log event with pixel.
        /// </summary>
        private void LoadChangeLogEventWithPixel()
        {
            if (DocumentModel != null && DocumentModel.IsChangeLogChecked == false)
            {
                EnableChangeLogGraph(false);
            }
            if (ChangeLogEventPlotter != null)
            {
                if (ChangeLogEventPlotter.RenderableSeries.Count > 0 && DocumentModel.IsChangeLogChecked == true)
                {
                    // The surface must have at least one annotation, and the first one is taken as
                    // the slice line.
                    VerticalLineAnnotation firstSeries = ChangeLogEventPlotter.Annotations[0] as VerticalLineAnnotation;
                    if (firstSeries != null)
                    {
                        IComparable sliceValue = firstSeries.X1;
                        IAxis xAxis = firstSeries.XAxis;
                        IAnnotation verticalSliceX2 = GraphPlotter.Annotations.AsEnumerable<IAnnotation>().FirstOrDefault(I => I is ExtendedVerticalLineAnnotation);
                        if (verticalSliceX2 != null)
                        {
                            Point Pixel = (verticalSliceX2 as ExtendedVerticalLineAnnotation).XYCordinate(sliceValue, xAxis);

                            var results = this.ChangeLogEventPlotter.RenderableSeries[0].HitTest(Pixel, true);
                            SeriesInfo seriesInfo = this.ChangeLogEventPlotter.RenderableSeries[0].GetSeriesInfo(results);
                            IDataSeries currentSeries = this.ChangeLogEventPlotter.RenderableSeries[0].DataSeries;
                            if (seriesInfo.XValue != null && currentSeries.XValues.Count > 0)
                            {
                                DateTime chartpointValue = (DateTime)seriesInfo.XValue;
                                // Value 1 means an event marker, since CreateDataSeries plots
                                // every log entry at 1.0. The marker must also lie inside the
                                // visible range.
                                if (seriesInfo.Value == 1 && XVisibleRange.IsValueWithinRange(chartpointValue))
                                {
                                    var index = seriesInfo.DataSeriesIndex;
                                    DateTime vSliceActualValue = Convert.ToDateTime(sliceValue);
                                    DateTime checkPointMinus = vSliceActualValue.AddSeconds(-10);
                                    DateTime checkPointAdd = vSliceActualValue.AddSeconds(10);
                                    DateTime auditTimeSeries = Convert.ToDateTime(currentSeries.XValues[index]);
                                    // The marker must be within 10 seconds of the slice time,
                                    // inclusive.
                                    bool dateTimeCompare = (auditTimeSeries.CompareTo(checkPointMinus) >= 0) && !(auditTimeSeries.CompareTo(checkPointAdd) > 0);
                                    if (index != -1 && dateTimeCompare)
                                    {
                                        if (DocumentModel.AuditTrailTable != null && index < DocumentModel.AuditTrailTable.Rows.Count)
                                        {
                                            DataRow auditRow = DocumentModel.AuditTrailTable.Rows[index];
                                            if (auditRow != null)
                                            {
                                                AuditTrailAnnotaionData = new ChangeLogAnnotaionDataItems(
                                                                                        auditRow.ItemArray[2].ToString(),
                                                                                        "Old Value : " + auditRow.ItemArray[3].ToString(),
                                                                                        "New Value : " + auditRow.ItemArray[4].ToString(),
                                                                                        "Unit : " + auditRow.ItemArray[5].ToString(),
                                                                                        "",
                                                                                        auditRow.ItemArray[0].ToString());
                                                Eventaggregator.GetEvent<SelectedIndexofChangLog>().Publish(AuditTrailAnnotaionData);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Eventaggregator.GetEvent<DeselectIndexofChangLog>().Publish(false);
                                    }
                                }
                                else
                                {
                                    Eventaggregator.GetEvent<DeselectIndexofChangLog>().Publish(false);
                                }
                            }
                        }
                    }
                }
            }
           
           
        }

        /// <summary>
        /// Builds the flow-range readout for the slice time, taken from the slice line or else from
        /// the document cursor. It uses the stroke of the first series that covers that time, or
        /// the default readout when none does.
        /// </summary>
        public void LoadFlowRangeWithPixel(string pixelValue)
        {
            if (FlowRangeGraphPlotter != null && FlowRangeGraphPlotter.RenderableSeries.Count > 0)
            {
                VerticalLineAnnotation dvLine = FlowRangeGraphPlotter.Annotations[0] as VerticalLineAnnotation;
                if (dvLine != null)
                {
                    DateTime flowRangeDateTimeAnnotation;
                    IComparable sliceValue;
                    if (dvLine.X1 != null)
                    {
                        sliceValue = dvLine.X1;
                    }
                    else
                    {
                        sliceValue = DocumentModel.VerticalLineCursorAxisRange;
                    }
                    DateTime.TryParse(sliceValue.ToString(), out flowRangeDateTimeAnnotation);
                    var currentSeries = GetOrCreateDataSeries(new PlottableData() { VariableLabel = "FlowRangeValue", VariableName = "FlowRangeValue", TableName = "ProLinkData" });
                    if (Convert.ToDateTime(currentSeries.XMax) >= flowRangeDateTimeAnnotation && Convert.ToDateTime(currentSeries.XMin) <= flowRangeDateTimeAnnotation)
                    {
                        for (var q = 0; q < FlowRangeGraphPlotter.RenderableSeries.Count; q++)
                        {
                            DateTime maxXTime;
                            DateTime.TryParse(FlowRangeGraphPlotter.RenderableSeries[q].DataSeries.XMax.ToString(), out maxXTime);
                            DateTime minXTime;
                            DateTime.TryParse(FlowRangeGraphPlotter.RenderableSeries[q].DataSeries.XMin.ToString(), out minXTime);
                            if (maxXTime >= flowRangeDateTimeAnnotation && minXTime <= flowRangeDateTimeAnnotation)  // to check the max and the pixel value
                            {
                                var currentColor = FlowRangeGraphPlotter.RenderableSeries[q].Stroke;
                                FlowRangeAnnotaionData = new FlowHistoryAnnotaionDataItems(ResourceProvider, "Flow Range", "FlowRangeValue", string.Empty, string.Empty, DocumentModel.IsFlowRangeChecked, sliceValue.ToString(), currentColor);
                                return;
                            }
                        }
                    }
                }
            }
         FlowRangeAnnotaionData = new FlowHistoryAnnotaionDataItems(ResourceProvider, "Flow Range", DocumentModel.IsFlowRangeChecked);
        }

        /// <summary>
        /// Multiphase version of LoadFlowRangeWithPixel.
        /// </summary>
        public void LoadMultiPhaseWithPixel(string pixelValue)
        {
            if (MultiPhaseGraphPlotter != null && MultiPhaseGraphPlotter.RenderableSeries.Count > 0)
            {
                VerticalLineAnnotation dvLine = MultiPhaseGraphPlotter.Annotations[0] as VerticalLineAnnotation;
                if (dvLine != null)
                {
                    DateTime multiPhaseDataTimeAnnotation;
                    IComparable sliceValue;
                    if (dvLine.X1 != null)
                    {
                        sliceValue = dvLine.X1;
                    }
                    else
                    {
                        sliceValue = DocumentModel.VerticalLineCursorAxisRange;
                    }
                    DateTime.TryParse(sliceValue.ToString(), out multiPhaseDataTimeAnnotation);
                    var currentSeries = GetOrCreateDataSeries(new PlottableData() { VariableLabel = "MultiphaseflowValue", VariableName = "MultiphaseflowValue", TableName = "ProLinkData" });
                    if (Convert.ToDateTime(currentSeries.XMax) >= multiPhaseDataTimeAnnotation && Convert.ToDateTime(currentSeries.XMin) <= multiPhaseDataTimeAnnotation)
                    {
                        for (var q = 0; q < MultiPhaseGraphPlotter.RenderableSeries.Count; q++)
                        {
                            DateTime maxXTime;
                            DateTime.TryParse(MultiPhaseGraphPlotter.RenderableSeries[q].DataSeries.XMax.ToString(), out maxXTime);
                            DateTime minXTime;
                            DateTime.TryParse(MultiPhaseGraphPlotter.RenderableSeries[q].DataSeries.XMin.ToString(), out minXTime);
                            if (maxXTime >= multiPhaseDataTimeAnnotation && minXTime <= multiPhaseDataTimeAnnotation)  // to check the max and the pixel value
                            {
                                var currentColor = MultiPhaseGraphPlotter.RenderableSeries[q].Stroke;
                                MultiPhaseAnnotaionData = new FlowHistoryAnnotaionDataItems(ResourceProvider, "Multiphase", "MultiphaseflowValue", string.Empty, string.Empty, DocumentModel.IsMultiphaseChecked, sliceValue.ToString(), currentColor);
                                return;
                            }
                        }
                    }
                }
            }
         MultiPhaseAnnotaionData = new FlowHistoryAnnotaionDataItems(ResourceProvider, "Multiphase", DocumentModel.IsMultiphaseChecked);
        }
        /// <summary>
        /// Loads the alert log with pixel.
        /// </summary>
        private void LoadAlertLogWithPixel()
        {
            if (!DocumentModel.IsAlertChecked)
            {
                EnableAlertGraph(false);
            }

            if (AlertGraphPlotter != null)
            {
                if (AlertGraphPlotter.RenderableSeries.Count > 0 && DocumentModel.IsAlertChecked)
                {
                    VerticalLineAnnotation firstSeries = AlertGraphPlotter.Annotations[0] as VerticalLineAnnotation;
                    if (firstSeries != null)
                    {
                        IComparable sliceValue = firstSeries.X1;
                        IAxis xAxis = firstSeries.XAxis;
                        IAnnotation verticalSliceX2 = GraphPlotter.Annotations.AsEnumerable<IAnnotation>().FirstOrDefault(I => I is ExtendedVerticalLineAnnotation);
                        if (verticalSliceX2 != null)
                        {
                            Point Pixel = (verticalSliceX2 as ExtendedVerticalLineAnnotation).XYCordinate(sliceValue, xAxis);

                            var results = this.AlertGraphPlotter.RenderableSeries[0].HitTest(Pixel, true);
                            SeriesInfo seriesInfo = this.AlertGraphPlotter.RenderableSeries[0].GetSeriesInfo(results);
                            IDataSeries currentSeries = this.AlertGraphPlotter.RenderableSeries[0].DataSeries;
                            if (seriesInfo.XValue != null && currentSeries.XValues.Count > 0)
                            {
                                DateTime chartpointValue = (DateTime)seriesInfo.XValue;
                                if (seriesInfo.Value == 1 && XVisibleRange.IsValueWithinRange(chartpointValue))
                                {
                                    var index = seriesInfo.DataSeriesIndex;
                                    DateTime vSliceActualValue = Convert.ToDateTime(sliceValue);
                                    DateTime checkPointMinus = vSliceActualValue.AddSeconds(-10);
                                    DateTime checkPointAdd = vSliceActualValue.AddSeconds(10);
                                    DateTime alertTimeSeries = Convert.ToDateTime(currentSeries.XValues[index]);
                                    bool dateTimeCompare = (alertTimeSeries.CompareTo(checkPointMinus) >= 0) && !(alertTimeSeries.CompareTo(checkPointAdd) > 0);
                                    if (index != -1 && dateTimeCompare)
                                    {
                                        if (DocumentModel.AlaramLogTable != null && index < DocumentModel.AlaramLogTable.Rows.Count)
                                        {
                                            DataRow alarmRow = DocumentModel.AlaramLogTable.Rows[index];
                                            if (alarmRow != null)
                                            {
                                                AlertAnnotaionData = new AnnotaionDataItems(

                                                                                            alarmRow.ItemArray[1].ToString(),
                                                                                            alarmRow.ItemArray[2].ToString(),
                                                                                            "",
                                                                                            alarmRow.ItemArray[0].ToString());
                                                Eventaggregator.GetEvent<SlectedIndexofAlert>().Publish(AlertAnnotaionData);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Eventaggregator.GetEvent<DeselectIndexofAlert>().Publish(false);
                                    }
                                }
                                else
                                {
                                    Eventaggregator.GetEvent<DeselectIndexofAlert>().Publish(false);
                                }
                            }
                        }
                    }
                }
            }
           
        }
        #endregion

        #region AvailabilityOfXAndYAxies
        /// <summary>
        /// Adds the X axis if not exists.
        /// </summary>
        /// <param name="ID">The ID.</param>
        internal void AddXAxisIfNotExists(string ID)
        {
            if (ChartXAxes.GetAxisById(ID, false) == null)
            {
                DateTimeAxis dateTime = new DateTimeAxis
                {
                    AxisAlignment = AxisAlignment.Bottom,
                    TextFormatting = "HH:mm:ss.fff MMM dd",
                    Id = ID
                };
                this.ChartXAxes.Add(dateTime);
            }
        }

        /// <summary>
        /// Adds the Y axis if not exist.
        /// </summary>
        internal void AddYAxisIfNotExist()
        {
            if (GetYAxisById("LeftAxisId") == null)
            {
                NumericAxis axis = new NumericAxis
                {
                    AxisAlignment = AxisAlignment.Left,
                    Id = "LeftAxisId",
                    LabelProvider = new CustomNumericLabelProvider()
                };
                this.ChartYAxes.Add(axis);
            }
            if (GetYAxisById("RightAxisId") == null)
            {
                NumericAxis axis = new NumericAxis
                {
                    AxisAlignment = AxisAlignment.Right,
                    Id = "RightAxisId",
                    TextFormatting = FormatText,
                    AxisTitle = string.Empty,
                    LabelProvider = new CustomNumericLabelProvider(),
                    DrawMajorGridLines = false
                };
                this.ChartYAxes.Add(axis);
            }
        }

        /// <summary>
        /// Gets the Y axis by id.
        /// </summary>
        /// <param name="axisId">string</param>
        /// <returns></returns>
        internal IAxis GetYAxisById(string axisId)
        {
            return this.ChartYAxes.GetAxisById(axisId, false);
        }
        #endregion

        #region EnableDisable Graph
        /// <summary>
        /// Enables the fast data graph.
        /// </summary>
        /// <param name="isFastEnable">if set to <c>true</c> [is fast enable].</param>
        internal void EnableFastDataGraph(bool isFastEnable)
        {
            foreach (IRenderableSeries series in ChartSeries)
            {
                string label = series.DataSeries.SeriesName;
                string orientationName = label.Substring(label.Length - 3);
                if ((!((new string[] { "Max", "Min", "Avg", "STD", "ist" }).Contains(orientationName))) || (_DocumentModel.IsValidTrendFile == true))
                {
                    series.IsVisible = isFastEnable;
                }
            }
        }

        /// <summary>
        /// Enables the tot hist data graph.
        /// </summary>
        /// <param name="isTotEnable">if set to <c>true</c> [is tot enable].</param>
        internal void EnableTotHistDataGraph(bool isTotEnable)
        {
            foreach (IRenderableSeries series in ChartSeries)
            {
                string label = series.DataSeries.SeriesName;
                string orientationName = label.Substring(label.Length - 3);
                if (orientationName.EndsWith("ist") && _DocumentModel.IsValidTrendFile == false)
                {
                    series.IsVisible = isTotEnable;
                }
            }
        }

        /// <summary>
        /// Enables the slow data graph.
        /// </summary>
        /// <param name="isSlowDataEnable">if set to <c>true</c> [is slow data enable].</param>
        internal void EnableSlowDataGraph(bool isSlowDataEnable)
        {
            foreach (IRenderableSeries series in ChartSeries)
            {
                string label = series.DataSeries.SeriesName;
                string orientationName = label.Substring(label.Length - 3);
                if ((new string[] { "Max", "Min", "Avg", "STD" }).Contains(orientationName) && _DocumentModel.IsValidTrendFile == false)
                {
                    series.IsVisible = isSlowDataEnable;
                }
            }
        }

        /// <summary>
        /// Gets the or create data series.
        /// </summary>
        /// <param name="plottableData">The plottable data.</param>
        /// <returns></returns>
        internal IDataSeries<DateTime, double> GetOrCreateDataSeries(PlottableData plottableData)
        {
            IDataSeries<DateTime, double> currentSeries = null;
            if (DataVizDataSet.Instance.DataSetCollection.ContainsKey(plottableData.VariableName))
            {
                return DataVizDataSet.Instance.DataSetCollection[plottableData.VariableName];
            }
            else
            {
                currentSeries = CreateDataSeries(plottableData.VariableName, plottableData.TableName);
                if (currentSeries != null)
                {
                    DataVizDataSet.Instance.DataSetCollection.TryAdd(plottableData.VariableName, currentSeries);
                }
            }
            return currentSeries;
        }

        /// <summary>
        /// Enables the alert graph.
        /// </summary>
        /// <param name="isAlertLogEnable">if set to <c>true</c> [is alert log enable].</param>
        private void EnableAlertGraph(bool isAlertLogEnable)
        {
            if (DocumentModel != null)
            {
                DocumentModel.IsAlertChecked = isAlertLogEnable;
                if (DocumentModel.IsAlertChecked)
                {
                    AlertsNotAvailable = string.Empty;
                }
                else
                {
                    AlertsNotAvailable = ResourceProvider.GetString("NotAvailable");
                    AlertAnnotaionData = new AnnotaionDataItems(AlertsNotAvailable);
                    Eventaggregator.GetEvent<DeselectIndexofAlert>().Publish(false);
                }
            }
        }

        /// <summary>
        /// Enables the change log graph.
        /// </summary>
        /// <param name="isChageLogEnable">if set to <c>true</c> [is chage log enable].</param>
        private void EnableChangeLogGraph(bool isChageLogEnable)
        {
            if (isChageLogEnable)
            {
                ChangeLogNotAvailable = string.Empty;
                AuditTrailAnnotaionData = new ChangeLogAnnotaionDataItems();
            }
            else
            {
                ChangeLogNotAvailable = ResourceProvider.GetString("NotAvailable");
                AuditTrailAnnotaionData = new ChangeLogAnnotaionDataItems(ChangeLogNotAvailable);
                Eventaggregator.GetEvent<DeselectIndexofChangLog>().Publish(false);
            }
        }
        #endregion

        #region CreateDataSeries

        /// <summary>
        /// Creates the data series.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="tableType">Type of the table.</param>
        private IDataSeries<DateTime, double> CreateDataSeries(string variable, string tableType)
        {
            _UnitBasedConversion = new UnitBasedValueConversion(Container, DocumentModel);

            IDataSeries<DateTime, double> dataSeries = new XyDataSeries<DateTime, double>
            {
                SeriesName = variable
            };
            dataSeries.AcceptsUnsortedData = true;
            SetDateTimeRange();
            try
            {
                switch (tableType)
                {
                    case "FastData":
                    case "SlowData":
                    case "TotalizerData":
                        string strTableData = string.Empty;
                        // The column name is wrapped in brackets with any "]" doubled, following
                        // SQLite identifier quoting.
                        string columnName = "[" + variable.Replace("]", "]]") + "]";
                        // ModCom files with an "mS" measurement also select the ms column, so
                        // timestamps get sub-second precision.
                        if (DocumentModel.IsModComFile && DocumentModel.MeasurementVariable.Contains("mS"))
                        {
                            strTableData = string.Format("SELECT datetime(DateTime,'unixepoch') as DateTime,ms,{0} FROM {1} ORDER BY DateTime", columnName, tableType);
                        }
                        else
                        {
                            strTableData = string.Format("SELECT datetime(DateTime,'unixepoch') as DateTime,{0} FROM {1} ORDER BY DateTime", columnName, tableType);
                        }
                        using (SQLiteCommand cmd = new SQLiteCommand(strTableData, DocumentModel.dbConnection))
                        {
                            using (SQLiteDataReader rdr = cmd.ExecuteReader())
                            {
                                while (rdr.Read())
                                {
                                    double value = 0.0;
                                    string testval = rdr.GetValues().Get(variable);
                                    // Text containing a comma is parsed with the alternate
                                    // formatter; otherwise _AssignFormatter is used. Text that
                                    // fails to parse becomes 0.
                                    double.TryParse(testval, NumberStyles.Any, testval.Contains(",") ? AssignFormatter.AssignFormatterForChangedLocale() : _AssignFormatter, out value);  //to check the comma (',') 

                                    DateTime fastTime = default(DateTime);
                                    // ModCom rows join the date text and the ms value with '.' to
                                    // build the time.
                                    if (DocumentModel.IsModComFile && !string.IsNullOrEmpty(testval) && DocumentModel.MeasurementVariable.Contains("mS"))
                                    {
                                        fastTime = Convert.ToDateTime(rdr["DateTime"].ToString() + '.' + rdr["mS"].ToString());
                                        if (_AverageGapInFile.AverageGapInFastData != 0)
                                        {
                                            if (!_AverageGapInFile.CheckValueContainsGapInSeries(fastTime, "fastdata", _PreviousDateTime, _AverageGapInFile.AverageGapInFastData))
                                            {
                                                if (!DocumentModel.MissingData.Contains(variable))
                                                {
                                                    DocumentModel.MissingData.Add(variable);
                                                }
                                                // A gap gets four NaN points at equal fifths of it,
                                                // then the real point. From 10:00:00 to 10:00:10
                                                // that gives NaN at :02, :04, :06 and :08 and the
                                                // value at :10.
                                                double dateDiff = (fastTime - _PreviousDateTime).TotalSeconds / 5;
                                                for (int k = 0; k < 4; k++)
                                                {
                                                    DateTime diffDateTime = _PreviousDateTime.AddSeconds(dateDiff * (k + 1));
                                                    dataSeries.Append(diffDateTime, double.Parse("NaN", System.Globalization.CultureInfo.InvariantCulture)); // to implement gap
                                                }
                                                dataSeries.Append(fastTime, _UnitBasedConversion.ConvertOlderToNewerUnitValue(variable, value));
                                            }
                                            else
                                            {
                                                dataSeries.Append(fastTime, _UnitBasedConversion.ConvertOlderToNewerUnitValue(variable, value));
                                            }
                                        }
                                        else
                                        {
                                            dataSeries.Append(fastTime, _UnitBasedConversion.ConvertOlderToNewerUnitValue(variable, value));
                                        }
                                    }
                                    else if (variable.EndsWith("TotHist") && !string.IsNullOrEmpty(testval))
                                    {
                                        // TotHist variables use the totalizer average gap.
                                        fastTime = Convert.ToDateTime(rdr["DateTime"]);
                                        if (_AverageGapInFile.AverageGapInTotalizerData != 0)
                                        {
                                            if (!_AverageGapInFile.CheckValueContainsGapInSeries(fastTime, "totalizerdata", _PreviousDateTime, _AverageGapInFile.AverageGapInTotalizerData))
                                            {
                                                // In a multi-section file, rows whose time is not in
                                                // the totalizer key set are skipped. continue also
                                                // skips the _PreviousDateTime update, so the next
                                                // row is compared with the last row kept.
                                                if (tableType == "TotalizerData" && DocumentModel.SectionNameAndDateTimeTuple.Count > 1 && DocumentModel._KeyValuePairs.ContainsKey("TotalizerData") && !DocumentModel._KeyValuePairs["TotalizerData"].Contains(fastTime))
                                                {
                                                    if (DocumentModel.SectionNameAndDateTimeTuple.Count > 1)
                                                    {
                                                        continue;
                                                    }
                                                }
                                                else
                                                {
                                                    if (!DocumentModel.MissingData.Contains(variable))
                                                    {
                                                        DocumentModel.MissingData.Add(variable);
                                                    }
                                                    double dateDiff = (fastTime - _PreviousDateTime).TotalSeconds / 5;
                                                    for (int k = 0; k < 4; k++)
                                                    {
                                                        DateTime diffDateTime = _PreviousDateTime.AddSeconds(dateDiff * (k + 1));
                                                        dataSeries.Append(diffDateTime, double.Parse("NaN", System.Globalization.CultureInfo.InvariantCulture)); // to implement gap
                                                    }
                                                    dataSeries.Append(fastTime, _UnitBasedConversion.ConvertOlderToNewerUnitValue(variable, value));
                                                }
                                            }
                                            else
                                            {
                                                dataSeries.Append(fastTime, _UnitBasedConversion.ConvertOlderToNewerUnitValue(variable, value));
                                            }
                                        }
                                        else
                                        {
                                            dataSeries.Append(fastTime, _UnitBasedConversion.ConvertOlderToNewerUnitValue(variable, value));
                                        }
                                    }
                                    else if (!string.IsNullOrEmpty(testval))
                                    {
                                        fastTime = Convert.ToDateTime(rdr["DateTime"]);
                                        // Slow-data rows use the slow average gap, with the same
                                        // section skip and NaN gap filling.
                                        if (tableType == "SlowData" && _AverageGapInFile.AverageGapinSlowData != 0)
                                        {
                                            if (!_AverageGapInFile.CheckValueContainsGapInSeries(fastTime, "slowdata", _PreviousDateTime, _AverageGapInFile.AverageGapinSlowData))
                                            {
                                                if (tableType == "SlowData" && DocumentModel.SectionNameAndDateTimeTuple.Count > 1 && DocumentModel._KeyValuePairs.ContainsKey("SlowData") && !DocumentModel._KeyValuePairs["SlowData"].Contains(fastTime))
                                                {
                                                    if (DocumentModel.SectionNameAndDateTimeTuple.Count > 1)
                                                    {
                                                        continue;
                                                    }
                                                }
                                                else
                                                {
                                                    if (!DocumentModel.MissingData.Contains(variable))
                                                    {
                                                        DocumentModel.MissingData.Add(variable);
                                                    }
                                                    double dateDiff = (fastTime - _PreviousDateTime).TotalSeconds / 5;
                                                    for (int k = 0; k < 4; k++)
                                                    {
                                                        DateTime diffDateTime = _PreviousDateTime.AddSeconds(dateDiff * (k + 1));
                                                        dataSeries.Append(diffDateTime, double.Parse("NaN", System.Globalization.CultureInfo.InvariantCulture)); // to implement gap
                                                    }
                                                    dataSeries.Append(fastTime, _UnitBasedConversion.ConvertOlderToNewerUnitValue(variable, value));
                                                }

                                            }
                                            else
                                            {
                                                dataSeries.Append(fastTime, _UnitBasedConversion.ConvertOlderToNewerUnitValue(variable, value));
                                            }
                                        }
                                        else if (tableType == "FastData" && _AverageGapInFile.AverageGapInFastData != 0)
                                        {
                                            if (!_AverageGapInFile.CheckValueContainsGapInSeries(fastTime, "fastdata", _PreviousDateTime, _AverageGapInFile.AverageGapInFastData))
                                            {
                                                if (tableType == "FastData" && DocumentModel.SectionNameAndDateTimeTuple.Count > 1 && DocumentModel._KeyValuePairs.ContainsKey("FastData") && !DocumentModel._KeyValuePairs["FastData"].Contains(fastTime))
                                                {
                                                    if (DocumentModel.SectionNameAndDateTimeTuple.Count > 1)
                                                    {
                                                        continue;
                                                    }
                                                }
                                                else
                                                {
                                                    if (!DocumentModel.MissingData.Contains(variable))
                                                    {
                                                        DocumentModel.MissingData.Add(variable);
                                                    }
                                                    double dateDiff = (fastTime - _PreviousDateTime).TotalSeconds / 5;
                                                    for (int k = 0; k < 4; k++)
                                                    {
                                                        DateTime diffDateTime = _PreviousDateTime.AddSeconds(dateDiff * (k + 1));
                                                        dataSeries.Append(diffDateTime, double.Parse("NaN", System.Globalization.CultureInfo.InvariantCulture)); // to implement gap
                                                    }
                                                    dataSeries.Append(fastTime, _UnitBasedConversion.ConvertOlderToNewerUnitValue(variable, value));
                                                }
                                            }
                                            else
                                            {
                                                dataSeries.Append(fastTime, _UnitBasedConversion.ConvertOlderToNewerUnitValue(variable, value));
                                            }
                                        }
                                        else
                                        {
                                            // With no average gap, multiple sections and no
                                            // section tab click, rows outside the table's key set
                                            // are dropped. The indexer requires that key set to
                                            // exist.
                                            if (DocumentModel.SectionNameAndDateTimeTuple.Count > 1 && !DocumentModel.SectionTabClick)
                                            {
                                                switch (tableType)
                                                {
                                                    case "FastData":
                                                        if (!DocumentModel._KeyValuePairs["FastData"].Contains(fastTime) && DocumentModel.SectionNameAndDateTimeTuple.Count > 1) { continue; } break;
                                                    case "SlowData":
                                                        if (!DocumentModel._KeyValuePairs["SlowData"].Contains(fastTime) && DocumentModel.SectionNameAndDateTimeTuple.Count > 1) { continue; } break;
                                                    case "TotalizerData":
                                                        if (!DocumentModel._KeyValuePairs["TotalizerData"].Contains(fastTime) && DocumentModel.SectionNameAndDateTimeTuple.Count > 1) { continue; } break;
                                                }
                                            }

                                            // A literal "nan" value records the variable in
                                            // NanData and appends NaN points instead of the value,
                                            // which breaks the line there.
                                            if (testval.ToLower() == "nan")
                                            {
                                                if (!DocumentModel.NanData.Contains(variable))
                                                {
                                                    DocumentModel.NanData.Add(variable);
                                                }
                                                double dateDiff = (fastTime - _PreviousDateTime).TotalSeconds / 5;
                                                for (int k = 0; k < 4; k++)
                                                {
                                                    DateTime diffDateTime = _PreviousDateTime.AddSeconds(dateDiff);
                                                    dataSeries.Append(diffDateTime, double.Parse("NaN", System.Globalization.CultureInfo.InvariantCulture)); // to implement gap
                                                }
                                            }
                                            else
                                            {
                                                dataSeries.Append(fastTime, _UnitBasedConversion.ConvertOlderToNewerUnitValue(variable, value));
                                            }
                                        }
                                    }
                                    else if (string.IsNullOrEmpty(testval))
                                    {
                                        // Empty values only record the variable as missing;
                                        // nothing is appended.
                                        if (!DocumentModel.MissingData.Contains(variable))
                                        {
                                            DocumentModel.MissingData.Add(variable);
                                        }
                                    }
                                    _PreviousDateTime = fastTime;
                                }
                            }
                        }
                        break;
                    case "AuditTrail":
                        Eventaggregator.GetEvent<UpdatePlottedString>().Publish("AuditTrail");
                        // Audit times between the document's start and end, as epoch seconds, each
                        // plotted at 1.0 so they show as markers.
                        using (SQLiteCommand cmd = new SQLiteCommand("SELECT datetime(DateTime,'unixepoch') as DateTime " +
                           "FROM AuditTrail where datetime BETWEEN '" + Convert.ToInt64(Convert.ToDateTime(DocumentModel.DateTimeMin).Subtract(new DateTime(1970, 1, 1)).TotalSeconds) + "' and '" + Convert.ToInt64(Convert.ToDateTime(DocumentModel.DateTimeMax).Subtract(new DateTime(1970, 1, 1)).TotalSeconds) + "' ORDER BY DateTime", DocumentModel.dbConnection))
                        {
                            using (SQLiteDataReader rdr = cmd.ExecuteReader())
                            {
                                while (rdr.Read())
                                {
                                    dataSeries.Append(Convert.ToDateTime(rdr["DateTime"]), 1.0);
                                }
                            }
                            return dataSeries;
                        }
                    case "AlarmLog":
                        Eventaggregator.GetEvent<UpdatePlottedString>().Publish("AlarmLog");
                        // Alarm times in the same window, also plotted at 1.0.
                        using (SQLiteCommand cmd = new SQLiteCommand("SELECT datetime(DateTime,'unixepoch') as DateTime " +
                           "FROM AlarmLog where datetime BETWEEN '" + Convert.ToInt64(Convert.ToDateTime(DocumentModel.DateTimeMin).Subtract(new DateTime(1970, 1, 1)).TotalSeconds) + "' and '" + Convert.ToInt64(Convert.ToDateTime(DocumentModel.DateTimeMax).Subtract(new DateTime(1970, 1, 1)).TotalSeconds) + "' ORDER BY DateTime", DocumentModel.dbConnection))
                        {
                            using (SQLiteDataReader rdr = cmd.ExecuteReader())
                            {
                                while (rdr.Read())
                                {
                                    dataSeries.Append(Convert.ToDateTime(rdr["DateTime"]), 1.0);
                                }
                            }
                            return dataSeries;
                        }
                    case "UserNoteTable":
                        Eventaggregator.GetEvent<UpdatePlottedString>().Publish("UserNote");
                        // Note times over the whole table, plotted at 1.0.
                        using (SQLiteCommand cmd = new SQLiteCommand("select datetime(DateTime,'unixepoch') as DateTime From UserNoteTable " +
                           "order by datetime", DocumentModel.dbConnection))
                        {
                            using (SQLiteDataReader rdr = cmd.ExecuteReader())
                            {
                                while (rdr.Read())
                                {
                                    dataSeries.Append(Convert.ToDateTime(rdr["DateTime"]), 1.0);
                                }
                            }
                            return dataSeries;
                        }
                    case "ProLinkData":
                        {
                            // Reads every ProLinkData row. DateTime holds epoch seconds as text
                            // and is turned into a UTC time; rows without it are skipped, and
                            // there is no gap handling.
                            string sql = "select * From ProLinkData order by datetime";
                            double value = 0.0;
                            using (SQLiteCommand cmd = new SQLiteCommand(sql, DocumentModel.dbConnection))
                            {
                                using (SQLiteDataReader rdr = cmd.ExecuteReader())
                                {
                                    while (rdr.Read())
                                    {
                                        NameValueCollection SQLValueCOllection = rdr.GetValues();
                                        string testval = SQLValueCOllection.Get(variable);
                                        string unintString = SQLValueCOllection.Get("DateTime");

                                        if (!string.IsNullOrWhiteSpace(unintString))
                                        {
                                            DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                            DateTime convertedDate = dateTime.AddSeconds(Convert.ToUInt64(unintString));
                                            double.TryParse(testval, NumberStyles.Any, testval.Contains(",") ? AssignFormatter.AssignFormatterForChangedLocale() : _AssignFormatter, out value);
                                            dataSeries.Append(convertedDate, value);
                                        }

                                    }
                                    return dataSeries;
                                }
                            }
                        }
                }
            }
            catch (Exception ex)
            {
                log.Error("ChartVm : CreateDataSeries : Exception Occured" + ex);
            }
            return dataSeries;
        }

        /// <summary>
        /// Sets the date time range.
        /// </summary>
        private void SetDateTimeRange()
        {
            if (_IsFastDataRangeSet == false && DocumentModel != null)
            {
                _FastDataRange.Min = DocumentModel.DateTimeMin;
                _FastDataRange.Max = DocumentModel.DateTimeMax;
                _IsFastDataRangeSet = true;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Loads the annotations.
        /// </summary>
        private void LoadAnnotations()
        {
            Annotations.ToList().ForEach(annotation =>
            {
                if (annotation is UserNoteControl)
                {
                    UserNote note = annotation.DataContext as UserNote;
                    if (note.IsNoteAddedByDataViz)
                    {
                        GraphPlotter.Annotations.Add(annotation);
                        // Each note ID is recorded only once, so later moves do not change the Y
                        // that zoom-extent restores.
                        if (DocumentModel.UserListYPositionChange.FirstOrDefault(item => item.UserNoteID == note.UserNoteID) == null)
                        {
                            DocumentModel.UserListYPositionChange.Add(new UpdatedUserNote()
                            {
                                UserNoteID = note.UserNoteID,
                                Y = note.Y
                            });
                        }
                    }
                }
                else
                {
                    GraphPlotter.Annotations.Add(annotation);
                }
            });
            // The embedded strip is cleared and refilled from EmbaddedAnnotations with file notes,
            // which also enables that graph.
            UserNoteChartView.Annotations.Clear();
            Annotations.ToList().ForEach(userNote =>
            {
                if (userNote is UserNoteControl)
                {
                    UserNote note = userNote.DataContext as UserNote;
                    if (!note.IsNoteAddedByDataViz)
                    {
                        userNote.Y1 = 1;
                        userNote.Y2 = 1;
                        LoadEmbaddedNotes(note);
                    }
                }
            });
            EmbaddedAnnotations.ToList().ForEach(userNote =>
            {
                if (userNote is UserNoteControl)
                {
                    UserNote note = userNote.DataContext as UserNote;
                    if (!note.IsNoteAddedByDataViz)
                    {
                        IsEnableDisableUserNoteGraph = true;
                        userNote.Y1 = 1;
                        userNote.Y2 = 1;
                        UserNoteChartView.Annotations.Add(userNote);
                    }
                }
            });
        }
        #endregion

        /// <summary>
        /// User for marking the chart as dirty.
        /// </summary>
        protected void MarkAsDirty()
        {
            MarkDirty();
            if (DocumentModel != null && !string.IsNullOrEmpty(DocumentModel.DocumentName))
            {
                Eventaggregator.GetEvent<ShellTitleChangeEvent>().Publish(string.Format("{0}*", DocumentModel.DocumentName));
            }
            Eventaggregator.GetEvent<ApplicationModifiedEvent>().Publish(true);
        }

        /// <summary>
        /// Applies a range from another view and keeps the slice cursor inside it, by moving the
        /// cursor just inside the saved zoom or centring it.
        /// </summary>
        private void OnUpdateVisibleAxisRange(DateRange visibleRange)
        {
            if (DocumentModel == null)
            {
                return;
            }
            // Through the setter, SaveChartZoomMin and Max normally match this range already when
            // the clamp below reads them.
            XVisibleRange = visibleRange;
            if (!_XVisibleRange.IsValueWithinRange(DocumentModel.VerticalLineCursorAxisRange) || (DocumentModel.VerticalLineCursorAxisRange == default(DateTime)))
            {
                // This branch runs only when the previous call did not recenter. A cursor before
                // the range goes 5000 ticks after SaveChartZoomMin; a cursor after both saved
                // bounds goes 1000 ticks before SaveChartZoomMax.
                if (isDefaltCursurLoaded)
                {
                    if (_XVisibleRange.Min > DocumentModel.VerticalLineCursorAxisRange)
                    {
                        DocumentModel.VerticalLineCursorAxisRange = new DateTime(DocumentModel.SaveChartZoomMin.Ticks + 5000);
                    }
                    else
                    {
                        if (DocumentModel.SaveChartZoomMin < DocumentModel.VerticalLineCursorAxisRange && DocumentModel.SaveChartZoomMax < DocumentModel.VerticalLineCursorAxisRange)
                        {
                            DocumentModel.VerticalLineCursorAxisRange = new DateTime(DocumentModel.SaveChartZoomMax.Ticks - 1000);
                        }
                    }
                    return;
                }
            }
            isDefaltCursurLoaded = true;
            // Centring needs the default-axis flag and no reopen in progress, and a cursor that is
            // outside the range or unset.
            if ((!_XVisibleRange.IsValueWithinRange(DocumentModel.VerticalLineCursorAxisRange) && _DefaultVerticleAxis && !IsReopenProject) || (DocumentModel.VerticalLineCursorAxisRange == default(DateTime)) && (_DefaultVerticleAxis == true) && (IsReopenProject == false))
            {
                // An unset or maximal range leaves the cursor where it is.
                if (_XVisibleRange.Min == default(DateTime) || _XVisibleRange.Min == DateTime.MaxValue || _XVisibleRange.Max == DateTime.MaxValue)
                {
                    return;
                }
                // Midpoint in ticks: 10:00–12:00 puts the cursor at 11:00.
                double middleOfXRange = (((double)_XVisibleRange.Min.Ticks + (double)_XVisibleRange.Max.Ticks) / 2);
                DocumentModel.VerticalLineCursorAxisRange = new DateTime((Int64)middleOfXRange);
                isDefaltCursurLoaded = false;
                DocumentModel.IsDefaultLoadCursor = false;
            }
        }

        /// <summary>
        /// Detaches from the document, clears series and axes and disposes the plot surfaces.
        /// _GraphSettings is cleared, so reading GraphSettings afterwards throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (DocumentModel != null)
                {
                    DocumentModel.PropertyChanged -= new PropertyChangedEventHandler(DocumentModel_PropertyChanged);
                    this.DocumentModel = null;
                }
                if (this.ChartSeries != null)
                {
                    this.ChartSeries.Clear();
                }
                if (this.AlarmChartSeries != null)
                {
                    this.AlarmChartSeries.Clear();
                }
                if (this.ChangeLogChartSeries != null)
                {
                    this.ChangeLogChartSeries.Clear();
                }
                if (this.FlowRangeChartSeries != null)
                {
                    this.FlowRangeChartSeries.Clear();
                }
                if (this.MultiphaseChartSeries != null)
                {
                    MultiphaseChartSeries.Clear();
                }
                if (this.ChartYAxes != null)
                {
                    this.ChartYAxes.Clear();
                }
                if (this.GraphPlotter != null)
                {
                    this.GraphPlotter.XAxes.Clear();
                    this.GraphPlotter.XAxes = null;
                }
                if (this.GraphPlotter != null && this.GraphPlotter.Annotations != null)
                {
                    this.GraphPlotter.Annotations.Clear();
                    this.GraphPlotter.Annotations = null;
                }
                if (this.GraphPlotter != null && this.GraphPlotter.RenderableSeries != null)
                {
                    this.GraphPlotter.RenderableSeries.Clear();
                    this.GraphPlotter.Dispose();
                    this.GraphPlotter = null;
                }
                if (this.AlertGraphPlotter != null)
                {
                    this.AlertGraphPlotter.RenderableSeries.Clear();
                    this.AlertGraphPlotter.Dispose();
                }
                if (this.ChangeLogEventPlotter != null)
                {
                    this.ChangeLogEventPlotter.RenderableSeries.Clear();
                    this.ChangeLogEventPlotter.Dispose();
                    this.ChangeLogEventPlotter.Dispose();
                }
                k = 0;
                _GraphSettings.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
