// Stand-in for the SciChart chart renderer (not served here): the chart modifiers that take the
// surface's mouse input - a group, pan by dragging, the vertical slice lines (put on the surface
// as annotations), the selection of the series clicked on and the creation of an annotation where
// the user clicks.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using SciChart.Charting;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Framework;
using SciChart.Core.Model;
using SciChart.Core.Utility.Mouse;
using SciChart.Data.Model;

namespace SciChart.Charting.ChartModifiers
{
    public interface IChartModifier : ISurfaceChild
    {
        bool IsEnabled { get; }

        void OnModifierMouseDown(ModifierMouseArgs e);

        void OnModifierMouseMove(ModifierMouseArgs e);

        void OnModifierMouseUp(ModifierMouseArgs e);
    }

    public abstract class ChartModifierBase : FrameworkElement, IChartModifier
    {
        private ISciChartSurface _ParentSurface;

        /// <summary>Setting it attaches the modifier, which then shares the surface's DataContext.</summary>
        public ISciChartSurface ParentSurface
        {
            get { return _ParentSurface; }
            set
            {
                if (_ParentSurface == value)
                {
                    return;
                }
                ISciChartSurface oldSurface = _ParentSurface;
                _ParentSurface = value;
                if (oldSurface != null) OnDetached(oldSurface);
                if (value != null) OnAttached();
            }
        }

        public IAxis XAxis
        {
            get { return ParentSurface?.XAxes?.FirstOrDefault(); }
        }

        public IEnumerable<IAxis> YAxes
        {
            get { return (IEnumerable<IAxis>)ParentSurface?.YAxes ?? new IAxis[0]; }
        }

        public bool IsPointWithinBounds(Point point, IHitTestable element)
        {
            return element != null && element.IsPointWithinBounds(point);
        }

        public virtual void OnModifierMouseDown(ModifierMouseArgs e)
        {
        }

        public virtual void OnModifierMouseMove(ModifierMouseArgs e)
        {
        }

        public virtual void OnModifierMouseUp(ModifierMouseArgs e)
        {
        }

        protected virtual void SetCursor(Cursor cursor)
        {
            ParentSurface?.SetMouseCursor(cursor);
        }

        protected virtual void OnAttached()
        {
            if (ParentSurface is FrameworkElement surface)
            {
                SetBinding(DataContextProperty, new Binding(nameof(DataContext)) { Source = surface });
            }
        }

        protected virtual void OnDetached(ISciChartSurface oldSurface)
        {
            BindingOperations.ClearBinding(this, DataContextProperty);
        }
    }

    /// <summary>Passes the surface and its mouse input on to each enabled child modifier.</summary>
    [ContentProperty(nameof(ChildModifiers))]
    public class ModifierGroup : ChartModifierBase
    {
        public ModifierGroup()
        {
            ChildModifiers.CollectionChanged += (sender, e) =>
            {
                foreach (IChartModifier modifier in (e.OldItems ?? new object[0]).OfType<IChartModifier>()) modifier.ParentSurface = null;
                foreach (IChartModifier modifier in (e.NewItems ?? new object[0]).OfType<IChartModifier>()) modifier.ParentSurface = ParentSurface;
            };
        }

        public ObservableCollection<IChartModifier> ChildModifiers { get; } = new ObservableCollection<IChartModifier>();

        public override void OnModifierMouseDown(ModifierMouseArgs e)
        {
            ForEachEnabled(modifier => modifier.OnModifierMouseDown(e));
        }

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            ForEachEnabled(modifier => modifier.OnModifierMouseMove(e));
        }

        public override void OnModifierMouseUp(ModifierMouseArgs e)
        {
            ForEachEnabled(modifier => modifier.OnModifierMouseUp(e));
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            foreach (IChartModifier modifier in ChildModifiers) modifier.ParentSurface = ParentSurface;
        }

        protected override void OnDetached(ISciChartSurface oldSurface)
        {
            base.OnDetached(oldSurface);
            foreach (IChartModifier modifier in ChildModifiers) modifier.ParentSurface = null;
        }

