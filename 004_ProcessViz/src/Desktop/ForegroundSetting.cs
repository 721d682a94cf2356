/*
 * Finds the program's other running instances and brings one to the front. An instance shows its
 * document in its window title ("ProcessViz <document>", with '*' while changed), which is how the
 * instance that holds a section is found. Windows only.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ProcessViz.Desktop
{
    public static class ForegroundSetting
    {
        private const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// Restores and activates the main window of the process with this id, when it is a
        /// running process of that name.
        /// </summary>
        public static void BringApplicationFront(string processName, int processId)
        {
            foreach (Process process in Process.GetProcessesByName(processName))
            {
                if (process.Id == processId && process.MainWindowHandle != IntPtr.Zero)
                {
                    if (IsIconic(process.MainWindowHandle))
                    {
                        ShowWindow(process.MainWindowHandle, SW_RESTORE);
                    }
                    SetForegroundWindow(process.MainWindowHandle);
                }
            }
        }

        /// <summary>
        /// Gives the id of another running instance whose window shows this document, or 0.
        /// </summary>
        public static void BringInForeground(string documentName, out int processId)
        {
            processId = 0;
            using (Process current = Process.GetCurrentProcess())
            {
                foreach (Process process in Process.GetProcessesByName(current.ProcessName))
                {
                    string title = process.MainWindowTitle;
                    if (process.Id != current.Id && title.StartsWith("ProcessViz ") && title.Substring("ProcessViz ".Length).TrimEnd('*') == documentName)
                    {
                        processId = process.Id;
                    }
                }
            }
        }

        /// <summary>
        /// True while a process with this id runs.
        /// </summary>
        public static bool ProcessExists(int processId)
        {
            try
            {
                using (Process process = Process.GetProcessById(processId))
                {
                    return !process.HasExited;
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
