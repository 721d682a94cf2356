// Stand-in for the SciChart chart renderer (not served here): the axes (DateTimeAxis, NumericAxis),
// their collection and label providers. An axis keeps its visible range and maps data values to
// pixels across its surface's width (X) or height (Y); it zooms, scrolls and fits to the data of
// its series. Axes draw nothing.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SciChart.Charting;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Axes.LabelProviders;
using SciChart.Core;
using SciChart.Core.Extensions;
using SciChart.Core.Framework;
using SciChart.Core.Model;
using SciChart.Data.Model;

namespace SciChart.Charting.Model
{
    public class AxisCollection : ObservableCollection<IAxis>
    {
        /// <summary>The axis with this Id; null when there is none, unless assertAxisExists asks for an exception.</summary>
        public IAxis GetAxisById(string axisId, bool assertAxisExists = false)
        {
            IAxis axis = this.FirstOrDefault(item => item != null && item.Id == axisId);
            if (axis == null && assertAxisExists)
            {
                throw new InvalidOperationException(string.Format("No axis with Id '{0}' exists.", axisId));
            }
            return axis;
        }
    }
}

namespace SciChart.Charting.Visuals.Axes
{
    /// <summary>
    /// This stub has no Top member, unlike SciChart's AxisAlignment, which also offers Top.
    /// </summary>
    public enum AxisAlignment
    {
        Default,
        Left,
        Right,
        Bottom
    }

    public enum AutoRange
    {
        Once,
        Always,
        Never
    }

    public interface IAxis : ISurfaceChild, IHitTestable
    {
        string Id { get; set; }

        IRange VisibleRange { get; set; }

        string AxisTitle { get; set; }

        string TextFormatting { get; set; }

        AutoRange AutoRange { get; set; }

        Visibility Visibility { get; set; }

        Brush TickTextBrush { get; set; }

        /// <summary>Grows the visible range by these fractions of its size at each end (negative shrinks).</summary>
        void ZoomBy(double minFraction, double maxFraction);

        /// <summary>Sets the visible range to startVisibleRange moved as if dragged by this many pixels.</summary>
        void ScrollTo(IRange startVisibleRange, double pixelsToScroll);

        /// <summary>Pixel position of the value on the axis; NaN while the axis has no range or size.</summary>
        double GetCoordinate(IComparable value);

        /// <summary>Data value at the pixel position (a DateTime on a DateTimeAxis).</summary>
        IComparable GetDataValue(double pixelCoordinate);

        LinearCoordinateCalculator GetCurrentCoordinateCalculator();
    }

    public abstract class AxisBase : FrameworkElement, IAxis
    {
        internal const string DefaultAxisId = "DefaultAxisId";

        public static readonly DependencyProperty IdProperty = Dp.Register<AxisBase, string>(nameof(Id), DefaultAxisId);
        public static readonly DependencyProperty VisibleRangeProperty = Dp.Register<AxisBase, IRange>(nameof(VisibleRange));
        public static readonly DependencyProperty AxisTitleProperty = Dp.Register<AxisBase, string>(nameof(AxisTitle));
        public static readonly DependencyProperty TextFormattingProperty = Dp.Register<AxisBase, string>(nameof(TextFormatting));
        public static readonly DependencyProperty AutoRangeProperty = Dp.Register<AxisBase, AutoRange>(nameof(AutoRange), AutoRange.Once, OnAutoRangeChanged);
        public static readonly DependencyProperty AxisAlignmentProperty = Dp.Register<AxisBase, AxisAlignment>(nameof(AxisAlignment));
        public static readonly DependencyProperty DrawMajorGridLinesProperty = Dp.Register<AxisBase, bool>(nameof(DrawMajorGridLines), true);
        public static readonly DependencyProperty TickTextBrushProperty = Dp.Register<AxisBase, Brush>(nameof(TickTextBrush));
        public static readonly DependencyProperty LabelProviderProperty = Dp.Register<AxisBase, ILabelProvider>(nameof(LabelProvider));

        public ISciChartSurface ParentSurface { get; set; }