        private void ForEachEnabled(Action<IChartModifier> action)
        {
            foreach (IChartModifier modifier in ChildModifiers.ToList().Where(item => item.IsEnabled))
            {
                action(modifier);
            }
        }
    }

    /// <summary>Dragging with the left button scrolls the X axis.</summary>
    public class ZoomPanModifier : ChartModifierBase
    {
        private Point? _StartPoint;
        private IRange _StartRange;

        public override void OnModifierMouseDown(ModifierMouseArgs e)
        {
            if (e.ChangedButton != MouseButton.Left || XAxis == null)
            {
                return;
            }
            _StartPoint = e.MousePoint;
            _StartRange = XAxis.VisibleRange;
            SetCursor(Cursors.ScrollWE);
            e.Handled = true;
        }

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            if (!_StartPoint.HasValue || _StartRange == null || XAxis == null)
            {
                return;
            }
            // Only the X axis is panned here, by the pixel distance dragged since mouse down.
            // SciChart's ZoomPanModifier also pans the Y axes unless its XyDirection limits it.
            XAxis.ScrollTo(_StartRange, e.MousePoint.X - _StartPoint.Value.X);
            e.Handled = true;
        }

        public override void OnModifierMouseUp(ModifierMouseArgs e)
        {
            if (!_StartPoint.HasValue)
            {
                return;
            }
            _StartPoint = null;
            _StartRange = null;
            SetCursor(Cursors.Arrow);
            e.Handled = true;
        }
    }

    /// <summary>Shows its vertical lines on the surface it is attached to, as annotations of that surface.</summary>
    public class VerticalSliceModifier : ChartModifierBase
    {
        public VerticalSliceModifier()
        {
            VerticalLines.CollectionChanged += (sender, e) =>
            {
                foreach (VerticalLineAnnotation line in (e.OldItems ?? new object[0]).OfType<VerticalLineAnnotation>()) ParentSurface?.Annotations?.Remove(line);
                foreach (VerticalLineAnnotation line in (e.NewItems ?? new object[0]).OfType<VerticalLineAnnotation>()) AddToSurface(line);
            };
        }

        /// <summary>
        /// These lines are only added to and removed from the surface's annotations. SciChart's
        /// VerticalSliceModifier also shows each series' value where a line crosses it; nothing
        /// here does that.
        /// </summary>
        public ObservableCollection<VerticalLineAnnotation> VerticalLines { get; } = new ObservableCollection<VerticalLineAnnotation>();

        protected override void OnAttached()
        {
            base.OnAttached();
            foreach (VerticalLineAnnotation line in VerticalLines) AddToSurface(line);
        }

        protected override void OnDetached(ISciChartSurface oldSurface)
        {
            base.OnDetached(oldSurface);
            foreach (VerticalLineAnnotation line in VerticalLines) oldSurface.Annotations?.Remove(line);
        }

        private void AddToSurface(VerticalLineAnnotation line)
        {
            if (ParentSurface?.Annotations != null && !ParentSurface.Annotations.Contains(line))
            {
                ParentSurface.Annotations.Add(line);
            }
        }
    }

    /// <summary>
    /// A left click selects the visible series whose point nearest in X lies within a few pixels
    /// of the click in Y, and deselects the others.
    /// </summary>
    public class SeriesSelectionModifier : ChartModifierBase
    {
        private const double HitRadius = 8;

        public override void OnModifierMouseUp(ModifierMouseArgs e)
        {
            var surface = ParentSurface as SciChartSurface;
            if (e.ChangedButton != MouseButton.Left || surface?.RenderableSeries == null)
            {
                return;
            }
            IRenderableSeries hit = null;
            double nearest = HitRadius;
            foreach (IRenderableSeries series in surface.RenderableSeries.Where(item => item.IsVisible))
            {
                HitTestInfo info = series.HitTest(e.MousePoint);
                IAxis yAxis = surface.AxisOf(series, false);
                double distance = info.DataSeriesIndex < 0 || yAxis == null ? double.NaN : Math.Abs(yAxis.GetCoordinate(info.YValue) - e.MousePoint.Y);
                if (distance <= nearest)
                {
                    nearest = distance;
                    hit = series;
                }
            }
            foreach (IRenderableSeries series in surface.RenderableSeries)
            {
                series.IsSelected = series == hit;
            }
        }
    }

    /// <summary>
    /// A left click puts a new annotation of AnnotationType at the clicked data point, on the axes
    /// with XAxisId and YAxisId (the surface's first axes when it has none with that Id).
    /// </summary>
    public class AnnotationCreationModifier : ChartModifierBase
    {
        /// <summary>Raised after Annotation has been created and added to the surface.</summary>
        public event EventHandler AnnotationCreated;

        /// <summary>The annotation class to create (an IAnnotation with a parameterless constructor).</summary>
        public Type AnnotationType { get; set; }

        /// <summary>The annotation created last.</summary>
        public IAnnotation Annotation { get; private set; }

        public string XAxisId { get; set; } = AxisBase.DefaultAxisId;

        public string YAxisId { get; set; } = AxisBase.DefaultAxisId;

        public override void OnModifierMouseUp(ModifierMouseArgs e)
        {
            IAxis xAxis = ParentSurface?.XAxes?.GetAxisById(XAxisId) ?? XAxis;
            IAxis yAxis = ParentSurface?.YAxes?.GetAxisById(YAxisId) ?? YAxes.FirstOrDefault();
            if (e.ChangedButton != MouseButton.Left || AnnotationType == null || ParentSurface?.Annotations == null || xAxis == null || yAxis == null)
            {
                return;
            }
            var annotation = (IAnnotation)Activator.CreateInstance(AnnotationType);
            annotation.XAxisId = xAxis.Id;
            annotation.YAxisId = yAxis.Id;
            annotation.X1 = xAxis.GetDataValue(e.MousePoint.X);
            annotation.Y1 = yAxis.GetDataValue(e.MousePoint.Y);
            ParentSurface.Annotations.Add(annotation);
            Annotation = annotation;
            e.Handled = true;
            AnnotationCreated?.Invoke(this, EventArgs.Empty);
        }
    }
}
