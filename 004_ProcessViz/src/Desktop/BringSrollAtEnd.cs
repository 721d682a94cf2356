/*
 * Scrolls a list of charts: to the item's chart when the list shows it, else to the end, where an
 * added chart goes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ProcessViz.Desktop
{
    public static class BringSrollAtEnd
    {
        public static void VirtualizedScrollIntoView(ItemsControl itemsControl, object item)
        {
            var container = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
            if (container != null)
            {
                container.BringIntoView();
                return;
            }
            ScrollViewer scrollViewer = FindScrollViewer(itemsControl);
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToEnd();
            }
        }

        // The list's own scroll viewer, or else the one it sits in.
        private static ScrollViewer FindScrollViewer(DependencyObject element)
        {
            ScrollViewer found = FindChildScrollViewer(element);
            for (DependencyObject parent = VisualTreeHelper.GetParent(element); found == null && parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                found = parent as ScrollViewer;
            }
            return found;
        }

        private static ScrollViewer FindChildScrollViewer(DependencyObject element)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                ScrollViewer found = child as ScrollViewer ?? FindChildScrollViewer(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
