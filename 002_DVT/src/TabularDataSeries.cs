/*
 * Tabular chart type that adds nothing to the base Chart.
 */
using System.Windows;

namespace DVT
{
    public class TabularDataSeries : Chart
    {
        public TabularDataSeries() : base()
        {
        }
    }
}
