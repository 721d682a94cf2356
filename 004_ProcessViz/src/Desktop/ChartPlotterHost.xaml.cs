/*
 * Hosts a SciChart-based chart view and forwards its keyboard and mouse input to a ChartVM taken
 * from the DataContext. On Loaded it applies localized labels, gives the view model references to
 * the main surface and the alert, change-log, flow-range, multiphase and user-note surfaces, then
 * restores saved or pixel-based overlays. Single clicks on the main chart are delayed by a timer
 * that runs for the system double-click interval, so a double-click can zoom to extent without
 * first moving the vertical slice bar. Hover and click positions on the strip surfaces are
 * measured against the main chart's grid-lines panel before being passed to the view model.
 */
using SOLRELIO.Localization;

using NLog;

using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Model;
using SciChart.Core.Utility.Mouse;
using SciChart.Data.Model;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Timers;
using Cursors = System.Windows.Input.Cursors;
using Color = System.Windows.Media.Color;
using System.Windows.Media.Effects;

namespace ProcessViz.Desktop
{
    /// <summary>
    /// Interaction logic for ChartPlotterHost.xaml
    /// </summary>
    public sealed partial class ChartPlotterHost : UserControl, IDisposable
    {
        private readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A DataContext that is not a ChartVM throws on this cast. A null DataContext gives null,
        /// which then fails at the first member access.
        /// </summary>
        private ChartVM ViewModel => (ChartVM)DataContext;

        /// <summary>
        /// Raised after a left-button release on the control, with true when no annotation on the
        /// main chart is selected.
        /// </summary>
        public event EventHandler<bool> FocusChanged;

        private IResourceProvider _ResourseProvider;

        /// <summary>
        /// Periodic timer that completes a pending single click. It fires on a thread-pool thread,
        /// so its handler marshals to the UI thread.
        /// </summary>
        private Timer _Timer;
        /// <summary>
        /// Set by an odd-numbered single click and cleared by the timer tick or by a double-click.
        /// </summary>
        private bool _IsSingleCliked;
        /// <summary>
        /// Counts first clicks since the last reset. Only odd values arm a pending single click.
        /// </summary>
        private int ClickCount;
        private Point _MouseSingleClickPt;

        public ChartPlotterHost()
        {
            InitializeComponent();
            this.Loaded += ChartPlotterHost_Loaded;

            this.PreviewKeyDown += HandleKeyDown;

            // The interval is the system double-click time in milliseconds. The timer auto-resets
            // and starts running immediately, so ticks with no pending click do nothing.
            _Timer = new Timer(System.Windows.Forms.SystemInformation.DoubleClickTime)
            {
                AutoReset = true,
                Enabled = true
            };

            _Timer.Elapsed += _Timer_Elapsed;
            GraphPlotter.Focus();
        }

