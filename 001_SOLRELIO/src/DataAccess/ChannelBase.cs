/*
 * Queues device queries for a transport and hands them out in priority order. ExecuteQuery checks
 * a query's byte buffer, attaches an AsyncQueryResult and pushes the query into a C5 interval heap
 * ranked by its context Priority. Start launches a background thread that runs the virtual Run,
 * which pulls work through GetNextRequest. ExecuteQuerySync uses the same path and then polls the
 * result. Stop, CancelRequests and Dispose complete pending results with a Bad status and null
 * data, using the heap handles saved at queue time. RequestChannel and ReleaseChannel count the
 * data sources sharing the channel, and a locked traffic log serves GetChannelTrafficData.
 */
namespace SOLRELIO.DataAccess
{
    using SOLRELIO.Common;
    using SOLRELIO.Core;
    using SOLRELIO.Network;
    using SOLRELIO.Client;
    using SOLRELIO.Util;
    using C5;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Channel Base class, contains the core processing engine for all Transports
    /// handles device requests etc.
    /// </summary>
    public class ChannelBase : SOLRELIOBase, IChannel
    {
        #region Private Variables

        /// <summary>
        /// Data sources registered through RequestChannel; ReleaseChannel removes them again.
        /// </summary>
        protected List<IDataSource> _Devices;
        /// <summary>
        /// Number of RequestChannel calls not yet matched by ReleaseChannel. At zero or below the
        /// channel unregisters and shuts down, and Dispose does nothing while it is above zero.
        /// </summary>
        protected int _ReferenceCount;
        protected Thread _MasterThread;
        /// <summary>
        /// Pending queries, each wrapped in a Prio that also keeps the handle the heap returned on
        /// Add, because Delete needs that handle to remove an entry that isn't at the top.
        /// </summary>
        private IPriorityQueue<Prio<IChannelQuery>> _RequestQueue;
        private readonly object _RequestQueueLock;
        /// <summary>
        /// Set true by Stop and false by Start; nothing in this class reads it, so a looping Run
        /// override has to check it in order to end.
        /// </summary>
        protected bool _StopMaster;
        private readonly object _CurrentRequestLock;
        /// <summary>
        /// The query currently in progress; Stop and DisposeRequestQueue fail its result along with
        /// the queued ones.
        /// </summary>
        private IChannelQuery _CurrentRequest;
        /// <summary>
        /// Log of request/response pairs; every read and write in this class goes through
        /// _TrafficeQueueLock.
        /// </summary>
        internal IOBufferCollection _TrafficCollection;
        protected object _TrafficeQueueLock;
        /// <summary>
        /// Entry that EnqueueChannelTrafficData appends to the log; the SetIOBufferRequest and
        /// SetIOBufferResponse hooks are where a subclass can fill it.
        /// </summary>
        protected IOBuffer _CurrTrafficData;
        protected NamedProperties _ConnectionProperties;
        protected string _Name = string.Empty;

        #endregion

        #region Private Properties

        /// <summary>
        /// The lock covers reading or replacing the heap reference; AddRequest, GetNextRequest,
        /// CancelRequests, Stop and DisposeRequestQueue hold it too while they use the heap.
        /// </summary>
        protected IPriorityQueue<Prio<IChannelQuery>> RequestQueue
        {
            get
            {
                lock (this._RequestQueueLock)
                {
                    return this._RequestQueue;
                }
            }
            set
            {
                lock (this._RequestQueueLock)
                {
                    this._RequestQueue = value;
                }
            }
        }

        /// <summary>
        /// As with RequestQueue, the lock only makes reading or swapping the reference atomic.
        /// </summary>
        protected IChannelQuery CurrentRequest
        {
            get
            {
                lock (this._CurrentRequestLock)
                {
                    return this._CurrentRequest;
                }
            }
            set
            {
                lock (this._CurrentRequestLock)
                {
                    this._CurrentRequest = value;
                }
            }
        }

