/*
 * Lets the Windows shell draw the dragged files' image and a drop description ("Drop ...") over
 * the launch screen while files are dragged onto it, through the shell's drag-and-drop helper
 * object (IDropTargetHelper). Positions are in the window's pixels; the effect is the drop effect
 * that the view allows. Windows only.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Interop;
using ComIDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace ProcessViz.Desktop
{
    public static class DropTargetHelper
    {
        /// <summary>
        /// The methods must stay in the COM interface's order, because an IUnknown-based interface
        /// is called by slot; reordering them would invoke the wrong native method.
        /// </summary>
        [ComImport]
        [Guid("4657278B-411B-11d2-839A-00C04FD918D0")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IDropTargetHelper
        {
            void DragEnter(IntPtr hwndTarget, ComIDataObject dataObject, ref Win32Point pt, int effect);

            void DragLeave();

            void DragOver(ref Win32Point pt, int effect);

            void Drop(ComIDataObject dataObject, ref Win32Point pt, int effect);

            void Show(bool show);
        }

        /// <summary>
        /// Creating this ComImport class with new makes the shell's helper object from the class
        /// ID, and it is then cast to IDropTargetHelper.
        /// </summary>
        [ComImport]
        [Guid("4657278A-411B-11d2-839A-00C04FD918D0")]
        private class DragDropHelper
        {
        }

        private static IDropTargetHelper _Helper;

        private static IDropTargetHelper Helper
        {
            // The helper is created on first use and reused by all later calls, so DragEnter has
            // already given it the target window when DragOver, DragLeave or Drop run.
            get { return _Helper ?? (_Helper = (IDropTargetHelper)new DragDropHelper()); }
        }

        public static void DragEnter(Window window, System.Windows.IDataObject data, Point cursor, DragDropEffects effect, string descriptionMessage, string descriptionInsert)
        {
            // Only data that also implements the COM IDataObject can carry a drop description or
            // be passed to the shell; other data is ignored without error.
            var comData = data as ComIDataObject;
            if (comData == null)
            {
                return;
            }
            // The description is set before DragEnter so the shell can show it from the first
            // image, and the effect value serves as its image type.
            comData.SetDropDescription(new DropDescription { type = (int)effect, szMessage = descriptionMessage, szInsert = descriptionInsert });
            Win32Point point = ToWin32Point(cursor);
            Helper.DragEnter(new WindowInteropHelper(window).Handle, comData, ref point, (int)effect);
        }

        public static void DragOver(Point cursor, DragDropEffects effect)
        {
            Win32Point point = ToWin32Point(cursor);
            Helper.DragOver(ref point, (int)effect);
        }

        /// <summary>
        /// The data argument is not used; the helper only needs to be told to remove its image.
        /// </summary>
        public static void DragLeave(System.Windows.IDataObject data)
        {
            Helper.DragLeave();
        }

        public static void Drop(System.Windows.IDataObject data, Point cursor, DragDropEffects effect)
        {
            var comData = data as ComIDataObject;
            if (comData == null)
            {
                return;
            }
            // Drop also ends the shell's drag image, as DragLeave does when the drag leaves
            // instead.
            Win32Point point = ToWin32Point(cursor);
            Helper.Drop(comData, ref point, (int)effect);
        }

        private static Win32Point ToWin32Point(Point point)
        {
            // The cast truncates toward zero, so 12.7 becomes 12 and -0.5 becomes 0.
            return new Win32Point { x = (int)point.X, y = (int)point.Y };
        }
    }
}
