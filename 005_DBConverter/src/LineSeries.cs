/*
 * LineSeries adds nothing to Chart. Both creation converters ignore the requested type and always
 * build a fixed class, so the converter passed to Json.NET decides whether deserialized IChart
 * data becomes a LineSeries or a ScatterSeries.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DBConverter
{
    public class LineSeries : Chart
    {


    }

    public class LineSeriesConverter : CustomCreationConverter<IChart>
    {
        public override IChart Create(System.Type objectType)
        {
            return new LineSeries();
        }
    }

    public class ScatterSeriesConverter : CustomCreationConverter<IChart>
    {
        public override IChart Create(System.Type objectType)
        {
            return new ScatterSeries();
        }
    }
}
