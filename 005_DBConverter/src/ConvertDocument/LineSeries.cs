/*
 * Supplies the concrete line-series chart and two Newtonsoft.Json creation converters, which tell
 * the serializer what concrete object to build for a property typed as IChart.
 */
using DVT;
using Newtonsoft.Json.Converters;
using System;

namespace DBConverter.ConvertDocument
{
    /// <summary>
    /// All behaviour comes from Chart; LineSeriesConverter builds this concrete type.
    /// </summary>
    public class LineSeries : Chart
    {
        /// <summary>
        /// Initializes a new instance of the LineSeries class.
        /// </summary>
        public LineSeries()
        {
        }
    }

    public class LineSeriesConverter : CustomCreationConverter<IChart>
    {
        /// <summary>
        /// Method used by serializer to create the line series chart object
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override IChart Create(Type objectType)
        {
            return new LineSeries();
        }
    }

    public class ScatterSeriesConverter : CustomCreationConverter<IChart>
    {
        /// <summary>
        /// Method used by serializer to create the scatter series chart object
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override IChart Create(Type objectType)
        {
            // objectType is ignored, so every IChart read through this converter becomes a
            // ScatterSeries, whatever the JSON holds.
            return new ScatterSeries();
        }
    }
}