        private void _Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Invoke blocks the timer thread until the UI thread runs the check, because the flag,
            // point and view model belong to the UI.
            this.Dispatcher.Invoke(() =>
            {
                if (_IsSingleCliked)
                {
                    // Only a click that no double-click cancelled within the interval moves the
                    // slice bar, to the point stored at the last single click.
                    ViewModel.MoveVerticleSliceBarOnMouseClick(_MouseSingleClickPt);
                    _IsSingleCliked = false;
                    ClickCount = 0;
                }
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            // Left and Right arrows pan the X axis, and keyboard focus is returned to the main
            // chart so later key handling keeps working there.
            if (e.Key == Key.Left)
            {
                ViewModel.PanXAxisLeftSide();
                GraphPlotter.Focus();
            }
            else if (e.Key == Key.Right)
            {
                ViewModel.PanXAxisRightSide();
                GraphPlotter.Focus();
            }
        }

        #region Methods

        private void ChartPlotterHost_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Labels are loaded only when the view model supplies a resource provider, because
                // LoadLabels dereferences it unconditionally.
                _ResourseProvider = ViewModel.ResourceProvider;
                if (_ResourseProvider != null)
                {
                    LoadLabels();
                }

                // The view model gets references to the XAML surfaces before any of the loading
                // calls below run.
                ViewModel.GraphPlotter = GraphPlotter;
                ViewModel.AlertGraphPlotter = AlertChartView;
                ViewModel.FlowRangeGraphPlotter = FlowRangeView;
                ViewModel.MultiPhaseGraphPlotter = MultiphaseView;
                ViewModel.ChangeLogEventPlotter = EventChangeLogChartView;
                ViewModel.UserNoteChartView = UserNoteChartView;
                ViewModel.LoadUserNotesAnnotation.Execute(this);

                GraphPlotter.Rendered += GraphPlotter_Rendered;

                // The saved alert and change-log state is restored only when reopening a save and
                // both date lists are non-empty. Otherwise, if either the flow-range or the
                // multiphase surface has series, both overlays are reloaded.
                if (ViewModel.IsSaveReopen && ViewModel.AlarmLogDateTimeList.Count > 0 && ViewModel.AuditTrailDateTimeList.Count > 0)
                {
                    ViewModel.LoadSavedAlertChangeLog.Execute(this);
                    ViewModel.IsSaveReopen = false;
                }
                else if (ViewModel.FlowRangeGraphPlotter.RenderableSeries.Count > 0 || ViewModel.MultiPhaseGraphPlotter.RenderableSeries.Count > 0)
                {
                    ViewModel.LoadMultiPhaseWithPixel(string.Empty);
                    ViewModel.LoadFlowRangeWithPixel(string.Empty);
                }

                GraphPlotter.Focus();

                // If anything above throws, this flag stays unset, because the catch skips the
                // rest of the block.
                ViewModel.IsChartLoaded = true;

                //To resolve the exception thrown while displaying Boolean chart inside a multi yaxis chart, where SciChart does not support to have different YAxis type in a single chart        
                if (GraphPlotter.YAxes == null)
                {
                    if (ViewModel.DocumentModel.IsBoolean)
                    {
                        ViewModel.DocumentModel.IsBoolean = false;
                        ViewModel.RemoveFistChart();
                    }
                }
                //Adjusting the size of canvas, as we have mulisurface and it caused the charts are spilt into two
                ((Canvas)GraphPlotter.AnnotationOverlaySurface).Margin = new Thickness(0, 0, 0, -30);
            }
            catch (Exception ex)
            {
                // Any failure during load is logged at Debug level and swallowed, which can leave
                // the view partly wired.
                log.Debug(ex);
            }
        }

        /// <summary>
        /// Requires a non-null resource provider. Most tooltips copy the header or text just set,
        /// so each resource key is looked up once per control.
        /// </summary>
        public void LoadLabels()
        {
            stkExport.ToolTip = _ResourseProvider.GetString("Export");
            exptMenu.ToolTip = stkExport.ToolTip;
            itemMenu.Header = _ResourseProvider.GetString("SaveImage");
            itemMenu.ToolTip = itemMenu.Header;
            asd.Header = _ResourseProvider.GetString("SaveWithNotes");
            asd.ToolTip = asd.Header;
            menuitem.Header = _ResourseProvider.GetString("SaveWithoutNotes");
            menuitem.ToolTip = menuitem.Header;
            copyMenu.Header = _ResourseProvider.GetString("CopyToClipboard");
            copyMenu.ToolTip = copyMenu.Header;
            copywith.Header = _ResourseProvider.GetString("CopyWithNotes");
            copywith.ToolTip = copywith.Header;
            copyWithout.Header = _ResourseProvider.GetString("CopyWithoutNotes");
            copyWithout.ToolTip = copyWithout.Header;
            txtAlert.Text = _ResourseProvider.GetString("Alerts");
            txtChange.Text = _ResourseProvider.GetString("ChangeLog");
            txtFlow.Text = flowLbl.Text = _ResourseProvider.GetString("FlowRange");
            txtMultiphase.Text = multiphaseLbl.Text = _ResourseProvider.GetString("Multiphase");            
            txtMissing.Text = _ResourseProvider.GetString("Missing");
            txtMissing.ToolTip = txtMissing.Text;
            txtMissing1.Text = _ResourseProvider.GetString("Missing");
            txtMissing1.ToolTip = txtMissing1.Text;
            btnClose.ToolTip = _ResourseProvider.GetString("Close");
            btnZoomIn.ToolTip = _ResourseProvider.GetString("ZoomIn");
            btnZoomOut.ToolTip = _ResourseProvider.GetString("ZoomOut");
            // The state label gets a trailing space, and the chained assignment gives the flow and
            // multiphase controls the same text.
            flowState.Text = multiphaseState.Text = _ResourseProvider.GetString("StateLabel") + " ";
        }

