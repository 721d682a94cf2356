/*
 * Adds a SetDropDescription extension to the COM IDataObject that writes a DropDescription
 * structure into the data object under the clipboard format named "DropDescription". The structure
 * is copied into newly allocated global memory and handed over as a TYMED_HGLOBAL medium.
 */
using ProcessViz.Desktop;
using System;

namespace System.Runtime.InteropServices.ComTypes
{
    public static class ComDataObjectExtensions
    {
        private const string DropDescriptionFormat = "DropDescription";

        /// <summary>
        /// RegisterClipboardFormat returns the same format id for the same name, so repeated calls
        /// reuse one registered format.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern uint RegisterClipboardFormat(
            string lpszFormatName);

        [DllImport("ole32.dll")]
        private static extern void ReleaseStgMedium(
            ref STGMEDIUM pmedium);

        [DllImport("ole32.dll")]
        private static extern int CreateStreamOnHGlobal(
            IntPtr hGlobal,
            bool fDeleteOnRelease,
            out IStream ppstm);

        public static void SetDropDescription(this IDataObject dataObject, DropDescription dropDescription)
        {
            FORMATETC formatETC;
            STGMEDIUM storageMedium;

            //Set up the FORMATETC that we're passing in.
            FillFormatETC(DropDescriptionFormat, TYMED.TYMED_HGLOBAL, out formatETC);

            // The block is sized from the managed layout of DropDescription, and StructureToPtr
            // then copies the struct's fields into it.
            IntPtr hGlobal = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DropDescription)));

            try
            {
                Marshal.StructureToPtr(dropDescription, hGlobal, false);

                //Set data into our data variable
                storageMedium.pUnkForRelease = null;
                storageMedium.tymed = TYMED.TYMED_HGLOBAL;
                storageMedium.unionmember = hGlobal;

                dataObject.SetData(ref formatETC, ref storageMedium, true);
            }
            catch
            {
                //If we failed making the data, free it - otherwise, the data object owns it.
                Marshal.FreeHGlobal(hGlobal);
                // Rethrowing passes the original exception on to the caller after the memory is
                // freed.
                throw;
            }
        }

        private static void FillFormatETC(string format, TYMED tymed, out FORMATETC formatETC)
        {
            formatETC.cfFormat = (short)RegisterClipboardFormat(format);
            formatETC.dwAspect = DVASPECT.DVASPECT_CONTENT;
            // An lindex of -1 requests all of the data, and a zero ptd means no target device.
            formatETC.lindex = -1;
            formatETC.ptd = IntPtr.Zero;
            formatETC.tymed = tymed;
        }
    }
}