        #endregion      

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelBase"/> class.
        /// </summary>
        public ChannelBase()
        {
            this._Devices = new List<IDataSource>();
            this._RequestQueue = new IntervalHeap<Prio<IChannelQuery>>(MemoryType.Normal);
            this._RequestQueueLock = new object();
            this._TrafficCollection = new IOBufferCollection();
            this._TrafficeQueueLock = new object();
            this._CurrentRequestLock = new object();
        }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelBase" /> class.
        /// </summary>
        /// <param name="connectionProperties">The communication properties.</param>
        /// <exception cref="System.ArgumentNullException">communicationProperties</exception>
        public ChannelBase(NamedProperties connectionProperties) : this()
        {
            //initialize the communication properties
            this._ConnectionProperties = connectionProperties;

            //validate configuration parameters
            Guard.ArgumentNotNull(connectionProperties, "connectionProperties");
            // The properties are stored before the Guard checks, and Initialize stores them again;
            // because Initialize is virtual, an override runs here before the subclass constructor
            // body.
            Guard.CollectionNotNullOrEmpty(connectionProperties, "connectionProperties");

            //initialize base order processsor
            this.Initialize(this._ConnectionProperties);
        }

        #endregion Constructor   

        /// <summary>
        /// Adds the request.
        /// </summary>
        /// <param name="query">The query.</param>
        protected void AddRequest(IChannelQuery query)
        {
            IPriorityQueueHandle<Prio<IChannelQuery>> handler = null;

            // The context's Priority becomes the heap rank; when Add succeeds it fills handler,
            // which is saved on the Prio so CancelRequests and Stop can later delete this exact
            // entry.
            Prio<IChannelQuery> request = new Prio<IChannelQuery>(query, query.Context.Priority);

            //adding the order to queue
            lock (this._RequestQueueLock)
            {
                if (this.RequestQueue.Add(ref handler, request))
                {
                    request.Handle = handler;
                }
            }
        }

        /// <summary>
        /// Gets the next request from the queue.
        /// </summary>
        protected IChannelQuery GetNextRequest()
        {
            IChannelQuery request = null;
            lock (this._RequestQueueLock)
            {
                // An empty queue yields null rather than reaching DeleteMin on an empty heap.
                if (this.RequestQueue.Count <= 0)
                {
                    return request;
                }

                //dequeuing topmost request from queue       
                Prio<IChannelQuery> response = this.RequestQueue.DeleteMin();
                // DeleteMin removes the entry that ranks lowest under Prio's comparison.
                if (response != null)
                {
                    request = response.data;
                }
            }

            return request;
        }

        #region Virtual Methods

        /// <summary>
        /// Starts the Thread for Message Processing over the Channel.
        /// </summary>
        protected virtual void Startup()
        {
            // Each call creates a new thread running Run. It is a background thread, so it won't
            // keep the process alive, and its name is a fresh GUID.
            this._MasterThread = new Thread(Run);
            this._MasterThread.IsBackground = true;
            this._MasterThread.Name = Guid.NewGuid().ToString();
            this._MasterThread.Start();
        }

        /// <summary>
        /// The Method invoked by the Thread to Process Messages from the Queue
        /// </summary>
        protected virtual void Run()
        {
        }

        /// <summary>
        /// Empty hooks for recording the request and response sides of a traffic entry; isValid
        /// defaults to true.
        /// </summary>
        protected virtual void SetIOBufferRequest() { }
        protected virtual void SetIOBufferResponse(bool isValid = true) { }

        #endregion

        protected void EnqueueChannelTrafficData()
        {
            // Appends _CurrTrafficData under the same lock the GetChannelTrafficData readers take,
            // so readers in this class don't see the log mid-change.
            lock (this._TrafficeQueueLock)
            {
                if (this._TrafficCollection != null)
                {
                    if (this._TrafficCollection.Count > 100)
                    {
                        this._TrafficCollection.RemoveAt(0);
                    }

                    this._TrafficCollection.Add(this._CurrTrafficData);
                }
            }
        }

        #region IChannel Members

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }

