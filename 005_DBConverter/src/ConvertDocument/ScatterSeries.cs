/*
 * Scatter chart type, which adds nothing to the Chart base class.
 */
namespace DBConverter.ConvertDocument
{
    public class ScatterSeries : Chart
    {
    }
}
