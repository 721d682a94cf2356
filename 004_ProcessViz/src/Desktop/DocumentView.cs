namespace ProcessViz.Desktop
{
    using System.Runtime.InteropServices;

    public interface IView
    {
        void WindowClose();
    }

    /// <summary>
    /// Windows 32 api agent
    /// </summary>
    public static class User32
    {
        /// <summary>
        /// Destroy the icon
        /// </summary>
        /// <param name="hIcon">The hicon</param>
        /// <returns>Result integer</returns>
        [DllImport("User32.dll")]
        public static extern int DestroyIcon(System.IntPtr hIcon);
    }

    /// <summary>
    /// Win32Size structure
    /// </summary>
    public struct Win32Size
    {
        /// <summary>
        /// The constant cx
        /// </summary>
        public int cx;

        /// <summary>
        /// The constant cy
        /// </summary>
        public int cy;
    }

    /// <summary>
    /// Win32Point structure
    /// </summary>
    public struct Win32Point
    {
        /// <summary>
        /// The constant x
        /// </summary>
        public int x;

        /// <summary>
        /// The constant y
        /// </summary>
        public int y;
    }

    /// <summary>
    /// DropDescription structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Size = 4 + 260 + 260 + 260 + 260)]
    public struct DropDescription
    {
        /// <summary>
        /// The constant type
        /// </summary>
        public int type;

        /// <summary>
        /// The constant szMessage
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szMessage;

        /// <summary>
        /// The constant szInsert
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szInsert;
    }
}
