/*
 * Chart modifier that starts and ends a drag only when the mouse is pressed over the plot area
 * rather than on an axis. It tracks the drag point in the chart's ChartVM.
 */
using System.Windows;
using System.Windows.Input;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Core.Framework;
using SciChart.Core.Utility.Mouse;

namespace ProcessViz.Desktop
{
    public class SimpleZoomPanModifier : ChartModifierBase
    {
        /// <summary>
        /// Locally store a reference to the DataContext
        /// </summary>
        private ChartVM ViewModel
        {
            get
            {
                return (ChartVM)DataContext;
            }
        }

        public override void OnModifierMouseDown(ModifierMouseArgs e)
        {
            // Do a manual check of whether the mouse is over the yaxis
            bool clickedYAxis = false;
            // Once one Y axis contains the point the flag stays true; later axes are still visited
            // but not tested.
            foreach (IAxis yaxis in YAxes)
            {
                if (!clickedYAxis)
                {
                    clickedYAxis = IsPointWithinBounds(e.MousePoint, yaxis);
                }
            }

            if (!IsPointWithinBounds(e.MousePoint, XAxis) && !clickedYAxis)
            {
                base.OnModifierMouseDown(e);
                e.Handled = true;
        
                // A stored last point marks a drag as in progress, and mouse moves check it to
                // decide whether to act.
                ViewModel._lastPoint = e.MousePoint;
            }
        }

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            base.OnModifierMouseMove(e);

            if (!ViewModel._lastPoint.HasValue) { return; };

            SetCursor(System.Windows.Input.Cursors.ScrollWE);
            Point currentPoint = e.MousePoint;
            ViewModel._lastPoint = currentPoint;
        }

        public override void OnModifierMouseUp(ModifierMouseArgs e)
        {
            // Do a manual check of whether the mouse is over the yaxis
            bool clickedYAxis = false;
            foreach (IAxis yaxis in YAxes)
            {
                if (!clickedYAxis)
                {
                    clickedYAxis = IsPointWithinBounds(e.MousePoint, yaxis);
                }
            }

            if (!IsPointWithinBounds(e.MousePoint, XAxis) && !clickedYAxis)
            {
                base.OnModifierMouseUp(e);
            }

            // The point is cleared and the arrow cursor restored on every release, even over an
            // axis, so no drag stays marked after the button is let go.
            ViewModel._lastPoint = null;
            SetCursor(System.Windows.Input.Cursors.Arrow);
        }
    }
}
