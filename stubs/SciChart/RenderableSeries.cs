// Stand-in for the SciChart chart renderer (not served here): the renderable series (line, impulse,
// mountain) with their point markers, and the hit test that finds the data point nearest to a
// pixel position through the series' X axis. Series draw nothing.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SciChart.Charting;
using SciChart.Charting.Model.ChartData;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core;
using SciChart.Core.Extensions;
using SciChart.Core.Model;

namespace SciChart.Charting.Model.ChartSeries
{
    /// <summary>Result of a hit test: the data point nearest to the tested pixel position.</summary>
    public class HitTestInfo
    {
        /// <summary>
        /// Carries only the point's index, X and Y. SciChart's HitTestInfo also reports IsHit,
        /// which is absent here, so callers such as SeriesSelectionModifier measure the distance
        /// themselves.
        /// </summary>
        public static readonly HitTestInfo Empty = new HitTestInfo { DataSeriesIndex = -1 };

        /// <summary>Index of the point in the data series; -1 when nothing was found.</summary>
        public int DataSeriesIndex { get; set; }

        public IComparable XValue { get; set; }

        public IComparable YValue { get; set; }
    }
}

namespace SciChart.Charting.Model.ChartData
{
    /// <summary>What a series shows at a hit-tested point.</summary>
    public class SeriesInfo
    {
        public SeriesInfo(HitTestInfo hitTestInfo)
        {
            DataSeriesIndex = hitTestInfo.DataSeriesIndex;
            XValue = hitTestInfo.XValue;
            Value = hitTestInfo.YValue.ToDouble();
        }

        public int DataSeriesIndex { get; }

        public IComparable XValue { get; }

        /// <summary>The Y value as a number (NaN when there is none).</summary>
        public double Value { get; }
    }
}

namespace SciChart.Charting.Visuals.PointMarkers
{
    public class EllipsePointMarker : FrameworkElement
    {
        public static readonly DependencyProperty FillProperty = Dp.Register<EllipsePointMarker, Color>(nameof(Fill));

        public Color Fill
        {
            get { return (Color)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }
    }
}

namespace SciChart.Charting.Visuals.RenderableSeries
{
    /// <summary>How a line treats NaN values: a gap, or a line closed over them.</summary>
    public enum LineDrawMode
    {
        Gaps,
        ClosedLine
    }

    public interface IRenderableSeries : ISurfaceChild
    {
        IDataSeries DataSeries { get; set; }

        bool IsVisible { get; set; }

        bool IsSelected { get; set; }

        Color Stroke { get; set; }

        string XAxisId { get; set; }

        string YAxisId { get; set; }

        /// <summary>Finds the data point whose X is nearest to the X of the pixel position (relative to the surface).</summary>
        HitTestInfo HitTest(Point rawPoint, bool interpolate = false);

        SeriesInfo GetSeriesInfo(HitTestInfo hitTestInfo);
    }

    public abstract class BaseRenderableSeries : FrameworkElement, IRenderableSeries
    {
        public static readonly DependencyProperty DataSeriesProperty = Dp.Register<BaseRenderableSeries, IDataSeries>(nameof(DataSeries));
        public static readonly DependencyProperty IsSelectedProperty = Dp.Register<BaseRenderableSeries, bool>(nameof(IsSelected));
        public static readonly DependencyProperty StrokeProperty = Dp.Register<BaseRenderableSeries, Color>(nameof(Stroke));
        public static readonly DependencyProperty StrokeThicknessProperty = Dp.Register<BaseRenderableSeries, int>(nameof(StrokeThickness), 1);
        public static readonly DependencyProperty XAxisIdProperty = Dp.Register<BaseRenderableSeries, string>(nameof(XAxisId), AxisBase.DefaultAxisId);
        public static readonly DependencyProperty YAxisIdProperty = Dp.Register<BaseRenderableSeries, string>(nameof(YAxisId), AxisBase.DefaultAxisId);
        public static readonly DependencyProperty PointMarkerProperty = Dp.Register<BaseRenderableSeries, EllipsePointMarker>(nameof(PointMarker));
        public static readonly DependencyProperty RolloverMarkerTemplateProperty = Dp.Register<BaseRenderableSeries, ControlTemplate>(nameof(RolloverMarkerTemplate));

        public ISciChartSurface ParentSurface { get; set; }

        public IDataSeries DataSeries
        {
            get { return (IDataSeries)GetValue(DataSeriesProperty); }
            set { SetValue(DataSeriesProperty, value); }
        }

        /// <summary>Shown or not; kept as the element's Visibility.</summary>
        public new bool IsVisible
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public Color Stroke
        {
            get { return (Color)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        public int StrokeThickness
        {
            get { return (int)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        public string XAxisId
        {
            get { return (string)GetValue(XAxisIdProperty); }
            set { SetValue(XAxisIdProperty, value); }
        }

        public string YAxisId
        {
            get { return (string)GetValue(YAxisIdProperty); }
            set { SetValue(YAxisIdProperty, value); }
        }

        public EllipsePointMarker PointMarker
        {
            get { return (EllipsePointMarker)GetValue(PointMarkerProperty); }
            set { SetValue(PointMarkerProperty, value); }
        }

        public ControlTemplate RolloverMarkerTemplate
        {
            get { return (ControlTemplate)GetValue(RolloverMarkerTemplateProperty); }
            set { SetValue(RolloverMarkerTemplateProperty, value); }
        }

        /// <remarks>The nearest point is reported whether or not interpolate is asked for.</remarks>
        public HitTestInfo HitTest(Point rawPoint, bool interpolate = false)
        {
            IDataSeries data = DataSeries;
            IAxis xAxis = (ParentSurface as SciChartSurface)?.AxisOf(this, true);
            if (data == null || data.Count == 0 || xAxis == null)
            {
                return HitTestInfo.Empty;
            }
            double x = xAxis.GetCurrentCoordinateCalculator().GetDataValue(rawPoint.X);
            if (double.IsNaN(x))
            {
                return HitTestInfo.Empty;
            }
            int nearest = NearestIndex(data.XValues, x);
            if (nearest < 0)
            {
                return HitTestInfo.Empty;
            }
            return new HitTestInfo
            {
                DataSeriesIndex = nearest,
                XValue = (IComparable)data.XValues[nearest],
                YValue = (IComparable)data.YValues[nearest]
            };
        }

        public SeriesInfo GetSeriesInfo(HitTestInfo hitTestInfo)
        {
            return new SeriesInfo(hitTestInfo ?? HitTestInfo.Empty);
        }

        private static int NearestIndex(IList xValues, double x)
        {
            int nearest = -1;
            double bestDistance = double.MaxValue;
            for (int i = 0; i < xValues.Count; i++)
            {
                double distance = Math.Abs(((IComparable)xValues[i]).ToDouble() - x);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    nearest = i;
                }
            }
            return nearest;
        }
    }

    public class FastLineRenderableSeries : BaseRenderableSeries
    {
        public static readonly DependencyProperty DrawNaNAsProperty = Dp.Register<FastLineRenderableSeries, LineDrawMode>(nameof(DrawNaNAs));

        public LineDrawMode DrawNaNAs
        {
            get { return (LineDrawMode)GetValue(DrawNaNAsProperty); }
            set { SetValue(DrawNaNAsProperty, value); }
        }
    }

    public class FastImpulseRenderableSeries : BaseRenderableSeries
    {
    }

    public class FastMountainRenderableSeries : BaseRenderableSeries
    {
        public static readonly DependencyProperty FillProperty = Dp.Register<FastMountainRenderableSeries, Brush>(nameof(Fill));

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }
    }
}
