using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals;
using System.Windows;
using System.Windows.Input;

namespace ProcessViz.Desktop
{
    public class ZoomPanModifierEx : ZoomPanModifier
    {
        // To use the default cursor we have to invalidate the cursor property
        // because the SciChart Surface stores a cached version for performance reasons
        protected override void SetCursor(Cursor cursor)
        {
            if (this.ParentSurface != null)
            {
                if (cursor == Cursors.Arrow)
                {
                    ((SciChartSurface)this.ParentSurface).InvalidateProperty(FrameworkElement.CursorProperty);
                    return;
                }
                this.ParentSurface.SetMouseCursor(cursor);
            }
        }
    }
}
