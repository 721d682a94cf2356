// Stand-in for the SciChart chart renderer (not served here): the small core types its chart
// classes share - value conversion of IComparable data values, the surface-child and hit-test
// contracts, and the mouse arguments of modifiers.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using SciChart.Charting;

namespace SciChart.Core
{
    internal static class Dp
    {
        public static DependencyProperty Register<TOwner, T>(string name, T defaultValue = default, PropertyChangedCallback changed = null)
        {
            return DependencyProperty.Register(name, typeof(T), typeof(TOwner), new PropertyMetadata(defaultValue, changed));
        }
    }
}

namespace SciChart.Core.Extensions
{
    public static class ComparableExtensions
    {
        /// <summary>The value as a double: ticks for DateTime and TimeSpan, NaN for null.</summary>
        public static double ToDouble(this IComparable value)
        {
            if (value == null) return double.NaN;
            if (value is DateTime dateTime) return dateTime.Ticks;
            if (value is TimeSpan timeSpan) return timeSpan.Ticks;
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>Ticks turned back into a DateTime, kept within the DateTime range.</summary>
        public static DateTime ToDateTime(this double ticks)
        {
            if (double.IsNaN(ticks) || ticks <= DateTime.MinValue.Ticks) return DateTime.MinValue;
            return ticks >= DateTime.MaxValue.Ticks ? DateTime.MaxValue : new DateTime((long)ticks);
        }

        public static bool IsNaN(this IComparable value)
        {
            return (value is double d && double.IsNaN(d)) || (value is float f && float.IsNaN(f));
        }
    }
}

namespace SciChart.Core.Framework
{
    /// <summary>An element that can tell whether a point (relative to its chart surface) lies on it.</summary>
    public interface IHitTestable
    {
        bool IsPointWithinBounds(Point point);
    }
}

namespace SciChart.Core.Model
{
    /// <summary>Axes, series, annotations and modifiers know the surface they are attached to.</summary>
    public interface ISurfaceChild
    {
        ISciChartSurface ParentSurface { get; set; }
    }
}

namespace SciChart.Core.Utility.Mouse
{
    public class ModifierMouseArgs : EventArgs
    {
        public ModifierMouseArgs(Point mousePoint, MouseButton? changedButton)
        {
            MousePoint = mousePoint;
            ChangedButton = changedButton;
        }

        /// <summary>Mouse position relative to the chart surface.</summary>
        public Point MousePoint { get; }

        /// <summary>The button pressed or released; null for a move.</summary>
        public MouseButton? ChangedButton { get; }

        public bool Handled { get; set; }
    }
}
