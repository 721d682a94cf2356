/*
 * Labels of the charts' value axes: numbers formatted with the axis's text formatting.
 */
using SciChart.Charting.Visuals.Axes.LabelProviders;

namespace ProcessViz.Desktop
{
    public class CustomNumericLabelProvider : NumericLabelProvider
    {
    }
}
