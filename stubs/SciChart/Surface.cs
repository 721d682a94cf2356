// Stand-in for the SciChart chart renderer (not served here): the chart surface control and its
// legend. The surface holds its series, axes, annotations and modifier, attaches them to itself,
// passes mouse input on to the modifier and fits axes to the data; it draws no chart (its only
// visuals are an empty grid-lines panel and annotation overlay, so positions can be taken
// relative to it). SetRuntimeLicenseKey only accepts the key: the stand-in has nothing to license.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core;
using SciChart.Core.Extensions;
using SciChart.Core.Model;
using SciChart.Core.Utility.Mouse;

namespace SciChart.Charting
{
    public interface ISciChartSurface
    {
        AxisCollection XAxes { get; }

        AxisCollection YAxes { get; }

        AnnotationCollection Annotations { get; }

        Size RenderSize { get; }

        void SetMouseCursor(Cursor cursor);
    }
}

namespace SciChart.Charting.Visuals
{
    public class SciChartSurface : ContentControl, ISciChartSurface, IDisposable
    {
        public static readonly DependencyProperty RenderableSeriesProperty = Dp.Register<SciChartSurface, ObservableCollection<IRenderableSeries>>(nameof(RenderableSeries), null, OnChildrenReplaced);
        public static readonly DependencyProperty XAxesProperty = Dp.Register<SciChartSurface, AxisCollection>(nameof(XAxes), null, OnChildrenReplaced);
        public static readonly DependencyProperty YAxesProperty = Dp.Register<SciChartSurface, AxisCollection>(nameof(YAxes), null, OnChildrenReplaced);
        public static readonly DependencyProperty AnnotationsProperty = Dp.Register<SciChartSurface, AnnotationCollection>(nameof(Annotations), null, OnChildrenReplaced);
        public static readonly DependencyProperty ChartModifierProperty = Dp.Register<SciChartSurface, IChartModifier>(nameof(ChartModifier), null, OnChartModifierChanged);

        private readonly Grid _Root = new Grid { Background = Brushes.Transparent };
        private readonly Canvas _GridLinesPanel = new Canvas();
        private readonly Canvas _AnnotationOverlaySurface = new Canvas();

        public SciChartSurface()
        {
            _Root.Children.Add(_GridLinesPanel);
            _Root.Children.Add(_AnnotationOverlaySurface);
            Content = _Root;
            RenderableSeries = new ObservableCollection<IRenderableSeries>();
            XAxes = new AxisCollection();
            YAxes = new AxisCollection();
            Annotations = new AnnotationCollection();
        }

        /// <summary>Raised each time the surface has been rendered.</summary>
        public event EventHandler Rendered;

        public static void SetRuntimeLicenseKey(string key)
        {
        }

        public ObservableCollection<IRenderableSeries> RenderableSeries
        {
            get { return (ObservableCollection<IRenderableSeries>)GetValue(RenderableSeriesProperty); }
            set { SetValue(RenderableSeriesProperty, value); }
        }

        public IEnumerable<IRenderableSeries> SelectedRenderableSeries
        {
            get { return (RenderableSeries ?? Enumerable.Empty<IRenderableSeries>()).Where(series => series.IsSelected); }
        }

        public AxisCollection XAxes
        {
            get { return (AxisCollection)GetValue(XAxesProperty); }
            set { SetValue(XAxesProperty, value); }
        }

        public AxisCollection YAxes
        {
            get { return (AxisCollection)GetValue(YAxesProperty); }
            set { SetValue(YAxesProperty, value); }
        }

        /// <summary>The first X axis; setting it makes it the only one.</summary>
        public IAxis XAxis
        {
            get { return XAxes?.FirstOrDefault(); }
            set { SetSingleAxis(XAxes, value); }
        }

        /// <summary>The first Y axis; setting it makes it the only one.</summary>
        public IAxis YAxis
        {
            get { return YAxes?.FirstOrDefault(); }
            set { SetSingleAxis(YAxes, value); }
        }

        public AnnotationCollection Annotations
        {
            get { return (AnnotationCollection)GetValue(AnnotationsProperty); }
            set { SetValue(AnnotationsProperty, value); }
        }

        public IChartModifier ChartModifier
        {
            get { return (IChartModifier)GetValue(ChartModifierProperty); }
            set { SetValue(ChartModifierProperty, value); }
        }

        public Canvas AnnotationOverlaySurface
        {
            get { return _AnnotationOverlaySurface; }
        }

        public Canvas GridLinesPanel
        {
            get { return _GridLinesPanel; }
        }

        /// <summary>Shows the cursor without replacing a Cursor binding.</summary>
        public void SetMouseCursor(Cursor cursor)
        {
            SetCurrentValue(CursorProperty, cursor);
        }

        /// <summary>Fits every Y axis to the Y extents of the visible series drawn against it.</summary>
        public void ZoomExtentsY()
        {
            foreach (IAxis axis in (YAxes ?? new AxisCollection()).ToList())
            {
                ZoomExtents(axis);
            }
        }

