using Newtonsoft.Json;
using ProcessViz.Infrastructure;
using System;
using System.Collections.Generic;
namespace DVT
{
    public interface IChart
    {
        /// <summary>
        /// GUID
        /// </summary>
        Guid ChartID
        {
            get;
            set;
        }
        /// <summary>
        /// Stores all the trends and it's associated variable
        /// </summary>
        /// <value>The trends.</value>
        List<PlottableData> TrendVariables { get; set; }

        /// <summary>
        /// Data source File
        /// </summary>
        string SourceFile
        {
            get;
            set;
        }

        KnownChartTypes ChartType
        {
            get;
            set;
        }
    }
}
