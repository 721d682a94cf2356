/*
 * Carries per-request settings for device operations: the retry limit and retries attempted, the
 * priority, and the session id that ties a request to its subscription. Every new instance starts
 * from three retries, priority 2, no retries attempted and Guid.Empty as its session.
 */
using System;
namespace SOLRELIO.Common
{
    /// <summary>
    /// Contains the context information for an operation.
    /// </summary>
    public class OperationContext 
    {
        #region IOperationContext Members
        int _RetryAttempted = 0;

        /// <summary>
        /// Gets or sets the NumberOfRetry hold the details of number of retry for an operation
        /// </summary>
        /// <value>The number of retry.</value>
		public int NumberOfRetry 
		{
			get{ return _NumberOfRetry; }
			set{ _NumberOfRetry = value; }
		}

        /// <summary>
        /// The setter stores any int; the 0 to 4 range in the note is not checked here.
        /// </summary>
        int _priority = 2;
        /// <summary>
        /// Gets or sets gives the priority of the operation.
        /// Note: Value between 0 to 4.
        /// </summary>
        /// <value>The priority.</value>
		public int Priority 
		{
			get{ return _priority; }
			set{ _priority = value; }
		}

        /// <summary>
        /// The session stays Guid.Empty until it is set, which is what the change-driven
        /// subscription's reads carry because they pass a default context.
        /// </summary>
        Guid _SessionID = Guid.Empty;
        /// <summary>
        /// Gets or sets the SessionID. Unique identifier of the operation.
        /// </summary>
        /// <value>The session ID.</value>
		public Guid SessionID 
		{
			get{ return _SessionID; }
			set{ _SessionID = value; }
		}

        /// <summary>
        /// Gets or sets the retry attempted. Keeps track of number of retries attempted
        /// </summary>
        /// <value>The retry attempted.</value>
		public int RetryAttempted
		{
			get{ return _RetryAttempted; }
			set{ _RetryAttempted = value; }
		}

        private int _NumberOfRetry = 3;
        #endregion
    }
}
