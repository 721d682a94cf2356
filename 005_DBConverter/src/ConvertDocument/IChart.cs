/*
 * Contract for converted charts, whose trend variables are held as PlottableData entries rather
 * than VariableTableMap.
 */
using System;
using System.Collections.Generic;

namespace DBConverter.ConvertDocument
{
    public interface IChart
    {
        Guid ChartID { get; set; }
        List<PlottableData> TrendVariables { get; set; }
        string SourceFile { get; set; }
        KnownChartTypes ChartType { get; set; }
    }
}
