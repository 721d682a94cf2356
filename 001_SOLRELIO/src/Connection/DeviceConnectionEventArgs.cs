/*
 * Carries the state of a device connection attempt to event handlers: progress, a status text, the
 * device, and flags for in-progress, connected and cancelled.
 */
using System;
using SOLRELIO.Network;

[assembly: CLSCompliant(true)]
namespace SOLRELIO.Connection
{
    public class DeviceConnectionEventArgs : EventArgs
    {

        /// <summary>
        /// Each constructor fills only the values it is given. The rest keep their defaults, so
        /// Progress is 0, IsInProgress and IsDeviceConnected are false, and TimeRemaining is null
        /// until set.
        /// </summary>
        public DeviceConnectionEventArgs()
        {
            IsConnectionCancelled = false;
        }

        public DeviceConnectionEventArgs(string status)
        {
            Status = status;
            IsConnectionCancelled = false;
        }

        public DeviceConnectionEventArgs(IDevice device)
        {
            Device = device;
            IsConnectionCancelled = false;
        }

        public DeviceConnectionEventArgs(string status, IDevice device)
        {
            Status = status;
            Device = device;
            IsConnectionCancelled = false;
        }

        public DeviceConnectionEventArgs(int progress, string status)
        {
            Progress = progress;
            Status = status;
            IsConnectionCancelled = false;
        }

        public DeviceConnectionEventArgs(int progress, IDevice device)
        {
            Progress = progress;
            Device = device;
            IsConnectionCancelled = false;
        }

        public DeviceConnectionEventArgs(int progress, string status, IDevice device)
        {
            Progress = progress;
            Status = status;
            Device = device;
            IsConnectionCancelled = false;
        }

        public int Progress { get; set; }

        public string Status { get; set; }

        public IDevice Device { get; set; }

        public bool IsInProgress { get; set; }

        public int? TimeRemaining { get; set; }

        public bool IsDeviceConnected { get; set; }

        /// <summary>
        /// Every constructor sets this to false, the same value it would have by default.
        /// </summary>
        public bool IsConnectionCancelled { get; set; }
    }
}