        public string Id
        {
            get { return (string)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }

        public IRange VisibleRange
        {
            get { return (IRange)GetValue(VisibleRangeProperty); }
            set { SetValue(VisibleRangeProperty, value); }
        }

        public string AxisTitle
        {
            get { return (string)GetValue(AxisTitleProperty); }
            set { SetValue(AxisTitleProperty, value); }
        }

        public string TextFormatting
        {
            get { return (string)GetValue(TextFormattingProperty); }
            set { SetValue(TextFormattingProperty, value); }
        }

        /// <summary>Once: fit to the data when first used without a range; Always: fit whenever set so.</summary>
        public AutoRange AutoRange
        {
            get { return (AutoRange)GetValue(AutoRangeProperty); }
            set { SetValue(AutoRangeProperty, value); }
        }

        public AxisAlignment AxisAlignment
        {
            get { return (AxisAlignment)GetValue(AxisAlignmentProperty); }
            set { SetValue(AxisAlignmentProperty, value); }
        }

        public bool DrawMajorGridLines
        {
            get { return (bool)GetValue(DrawMajorGridLinesProperty); }
            set { SetValue(DrawMajorGridLinesProperty, value); }
        }

        public Brush TickTextBrush
        {
            get { return (Brush)GetValue(TickTextBrushProperty); }
            set { SetValue(TickTextBrushProperty, value); }
        }

        public ILabelProvider LabelProvider
        {
            get { return (ILabelProvider)GetValue(LabelProviderProperty); }
            set { SetValue(LabelProviderProperty, value); }
        }

        /// <summary>An X axis of its surface.</summary>
        internal bool IsHorizontalAxis
        {
            get { return ParentSurface?.XAxes != null && ParentSurface.XAxes.Contains(this); }
        }

        public void ZoomBy(double minFraction, double maxFraction)
        {
            var calculator = GetCurrentCoordinateCalculator();
            double size = calculator.Max - calculator.Min;
            if (!double.IsNaN(size))
            {
                VisibleRange = CreateRange(calculator.Min - size * minFraction, calculator.Max + size * maxFraction);
            }
        }

        public void ScrollTo(IRange startVisibleRange, double pixelsToScroll)
        {
            var calculator = GetCurrentCoordinateCalculator();
            if (startVisibleRange == null || calculator.Size <= 0)
            {
                return;
            }
            double min = startVisibleRange.Min.ToDouble(), max = startVisibleRange.Max.ToDouble();
            double offset = pixelsToScroll / calculator.Size * (max - min) * (IsHorizontalAxis ? -1 : 1);
            VisibleRange = CreateRange(min + offset, max + offset);
        }

        public double GetCoordinate(IComparable value)
        {
            return GetCurrentCoordinateCalculator().GetCoordinate(value.ToDouble());
        }

        public IComparable GetDataValue(double pixelCoordinate)
        {
            return FromDouble(GetCurrentCoordinateCalculator().GetDataValue(pixelCoordinate));
        }

        public LinearCoordinateCalculator GetCurrentCoordinateCalculator()
        {
            if (VisibleRange == null && AutoRange != AutoRange.Never)
            {
                (ParentSurface as SciChartSurface)?.ZoomExtents(this);
            }
            IRange range = VisibleRange;
            double size = ParentSurface == null ? 0 : IsHorizontalAxis ? ParentSurface.RenderSize.Width : ParentSurface.RenderSize.Height;
            return new LinearCoordinateCalculator(range?.Min.ToDouble() ?? double.NaN, range?.Max.ToDouble() ?? double.NaN, size, !IsHorizontalAxis);
        }

        /// <summary>Never true while the axis is not shown in its surface (the stand-in shows no axis).</summary>
        public bool IsPointWithinBounds(Point point)
        {
            if (!(ParentSurface is UIElement surface) || !IsVisible || !surface.IsAncestorOf(this))
            {
                return false;
            }
            Point local = surface.TranslatePoint(point, this);
            return local.X >= 0 && local.Y >= 0 && local.X <= ActualWidth && local.Y <= ActualHeight;
        }

        /// <summary>The range type of this axis from double bounds (ticks for dates).</summary>
        internal abstract IRange CreateRange(double min, double max);

        internal abstract IComparable FromDouble(double value);

        private static void OnAutoRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var axis = (AxisBase)d;
            if ((AutoRange)e.NewValue == AutoRange.Always)
            {
                (axis.ParentSurface as SciChartSurface)?.ZoomExtents(axis);
            }
        }
    }

    public class DateTimeAxis : AxisBase
    {
        internal override IRange CreateRange(double min, double max)
        {
            return new DateRange(min.ToDateTime(), max.ToDateTime());
        }

        internal override IComparable FromDouble(double value)
        {
            return value.ToDateTime();
        }
    }

    public class NumericAxis : AxisBase
    {
        internal override IRange CreateRange(double min, double max)
        {
            return new DoubleRange(min, max);
        }

        internal override IComparable FromDouble(double value)
        {
            return value;
        }
    }

    /// <summary>Linear mapping of [Min, Max] onto [0, Size] pixels, flipped for vertical axes.</summary>
    public sealed class LinearCoordinateCalculator
    {
        public LinearCoordinateCalculator(double min, double max, double size, bool flip)
        {
            Min = min;
            Max = max;
            Size = size;
            Flip = flip;
        }

        public double Min { get; }

        public double Max { get; }

        public double Size { get; }

        private bool Flip { get; }

        private bool IsValid
        {
            get { return Size > 0 && Max > Min; }
        }

        public double GetCoordinate(double dataValue)
        {
            if (!IsValid) return double.NaN;
            double pixel = (dataValue - Min) / (Max - Min) * Size;
            return Flip ? Size - pixel : pixel;
        }

        public double GetDataValue(double pixelCoordinate)
        {
            if (!IsValid) return double.NaN;
            double pixel = Flip ? Size - pixelCoordinate : pixelCoordinate;
            return Min + pixel / Size * (Max - Min);
        }
    }
}

namespace SciChart.Charting.Visuals.Axes.LabelProviders
{
    public interface ILabelProvider
    {
    }

    /// <summary>Labels of a numeric axis; the stand-in draws no labels.</summary>
    public class NumericLabelProvider : ILabelProvider
    {
    }
}
