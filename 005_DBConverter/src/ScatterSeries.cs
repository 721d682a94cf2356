/*
 * ScatterSeries is a Chart subclass with no extra members, built by ScatterSeriesConverter.
 */
namespace DBConverter
{
    public class ScatterSeries : Chart
    {

        public ScatterSeries()
        {

        }
    }
}