        /// <summary>
        /// Gets the configuration properties.
        /// </summary>
        /// <value>The configuration properties.</value>
        public NamedProperties ConnectionProperties
        {
            get { return this._ConnectionProperties; }
        }

        /// <summary>
        /// Initializes the specified communication properties.
        /// </summary>
        /// <param name="connectionProperties">The communication properties.</param>
        public virtual void Initialize(NamedProperties connectionProperties)
        {
            this._ConnectionProperties = connectionProperties;
        }

        /// <summary>
        /// Connects this instance.
        /// </summary>
        /// <returns></returns>
        public virtual StatusCode Connect(out DiagnosticInfo diagnosticInfo)
        {
            // The base version opens nothing and always reports Good with no diagnostics.
            diagnosticInfo = null;
            return StatusCode.Good;
        }

        /// <summary>
        /// Executes a query asynchronously.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Query Result.</returns>
        public virtual IAsyncResult ExecuteQuery(IChannelQuery query)
        {
            //validate parameters
            Guard.ArgumentNotNull(query, "query");
            // Data must be a non-empty byte array; the empty case throws before any hook runs or
            // anything is queued.
            Guard.ArgumentNotNull(query.Data, "query.Data");

            byte[] data = query.Data as byte[];
            if (data.Length == 0)
            {
                throw new ArgumentException("Output data buffer is empty", "query.Data");
            }

            //verifying request data
            this.PreProcessRequest(query);

            // A failed IsValidRequest logs and throws, so the query is never queued and gets no
            // result object.
            if (this.IsValidRequest(query) == false)
            {
                Log.Error("Invalid modbus request. ");
                throw new ArgumentException("Checksum failed", "query.Data");
            }

            // The result is attached before AddRequest, so the query carries it from the moment it
            // is in the heap; Stop, CancelRequests and DisposeRequestQueue look it up there to
            // fail it.
            AsyncQueryResult result = new AsyncQueryResult();

            //set query result param in order.
            query.AsyncResult = result;

            //Adding Order to the channel queue
            this.AddRequest(query);

            return result;
        }

        /// <summary>
        /// Processes the query request.
        /// </summary>
        /// <param name="query">The query.</param>
        protected virtual void PreProcessRequest(IChannelQuery query)
        {
        }

        /// <summary>
        /// Determines whether [is query request is valid].
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>
        ///   <c>true</c> if [is query request is valid] [the specified query]; otherwise, <c>false</c>.
        /// </returns>
        protected virtual bool IsValidRequest(IChannelQuery query)
        {
            // The default accepts every query; a transport can override this to check its frame.
            return true;
        }

