/*
 * Carries the state of a device poll to event handlers: progress, status text, the device being
 * polled, whether polling stopped, and a list of device identifiers.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Network;
namespace SOLRELIO.Connection
{
    public class DevicePollEventArgs : EventArgs
    {

        public DevicePollEventArgs()
        {
            IsPollStoped = false;
        }

        /// <summary>
        /// IsPollStoped stays at its default false here, the same value the parameterless
        /// constructor sets.
        /// </summary>
        public DevicePollEventArgs(string status)
        {
            Status = status;
        }

        public DevicePollEventArgs(int progress, string status)
        {
            Progress = progress;
            Status = status;
        }

        public DevicePollEventArgs(int progress)
        {
            Progress = progress;
        }


		public string CurrentPollDevice { get; set; }

		public bool IsPollStoped { get; set; }

        public int Progress { get; set; }

        public string Status { get; set; }

        public bool IsInProgress { get; set; }

        public int? TimeRemaining { get; set; }

		public DeviceIdentifierList DeviceList { get; set; }
    }
}
