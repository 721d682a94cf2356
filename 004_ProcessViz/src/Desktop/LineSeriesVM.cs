/*
 * Builds the SciChart series for one chart view: each call adds a colored line for one measured
 * variable, and the first suitable call also adds overlay tracks for alarm log events, flow range,
 * multiphase flow, audit trail or user notes. PlotGraph is the entry point; it plots the variable
 * line and then, based on the loaded file type and on which overlay collections are still empty,
 * calls the private plotters. Each plotter first looks its data up by key in the shared
 * DataVizDataSet.Instance.DataSetCollection and falls back to GetOrCreateDataSeries. The flow
 * range and multiphase plotters split a state column into runs of equal values and hand each run
 * to a public Create…DynamicSeries method, which colors it and adds it to the matching collection.
 * Every series shares the "BottomAxisId" time axis, so PlotGraph creates that axis before anything
 * is plotted.
 */
using DVT;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using NLog;
using ProcessViz.Infrastructure;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Charting.Visuals.RenderableSeries;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace ProcessViz.Desktop
{
    /// <summary>
    /// LineSeriesVM class that handles the mapping between the LineSeriesView(UI element) and LineSeriesVM
    /// </summary>
    public class LineSeriesVM : ChartVM
    {
        /// <summary>
        /// Class-level NLog logger; PlotLineSeries writes its caught exceptions here instead of
        /// rethrowing them.
        /// </summary>
        private readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Initializes a new instance of the <see cref="LineSeriesVM" /> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="chart">The chart.</param>
        public LineSeriesVM(IUnityContainer container, IEventAggregator eventAggregator, Chart chart, Infrastructure.ProjectMode mode, Template template)
            : base(container, eventAggregator, chart, mode, template)
        {

        }

        /// <summary>
        /// Plots the graph.
        /// </summary>
        /// <param name="chartData">The chart data.</param>
        /// <param name="count">The count.</param>
        public override void PlotGraph(PlottableData chartData, int count)
        {
            // Marks the view model usable before any series exist, so the view is enabled even if
            // plotting below fails partway.
            IsEnabled = true;
            // Every series below uses this X axis ID, so the axis must exist before they are
            // added.
            AddXAxisIfNotExists("BottomAxisId");
            PlotLineSeries(chartData, count);
            // The alarm overlay is built at most once per view model because of the
            // empty-collection check, and never for ModCom files.
            if (AlarmChartSeries.Count < 1 && !DocumentModel.IsModComFile)
            {
                PlotAlarmLogAnnotation();
            }

            // Flow range and multiphase bands are drawn together, only for historian data log
            // files, and only while neither collection has content yet.
            if (FlowRangeChartSeries.Count < 1 && MultiphaseChartSeries.Count < 1 && DocumentModel.IsHistorianDataLogFile)
            {
                PlotFlowRangeAnnotation();
                PlotMultiphaseAnnotation();
            }

            // 5700 files get an audit trail track, added once; for every other file type a
            // user-note track is added instead, with no count check, so that branch runs on each
            // call.
            if (DocumentModel.Is5700File)
            { 
                if (ChangeLogChartSeries.Count < 1)
                {
                    PlotAuditTrailAnnotation();
                }
            }
            else
            {
                PlotUserNoteAnnotation();
            }

            //This is to enable the checkbox
            if (DocumentModel != null)
            {
                // Copies the document's fast, slow and totalizer-history check states into the
                // view so the matching checkboxes reflect the loaded document.
                EnableFastDataGraph(DocumentModel.IsFastDataChecked);
                EnableSlowDataGraph(DocumentModel.IsSlowDataChecked);
                EnableTotHistDataGraph(DocumentModel.IsTotHistDataChecked);
            }
        }

        /// <summary>
        /// Plots the line series.
        /// </summary>
        /// <param name="chartData">The chart data.</param>
        /// <param name="variableCount">The count of graph</param>
        private void PlotLineSeries(PlottableData chartData, int variableCount)
        {

            // Totalizer graph settings are set up only when slow, fast and totalizer data all have
            // rows and at most two trend variables are selected.
            if (DocumentModel.SlowDataRowCount > 0 && DocumentModel.FastDataRowCount > 0 && DocumentModel.TotalizerDataRowCount > 0 && Chart.TrendVariables.Count <= 2)
            {
                InitializeTotalizerGraphSettings(Chart.TrendVariables);
            }

            // Defaults used when GraphSettings has no entry for this variable index: AliceBlue
            // stroke and an empty Y axis ID.
            var color = Colors.AliceBlue;
            var yAxisID = "";
            // GraphSettings is keyed by the variable's position passed in as variableCount; e.g.
            // index 1 picks the second configured color and Y axis.
            if (GraphSettings.ContainsKey(variableCount))
            {
                var i = GraphSettings[variableCount];
                color = i.MeasurementVarColor;
                yAxisID = i.YAxisID;
            }

            IAxis axr = GetYAxisById(yAxisID);

            // Axis styling is skipped when no axis matches the ID, but the series is still
            // created.
            if (axr != null)
            {
                axr.AxisTitle = chartData.VariableLabel;
                axr.Visibility = Visibility.Visible;
                // Tick labels take the line's color so the user can tell which axis belongs to
                // which line.
                axr.TickTextBrush = new SolidColorBrush(color);
            }

            try
            {
                // Name, Tag and Uid carry the variable's name, label and unit on the series object
                // itself. ClosedLine draws the line straight across NaN points instead of leaving
                // a gap.
                FastLineRenderableSeries newLineSeries = new FastLineRenderableSeries()
                {
                    Stroke = color,
                    Name = chartData.VariableName,
                    Tag = chartData.VariableLabel,
                    Uid = chartData.VariableUnit,
                    YAxisId = yAxisID,
                    XAxisId = "BottomAxisId",
                    DrawNaNAs = LineDrawMode.ClosedLine,
                    PointMarker = new EllipsePointMarker { Width = 1.1, Height = 1.1 }
                };

                var series = GetOrCreateDataSeries(chartData);
                // A null data series means nothing is added to ChartSeries, though the missing/NaN
                // flags below are still checked.
                if (series != null)
                {
                    newLineSeries.DataSeries = series;
                    // The first series added sets FirstRectColor; every later one overwrites
                    // SecondRectColor, so it ends up holding the most recently plotted line's
                    // color.
                    if (ChartSeries.Count == 0)
                    {
                        FirstRectColor = color;
                    }
                    else
                    {
                        SecondRectColor = color;
                    }

                    ChartSeries.Add(newLineSeries);
                }

                // The Missing and NanData flags only move from the localized "No" to "Yes"; this
                // method never resets them, so one affected variable marks the whole chart.
                if (DocumentModel.MissingData.Contains(chartData.VariableName))
                {
                    if (Missing == ResourceProvider.GetString("No"))
                    {
                        Missing = ResourceProvider.GetString("Yes");
                    }
                }

                if (DocumentModel.NanData.Contains(chartData.VariableName))
                {
                    if (NanData == ResourceProvider.GetString("No"))
                    {
                        NanData = ResourceProvider.GetString("Yes");
                    }
                }

            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so PlotGraph continues with the overlays even
                // if this variable failed.
                log.Error("LineSeriesVM : PlotLineSeries " + ex.Message);
            }
        }

        /// <summary>
        /// Plots the Alarm Log Annotation.
        /// </summary>
        private void PlotAlarmLogAnnotation()
        {
            // Red impulse stems on their own right-hand axis mark each alarm log entry against the
            // shared time axis.
            var alarmLogSeries = new FastImpulseRenderableSeries()
            {
                Stroke = Colors.Red,
                YAxisId = "AlaramRightId",
                XAxisId = "BottomAxisId",
                IsSelected = true,
                PointMarker = new EllipsePointMarker { Width = 1.1, Height = 1.1 },
                RolloverMarkerTemplate = null
            };
            // A cached "AlarmLog" data set is preferred; otherwise the series is loaded from the
            // AlarmLog table.
            var logPointSeries = DataVizDataSet.Instance.DataSetCollection.ContainsKey("AlarmLog") ? DataVizDataSet.Instance.DataSetCollection["AlarmLog"]
                 : GetOrCreateDataSeries(new PlottableData() { VariableLabel = "AlarmLog", VariableName = "AlarmLog", TableName = "AlarmLog" });
            // Empty or missing alarm data adds nothing, so AlarmChartSeries stays empty and a
            // later PlotGraph call will try again.
            if (logPointSeries != null && logPointSeries.Count > 0)
            {
                alarmLogSeries.DataSeries = logPointSeries;
                AlarmChartSeries.Add(alarmLogSeries);
            }
        }

        /// <summary>
        /// Plots the Flow Range Annotation.
        /// </summary>
        private void PlotFlowRangeAnnotation()
        {
            // These are only fallback values; CreateFlowRangeDynamicSeries replaces both for state
            // values 0, 1 and 2.
            Color greenColor = Color.FromRgb(0, 128, 0);
            Brush greenBrush = Brushes.Red;
            var flowRangeColumnSeries = new FastMountainRenderableSeries()
            {
                Fill = Brushes.LightGreen,
                YAxisId = "FlowRangeId",
                XAxisId = "BottomAxisId",
                IsSelected = true,
                PointMarker = new EllipsePointMarker { Width = 1.1, Height = 1.1 },
                RolloverMarkerTemplate = null
            };
            // Collects the timestamps of the current run of equal flow range values; every point
            // gets Y = 1, so each band has the same height and only its color varies.
            var xyDataSeries = new XyDataSeries<DateTime, double>() { SeriesName = "FlowRangeValue" };

            var flowRangeValueSeries = DataVizDataSet.Instance.DataSetCollection.ContainsKey("FlowRangeValue") ? DataVizDataSet.Instance.DataSetCollection["FlowRangeValue"]
                : GetOrCreateDataSeries(new PlottableData() { VariableLabel = "FlowRangeValue", VariableName = "FlowRangeValue", TableName = "ProLinkData" });

            if (flowRangeValueSeries != null)
            {
                // Runs start out assumed to be state 0. If the first value is not 0, a one-point
                // band with state 0 is emitted at the first timestamp.
                var previous = 0.0;
                for (var i = 0; i < flowRangeValueSeries.Count; i++)
                {
                    var y = 0.0;
                    // A value that fails to parse becomes 0 and a time that fails to parse becomes
                    // DateTime.MinValue, because TryParse sets its out argument to the default on
                    // failure.
                    double.TryParse(flowRangeValueSeries.YValues[i].ToString(), out y);
                    DateTime x;
                    DateTime.TryParse(flowRangeValueSeries.XValues[i].ToString(), out x);

                    if (y == previous)
                    {
                        xyDataSeries.Append(x, 1);
                    }
                    else
                    {
                        // The boundary point closes the old run and also opens the new one, so
                        // adjacent bands touch. E.g. values 0,0,1,1,2 at t0..t4 give bands
                        // [t0,t1,t2] for 0, [t2,t3,t4] for 1 and [t4] for 2.
                        xyDataSeries.Append(x, 1);
                        CreateFlowRangeDynamicSeries(flowRangeColumnSeries, xyDataSeries, greenColor, greenBrush, previous);
                        xyDataSeries = new XyDataSeries<DateTime, double>();
                        previous = y;
                        xyDataSeries.Append(x, 1);
                    }
                }

                // Emits the last run, which the loop never closes because no later value differs
                // from it.
                if (xyDataSeries.Count > 0)
                {
                    CreateFlowRangeDynamicSeries(flowRangeColumnSeries, xyDataSeries, greenColor, greenBrush, previous);
                }
            }
        }

        /// <summary>
        /// Plots the Multiphase Annotation.
        /// </summary>
        private void PlotMultiphaseAnnotation()
        {
            // Plays the same role as the flow range template: its yellow fill is never shown,
            // because CreateMultiphaseDynamicSeries builds the series that is actually added.
            var multiPhaseValueList = new FastMountainRenderableSeries()
            {
                Fill = Brushes.Yellow,
                YAxisId = "MultiphaseId",
                XAxisId = "BottomAxisId",
                IsSelected = true,
                PointMarker = new EllipsePointMarker { Width = 1.1, Height = 1.1 },
                RolloverMarkerTemplate = null
            };
            // Run buffer for equal multiphase values, built with the same run-splitting as the
            // flow range plotter, on the MultiphaseId axis.
            var xyDataSeries = new XyDataSeries<DateTime, double>() { SeriesName = "MultiphaseFlowValue" };
            Color greenColor = Color.FromRgb(0, 128, 0);
            Brush greenBrush = Brushes.Red;

            // The key uses the lowercase "flow" spelling, both for the cache lookup and for the
            // ProLinkData column request.
            var multiPhaseValueSeries = DataVizDataSet.Instance.DataSetCollection.ContainsKey("MultiphaseflowValue") ? DataVizDataSet.Instance.DataSetCollection["MultiphaseflowValue"]
                : GetOrCreateDataSeries(new PlottableData() { VariableLabel = "MultiphaseflowValue", VariableName = "MultiphaseflowValue", TableName = "ProLinkData" });

            if (multiPhaseValueSeries != null)
            {
                var previous = 0.0;
                for (var i = 0; i < multiPhaseValueSeries.Count; i++)
                {
                    var y = 0.0;
                    double.TryParse(multiPhaseValueSeries.YValues[i].ToString(), out y);
                    DateTime x;
                    DateTime.TryParse(multiPhaseValueSeries.XValues[i].ToString(), out x);

                    if (y == previous)
                    {
                        xyDataSeries.Append(x, 1);
                    }
                    else
                    {
                        // A change of value closes the current run including this timestamp,
                        // colors it by the old value, and starts a new run at the same timestamp.
                        xyDataSeries.Append(x, 1);
                        CreateMultiphaseDynamicSeries(multiPhaseValueList, xyDataSeries, greenColor, greenBrush, previous);
                        xyDataSeries = new XyDataSeries<DateTime, double>();
                        previous = y;
                        xyDataSeries.Append(x, 1);
                    }
                }

                // Flushes the final run so the band reaches the last sample.
                if (xyDataSeries.Count > 0)
                {
                    CreateMultiphaseDynamicSeries(multiPhaseValueList, xyDataSeries, greenColor, greenBrush, previous);
                }
            }
        }

        /// <summary>
        /// Plots the Audit Trail Annotation.
        /// </summary>
        private void PlotAuditTrailAnnotation()
        {
            // Black impulse stems on the AuditTrailID axis, one per audit trail record.
            var auditTrailSeries = new FastImpulseRenderableSeries()
            {
                Stroke = Colors.Black,
                YAxisId = "AuditTrailID",
                XAxisId = "BottomAxisId",
                PointMarker = new EllipsePointMarker { Width = 1.1, Height = 1.1 },
                RolloverMarkerTemplate = null
            };
            var auditTrailPointSeries = DataVizDataSet.Instance.DataSetCollection.ContainsKey("AuditTrail") ?
                DataVizDataSet.Instance.DataSetCollection["AuditTrail"] : GetOrCreateDataSeries(new PlottableData() { VariableLabel = "AuditTrail", VariableName = "AuditTrail", TableName = "AuditTrail" });

            // Nothing is added when there are no records, so the audit trail is attempted again on
            // the next PlotGraph call.
            if (auditTrailPointSeries != null && auditTrailPointSeries.Count > 0)
            {
                auditTrailSeries.DataSeries = auditTrailPointSeries;
                ChangeLogChartSeries.Add(auditTrailSeries);
            }
        }

        /// <summary>
        /// Plots the User Note Annotation.
        /// </summary>
        private void PlotUserNoteAnnotation()
        {
            // Zero stroke thickness hides the stems, so user notes show only as 1.5-unit markers.
            var userNoteSeries = new FastImpulseRenderableSeries()
            {
                StrokeThickness = 0,
                YAxisId = "UserNoteID",
                XAxisId = "BottomAxisId",
                PointMarker = new EllipsePointMarker { Width = 1.5, Height = 1.5 },
                RolloverMarkerTemplate = null
            };
            var userNotePointSeries = DataVizDataSet.Instance.DataSetCollection.ContainsKey("UserNote") ?
                DataVizDataSet.Instance.DataSetCollection["UserNote"] : GetOrCreateDataSeries(new PlottableData() { VariableLabel = "UserNote", VariableName = "UserNote", TableName = "UserNoteTable" });

            // Attached and added even when the data series is null or empty.
            userNoteSeries.DataSeries = userNotePointSeries;
            UserNoteSeries.Add(userNoteSeries);
        }

        /// <summary>
        /// Creates the flow range dynamic series.
        /// </summary>
        /// <param name="flowRangeColumnSeries">The flow range column series.</param>
        /// <param name="dataSeries">The data series.</param>
        /// <param name="color">The color.</param>
        /// <param name="fill">The fill.</param>
        public void CreateFlowRangeDynamicSeries(FastMountainRenderableSeries flowRangeColumnSeries, XyDataSeries<DateTime, double> dataSeries, Color color, Brush fill, double previous)
        {
            // State 0 is green, 1 is yellow and 2 is gray; any other value keeps the color and
            // fill passed in by the caller.
            if (previous.Equals(0))
            {
                color = DataVizColorConstants.GreenColor;
                fill = (Brush)Application.Current.Resources["GreenGrid"];
            }
            else if (previous.Equals(1))
            {
                color = DataVizColorConstants.YellowColor;
                fill = (Brush)Application.Current.Resources["YellowGrid"];
            }
            else if (previous.Equals(2))
            {
                color = DataVizColorConstants.GrayColor;
                fill = (Brush)Application.Current.Resources["GrayGrid"]; ;
            }

            // A new mountain series is always built here and assigned to the parameter, so the
            // caller's series object is neither used nor changed.
            flowRangeColumnSeries = new FastMountainRenderableSeries()
            {
                Stroke = color,
                Fill = fill,
                YAxisId = "FlowRangeId",
                XAxisId = "BottomAxisId",
                IsSelected = true,
                PointMarker = new EllipsePointMarker { Width = 1.1, Height = 1.1 },
                RolloverMarkerTemplate = null
            };
            flowRangeColumnSeries.DataSeries = dataSeries;
            FlowRangeChartSeries.Add(flowRangeColumnSeries);
        }

        /// <summary>
        /// Creates the multiphase dynamic series.
        /// </summary>
        /// <param name="multiphaseColumnSeries">The multiphase column series.</param>
        /// <param name="dataSeries">The data series.</param>
        /// <param name="color">The color.</param>
        /// <param name="fill">The fill.</param>
        public void CreateMultiphaseDynamicSeries(FastMountainRenderableSeries multiphaseColumnSeries, XyDataSeries<DateTime, double> dataSeries, Color color, Brush fill, double previous)
        {
            // Multiphase states map 0 to green, 1 to yellow and 2 to red; other values keep the
            // caller's color and fill.
            if (previous.Equals(2))
            {
                color = DataVizColorConstants.RedColor;
                fill = (Brush)Application.Current.Resources["RedGrid"];
            }
            else if (previous.Equals(1))
            {
                color = DataVizColorConstants.YellowColor;
                fill = (Brush)Application.Current.Resources["YellowGrid"];
            }
            else if (previous.Equals(0))
            {
                color = DataVizColorConstants.GreenColor;
                fill = (Brush)Application.Current.Resources["GreenGrid"]; ;
            }

            // Builds a fresh mountain series for this one run; each run becomes its own entry in
            // MultiphaseChartSeries.
            multiphaseColumnSeries = new FastMountainRenderableSeries()
            {
                Stroke = color,
                Fill = fill,
                YAxisId = "MultiphaseId",
                XAxisId = "BottomAxisId",
                IsSelected = true,
                PointMarker = new EllipsePointMarker { Width = 1.1, Height = 1.1 },
                RolloverMarkerTemplate = null
            };
            multiphaseColumnSeries.DataSeries = dataSeries;
            MultiphaseChartSeries.Add(multiphaseColumnSeries);
        }
    }
}