        /// <summary>Sets the axis's visible range to the data extents of the visible series drawn against it.</summary>
        internal void ZoomExtents(IAxis axis)
        {
            bool isXAxis = XAxes != null && XAxes.Contains(axis);
            double min = double.MaxValue, max = double.MinValue;
            foreach (IRenderableSeries series in RenderableSeries ?? Enumerable.Empty<IRenderableSeries>())
            {
                var data = series.DataSeries;
                if (!series.IsVisible || data == null || data.Count == 0 || !ReferenceEquals(AxisOf(series, isXAxis), axis))
                {
                    continue;
                }
                double low = (isXAxis ? data.XMin : data.YMin).ToDouble(), high = (isXAxis ? data.XMax : data.YMax).ToDouble();
                if (!double.IsNaN(low) && !double.IsNaN(high))
                {
                    min = Math.Min(min, low);
                    max = Math.Max(max, high);
                }
            }
            if (min > max || !(axis is AxisBase axisBase))
            {
                return;
            }
            if (min == max)
            {
                min -= 1;
                max += 1;
            }
            // The range is the raw data extents, widened only when min equals max. SciChart also
            // applies the axis's GrowBy margin when zooming to extents.
            axisBase.VisibleRange = axisBase.CreateRange(min, max);
        }

        internal IAxis AxisOf(IRenderableSeries series, bool isXAxis)
        {
            AxisCollection axes = isXAxis ? XAxes : YAxes;
            return axes?.GetAxisById(isXAxis ? series.XAxisId : series.YAxisId) ?? axes?.FirstOrDefault();
        }

        public void Dispose()
        {
            Attach(RenderableSeries, null);
            Attach(XAxes, null);
            Attach(YAxes, null);
            Attach(Annotations, null);
            if (ChartModifier != null)
            {
                ChartModifier.ParentSurface = null;
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Rendered?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            ActiveModifier?.OnModifierMouseDown(new ModifierMouseArgs(e.GetPosition(this), e.ChangedButton));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ActiveModifier?.OnModifierMouseMove(new ModifierMouseArgs(e.GetPosition(this), null));
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            ActiveModifier?.OnModifierMouseUp(new ModifierMouseArgs(e.GetPosition(this), e.ChangedButton));
        }

        private IChartModifier ActiveModifier
        {
            get { return ChartModifier != null && ChartModifier.IsEnabled ? ChartModifier : null; }
        }

        private static void SetSingleAxis(AxisCollection axes, IAxis axis)
        {
            if (axes == null)
            {
                return;
            }
            axes.Clear();
            if (axis != null)
            {
                axes.Add(axis);
            }
        }

        private static void OnChildrenReplaced(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var surface = (SciChartSurface)d;
            surface.Attach(e.OldValue as IEnumerable, null);
            surface.Attach(e.NewValue as IEnumerable, surface);
        }

        private static void OnChartModifierChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is IChartModifier oldModifier) oldModifier.ParentSurface = null;
            if (e.NewValue is IChartModifier newModifier) newModifier.ParentSurface = (SciChartSurface)d;
        }

        /// <summary>Sets (or, for null, clears) the parent of every item and follows the collection's changes.</summary>
        private void Attach(IEnumerable children, SciChartSurface parent)
        {
            if (children == null)
            {
                return;
            }
            if (children is INotifyCollectionChanged observable)
            {
                observable.CollectionChanged -= OnChildrenChanged;
                if (parent != null) observable.CollectionChanged += OnChildrenChanged;
            }
            foreach (ISurfaceChild child in children.OfType<ISurfaceChild>())
            {
                if (parent != null || child.ParentSurface == this) child.ParentSurface = parent;
                if (parent != null) ShareDataContext(child);
            }
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (ISurfaceChild child in (e.OldItems ?? new object[0]).OfType<ISurfaceChild>())
            {
                if (child.ParentSurface == this) child.ParentSurface = null;
            }
            foreach (ISurfaceChild child in (e.NewItems ?? new object[0]).OfType<ISurfaceChild>())
            {
                child.ParentSurface = this;
                ShareDataContext(child);
            }
        }

        /// <summary>
        /// Gives an axis or annotation without a DataContext of its own the surface's, as the chart
        /// that draws them inside itself does, so that their bindings in XAML find the view-model.
        /// </summary>
        private void ShareDataContext(ISurfaceChild child)
        {
            if (child is FrameworkElement element && element.ReadLocalValue(DataContextProperty) == DependencyProperty.UnsetValue)
            {
                element.SetBinding(DataContextProperty, new Binding(nameof(DataContext)) { Source = this });
            }
        }
    }

    /// <summary>Legend of a chart surface; shows nothing in the stand-in.</summary>
    public class SciChartLegend : Control
    {
    }
}
