/*
 * Bundles the settings for one value axis: which Y axis it is, the side it is aligned to, and the
 * colours for measured and averaged series. Fields are public and mutable, and the constructor
 * copies each argument unchanged.
 */
using DVT;
using NLog;
using ProcessViz.Infrastructure;
using SciChart.Charting.Visuals.Axes;

namespace ProcessViz.Desktop
{
    public struct DVTColors
    {
        public string YAxisID;
        public AxisAlignment Alignment;
        public System.Windows.Media.Color MeasurementVarColor;
        public System.Windows.Media.Color AverageVarColor;
        public DVTColors(string axisID, AxisAlignment alignment, System.Windows.Media.Color measuremntColor, System.Windows.Media.Color averageColor)
        {
            YAxisID = axisID;
            Alignment = alignment;
            MeasurementVarColor = measuremntColor;
            AverageVarColor = averageColor;
        }
    }
}