        private void GraphPlotter_Rendered(object sender, EventArgs e)
        {
            // The handler removes itself, so it runs only on the first render and has no other
            // effect.
            GraphPlotter.Rendered -= GraphPlotter_Rendered;
        }

        #region Handling Chart's Modifier

        /// <summary>
        /// For Alternating between Handling usernotes creating and handling zoom|pan on chart
        /// </summary>
        private void OnEditingEnabled(object sender, RoutedEventArgs e)
        {
            // Note creation follows CanAddNote alone (bound in XAML): leave note mode as Cancel add note does.
            ViewModel.Eventaggregator.GetEvent<CanUserNoteCreateEvent>().Publish(false);

            // After note creation is switched off, every annotation on the main chart becomes
            // editable.
            foreach (var item in GraphPlotter.Annotations)
                item.IsEditable = true;
        }

        /// <summary>
        /// On User Notes Annatation Creation
        /// </summary>
        private void OnAnnotationCreated(object sender, EventArgs e)
        {
            // The new annotation is forwarded only while note adding is allowed and only if it is
            // an AnnotationBase. The cursor is reset to the arrow in every case.
            if (ViewModel.CanAddNote)
            {
                if (UserNoteAnnotation.Annotation is AnnotationBase note)
                    ViewModel.AnnotationCreated.Execute(note);
            }

            ViewModel.ChartCursor = Cursors.Arrow;
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Delete removes the selected series when there is one. Otherwise it falls back to
                // deleting a user note.
                if (GraphPlotter.SelectedRenderableSeries.Any())
                    ViewModel.RemoveChart.Execute(this);
                else
                    ViewModel.DeleteUserNoteAnnotation.Execute(this);
            }
        }

        private void GraphPlotter_KeyUp(object sender, KeyEventArgs e)
        {
            // The check ignores other modifiers, so Ctrl+Shift+0 also zooms to extent. Both the
            // number-row and keypad keys are handled, and only this branch refocuses the chart.
            if ((e.Key == Key.NumPad0 && (Keyboard.Modifiers & ModifierKeys.Control) > 0) || (e.Key == Key.D0 && (Keyboard.Modifiers & ModifierKeys.Control) > 0))
            {
                ViewModel.OnZoomExtent();
                GraphPlotter.Focus();
            }
            else if ((e.Key == Key.Add && (Keyboard.Modifiers & ModifierKeys.Control) > 0) || (e.Key == Key.OemPlus && (Keyboard.Modifiers & ModifierKeys.Control) > 0))
            {
                ViewModel.OnZoomInClick();
            }
            else if ((e.Key == Key.Subtract && (Keyboard.Modifiers & ModifierKeys.Control) > 0) || (e.Key == Key.OemMinus && (Keyboard.Modifiers & ModifierKeys.Control) > 0))
            {
                ViewModel.OnZoomOutClick();
            }
        }

        #endregion Handling Chart's Modifier

        #endregion Methods

        private void GraphPlotter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Cancels any pending single click, so the next timer tick will not move the slice bar
            // before or after the zoom.
            _IsSingleCliked = false;
            ClickCount = 0;
            ViewModel.OnZoomExtent();
        }

        #region IDispoable Implementation

        public void Dispose()
        {
            // Series are cleared before the main surface is disposed. Disposing the timer stops
            // any further ticks.
            GraphPlotter.RenderableSeries.Clear();
            GraphPlotter.Dispose();
            AlertChartView.Dispose();
            EventChangeLogChartView.Dispose();

            if (_Timer != null)
                _Timer.Dispose();
        }

        #endregion IDispoable Implementation

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            GraphPlotter.Focus();

            // Reports focus as given away only when no annotation is selected.
            var ishandled = GraphPlotter.Annotations.Any(arg => arg.IsSelected);
            FocusChanged?.Invoke(this, !ishandled);
            // Tells the view model whether the release point lies within the bounds of the first X
            // axis of the main chart.
            ViewModel.CheckIsHitOnSurface(GraphPlotter.XAxes[0].IsPointWithinBounds(e.GetPosition(GraphPlotter)));
            // Only the first click of a sequence counts. For example, the first click sets
            // ClickCount to 1 and arms the timer; the second click of a double-click has
            // e.ClickCount of 2 and is ignored here.
            if (e.ClickCount == 1)
            {
                ClickCount++;
                if (ClickCount % 2 != 0)
                {
                    _IsSingleCliked = true;
                    // Restarting the timer makes the tick come one full double-click interval
                    // after this click, not at an arbitrary point in the running cycle.
                    _Timer.Stop();
                    _Timer.Start();
                }
                // The point is stored relative to the main chart's grid-lines panel, on every
                // first click whether or not it was armed.
                _MouseSingleClickPt = e.GetPosition(GraphPlotter.GridLinesPanel as UIElement);
            }
        }

        private void AlertChartView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Positions on each strip surface are taken relative to the main chart's grid-lines
            // panel, so the view model receives X pixels in the main chart's frame.
            Point mousePosition = e.GetPosition(GraphPlotter.GridLinesPanel as UIElement);
            ViewModel.MoveVerticleSliceBaronAlertSurfaceClick(mousePosition);
        }

        private void AlertChartView_MouseEnter(object sender, MouseEventArgs e)
        {
            Point mousePosition = e.GetPosition(GraphPlotter.GridLinesPanel as UIElement);
            ViewModel.MouseHoveringOnAlertSurface(mousePosition);
        }

        private void EventChangeLogChartView_MouseEnter(object sender, MouseEventArgs e)
        {
            Point mousePosition = e.GetPosition(GraphPlotter.GridLinesPanel as UIElement);
            ViewModel.MouseHoveringonAuditTrailSurface(mousePosition);
        }

        private void EventChangeLogChartView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point mousePosition = e.GetPosition(GraphPlotter.GridLinesPanel as UIElement);
            // Release on the change-log surface calls a different view-model method from the press
            // handler below.
            ViewModel.MoveVerticleSliceBArOnChangeLogClick(mousePosition);
        }

        private void UserNoteChartView_MouseEnter(object sender, MouseEventArgs e)
        {
            Point mousePosition = e.GetPosition(GraphPlotter.GridLinesPanel as UIElement);
            ViewModel.MouseHoveringOnEmbaddedSurface(mousePosition);
        }

        private void EventChangeLogChartView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point mousePosition = e.GetPosition(GraphPlotter.GridLinesPanel as UIElement);
            ViewModel.MoveVerticleSliceBaronChangeLogSurfaceClick(mousePosition);
        }

        private void MultiphaseView_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePosition = e.GetPosition(GraphPlotter.GridLinesPanel as UIElement);
            ViewModel.MouseHoveringOnMultiphaseSurface(mousePosition);
            // The hover call computes the tooltip text and status colour, which are then copied
            // into the floating tip.
            MultiphaseTooltipLb.Text = ViewModel.MultiphaseTooltipLbl;
            MultiRect.Fill = ViewModel.MultiphaseStatusColor;
            Point pt1 = e.GetPosition(MultiphaseView);
            // The tip is placed 20 pixels right of the cursor, measured against the multiphase
            // surface, at a fixed vertical offset of 10.
            MultifloatingTip.HorizontalOffset = pt1.X + 20; ;
            MultifloatingTip.VerticalOffset = 10;
        }

        private void MultiphaseView_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the surface hides the multiphase tooltip through the view-model flag.
            ViewModel.MultiphaseStatusToolTipEnable = false;
        }

        private void FlowRangeView_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePosition = e.GetPosition(GraphPlotter.GridLinesPanel as UIElement);
            ViewModel.MouseHoveringOnFlowRangeSurface(mousePosition);
            // The hover call computes the flow-range text and colour, which are then copied into
            // the floating tip.
            FlowRangeTooltipLbl.Text = ViewModel.FlowRangeTooltipLbl;
            flowRect.Fill = ViewModel.FlowStatusColor;
            Point pt1 = e.GetPosition(MultiphaseView);
            FlowfloatingTip.HorizontalOffset = pt1.X + 20; ;
            FlowfloatingTip.VerticalOffset = 10;
        }

        private void FlowRangeView_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the surface hides the flow-range tooltip through the view-model flag.
            ViewModel.FlowRangeStatusToolTipEnable = false;
        }
    }
}
