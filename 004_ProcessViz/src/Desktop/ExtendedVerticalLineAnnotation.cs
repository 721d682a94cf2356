/*
 * The chart's cursor line, which also gives the pixel point of an X value on an axis, for hit
 * tests of the series at the cursor.
 */
using System;
using System.Windows;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;

namespace ProcessViz.Desktop
{
    public class ExtendedVerticalLineAnnotation : VerticalLineAnnotation
    {
        /// <summary>
        /// The point at the X value on the axis, at the top of the chart.
        /// </summary>
        public Point XYCordinate(IComparable xValue, IAxis xAxis)
        {
            return new Point(xAxis.GetCoordinate(xValue), 0);
        }
    }
}
