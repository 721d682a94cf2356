/*
 * Keeps a small overview chart's time window in step with the document's main chart view, and
 * draws one trend line plus alarm marks from a SQLite file. The MinAxisRange and MaxAxisRange
 * setters are the hub. Zoom buttons, event aggregator messages and Document property changes all
 * assign them. Each setter checks the new bound against the other bound plus SummaryGraphGap,
 * writes the accepted value back to Document.VisibleRangeMin/Max, and may publish
 * SummaryChartVisibleChangedEvent. Data loads asynchronously from the constructor: the first
 * template variable's series is read, gap-filled with NaN points, cached in DataVizDataSet, and
 * then Y1/Y2 are set on the UI thread.
 */
using DVT;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using NLog;
using ProcessViz.Infrastructure;
using SciChart.Charting;
using SciChart.Charting.Model;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace ProcessViz.Desktop
{
    public class SmallSummaryChartVM : BaseViewModel
    {
        #region Global Variables
        /// <summary>
        /// Resolved from the container as "AverageGapInFile"; supplies the per-table average gaps
        /// and the gap test that CreateDataSeries uses to insert NaN points.
        /// </summary>
        public AverageGapInFile _AverageGapInFile;
        readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Last range received through BeyondSummaryVisibleRange; OnZoomOutClick compares its width
        /// with 1.5% of the whole data span.
        /// </summary>
        readonly DateRange _BoxAnnotationXVisibleRange = new DateRange();
        /// <summary>
        /// Fraction of the current window used per zoom step; OnZoomInClick trims half of it from
        /// each end, and OnZoomOutClick widens by half of it after growing the span by 30%.
        /// </summary>
        readonly double ZoomFraction = 0.2296875;
        /// <summary>
        /// While true, UpdateMinAndMaxRangeToAnnotation does not publish
        /// SummaryChartVisibleChangedEvent, so ranges that arrive from the main chart are not sent
        /// back to it.
        /// </summary>
        bool _IsVisibleRangeChangedFromChartVM;
        DateTime _MinAxisRange, _MaxAxisRange;
        AxisCollection _ChartYAxes = new AxisCollection();
        AxisCollection _ChartXAxes = new AxisCollection();
        /// <summary>
        /// _KeyBoardZoom makes the setters skip their ordinary gap-checked branch; each setter
        /// clears it at the end, and so do both zoom buttons.
        /// </summary>
        bool _KeyBoardZoom, _SelectedRange;
        double _Y1, _Y2;
        bool _LoadFromSaveFile;
        /// <summary>
        /// Timestamp of the last row read in CreateDataSeries, kept across rows and across calls so
        /// each new row can be checked for a gap since the one before.
        /// </summary>
        DateTime _PreviousFastDateTime;
        /// <summary>
        /// Culture used to parse stored values that contain no comma.
        /// </summary>
        private readonly System.Globalization.CultureInfo _AssignFormatter;
        /// <summary>
        /// Set by OnZoomExtent so the next setter call takes the double-click branch, which accepts
        /// the value without a gap check and then clears this flag.
        /// </summary>
        private bool _IsMouseDoubleClick;
        #endregion

        #region Properties
        /// <summary>
        /// Left edge of the summary window, bound to the chart's X axis; assignments are validated
        /// rather than stored directly.
        /// </summary>
        public DateTime MinAxisRange
        {
            get
            {
                return _MinAxisRange;
            }
            set
            {
                // After Dispose clears DocumentModel, every assignment is ignored.
                if (DocumentModel == null)
                    return;

                // When a saved zoom maximum exists and the new minimum passes it, the minimum is
                // pulled back to SaveChartZoomMax minus one SummaryGraphGap. Execution then
                // continues into the chain below, which can replace this value again.
                if (value != new DateTime() && DocumentModel.SaveChartZoomMax != new DateTime() && value > DocumentModel.SaveChartZoomMax)
                {
                    _MinAxisRange = DocumentModel.SaveChartZoomMax.AddTicks(-(long)DocumentModel.SummaryGraphGap);
                    UpdateMinAndMaxRangeToAnnotation();
                    OnPropertyChanged("MinAxisRange");
                }

                // A default field means nothing has been stored yet, so the first value is taken
                // as-is. This branch does not write VisibleRangeMin.
                if (_MinAxisRange == new DateTime())
                {
                    _MinAxisRange = value;
                    UpdateMinAndMaxRangeToAnnotation();
                    OnPropertyChanged("MinAxisRange");
                }
                else if (_IsMouseDoubleClick)
                {
                    // Double-click branch (set by OnZoomExtent): the value is accepted with no gap
                    // check, mirrored into Document.VisibleRangeMin, and the flag is cleared so
                    // only one assignment per flag set takes this path.
                    _MinAxisRange = value;
                    DocumentModel.IsVerticleSliceBarEnableDisable = true;
                    DocumentModel.VisibleRangeMin = value;
                    UpdateMinAndMaxRangeToAnnotation();
                    OnPropertyChanged("MinAxisRange");
                    _IsMouseDoubleClick = false;
                    DocumentModel.IsSummaryChartLimit = true;
                }
                else if ((value.AddTicks((long)DocumentModel.SummaryGraphGap) < _MaxAxisRange) && !DocumentModel.IsMinRangeSetManually && !_KeyBoardZoom && !LoadFromSaveFile)
                {
                    // Ordinary change: it is accepted only when at least one SummaryGraphGap still
                    // separates it from the max. Example: max 12:00:00 with a 60 s gap accepts
                    // 11:58:00, since 11:59:00 < 12:00:00, but rejects 11:59:30, which falls
                    // through to the branches below.
                    _MinAxisRange = value;
                    DocumentModel.VisibleRangeMin = value;
                    DocumentModel.IsVerticleSliceBarEnableDisable = true;
                    UpdateMinAndMaxRangeToAnnotation();
                    OnPropertyChanged("MinAxisRange");
                    DocumentModel.IsSummaryChartLimit = true;
                }
                else if (DocumentModel.IsMinRangeSetManually && !LoadFromSaveFile)
                {
                    // Manually entered minimum: accepted under the same gap rule. Either way the
                    // manual flag is cleared, so only one assignment is treated as manual.
                    if (value.AddTicks((long)DocumentModel.SummaryGraphGap) < _MaxAxisRange)
                    {
                        _MinAxisRange = value;
                        DocumentModel.IsVerticleSliceBarEnableDisable = true;
                        DocumentModel.VisibleRangeMin = value;
                        UpdateMinAndMaxRangeToAnnotation();
                        OnPropertyChanged("MinAxisRange");
                        DocumentModel.IsMinRangeSetManually = false;
                        DocumentModel.IsSummaryChartLimit = true;
                    }
                    else
                    {
                        // Rejected manual value: the stored min is placed 1.1 gaps before the
                        // requested value. Example: a 60 s gap (600,000,000 ticks) and a request
                        // of 11:59:30 give 11:58:24. The notification fires only if that differs
                        // from the request.
                        var summaryChartMinMaxDiff = value.Ticks - (long)(DocumentModel.SummaryGraphGap * 1.1);
                        _MinAxisRange = new DateTime(summaryChartMinMaxDiff);
                        DocumentModel.IsVerticleSliceBarEnableDisable = false;
                        if (_MinAxisRange != value)
                            OnPropertyChanged("MinAxisRange");
                        DocumentModel.IsMinRangeSetManually = false;
                        DocumentModel.IsSummaryChartLimit = true;
                    }
                    // VisibleRangeMin receives the raw requested value, even when the stored
                    // minimum was pushed back.
                    DocumentModel.VisibleRangeMin = value;
                    DocumentModel.IsMinRangeSetManually = false;
                }
                else if (LoadFromSaveFile)
                {
                    // Restoring a saved file: same accept-or-push-back rule, but VisibleRangeMin
                    // and IsSummaryChartLimit are left untouched.
                    if (value.AddTicks((long)DocumentModel.SummaryGraphGap) < _MaxAxisRange)
                    {
                        _MinAxisRange = value;
                        DocumentModel.IsVerticleSliceBarEnableDisable = true;
                        UpdateMinAndMaxRangeToAnnotation();
                        OnPropertyChanged("MinAxisRange");
                    }
                    else
                    {
                        var summaryChartMinMaxDiff = value.Ticks - (long)(DocumentModel.SummaryGraphGap * 1.1);
                        _MinAxisRange = new DateTime(summaryChartMinMaxDiff);
                        DocumentModel.IsVerticleSliceBarEnableDisable = false;
                        if (_MinAxisRange != value)
                            OnPropertyChanged("MinAxisRange");
                    }
                }
                else if (DocumentModel.IsSummaryChartLimit)
                {
                    // Fallback for a rejected value while IsSummaryChartLimit is set: the min is
                    // pushed back 1.1 gaps. The limit flag is then cleared, so a further rejected
                    // value changes nothing, and OnZoomInClick stops zooming until an accepted
                    // value sets the flag again.
                    var summaryChartMinMaxDiff = value.Ticks - (long)(DocumentModel.SummaryGraphGap * 1.1);
                    _MinAxisRange = new DateTime(summaryChartMinMaxDiff);
                    DocumentModel.IsVerticleSliceBarEnableDisable = false;
                    if (_MinAxisRange != value)
                        OnPropertyChanged("MinAxisRange");
                    DocumentModel.IsSummaryChartLimit = false;
                    DocumentModel.IsVerticleSliceBarEnableDisable = false;
                }
                // Reached on every assignment after the null check, so a keyboard zoom affects one
                // assignment only.
                _KeyBoardZoom = false;
            }
        }

        /// <summary>
        /// Right edge of the summary window; mirrors MinAxisRange but has no saved-zoom check and
        /// does not touch IsSummaryChartLimit.
        /// </summary>
        public DateTime MaxAxisRange
        {
            get
            {
                return _MaxAxisRange;
            }
            set
            {
                if (DocumentModel == null)
                    return;
                // First assignment is stored as-is without writing VisibleRangeMax.
                if (_MaxAxisRange == new DateTime())
                {
                    _MaxAxisRange = value;
                    UpdateMinAndMaxRangeToAnnotation();
                    OnPropertyChanged("MaxAxisRange");
                }
                else if (_IsMouseDoubleClick)
                {
                    // Double-click branch from OnZoomExtent: accepted with no gap check, written
                    // to VisibleRangeMax, flag cleared.
                    _MaxAxisRange = value;
                    DocumentModel.IsVerticleSliceBarEnableDisable = true;
                    DocumentModel.VisibleRangeMax = value;
                    UpdateMinAndMaxRangeToAnnotation();
                    OnPropertyChanged("MaxAxisRange");
                    _IsMouseDoubleClick = false;
                }
                else if ((value > _MinAxisRange.AddTicks((long)DocumentModel.SummaryGraphGap)) && !DocumentModel.IsMaxRangeSetManually && !_KeyBoardZoom && !LoadFromSaveFile)
                {
                    // Ordinary change is accepted only if it lies more than one SummaryGraphGap
                    // after the current min.
                    _MaxAxisRange = value;
                    DocumentModel.IsVerticleSliceBarEnableDisable = true;
                    DocumentModel.VisibleRangeMax = value;
                    UpdateMinAndMaxRangeToAnnotation();
                    OnPropertyChanged("MaxAxisRange");
                }
                else if (DocumentModel.IsMaxRangeSetManually && !LoadFromSaveFile)
                {
                    // Manual entry: accepted under the gap rule; the manual flag is cleared after
                    // either outcome.
                    if (value > _MinAxisRange.AddTicks((long)DocumentModel.SummaryGraphGap))
                    {
                        _MaxAxisRange = value;
                        DocumentModel.IsVerticleSliceBarEnableDisable = true;
                        DocumentModel.VisibleRangeMax = MaxAxisRange;
                        UpdateMinAndMaxRangeToAnnotation();
                    }
                    else
                    {
                        // Rejected manual value: the max is placed 1.1 gaps after the requested
                        // value, and that adjusted value, not the request, is written to
                        // VisibleRangeMax.
                        var summaryChartMinMaxDiff = value.Ticks + (long)(DocumentModel.SummaryGraphGap * 1.1);
                        _MaxAxisRange = new DateTime(summaryChartMinMaxDiff);
                        DocumentModel.IsVerticleSliceBarEnableDisable = false;
                        DocumentModel.VisibleRangeMax = MaxAxisRange;
                    }

                    OnPropertyChanged("MaxAxisRange");
                    DocumentModel.IsMaxRangeSetManually = false;
                }
                else if (LoadFromSaveFile)
                {
                    // Restoring a saved file: same rule, and VisibleRangeMax is not written.
                    if (value > _MinAxisRange.AddTicks((long)DocumentModel.SummaryGraphGap))
                    {
                        _MaxAxisRange = value;
                        DocumentModel.IsVerticleSliceBarEnableDisable = true;
                        UpdateMinAndMaxRangeToAnnotation();
                    }
                    else
                    {
                        var summaryChartMinMaxDiff = value.Ticks + (long)(DocumentModel.SummaryGraphGap * 1.1);
                        _MaxAxisRange = new DateTime(summaryChartMinMaxDiff);
                        DocumentModel.IsVerticleSliceBarEnableDisable = false;
                    }
                    OnPropertyChanged("MaxAxisRange");
                }
                else
                {
                    // Any other rejected value leaves the max unchanged and only disables the
                    // vertical slice bar.
                    DocumentModel.IsVerticleSliceBarEnableDisable = false;
                }
                // The keyboard-zoom flag is cleared after every assignment.
                _KeyBoardZoom = false;
            }
        }

        public AxisCollection ChartYAxes
        {
            get
            {
                return _ChartYAxes;
            }
            set
            {
                _ChartYAxes = value;
                OnPropertyChanged("ChartYAxes");
            }
        }


        public bool SelectedRange
        {
            get
            {
                return _SelectedRange;
            }
            set
            {
                _SelectedRange = value;
                OnPropertyChanged("SelectedRange");
            }
        }

        public AxisCollection ChartXAxes
        {
            get
            {
                return _ChartXAxes;
            }
            set
            {
                _ChartXAxes = value;
                OnPropertyChanged("ChartXAxes");
            }
        }

        /// <summary>
        /// Upper Y bound; DoSomethingWithUIAsync sets it from the loaded line series and then
        /// raises it by 100000000. Y2 is its lower counterpart.
        /// </summary>
        public double Y1
        {
            get
            {
                return _Y1;
            }
            set
            {
                _Y1 = value;
                OnPropertyChanged("Y1");
            }
        }

        public double Y2
        {
            get
            {
                return _Y2;
            }
            set
            {
                _Y2 = value;
                OnPropertyChanged("Y2");
            }
        }

        /// <summary>
        /// While true, both setters use their load-from-file branches instead of the ordinary and
        /// manual ones.
        /// </summary>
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
        /// Gets or sets the project mode of the model.
        /// </summary>
        protected ProjectMode Mode { get; set; }

        /// <summary>
        /// Gets or sets the Document Model
        /// </summary>
        internal Document DocumentModel { get; private set; }
        /// <summary>
        /// Gets or sets the Chart
        /// </summary>
        public Chart Chart { get; set; }

        /// <summary>
        /// Gets the Collection of SciChart.Charting.Visuals.RenderableSeries.IRenderableSeries
        /// </summary>
        public ObservableCollection<IRenderableSeries> ChartSeries
        {
            // Filled by PlotGraph: the line series is added first, so index 0 is the series
            // DoSomethingWithUIAsync reads, followed by the alarm series if one was obtained.
            get;
            private set;
        }
        /// <summary>
        /// Gets or sets the Dependency IOC Container.
        /// </summary>
        protected IUnityContainer Container { get; set; }

        /// <summary>
        /// Gets or sets the event aggregator.
        /// </summary>
        protected IEventAggregator Eventaggregator { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SmallSummaryChartVM"/> class.
        /// </summary>
        /// <param name="container">IUnityContainer</param>
        /// <param name="eventAggregator">Event aggregator</param>
        /// <param name="chart">Chart Model</param>
        /// <param name="template">Template Instance</param>
        public SmallSummaryChartVM(IUnityContainer container, IEventAggregator eventAggregator, Chart chart, Template template)
        {
            Container = container;
            Eventaggregator = eventAggregator;
            // DocumentModel and _AverageGapInFile must be resolved before OpenSummaryChart,
            // because plotting reads both and the axis setters return early while DocumentModel is
            // null.
            DocumentModel = container.Resolve<Document>("Document");
            _AverageGapInFile = container.Resolve<AverageGapInFile>("AverageGapInFile");
            _AssignFormatter = ProcessViz.Infrastructure.AssignFormatter.AssignIFormatter();
            Chart = chart;
            ChartSeries = new ObservableCollection<IRenderableSeries>();
            // PlotGraph is async void, so the constructor returns before the data has loaded.
            // Event subscriptions are made only after plotting has started.
            OpenSummaryChart(template);
            InitializeEvents();
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Initialize all the required events.
        /// </summary>
        private void InitializeEvents()
        {
            // Routes aggregator messages to the handlers below. None of these subscriptions is
            // removed in Dispose.
            Eventaggregator.GetEvent<ZoomExtentEvent>().Subscribe(value => { OnZoomExtent(); });
            Eventaggregator.GetEvent<ChartVisibleRangeChangedEvent>().Subscribe(value => { OnXAxisVisibleRangeChanged(value); });
            Eventaggregator.GetEvent<BeyondSummaryVisibleRange>().Subscribe(value => { OnBeyondSummaryVisibleRangeChanged(value); });
            Eventaggregator.GetEvent<CheckMinAxisBeyondDateMin>().Subscribe(value => { CheckMinAxisBeyondDateMin(); });
            Eventaggregator.GetEvent<CheckMaxAxisBeyondDateMax>().Subscribe(value => { CheckMaxAxisBeyondDateMax(); });
            // Mirrors Document's visible range into this chart; Dispose unhooks this handler.
            DocumentModel.PropertyChanged += DocumentModel_PropertyChanged;
        }

        /// <summary>
        /// Clamps the right edge to the last timestamp in the data.
        /// </summary>
        private void CheckMaxAxisBeyondDateMax()
        {
            if (MaxAxisRange > DocumentModel.DateTimeMax)
            {
                MaxAxisRange = DocumentModel.DateTimeMax;
            }
        }

        /// <summary>
        /// Clamps the left edge to the first timestamp in the data.
        /// </summary>
        private void CheckMinAxisBeyondDateMin()
        {
            if (MinAxisRange < DocumentModel.DateTimeMin)
            {
                MinAxisRange = DocumentModel.DateTimeMin;
            }
        }

        /// <summary>
        /// Stores the received range's bounds for the zoom-out width check.
        /// </summary>
        private void OnBeyondSummaryVisibleRangeChanged(IRange value)
        {
            _BoxAnnotationXVisibleRange.Max = Convert.ToDateTime(value.Max);
            _BoxAnnotationXVisibleRange.Min = Convert.ToDateTime(value.Min);
        }

        /// <summary>
        /// Method to change the visibe x range
        /// </summary>
        /// <param name="value">Range to update it into DocumentViewer.</param>
        private void OnXAxisVisibleRangeChanged(IRange value)
        {
            try
            {
                // Raising the flag first keeps the assignments below from republishing the main
                // chart's own range. Max is assigned before min, so each setter's gap check
                // compares against the other bound's older or newer value in that order.
                _IsVisibleRangeChangedFromChartVM = true;
                if (value != null)
                {
                    DateTime MaxValue = Convert.ToDateTime(value.Max);
                    DateTime MinValue = Convert.ToDateTime(value.Min);
                    if (MaxAxisRange != MaxValue)
                    {
                        MaxAxisRange = MaxValue;
                    }
                    if (MinAxisRange != MinValue)
                    {
                        MinAxisRange = MinValue;
                    }
                }
                _IsVisibleRangeChangedFromChartVM = false;
            }
            catch (Exception ex)
            {
                log.Debug("SmallSummaryChartVM : OnXAxisVisibleRangeChanged " + ex);
            }
        }

        /// <summary>
        /// Method to update MinRange and MaxRange on detecting the change of its property.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        private void DocumentModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Feeds Document range changes back into the axes. The inequality checks skip the
            // setter when the values already match, which stops a loop if the setter's own write
            // to VisibleRangeMin/Max raises this event again.
            switch (e.PropertyName)
            {
                case "VisibleRangeMax":
                    if (DocumentModel != null && MaxAxisRange != DocumentModel.VisibleRangeMax)
                        MaxAxisRange = DocumentModel.VisibleRangeMax;
                    break;
                case "VisibleRangeMin":
                    if (DocumentModel != null && MinAxisRange != DocumentModel.VisibleRangeMin)
                        MinAxisRange = DocumentModel.VisibleRangeMin;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Method to Open Summary Chart.
        /// </summary>
        /// <param name="template">Template</param>
        private void OpenSummaryChart(Template template)
        {
            // Only the template's first trend variable is charted; a null template or an empty
            // variable list leaves the chart empty.
            if (template != null)
            {
                int i = 0;
                PlottableData firstPlottableData = template.TrendVariables.FirstOrDefault();
                if (firstPlottableData == null)
                    return;
                Chart.TrendVariables.Add(firstPlottableData);
                PlotGraph(firstPlottableData, i);
            }
        }

        /// <summary>
        /// Method to Add X Axis to the Chart.
        /// </summary>
        /// <param name="ID">AxisID</param>
        internal void AddXAxisIfNotExists(string ID)
        {
            // Axes are looked up by Id, so repeated plots share one bottom time axis.
            if (ChartXAxes.GetAxisById(ID) == null)
            {
                var axis = new DateTimeAxis()
                {
                    AxisAlignment = AxisAlignment.Bottom,
                    TextFormatting = "HH:mm:ss MMM dd",
                    Id = ID
                };
                ChartXAxes.Add(axis);
            }
        }

        /// <summary>
        /// Method to add Y Axis to the Chart
        /// </summary>
        /// <param name="ID">Axis ID</param>
        /// <param name="placement">Axis Alignment</param>
        /// <param name="variable">Plottable Data</param>
        internal void AddYAxes(string ID, AxisAlignment placement, PlottableData variable)
        {
            if (variable == null)
                return;

            // A variable named "SlowData" always goes on the left axis, whatever ID was passed.
            if (variable.VariableName == "SlowData")
            {
                ID = "LeftAxisId";
            }
            var axis = new NumericAxis()
            {
                AxisAlignment = placement,
                AxisTitle = variable.VariableLabel,
                Id = ID,
                TextFormatting = "0.0000"
            };

            IAxis FindAxis;
            if (variable.VariableName == "SlowData")
            {
                FindAxis = ChartYAxes.GetAxisById("LeftAxisId");
            }
            else
            {
                FindAxis = ChartYAxes.GetAxisById(ID);
            }
            // An axis is added only when none with that Id exists, so repeated calls do not stack
            // axes.
            if (FindAxis == null)
                ChartYAxes.Add(axis);

        }

        /// <summary>
        /// Method to LoadData from SQLite file.
        /// </summary>
        /// <param name="plottableData">PlottableData</param>
        /// <returns></returns>
        internal async Task<IDataSeries<DateTime, double>> LoadData(PlottableData plottableData)
        {
            // Assigning the data bounds first sets the window to the full file when the fields are
            // still default, before any series is returned.
            MinAxisRange = DocumentModel.DateTimeMin;
            MaxAxisRange = DocumentModel.DateTimeMax;
            // A cached series is reused; otherwise it is read from the database, and
            // CreateDataSeries caches it on success.
            if (DataVizDataSet.Instance.DataSetCollection.ContainsKey(plottableData.VariableName) == true)
            {
                return DataVizDataSet.Instance.DataSetCollection[plottableData.VariableName];
            }
            else
            {
                return await CreateDataSeries(plottableData.VariableName.Trim());
            }
        }

        /// <summary>
        /// Method to Update Minimum and Maximum Values of Axes when the visible range of axes was change
        /// </summary>
        private void UpdateMinAndMaxRangeToAnnotation()
        {
            if (DocumentModel == null)
                return;
            // While the window lies inside the loaded range (or no loaded range is set),
            // publishing is suppressed unless a double-click assignment is in progress. Otherwise
            // the flag keeps its current value, for example true during
            // OnXAxisVisibleRangeChanged.
            if (MinAxisRange > DocumentModel.LoadedChartMin ||
                MaxAxisRange < DocumentModel.LoadedChartMax ||
                DocumentModel.LoadedChartMin == new DateTime() ||
                DocumentModel.LoadedChartMax == new DateTime())
                _IsVisibleRangeChangedFromChartVM = _IsMouseDoubleClick == true ? false : true;
            // An event is published only for a valid window: both bounds set and min before max.
            if (MinAxisRange != new DateTime() && MaxAxisRange != new DateTime() && MinAxisRange < MaxAxisRange)
            {
                if (MinAxisRange <= DocumentModel.VerticalLineCursorAxisRange || MaxAxisRange >= DocumentModel.VerticalLineCursorAxisRange)
                {
                    if (!_IsVisibleRangeChangedFromChartVM)
                        Eventaggregator.GetEvent<SummaryChartVisibleChangedEvent>().Publish(new DateRange(MinAxisRange, MaxAxisRange));
                }
            }
            // The same condition resets the flag, so the suppression applies to this single
            // update.
            if (MinAxisRange > DocumentModel.LoadedChartMin ||
                MaxAxisRange < DocumentModel.LoadedChartMax ||
                DocumentModel.LoadedChartMin == new DateTime() ||
                DocumentModel.LoadedChartMax == new DateTime())
                _IsVisibleRangeChangedFromChartVM = false;
        }

        /// <summary>
        /// Method to plot the graph for DocumentViewer
        /// </summary>
        /// <param name="chartData">PlottableData</param>
        /// <param name="variableCount">Variable Count</param>
        public async void PlotGraph(PlottableData chartData, int variableCount)
        {
            // Both series share the bottom axis; the line uses the left axis and alarm marks use a
            // right axis.
            AddXAxisIfNotExists("BottomAxisId");

            var lineSeries = new FastLineRenderableSeries();

            AddYAxes("LeftAxisId", AxisAlignment.Left, chartData);
            lineSeries.Stroke = Colors.Gray;
            lineSeries.YAxisId = "LeftAxisId";
            lineSeries.XAxisId = "BottomAxisId";
            // This await resumes after the series is obtained; only then are the line series and
            // its data added to ChartSeries.
            var series = await LoadData(chartData);
            lineSeries.DataSeries = series;
            ChartSeries.Add(lineSeries);

            // Alarm entries are plotted from the AlarmLog table as a separate impulse series.
            PlottableData alertData = new PlottableData { VariableName = "AlarmLog", VariableLabel = "AlarmLog", DeviceID = "" };

            var columnSeries = new FastImpulseRenderableSeries();
            AddYAxes("AlertAxisID", AxisAlignment.Right, alertData);
            columnSeries.Stroke = Colors.Red;
            columnSeries.PointMarker = new EllipsePointMarker() { Width = 1.1, Height = 1.1, Fill = Colors.Red };
            columnSeries.YAxisId = "AlertAxisID";
            columnSeries.XAxisId = "BottomAxisId";
            var alertDataSeries = default(SciChart.Charting.Model.DataSeries.IDataSeries);
            // The alarm read runs on the thread pool. CreateAlertDataSeries does not store its
            // result in DataVizDataSet.
            await System.Threading.Tasks.Task.Run(() =>
            {
                alertDataSeries = DataVizDataSet.Instance.DataSetCollection.ContainsKey("AlarmLog") ?
                                  DataVizDataSet.Instance.DataSetCollection["AlarmLog"] :
                                  CreateAlertDataSeries("AlarmLog");
            });
            // The impulse series is added only when an alarm series was obtained.
            if (alertDataSeries != null)
            {
                columnSeries.DataSeries = alertDataSeries;
                ChartSeries.Add(columnSeries);
            }
            // Y1/Y2 are set last, after ChartSeries holds the line series they are computed from.
            await InitializeY1Y2();
        }

        private async Task InitializeY1Y2()
        {
            // Dispatcher.Invoke runs the async method on the UI thread and returns its Task, which
            // is awaited so the caller resumes after Y1/Y2 are set.
            await Application.Current.Dispatcher.Invoke(DoSomethingWithUIAsync);
        }

        private async Task DoSomethingWithUIAsync()
        {
            // Y bounds are recomputed only when the first series has at least one point.
            if (ChartSeries.Count > 0 && ChartSeries[0].DataSeries != null && ChartSeries[0].DataSeries.YValues.Count > 0)
            {
                var LastYValue = (double)ChartSeries[0].DataSeries.YValues[ChartSeries[0].DataSeries.YValues.Count - 1];
                var FirstYValue = (double)ChartSeries[0].DataSeries.YValues[0];
                // A NaN last point makes Y1 100000000 instead of YRange.Max; a NaN first point
                // does the same for Y2 with -100000000. Example: YRange 2.5 to 42.5 with finite
                // ends gives Y1 42.5 and Y2 2.5 before the offsets below.
                Y1 = LastYValue.ToString().ToLower() != "nan" ? (double)ChartSeries[0].DataSeries.YRange.Max : 100000000;
                Y2 = FirstYValue.ToString().ToLower() != "nan" ? (double)ChartSeries[0].DataSeries.YRange.Min : -100000000;
            }
            // These offsets run even when the guard above fails, so they are added to whatever Y1
            // and Y2 held before. Example: Y1 42.5 becomes 100000042.5.
            Y1 = Y1 + 100000000;
            Y2 = Y2 - 100000000;
        }

        /// <summary>
        /// Records each variable at most once: an empty string goes to MissingData, and the three
        /// listed NaN spellings go to NanData. Matching is exact, so other casings such as "Nan"
        /// are not recorded.
        /// </summary>
        private void CheckValueISStringOrNan(string value, string variable)
        {
            switch (value)
            {
                case "":
                    if (!DocumentModel.MissingData.Contains(variable))
                        DocumentModel.MissingData.Add(variable);
                    break;
                case "NaN":
                case "NAN":
                case "nan":
                    if (!DocumentModel.NanData.Contains(variable))
                        DocumentModel.NanData.Add(variable);
                    break;
            }
        }

        private async Task<IDataSeries<DateTime, double>> CreateDataSeries(string variable)
        {
            // Average gaps are computed before any row is read, because the gap test below needs
            // them.
            await _AverageGapInFile.GetAverageGapInData(DocumentModel);
            IDataSeries<DateTime, double> dataCollection = new XyDataSeries<DateTime, double>()
            {
                SeriesName = variable
            };
            // Points are appended without a sort requirement, since NaN fill points are inserted
            // between real rows.
            dataCollection.AcceptsUnsortedData = true;
            string query = null;
            string tableName = null;
            double gapValue = 0;
            // Builds a quoted SQL identifier by doubling embedded quotes. Example: a"b becomes
            // "a""b".
            string column = "\"" + variable.Replace("\"", "\"\"") + "\"";
            try
            {
                // The table is chosen by name suffix: TotHist reads TotalizerData, Value reads
                // ProLinkData, Avg reads SlowData, and anything else reads FastData. Each query
                // converts the unix epoch column to text, drops null or blank values, keeps one
                // row per timestamp, and sorts by time.
                if (variable.EndsWith("TotHist") || variable.EndsWith("Value"))
                {
                    query = variable.EndsWith("TotHist") ? $@"SELECT Distinct DateTime(DateTime,'unixepoch') as DateTime,{column} FROM TotalizerData where {column} IS NOT NULL and TRIM({column}) <> '' group by datetime ORDER BY DateTime" :
                    $@"SELECT Distinct DateTime(DateTime,'unixepoch') as DateTime,{column} FROM ProLinkData where {column} IS NOT NULL and TRIM({column}) <> '' group by datetime ORDER BY DateTime";
                }
                else
                {
                    query = variable.EndsWith("Avg") ? $@"SELECT Distinct DateTime(DateTime,'unixepoch') as DateTime,{column} FROM SlowData where {column} IS NOT NULL and TRIM({column}) <> '' Group by datetime ORDER BY datetime" :
                    $@"SELECT Distinct DateTime(DateTime,'unixepoch') as DateTime,{column} FROM FastData where {column} IS NOT NULL and TRIM({column}) <> '' group by datetime ORDER BY DateTime";
                }
                // Reading and appending happen on a thread-pool thread; the method awaits that
                // work before returning.
                await Task.Run(() =>
                    {
                        using (var cmd = new SQLiteCommand(query, DocumentModel.dbConnection))
                        {
                            try
                            {
                                using (var sqlLiteRd = cmd.ExecuteReader())
                                {
                                    while (sqlLiteRd.Read())
                                    {
                                        double parsedValue = 0;
                                        // GetValues returns the row's values as strings keyed by
                                        // column name, so the value is read by the variable's own
                                        // name.
                                        string value = sqlLiteRd.GetValues()[variable];
                                        // "nan" in any casing becomes double.NaN without calling
                                        // the parser.
                                        if (value.ToLower() == "nan")
                                        {
                                            parsedValue = double.Parse("NaN", CultureInfo.InvariantCulture);
                                        }
                                        else
                                        {
                                            // A comma picks the alternative-locale formatter;
                                            // otherwise the stored culture is used. If TryParse
                                            // fails, the value is 0.
                                            Double.TryParse(value, NumberStyles.Any, value.Contains(",") ? AssignFormatter.AssignFormatterForChangedLocale() : _AssignFormatter, out parsedValue);
                                        }
                                        CheckValueISStringOrNan(value, variable);
                                        // Table name and expected gap are chosen again for each
                                        // row, using lower-case suffix tests, to feed
                                        // CheckValueContainsGapInSeries.
                                        if (variable.ToLower().EndsWith("tothist") || variable.ToLower().EndsWith("value"))
                                        {
                                            tableName = variable.ToLower().EndsWith("tothist") ? "totalizerdata" : "prolinkdata";
                                            gapValue = tableName == "totalizerdata" ? _AverageGapInFile.AverageGapInTotalizerData : _AverageGapInFile.AverageGapInProLinkData;
                                        }
                                        else
                                        {
                                            tableName = variable.ToLower().EndsWith("avg") ? "slowdata" : "fastdata";
                                            gapValue = tableName == "fastdata" ? _AverageGapInFile.AverageGapInFastData : _AverageGapInFile.AverageGapinSlowData;
                                        }
                                        DateTime value2 = Convert.ToDateTime(sqlLiteRd["DateTime"]);

                                        if (variable.EndsWith("TotHist"))
                                        {
                                            // A non-zero totalizer gap, together with a false
                                            // result from CheckValueContainsGapInSeries, marks the
                                            // variable as missing data and pads the interval
                                            // before plotting the row.
                                            if (_AverageGapInFile.AverageGapInTotalizerData != 0 && !_AverageGapInFile.CheckValueContainsGapInSeries(value2, tableName, _PreviousFastDateTime, _AverageGapInFile.AverageGapInTotalizerData))
                                            {
                                                if (!DocumentModel.MissingData.Contains(variable))
                                                    DocumentModel.MissingData.Add(variable);
                                                // The interval since the previous row is split into
                                                // five parts, and NaN points go at the four inner
                                                // marks. Example: previous 10:00:00 and current
                                                // 10:00:50 give NaN points at :10, :20, :30 and :40.
                                                double missingValue2 = (value2 - _PreviousFastDateTime).TotalSeconds / 5;
                                                for (int p = 0; p < 4; p++)
                                                {
                                                    DateTime missingSec = _PreviousFastDateTime.AddSeconds(missingValue2 * (p + 1));
                                                    dataCollection.Append(missingSec, double.Parse("NaN", CultureInfo.InvariantCulture));
                                                }
                                                if (!string.IsNullOrEmpty(value))
                                                    dataCollection.Append(value2, parsedValue);
                                            }
                                            else if (!string.IsNullOrEmpty(value))
                                            {
                                                dataCollection.Append(value2, parsedValue);
                                            }
                                            // The previous timestamp advances on every row,
                                            // including rows with an empty value.
                                            _PreviousFastDateTime = value2;
                                        }
                                        else
                                        {
                                            // Same padding for the other tables using the gapValue
                                            // chosen above. A zero gap turns padding off.
                                            if (gapValue != 0 && !_AverageGapInFile.CheckValueContainsGapInSeries(value2, tableName, _PreviousFastDateTime, gapValue))
                                            {
                                                if (!DocumentModel.MissingData.Contains(variable))
                                                    DocumentModel.MissingData.Add(variable);
                                                double missingValue2 = (value2 - _PreviousFastDateTime).TotalSeconds / 5;
                                                for (int p = 0; p < 4; p++)
                                                {
                                                    DateTime missingSec = _PreviousFastDateTime.AddSeconds(missingValue2 * (p + 1));
                                                    dataCollection.Append(missingSec, double.Parse("NaN", CultureInfo.InvariantCulture));
                                                }
                                                if (!string.IsNullOrEmpty(value))
                                                    dataCollection.Append(value2, parsedValue);
                                            }
                                            else if (!string.IsNullOrEmpty(value))
                                            {
                                                dataCollection.Append(value2, parsedValue);
                                            }
                                            _PreviousFastDateTime = value2;
                                        }

                                    }
                                }
                                // The series is cached only after the reader finishes without an
                                // exception; TryAdd leaves an existing entry for the same name in
                                // place.
                                DataVizDataSet.Instance.DataSetCollection.TryAdd(variable, dataCollection);
                            }
                            catch (Exception ex)
                            {
                                log.Error("SmallSummaryChartVM :: CreateDataSeries : Exception Occured " + ex);
                            }
                        }
                    });
            }
            catch (Exception ex)
            {
                log.Error("SmallSummaryChartVM : CreateDataSeries : Exception Occured " + ex);
            }
            // The series is returned even after an error, possibly empty or partial, and in that
            // case it is not cached.
            return dataCollection;
        }


        /// <summary>
        /// Plots every AlarmLog timestamp as a point at Y = 1, in time order. Exceptions are not
        /// caught here and reach the awaiting PlotGraph.
        /// </summary>
        private IDataSeries<DateTime, double> CreateAlertDataSeries(string variable)
        {
            IDataSeries<DateTime, double> dataCollection = new XyDataSeries<DateTime, double>()
            {
                SeriesName = variable
            };
            string query = @"SELECT datetime(DateTime,'unixepoch') as DateTime FROM AlarmLog ORDER BY DateTime";
            using (var cmd = new SQLiteCommand(query, DocumentModel.dbConnection))
            {
                using (var sqlLiteRd = cmd.ExecuteReader())
                {
                    while (sqlLiteRd.Read())
                    {
                        if (sqlLiteRd["DateTime"] != null)
                            dataCollection.Append(Convert.ToDateTime(sqlLiteRd["DateTime"]), 1);
                    }
                    return dataCollection;
                }
            }

        }

        /// <summary>
        /// Dispose the object of DocumentViewerModel
        /// </summary>
        /// <param name="disposing">bool</param>
        protected override void Dispose(bool disposing)
        {
            // Unhooks from Document and then drops the reference, which turns the axis setters,
            // OnZoomOutClick and OnZoomExtent into no-ops.
            if (disposing)
            {
                DocumentModel.PropertyChanged -= DocumentModel_PropertyChanged;
                DocumentModel = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Method to Decrease half amount of range.
        /// </summary>
        public void OnZoomInClick()
        {
            // Example: a 1000 s window gives 1000 × 0.2296875 / 2 = 114.84375 s trimmed from each
            // end, leaving 770.3125 s. Max is moved before min.
            _KeyBoardZoom = false;
            TimeSpan TotalDuration = _MaxAxisRange - _MinAxisRange;
            double diffInSeconds = TotalDuration.TotalSeconds * ZoomFraction / 2;
            Eventaggregator.GetEvent<ExtendedZoomOperation>().Publish(true);

            // ExtendedZoomOperation is published either way, but the window shrinks only while
            // IsSummaryChartLimit is set.
            if (DocumentModel.IsSummaryChartLimit)
            {
                MaxAxisRange = _MaxAxisRange.AddSeconds(-diffInSeconds);
                MinAxisRange = _MinAxisRange.AddSeconds(diffInSeconds);
            }
        }

        /// <summary>
        /// Pulls the summary window inside the given bounds, max first; a bound already inside is
        /// left alone.
        /// </summary>
        public void SetZoomToMinMaxValue(DateTime XAxisVisibleRangeMin, DateTime XAxisVisibleRangeMax)
        {
            if (MaxAxisRange > XAxisVisibleRangeMax)
            {
                MaxAxisRange = XAxisVisibleRangeMax;
            }
            if (MinAxisRange < XAxisVisibleRangeMin)
            {
                MinAxisRange = XAxisVisibleRangeMin;
            }
        }


        /// <summary>
        /// Method to Increase half amount of range.
        /// </summary>
        /// <param name="XAxisVisibleRangeMin">XAxisVisibleRangeMin</param>
        /// <param name="XAxisVisibleRangeMax">XAxisVisibleRangeMax</param>
        public void OnZoomOutClick(DateTime XAxisVisibleRangeMin, DateTime XAxisVisibleRangeMax)
        {
            if (DocumentModel == null)
                return;
            _KeyBoardZoom = false;
            // Zooming out happens only when the main chart's range reaches past the summary window
            // on at least one side.
            if (XAxisVisibleRangeMin < _MinAxisRange || XAxisVisibleRangeMax > _MaxAxisRange)
            {
                TimeSpan TotalDuration = _MaxAxisRange - _MinAxisRange;
                double diffInSeconds = TotalDuration.TotalSeconds;
                // Width, in ticks, of the last range received through BeyondSummaryVisibleRange.
                double rangeTickDifference = _BoxAnnotationXVisibleRange.Max.Ticks - _BoxAnnotationXVisibleRange.Min.Ticks;
                // Example: a 1000 s window gives (1000 + 300) × 0.2296875 / 2 = 149.296875 s added
                // to each side.
                double chartZoomSeconds = ((diffInSeconds + 0.3 * diffInSeconds) * ZoomFraction / 2);
                // If the stored range is narrower than 1.5% of the data span, the window is not
                // widened and ExtendedZoomOperation(false) is published instead. Example: with 100
                // hours of data the threshold is 1.5 hours.
                if (((DocumentModel.DateTimeMax.Ticks - DocumentModel.DateTimeMin.Ticks) * 0.015) > rangeTickDifference)
                {
                    Eventaggregator.GetEvent<ExtendedZoomOperation>().Publish(false);
                }
                else
                {
                    MaxAxisRange = _MaxAxisRange.AddSeconds(chartZoomSeconds);
                    MinAxisRange = _MinAxisRange.AddSeconds(-chartZoomSeconds);
                }
                // The widened window is then clamped back to the main chart's range.
                if (MaxAxisRange > XAxisVisibleRangeMax)
                {
                    MaxAxisRange = XAxisVisibleRangeMax;
                }
                if (MinAxisRange < XAxisVisibleRangeMin)
                {
                    MinAxisRange = XAxisVisibleRangeMin;
                }
            }
        }

        /// <summary>
        /// Assigning the max first runs its gap check against the current min before the min moves.
        /// </summary>
        public void ZoomOutSummaryChart(DateTime XAxisVisibleRangeMin, DateTime XAxisVisibleRangeMax)
        {
            MaxAxisRange = XAxisVisibleRangeMax;
            MinAxisRange = XAxisVisibleRangeMin;
        }
        /// <summary>
        /// Method to Zoom to FixedMaxZoomRange and FixedMinZoomRange.
        /// </summary>
        void OnZoomExtent()
        {
            // Resets the window to Document's fixed zoom bounds.
            if (DocumentModel == null)
                return;
            if (MaxAxisRange != DocumentModel.FixedMaxZoomRange)
            {
                // The double-click flag is set before each assignment so that the setter skips its
                // gap check and clears the flag; a bound that already matches is left untouched.
                _IsMouseDoubleClick = true;
                MaxAxisRange = DocumentModel.FixedMaxZoomRange;
            }
            if (MinAxisRange != DocumentModel.FixedMinZoomRange)
            {
                _IsMouseDoubleClick = true;
                MinAxisRange = DocumentModel.FixedMinZoomRange;
            }
        }
        #endregion
    }
}
