using System;
using SOLRELIO.Common;

namespace SOLRELIO.Network
{
    /// <summary>
    /// Class containing query data for device and channels.
    /// </summary>
    public class ChannelQuery : IChannelQuery
    {
        #region Private Members

        private Object _Data;
        private Int32 _Delay;
        private Int32 _RetryDelay;
        private IAsyncResult _AsyncResult;
        private OperationContext _Context;

        #endregion

        #region Accessors

        /// <summary>
        /// Operation Context
        /// </summary>
        public OperationContext Context
        {
            get { return _Context; }
            set { _Context = value; }
        }

        /// <summary>
        /// Returns the current query data.
        /// </summary>
        public Object Data
        {
            get { return _Data; }
            set { _Data = value; }
        }
        /// <summary>
        /// Returns delay for the call.
        /// </summary>
        public Int32 Delay
        {
            get { return _Delay; }
            set { _Delay = value; }
        }
        /// <summary>
        /// Returns retry delay for the call.
        /// </summary>
        public Int32 RetryDelay
        {
            get { return _RetryDelay; }
            set { _RetryDelay = value; }
        }
        /// <summary>
        /// Returns the transaction's result
        /// </summary>
        public System.IAsyncResult AsyncResult
        {
            get { return _AsyncResult; }
            set { _AsyncResult = value; }
        }
        #endregion
    }
}
