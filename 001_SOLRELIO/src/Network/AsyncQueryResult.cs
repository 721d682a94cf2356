/*
 * Holds the outcome of one channel query as an IAsyncResult: a response that starts as an empty
 * ChannelResponse, completion flags that callers set through public setters, and a retry count.
 * Nothing here raises completion by itself, so the state changes only through those setters.
 */
using System;
using System.Threading;
using SOLRELIO.Common;

namespace SOLRELIO.Network
{
    /// <summary>
    /// Class containing query data transfered between downstream device anc channels.
    /// </summary>
    public class AsyncQueryResult : IAsyncResult
    {
        #region Private Members

        private IChannelResponse _MResponse = new ChannelResponse();
        private Boolean _McompletionStatus;
        private Boolean _McompletedSynchronously;
        /// <summary>
        /// Starts at 1, not 0.
        /// </summary>
        private int _RetryCount = 1;

        #endregion

        #region Properties

        /// <summary>
        /// The current query channel response
        /// </summary>
        public IChannelResponse Response
        {
            get { return this._MResponse; }
            set { this._MResponse = value; }
        }

        #region IAsyncResult Members

        public Boolean IsCompleted { get { return _McompletionStatus; } set { _McompletionStatus = value; } }
        /// <summary>
        /// Always null, so completion can only be seen by reading IsCompleted.
        /// </summary>
        public WaitHandle AsyncWaitHandle { get { return null; } }
        /// <summary>
        /// Always the boxed value true, whatever the query.
        /// </summary>
        public object AsyncState { get { return true; } }

        public bool CompletedSynchronously
        {
            get { return _McompletedSynchronously; }
            set { _McompletedSynchronously = value; }
        }

        #endregion

        public int RetryCount
        {
            get { return _RetryCount; }
            set { _RetryCount = value; }
        }

        #endregion Properties
    }
}
