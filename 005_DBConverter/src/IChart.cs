/*
 * Contract for charts whose trend variables are held as VariableTableMap entries.
 */
using System;
using System.Collections.Generic;

namespace DBConverter
{
    public interface IChart
    {
        Guid ChartID { get; set; }
        List<VariableTableMap> TrendVariables { get; set; }
        string SourceFile { get; set; }
        KnownChartTypes ChartType { get; set; }
    }
}
