/*
 * The kinds of chart a worksheet holds. Charts are stored in JSON by number, and the old project
 * format that 005_DBConverter converts writes the same numbers, so the members keep that order.
 * LINESERIES, used when a chart is saved, and LineChart, used when one is loaded, are other names
 * of LineSeries.
 */
namespace ProcessViz.Infrastructure
{
    public enum KnownChartTypes
    {
        StatusAlarmSeries,
        BarSeries,
        StackedBarSeries,
        TabularDataSeries,
        BubbleSeries,
        ColumnSeries,
        StackedColumnSeries,
        LineSeries,
        StackedLineSeries,
        AreaSeries,
        StackedAreaSeries,
        PieSeries,
        ScatterSeries,
        NoteSeries,
        StatusSeries,
        LineSeriesForCompare,
        TabularSeriesForCompare,
        LINESERIES = LineSeries,
        LineChart = LineSeries
    }
}
