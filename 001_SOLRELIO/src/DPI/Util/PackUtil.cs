/*
 * Helpers of the program's start. The instance count is the number of running processes with the
 * name of this one. At most MaxInstances may run: the instance that reaches the limit refuses itself
 * with a message (the launch screen checks InstanceCount() == MaxInstances), so a start beyond it
 * ("Bootstrapper") only brings that one to the front, and an instance launched for a section
 * ("Section") is handed its document only while it is below the limit. SetDeviceModelName reads the
 * model name of a device type code from the language strings (key DeviceModel_<code>).
 */
using System;
using System.Diagnostics;
using SOLRELIO.Localization;

namespace DPI.Util
{
    public static class PackUtil
    {
        /// <summary>
        /// The number of instances that may run at one time.
        /// </summary>
        public const int MaxInstances = 36;

        /// <summary>
        /// Number of running processes of this program, this one included.
        /// </summary>
        public static int InstanceCount()
        {
            using (Process current = Process.GetCurrentProcess())
            {
                Process[] processes = Process.GetProcessesByName(current.ProcessName);
                foreach (Process process in processes)
                {
                    process.Dispose();
                }
                return processes.Length;
            }
        }

        /// <summary>
        /// For "Bootstrapper", called by a starting instance: true while it may go on (the count is
        /// at most MaxInstances). For "Section", called after launching an instance for a section:
        /// true when that instance has reached the limit and will refuse itself.
        /// </summary>
        public static bool InstanceRestriction(string caller)
        {
            int count = InstanceCount();
            if (caller == "Bootstrapper")
            {
                return count <= MaxInstances;
            }
            return count >= MaxInstances;
        }

        /// <summary>
        /// Model name of the device type code found in a data log heading; empty when the language
        /// strings hold none, so that the document shows its "not available" text.
        /// </summary>
        public static string SetDeviceModelName(int deviceType, IResourceProvider resourceProvider)
        {
            if (resourceProvider == null)
            {
                return string.Empty;
            }
            string key = "DeviceModel_" + deviceType;
            string model = resourceProvider.GetString(key);
            return model == key ? string.Empty : model;
        }
    }
}
