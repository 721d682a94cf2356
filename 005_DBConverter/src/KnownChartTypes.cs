/*
 * Lists the recognised chart kinds, including two ForCompare variants. Values are numbered from
 * zero in declaration order, so reordering changes each member's numeric value.
 */
namespace DBConverter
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
        TabularSeriesForCompare
    }
}