        /// <summary>
        /// Executes the query syncronously.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        public virtual IChannelResponse ExecuteQuerySync(IChannelQuery query)
        {
            // A null query gets a Bad response instead of an exception, while every other invalid
            // input still throws from ExecuteQuery.
            if (query == null)
            {
                return new ChannelResponse() { StatusCode = StatusCode.Bad };
            }

            //executing query syncronously
            AsyncQueryResult result = this.ExecuteQuery(query) as AsyncQueryResult;

            //waiting for receving the response from the communication layer
            HiPerfTimer timer = new HiPerfTimer();
            timer.Start(20000);
            // Polls IsCompleted every 10 ms until the result finishes or the HiPerfTimer reports
            // expiry, blocking the calling thread meanwhile.
            while (result.IsCompleted == false && timer.IsExpired == false)
            {
                Thread.Sleep(10);
            }

            // On expiry the query is taken out of the queue and its result is failed with Bad and
            // null data, as CancelRequests does.
            if (timer.IsExpired)
            {
                Log.Error("Time expired while waiting");
                lock (this._RequestQueueLock)
                {
                    Prio<IChannelQuery> queued = this.RequestQueue.FirstOrDefault(R => R.data == query);
                    if (queued != null)
                    {
                        this.RequestQueue.Delete(queued.Handle);
                    }
                }
                result.IsCompleted = true;
                result.Response.StatusCode = StatusCode.Bad;
                result.Response.Data = null;
            }

            return result.Response;
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        public virtual void Shutdown()
        {
        }

        /// <summary>
        /// Requests the channel.
        /// </summary>
        /// <param name="dataSource">The datasource.</param>
        public virtual void RequestChannel(IDataSource dataSource)
        {
            // There is no duplicate check: a source added twice is listed and counted twice and
            // needs two releases.
            this._Devices.Add(dataSource);
            this._ReferenceCount++;
        }

        /// <summary>
        /// Releases the channel.
        /// </summary>
        /// <param name="dataSource">The datasource.</param>
        public virtual void ReleaseChannel(IDataSource dataSource)
        {
            this._Devices.Remove(dataSource);
            this._ReferenceCount--;

            // The last release removes the channel from ObjectRegistry under _Name and then calls
            // Shutdown.
            if (this._ReferenceCount <= 0)
            {
                //removing from registry as this device is no longer used
                ObjectRegistry.RemoveComponentInstance(this._Name, typeof(IChannel));

                //disconnecting the channel
                this.Shutdown();
            }
        }

        /// <summary>
        /// Pages the log in insertion order: with 10 entries, position 8 and count 5 return the
        /// last 2, and a position past the end gives an empty list.
        /// </summary>
        public List<IOBuffer> GetChannelTrafficData(int position, int count)
        {
            List<IOBuffer> results = null;
            lock (this._TrafficeQueueLock)
            {
                // An empty log returns null instead of an empty list, and the other overloads do
                // the same.
                if (this._TrafficCollection.Count > 0)
                {
                    results = _TrafficCollection.Skip(position).ToList();
                    results = results.Take(count).ToList();
                }
            }

            return results;
        }

        public List<IOBuffer> GetChannelTrafficData(int position, int count, int deviceAddress)
        {
            List<IOBuffer> results = null;
            lock (this._TrafficeQueueLock)
            {
                if (this._TrafficCollection.Count > 0)
                {
                    // Filters by device Address first and then pages, so position counts only
                    // matching entries.
                    results = _TrafficCollection.Where(TD => TD.Address == deviceAddress).AsEnumerable().Skip(position).ToList();
                    results = results.Take(count).ToList();
                }
            }

            return results;
        }

        public List<IOBuffer> GetChannelTrafficData(string port, long timeStamp)
        {
            List<IOBuffer> results = null;
            lock (this._TrafficeQueueLock)
            {
                if (this._TrafficCollection.Count > 0)
                {
                    // Matches entries whose request or response timestamp is at or before
                    // timeStamp ticks. An unset timestamp is DateTime.MinValue with 0 ticks, so
                    // such an entry always matches.
                    results = _TrafficCollection.Where(TC => TC.RequestData.TimeStamp.Ticks <= timeStamp || TC.ResponseData.TimeStamp.Ticks <= timeStamp).ToList();
                }
            }

            return results;
        }

        public List<IOBuffer> GetChannelTrafficData(long startTicks, long endTicks)
        {
            List<IOBuffer> results = null;
            lock (this._TrafficeQueueLock)
            {
                if (this._TrafficCollection.Count > 0)
                {
                    // Inclusive tick window on either timestamp: an entry matches if its request
                    // or its response falls between startTicks and endTicks.
                    results = _TrafficCollection.Where(TC => (TC.RequestData.TimeStamp.Ticks >= startTicks && TC.RequestData.TimeStamp.Ticks <= endTicks) || (TC.ResponseData.TimeStamp.Ticks >= startTicks && TC.ResponseData.TimeStamp.Ticks <= endTicks)).ToList();
                }
            }

            return results;
        }

        /// <summary>
        /// Cancels the requests.
        /// </summary>
        /// <param name="sessionID">The session ID.</param>
        public void CancelRequests(Guid sessionID)
        {
            // Matches are copied to a list first so the heap isn't changed while it is being
            // enumerated; only queued queries are touched, not CurrentRequest.
            lock (this._RequestQueueLock)
            {
                List<Prio<IChannelQuery>> queries = this.RequestQueue.Where(R => R.data.Context.SessionID == sessionID).ToList();

                if (queries != null)
                {
                    foreach (Prio<IChannelQuery> query in queries)
                    {
                        if (query != null && query.data != null)
                        {
                            IChannelQuery requestQuery = query.data;
                            if (requestQuery != null)
                            {
                                AsyncQueryResult result = requestQuery.AsyncResult as AsyncQueryResult;
                                if (result != null)
                                {
                                    // Marking the result complete ends an ExecuteQuerySync wait, which
                                    // then returns this Bad response with null data.
                                    result.IsCompleted = true;
                                    result.Response.StatusCode = StatusCode.Bad;
                                    result.Response.Data = null;
                                }

                                // Uses the handle saved by AddRequest to remove the entry wherever it
                                // sits in the heap.
                                this.RequestQueue.Delete(query.Handle);
                            }
                        }
                    }
                }
            }
        }

        #endregion IChannel Members   

        #region IComnunicationChannel Members

        /// <summary>
        /// Starts processing requests.
        /// </summary>
        public void Start()
        {
            // Clears the stop flag before Startup so a new thread's Run doesn't see an earlier
            // stop.
            this._StopMaster = false;

            this.Startup();
        }

        /// <summary>
        /// Stops processing requests.
        /// </summary>
        public void Stop()
        {
            this._StopMaster = true;

            // Walks a snapshot of the heap so entries can be deleted during the loop; each queued
            // result is completed with Bad and null data.
            lock (this._RequestQueueLock)
            {
                foreach (Prio<IChannelQuery> request in this.RequestQueue.ToList())
                {
                    if (request != null)
                    {
                        this.RequestQueue.Delete(request.Handle);
                        if (request.data != null)
                        {
                            AsyncQueryResult result = request.data.AsyncResult as AsyncQueryResult;
                            if (result != null)
                            {
                                result.IsCompleted = true;
                                result.Response.StatusCode = StatusCode.Bad;
                                result.Response.Data = null;
                            }
                        }
                    }
                }
            }

            // The in-progress query's result is failed too, but the query stays set and the worker
            // thread is not waited for.
            if (this._CurrentRequest != null)
            {
                AsyncQueryResult result = _CurrentRequest.AsyncResult as AsyncQueryResult;
                if (result != null)
                {
                    result.IsCompleted = true;
                    result.Response.StatusCode = StatusCode.Bad;
                    result.Response.Data = null;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // While any data source still holds the channel, Dispose returns without releasing the
            // queue or calling the base.
            if (this._ReferenceCount > 0)
            {
                return;
            }

            if (disposing)
            {
                DisposeRequestQueue();
            }

            base.Dispose(disposing);
        }

        private void DisposeRequestQueue()
        {
            //release the current request if it's not processed
            if (this._CurrentRequest != null)
            {
                //set the result to null
                AsyncQueryResult result = this._CurrentRequest.AsyncResult as AsyncQueryResult;
                if (result != null)
                {
                    result.IsCompleted = true;
                    result.Response.StatusCode = StatusCode.Bad;
                    result.Response.Data = null;

                    // The current request is cleared only when it had a result object to fail.
                    this._CurrentRequest = null;
                }
            }

            //relase all other pending request if any
            lock (this._RequestQueueLock)
            {
                if (this.RequestQueue != null)
                {
                    while (this.RequestQueue.Count > 0)
                    {
                        // Drains the heap from the top, failing each queued result the same way
                        // Stop does.
                        Prio<IChannelQuery> request = this.RequestQueue.DeleteMin();
                        if (request != null && request.data != null)
                        {
                            AsyncQueryResult result = request.data.AsyncResult as AsyncQueryResult;
                            result.IsCompleted = true;
                            result.Response.StatusCode = StatusCode.Bad;
                            result.Response.Data = null;
                        }
                    }

                    // The heap reference is left null, so the queuing methods can't be used after
                    // disposal.
                    this.RequestQueue = null;
                }
            }
        }

        #endregion IComnunicationChannel Members
    }
}
