// Stand-in for the SciChart chart renderer (not served here): annotations placed at data
// coordinates (X1, Y1, Y2) on named axes, their collection and the vertical line annotation.
// Annotations are not drawn on the chart; IsHidden collapses them.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SciChart.Charting;
using SciChart.Charting.Visuals.Axes;
using SciChart.Core;
using SciChart.Core.Model;

namespace SciChart.Charting.Visuals.Annotations
{
    /// <summary>
    /// Each annotation keeps its data coordinates, axis Ids and its selected, editable and hidden
    /// flags as dependency properties, so bindings can set them, and finds its X axis through the
    /// surface given in ParentSurface, which stays null until set.
    /// </summary>
    public interface IAnnotation : ISurfaceChild
    {
        object DataContext { get; set; }

        IComparable X1 { get; set; }

        IComparable Y1 { get; set; }

        IComparable Y2 { get; set; }

        string XAxisId { get; set; }

        string YAxisId { get; set; }

        bool IsSelected { get; set; }

        bool IsHidden { get; set; }

        bool IsEditable { get; set; }

        /// <summary>The surface's X axis with XAxisId (its first X axis when none has that Id).</summary>
        IAxis XAxis { get; }
    }

    public class AnnotationCollection : ObservableCollection<IAnnotation>
    {
    }

    public abstract class AnnotationBase : ContentControl, IAnnotation
    {
        public static readonly DependencyProperty X1Property = Dp.Register<AnnotationBase, IComparable>(nameof(X1));
        public static readonly DependencyProperty Y1Property = Dp.Register<AnnotationBase, IComparable>(nameof(Y1));
        public static readonly DependencyProperty Y2Property = Dp.Register<AnnotationBase, IComparable>(nameof(Y2));
        public static readonly DependencyProperty XAxisIdProperty = Dp.Register<AnnotationBase, string>(nameof(XAxisId), AxisBase.DefaultAxisId);
        public static readonly DependencyProperty YAxisIdProperty = Dp.Register<AnnotationBase, string>(nameof(YAxisId), AxisBase.DefaultAxisId);
        public static readonly DependencyProperty IsSelectedProperty = Dp.Register<AnnotationBase, bool>(nameof(IsSelected));
        public static readonly DependencyProperty IsEditableProperty = Dp.Register<AnnotationBase, bool>(nameof(IsEditable));
        public static readonly DependencyProperty IsHiddenProperty = Dp.Register<AnnotationBase, bool>(nameof(IsHidden), false,
            (d, e) => ((UIElement)d).Visibility = (bool)e.NewValue ? Visibility.Collapsed : Visibility.Visible);

        public ISciChartSurface ParentSurface { get; set; }

        public IComparable X1
        {
            get { return (IComparable)GetValue(X1Property); }
            set { SetValue(X1Property, value); }
        }

        public IComparable Y1
        {
            get { return (IComparable)GetValue(Y1Property); }
            set { SetValue(Y1Property, value); }
        }

        public IComparable Y2
        {
            get { return (IComparable)GetValue(Y2Property); }
            set { SetValue(Y2Property, value); }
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

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public bool IsHidden
        {
            get { return (bool)GetValue(IsHiddenProperty); }
            set { SetValue(IsHiddenProperty, value); }
        }

        public IAxis XAxis
        {
            get { return ParentSurface?.XAxes?.GetAxisById(XAxisId) ?? ParentSurface?.XAxes?.FirstOrDefault(); }
        }
    }

    /// <summary>A vertical line at X1.</summary>
    public class VerticalLineAnnotation : AnnotationBase
    {
    }
}
