/*
 * Defines LineSeries, a Chart with no members of its own, and two Json.NET creation converters
 * whose Create ignores the requested type and yields a LineSeries or a ScatterSeries for an
 * IChart.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DVT
{
    public class LineSeries : Chart
    {
        public LineSeries()
        {

        }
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
