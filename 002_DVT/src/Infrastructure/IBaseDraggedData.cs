/*
 * Marks what can be dragged onto a worksheet: a chart type or a saved chart template.
 */
namespace ProcessViz.Infrastructure
{
    public interface IBaseDraggedData
    {
    }
}
