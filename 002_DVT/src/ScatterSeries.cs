/*
 * Scatter chart type that adds nothing to the base Chart.
 */
using System.Windows;

namespace DVT
{
    public class ScatterSeries : Chart
    {
        public ScatterSeries() : base()
        {
        }

    }
}
