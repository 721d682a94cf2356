using System;
using SOLRELIO.Common;

namespace SOLRELIO.Network
{
    /// <summary>
    /// Class containing response data transfered between downstream device anc channels.
    /// </summary>
    public class ChannelResponse : IChannelResponse
    {
        private Byte[] _Data;
        private StatusCode _StatusCode;
        private DiagnosticInfo _DiagnosticInfo;

        /// <summary>
        /// Containts the response's data.
        /// </summary>
        public Byte[] Data
        {
            get
            {
                return _Data;
            }
            set
            {
                _Data = value;
            }
        }
        /// <summary>
        /// Contains the response's statuscode
        /// </summary>
        public StatusCode StatusCode
        {
            get
            {
                return _StatusCode;
            }
            set
            {
                _StatusCode = value;
            }
        }
        /// <summary>
        /// Containts the response's diag info
        /// </summary>
        public DiagnosticInfo DiagnosticInfo
        {
            get
            {
                return _DiagnosticInfo;
            }
            set
            {
                _DiagnosticInfo = value;
            }
        }
    }
}
