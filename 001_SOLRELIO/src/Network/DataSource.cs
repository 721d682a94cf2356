/*
 * Base data source that serializes reads and writes to one device. ReadAsync and WriteAsync wrap
 * each call in a request, put it in a C5 interval heap ordered by the context's priority, and
 * return a DeviceReadWriteAsyncResult at once. A worker thread started by the constructor takes
 * the request with the lowest priority value, runs it through the virtual Read or Write overloads,
 * calls the caller's callback unless the request was cancelled, and marks it completed. The array
 * Read and Write overloads answer Bad here, derived data sources override them, and the other
 * overloads funnel into them. The queue is shared under _RequestQueueLock, the running request
 * under _CurrentRequestLock, and Stop, Disconnect and Dispose end the worker through _Isstopped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using C5;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using SOLRELIO.Core;
using SOLRELIO.DataAccess;
using SOLRELIO.Data;
using SOLRELIO.UI;
using NLog;
using SOLRELIO.Util;
using Thread = System.Threading.Thread;
using Request = SOLRELIO.Client.Request;

namespace SOLRELIO.Network
{
    public partial class DataSource : IDataSource, IDisposable
    {
        #region Private Member Variables

        /// <summary>
        /// Plain int stored and returned as is by SetCommunicationStatus and
        /// GetCommunicationStatus; this class gives the values no meaning.
        /// </summary>
        protected int _CommunicationStatus;
        /// <summary>
        /// Checked by the worker loop at the top of each pass, so setting it true lets the loop
        /// exit after its current pass rather than interrupting a running request.
        /// </summary>
        protected Boolean _Isstopped;
        /// <summary>
        /// Guards _CurrentRequest, which the worker writes while Stop, CancelRequests and Dispose
        /// read it from other threads.
        /// </summary>
        protected object _CurrentRequestLock;
        protected Request _CurrentRequest;
        protected IChannel _Channel;

        /// <summary>
        /// Every add, removal and enumeration of the queue happens under this lock, including the
        /// handle-based deletes in CancelRequests.
        /// </summary>
        protected object _RequestQueueLock;
        /// <summary>
        /// DeleteMin takes the smallest Prio first, so the request whose context has the lowest
        /// priority value runs next.
        /// </summary>
        protected IPriorityQueue<Prio<Request>> _RequestQueue;
        protected List<SOLRELIOTask> _Tasks;


        #endregion
        
        #region Private Methods

       /// <summary>
       /// Runs one queued read on the worker thread. An exception from Read is logged and turned
       /// into a Bad status, and each requested item name not already in the results gets a
       /// placeholder ItemValueResult built with the code 5100 plus an empty DiagnosticInfo. For
       /// example, a request for A and B that throws before any results exist yields Bad with
       /// placeholders for both A and B.
       /// </summary>
       protected void ExecuteRequest(ReadRequest readRequest)
        {
            ItemValueResultCollection resultCollection = null;
            DiagnosticInfoCollection diagnosticInfoCollection = null;
            StatusCode statusCode;

            try
            {
                statusCode = Read(readRequest.Context,
                                  readRequest.ItemsToRead,
                                  out resultCollection,
                                  out diagnosticInfoCollection);
            }
            catch (Exception ex)
            {
                Log.Error("Exception occurred while calling Read", ex);
                
                statusCode = StatusCode.Bad;

                // The out arguments may still be null when Read threw before assigning them.
                if (resultCollection == null)
                    resultCollection = new ItemValueResultCollection();
                if (diagnosticInfoCollection == null)
                    diagnosticInfoCollection = new DiagnosticInfoCollection();

                foreach (string item in readRequest.ItemsToRead.Select(readItem => readItem.Name))
                {
                    if (!resultCollection.Contains(item))
                    {
                        resultCollection.Add(new ItemValueResult(item, 5100));
                        diagnosticInfoCollection.Add(new DiagnosticInfo());
                    }
                }
            }
            
            // A cancelled request gets no callback, but it is still marked completed below, so
            // anyone polling IsCompleted stops waiting.
            if (!readRequest.AsyncResult.CancelRequest)
            {
                // A throwing callback is only logged, so one caller's handler cannot end the
                // worker loop.
                try
                {
                    ReadResponse response = new ReadResponse(statusCode, resultCollection, diagnosticInfoCollection);

                    readRequest.Callback(response);
                }
                catch (Exception ex)
                {
                    Log.Error("Exception in readRequest.Callback", ex);
                }
            }

            readRequest.AsyncResult.IsCompleted = true;
        }


        /// <summary>
        /// Same shape as the read path: an exception becomes Bad with placeholder ItemResults built
        /// with the code 5100 for item names missing from the results, the callback runs only when
        /// the request is not cancelled and has its own catch, and completion is set in every case.
        /// </summary>
        protected void ExecuteRequest(WriteRequest writeRequest)
        {
            ItemResultCollection resultCollection = null;
            DiagnosticInfoCollection diagnosticInfoCollection = null;
            StatusCode statusCode;

            try
            {
                statusCode = Write(writeRequest.Context,
                                   writeRequest.ItemsToWrite,
                                   out resultCollection,
                                   out diagnosticInfoCollection);
            }
            catch (Exception ex)
            {
                Log.Error("Exception occurred while calling Write", ex);

                statusCode = StatusCode.Bad;

                if (resultCollection == null)
                    resultCollection = new ItemResultCollection();
                if (diagnosticInfoCollection == null)
                    diagnosticInfoCollection = new DiagnosticInfoCollection();

                foreach (string item in writeRequest.ItemsToWrite.Select(writeItem => writeItem.Name))
                {
                    if (!resultCollection.Contains(item))
                    {
                        resultCollection.Add(new ItemResult(new Item(item), 5100));
                        diagnosticInfoCollection.Add(new DiagnosticInfo());
                    }
                }
            }

            if (!writeRequest.AsyncResult.CancelRequest)
            {
                try
                {
                    WriteResponse response = new WriteResponse(statusCode, resultCollection, diagnosticInfoCollection);
                    writeRequest.Callback(response);
                }
                catch (Exception ex)
                {
                    Log.Error("Exception in writeRequest.Callback", ex);
                }
            }

            writeRequest.AsyncResult.IsCompleted = true;
        }

        /// <summary>
        /// Adapts the array Write to collections: arrays sized to the item count are passed by ref,
        /// and every slot they hold afterwards is copied, null ones included, so a two-item write
        /// yields two entries in each collection unless the override replaced the arrays.
        /// </summary>
        public virtual StatusCode Write(OperationContext context,
                                        ItemValueCollection itemsToWrite,
                                        out ItemResultCollection resultCollection,
                                        out DiagnosticInfoCollection diagnosticInfoCollection)
        {
            diagnosticInfoCollection = new DiagnosticInfoCollection();
            resultCollection = new ItemResultCollection();

            ItemResult[] rresults = new ItemResult[itemsToWrite.Count];
            DiagnosticInfo[] rdiagnosticInfos = new DiagnosticInfo[itemsToWrite.Count]; 
            
            StatusCode statcode = Write(context, itemsToWrite, ref rresults, ref rdiagnosticInfos);

            foreach (ItemResult result in rresults)
            {
                resultCollection.Add(result);
            }

            foreach (DiagnosticInfo info in rdiagnosticInfos)
            {
                diagnosticInfoCollection.Add(info);
            }

            return statcode;
        }

       /// <summary>
       /// Does nothing without an Identity. A missing DeviceDefinition is first looked up in the
       /// DeviceRegistry resolved from the application container; then DeviceConfiguration is
       /// always replaced by a fresh FDADeviceConfiguration, which is loaded only when a definition
       /// was found.
       /// </summary>
       protected void LoadFDAConfiguration()
        {
            // hash up the device base on the identity
            if (Identity != null)
            {
                if (DeviceDefinition == null && SOLRELIOApplication != null)
                {
                    // look up the device definition in the registry
                    DeviceRegistry registry = SOLRELIOApplication.Container.Resolve<DeviceRegistry>();

                    DeviceDefinition = registry.Configuration.GetDeviceDefinition(Identity);
                }

                DeviceConfiguration = new FDADeviceConfiguration();

               
                if (DeviceDefinition != null)
                {
                    string fdaConfigPath = DeviceDefinition.ClientDeviceDefinition.ConfigurationPath;

                    if (SOLRELIOApplication != null)
                    {
                        // With an application the configured path is resolved against its package;
                        // without one the path from the definition is used as written.
                        fdaConfigPath = SOLRELIOApplication.Package.GetFileAbsoultePath(DeviceDefinition.ClientDeviceDefinition.ConfigurationPath);
                    }

                    DeviceConfiguration.Load(fdaConfigPath);
                }
            }
        }


        #endregion

        #region Constructor

        /// <summary>
        /// The queue and both locks must exist before Start, because Start launches the worker,
        /// which reads the queue under _RequestQueueLock at once. _Channel is still null here, so
        /// Start only starts the thread. RetryDelay defaults to 20.
        /// </summary>
        public DataSource()
        {
            _RequestQueue = new IntervalHeap<Prio<Request>>();
            _RequestQueueLock = new object();
            _CurrentRequestLock = new object();
            Start();
            RetryDelay = 20;
           
            _Tasks = new List<SOLRELIOTask>();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the worker is already running before the
        /// application is assigned.
        /// </summary>
        public DataSource(IDPIApplication application) : this()
        {
            SOLRELIOApplication = application;

        }

        /// <summary>
        /// Chains through the application constructor; the connection properties are only stored,
        /// and no channel is opened here.
        /// </summary>
        public DataSource(NamedProperties connectionProperties, IDPIApplication solrelioApplication) : this(solrelioApplication)
        {
            ConnectionProperties = connectionProperties;

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get's the health of the device through the data source.
        /// </summary>
        /// <returns></returns>
        public virtual int GetCommunicationStatus()
        {
            return _CommunicationStatus;
        }

        /// <summary>
        /// Sets the status of the device
        /// </summary>
        /// <param name="status">Communication status of your device.</param>
        public virtual void SetCommunicationStatus(int status)
        {
            _CommunicationStatus = status;
        }

        /// <summary>
        /// Configures the device from another DataDevice object.
        /// </summary>
        /// <param name="definition">The device definition for the specific device.</param>
        public virtual void Initialize(DeviceDefinition definition)
        {
            DeviceDefinition = definition;
        }

        /// <summary>
        /// Configures the ports that this device will be communicating with.
        /// </summary>
        /// <param name="properties">The properties that communication port.</param>
        public virtual void SetConnectionParameters(NamedProperties properties)
        {
            ConnectionProperties = properties;
         
        }

        /// <summary>
        /// Clears the stop flag and launches a new thread running AsyncReadWrite, with a GUID in
        /// its name to tell instances apart; each call creates a separate thread. The channel is
        /// started too when one is set.
        /// </summary>
        public void Start()
        {
            _Isstopped = false;
            Thread worker = new Thread(AsyncReadWrite);
            worker.Name = "ReadWriteThread:" + System.Guid.NewGuid().ToString();
            worker.Start();
            
            if (_Channel != null)
            {
                _Channel.Start();
            }

        }

        /// <summary>
        /// Cancels everything outstanding without calling any callback: the current request and
        /// every queued one are marked completed and cancelled, the queue is emptied, and the
        /// channel is stopped. Setting the flag first lets the worker leave its loop after the pass
        /// it is in.
        /// </summary>
        public void Stop()
        {
            _Isstopped = true;

           if (CurrentRequest != null)
            {
                DeviceReadWriteAsyncResult result = CurrentRequest.AsyncResult; 
                
                if (result != null)
                {
                    result.IsCompleted = true;
                    result.CancelRequest = true;
                }
            }

            // cancel all requests in queue
            lock (_RequestQueueLock)
            {
                // Draining with DeleteMin inside the lock keeps the worker from taking an entry
                // between the count check and the removal.
                while (RequestQueue.Count > 0)
                {
                    Prio<Request> curentPriority = RequestQueue.DeleteMin();

                    if (curentPriority != null && curentPriority.data != null)
                    {
                        DeviceReadWriteAsyncResult result = curentPriority.data.AsyncResult;

                        if (result != null)
                        {
                            result.IsCompleted = true;
                            result.CancelRequest = true;
                        }
                    }
                }
            }

            if(_Channel != null)
            {
                _Channel.Stop();
            }
        }

        /// <summary>
        /// Each pass takes at most one request, skips null ones and completes cancelled ones
        /// without running them, dispatches by the request's runtime type to the matching
        /// ExecuteRequest, and marks it completed. The 5 ms sleep in the finally block runs on
        /// every pass, so the loop handles at most about 200 requests a second.
        /// </summary>
        private void AsyncReadWrite()
        {
            while (!_Isstopped)
            {
                try
                {
                    // get the highest priority; the queue is changed only under its lock, so that
                    // CancelRequests never deletes an entry that is being taken here
                    Prio<Request> curentPriority = null;
                    lock (_RequestQueueLock)
                    {
                        if (RequestQueue != null && RequestQueue.Count > 0)
                            curentPriority = RequestQueue.DeleteMin();
                    }
                    if (curentPriority != null)
                    {
                        if (curentPriority == null)
                            continue;

                        // CurrentRequest keeps this request after it finishes, until the next one
                        // is taken.
                        CurrentRequest = curentPriority.data;

                        if (CurrentRequest == null)
                            continue;

                        if (CurrentRequest.AsyncResult == null)
                            continue;

                        if (CurrentRequest.AsyncResult.CancelRequest == true)
                        {
                            // stop processing since the request has been canceled

                            Log.Debug("Request canceled by caller");
                            CurrentRequest.AsyncResult.IsCompleted = true;
                            continue;
                        }

                        // A request that is neither a ReadRequest nor a WriteRequest is not
                        // executed, but it is still marked completed below.
                        if (CurrentRequest is ReadRequest)
                        {
                            ExecuteRequest(CurrentRequest as ReadRequest);
                        }
                        else if (CurrentRequest is WriteRequest)
                        {
                            ExecuteRequest(CurrentRequest as WriteRequest);
                        }
                       
                        if (CurrentRequest != null && CurrentRequest.AsyncResult != null)
                        {
                            CurrentRequest.AsyncResult.IsCompleted = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Error while while processing read/write data from server", ex);

                    // Any other exception in the pass still completes the current request, so its
                    // caller is not left waiting.
                    if (CurrentRequest != null)
                    {
                        CurrentRequest.AsyncResult.IsCompleted = true;
                    }
                }
                finally
                {
                    Thread.Sleep(5); // so this is not a busy loop
                }


            }
      
        }
        /// <summary>
        /// Hands this data source back to the channel and then stops the worker; queued requests
        /// are left in place rather than cancelled.
        /// </summary>
        public virtual void Disconnect()
        {
            if (_Channel != null)
            {
                _Channel.ReleaseChannel(this);
            }

            _Isstopped = true;
        }
        /// <summary>
        /// Reads the itemValues that are specified in the passed in collection list.
        /// </summary>
        /// <param name="context">Operation context.</param>
        /// <param name="itemsToRead">The list of the read items to be read.</param>
        /// <param name="values">The returned values from the read.</param>
        public virtual StatusCode Read(OperationContext context, ItemCollection itemsToRead, out ItemValueResultCollection values, out DiagnosticInfoCollection diagnosticInfoCollection)
        {
            ItemValueResult[] localValues;
            DiagnosticInfo[] localDiagnosticInfos;

            StatusCode code = Read(context, itemsToRead, out localValues, out localDiagnosticInfos);

            // copy all the local values and diagnostic info into a collection
            values = new ItemValueResultCollection();

            // Null entries are dropped, so the collections can hold fewer entries than
            // itemsToRead; ExecuteRequest adds placeholders for missing names only when Read
            // throws.
            foreach (ItemValueResult value in localValues)
            {
                if (value != null)
                {
                    values.Add(value);
                }
            }

            diagnosticInfoCollection = new DiagnosticInfoCollection();

            foreach (DiagnosticInfo info in localDiagnosticInfos)
            {
                if (info != null)
                {
                    diagnosticInfoCollection.Add(info);
                }
            }

            return code;

        }
        /// <summary>
        /// Queues a read and returns at once. A null or empty item list completes synchronously,
        /// never calls the callback and never touches the queue. The context must be set because
        /// its Priority orders the queue, and the handle returned by Add is stored on the entry so
        /// CancelRequests can delete it directly.
        /// </summary>
        public virtual IAsyncResult ReadAsync(OperationContext context, ItemCollection itemsToRead, DeviceReadCallback deviceReadcallback)
        {
            DeviceReadWriteAsyncResult asyncResult = new DeviceReadWriteAsyncResult();

            // create read request
            ReadRequest readRequest = new ReadRequest();

            readRequest.Context = context;
            readRequest.ItemsToRead = itemsToRead;
            readRequest.Callback = deviceReadcallback;
            readRequest.AsyncResult = asyncResult;

            if (itemsToRead == null)
            {
                asyncResult.IsCompleted = true;
                asyncResult.CompletedSynchronously = true;
                return asyncResult;
            }
            else if (itemsToRead.Count == 0)
            {
                asyncResult.IsCompleted = true;
                asyncResult.CompletedSynchronously = true;
                return asyncResult;
            }

            IPriorityQueueHandle<Prio<Request>> handle = null;
            // Since the worker calls DeleteMin, a smaller Priority runs sooner.
            Prio<Request> prioritizedRequest = new Prio<Request>(readRequest, readRequest.Context.Priority);
          
            lock (_RequestQueueLock)
            {
                if (RequestQueue.Add(ref handle, prioritizedRequest))
                {
                    prioritizedRequest.Handle = handle;
                }
            }
          
            return asyncResult;
        }
        /// <summary>
        /// Base implementation with no device: both outputs are null and the status is Bad. Derived
        /// data sources override this, and every other Read overload ends here.
        /// </summary>
        public virtual StatusCode Read(OperationContext context,
                                      ItemCollection itemsToRead,
                                      out ItemValueResult[] values,
                                      out DiagnosticInfo[] diagnosticInfos)
        {
            values = null;
            diagnosticInfos = null;

            return StatusCode.Bad;
        }

        /// <summary>
        /// Reads a value from the device
        /// </summary>
        /// <param name="context">Operation context.</param>
        /// <param name="itemToRead">The lis</param>
        /// <param name="resultValue">The item's value.</param>
        /// <param name="diagnosticInfo">The operation diagnostic information.</param>
        public virtual StatusCode Read(OperationContext context, Item itemToRead, out ItemValueResult resultValue, out DiagnosticInfo diagnosticInfo)
        {
            // Wraps the single item in a one-element list and returns the first result and
            // diagnostic, leaving them null when the list form returned none.
            resultValue = null;
            diagnosticInfo = null;

            ItemValueResultCollection values;
            DiagnosticInfoCollection diagCollection;

            ItemCollection readList = new ItemCollection();
            readList.Add(itemToRead);

            StatusCode code = Read(context, readList, out values, out diagCollection);

            if (values != null)
            {
                if(values.Count >= 1)
                    resultValue = values.FirstOrDefault();
            }

            if(diagCollection != null)
            {
                if (diagCollection.Count >= 1)
                    diagnosticInfo = diagCollection.FirstOrDefault();
            }
            return code;
        }

        /// <summary>
        /// Asyncronous callback that executes the Reads method.
        /// </summary>
        /// <param name="context">Operation context.</param>
        /// <param name="itemToRead">The item to read.</param>
        /// <param name="deviceReadcallback">The call back function to callback when the read has been fulfilled.</param>
        /// <returns><see cref="IAsyncResult"/> Contains the status about the asyncronous operation.</returns>
        public virtual IAsyncResult ReadAsync(OperationContext context, Item itemToRead, DeviceReadCallback deviceReadcallback)
        {
            // Takes the queued path of the list form with a one-item list, so the empty-list
            // shortcut does not apply.
            ItemCollection nameList = new ItemCollection();
            nameList.Add(itemToRead);
            return ReadAsync(context, nameList, deviceReadcallback);
        }

        /// <summary>
        /// Writes the items to the device; like the array Read, the base has no device to write to
        /// and answers Bad, and the data source of each device overrides it.
        /// </summary>
        public virtual StatusCode Write(OperationContext context,
                                        ItemValueCollection itemsToWrite,
                                        ref ItemResult[] results,
                                        ref DiagnosticInfo[] diagnosticInfos)
        {
            return StatusCode.Bad;
        }

        public virtual StatusCode Write(OperationContext context, ItemValue itemToWrite, out ItemResult result, out DiagnosticInfo diagnosticInfo)
        {
            // Runs the ref array Write with one-slot arrays and returns slot 0 of each, which
            // stays null if the override filled nothing.
            ItemResult[] tResult = new ItemResult[1];
            DiagnosticInfo[] diagInfo = new DiagnosticInfo[1];

            result = null;
            diagnosticInfo = null;
            ItemValueCollection nameValueList = new ItemValueCollection();
            nameValueList.Add(itemToWrite);

            StatusCode code = Write(context, nameValueList, ref tResult, ref diagInfo);

            if (tResult != null && tResult.Any())
            {
                result = tResult.FirstOrDefault();
            }
            if (diagInfo != null && diagInfo.Any())
            {
                diagnosticInfo = diagInfo.FirstOrDefault();
            }

            return code;
        }

        /// <summary>
        /// Write counterpart of ReadAsync: a null or empty list completes synchronously without a
        /// callback; otherwise the request is queued by its context priority and its heap handle
        /// kept for CancelRequests. Unlike ReadAsync it is not virtual.
        /// </summary>
        public IAsyncResult WriteAsync(OperationContext context, ItemValueCollection itemsToWrite, DeviceWriteCallback deviceReadcallback)
        {
            DeviceReadWriteAsyncResult asyncResult = new DeviceReadWriteAsyncResult();

            // create write request
            WriteRequest writeRequest = new WriteRequest();

            writeRequest.Context = context;
            writeRequest.ItemsToWrite = itemsToWrite;
            writeRequest.Callback = deviceReadcallback;
            writeRequest.AsyncResult = asyncResult;

            if (itemsToWrite == null)
            {
                asyncResult.IsCompleted = true;
                asyncResult.CompletedSynchronously = true;
                return asyncResult;
            }
            else if (itemsToWrite.Count == 0)
            {
                asyncResult.IsCompleted = true;
                asyncResult.CompletedSynchronously = true;
                return asyncResult;
            }

            IPriorityQueueHandle<Prio<Request>> handle = null;
            Prio<Request> prioritizedRequest = new Prio<Request>(writeRequest, writeRequest.Context.Priority);

            lock (_RequestQueueLock)
            {
                if (RequestQueue.Add(ref handle, prioritizedRequest))
                {
                    prioritizedRequest.Handle = handle;
                }
            }

            return asyncResult;

        }
        
        public IAsyncResult WriteAsync(OperationContext context, ItemValue itemToWrite, DeviceWriteCallback deviceReadcallback)
        {
            // Wraps the single value in a one-item collection and takes the queued path.
            ItemValueCollection itemCollection = new ItemValueCollection();
            itemCollection.Add(itemToWrite);
            return WriteAsync(context, itemCollection, deviceReadcallback);
            
        }
        /// <summary>
        /// Only sets the flag: a queued request stays in the heap until the worker meets it and
        /// completes it without a callback, and a request already running finishes but its callback
        /// is skipped. Results of any other IAsyncResult type are ignored.
        /// </summary>
        public void CancelRequest(IAsyncResult result)
        {
            DeviceReadWriteAsyncResult redaAsyncResult = result as DeviceReadWriteAsyncResult;

            if (redaAsyncResult != null)
            {
                redaAsyncResult.CancelRequest = true;
            }
        }

        /// <summary>
        /// Queued requests whose context has this SessionID are marked cancelled and completed and
        /// deleted from the heap through their stored handles. The matches are copied to a list
        /// first so the heap is not changed while it is being enumerated. The current request is
        /// flagged whatever its session, and the channel is asked to cancel the session too.
        /// </summary>
        public virtual void CancelRequests(Guid sessionID)
        {
            // request time out get rid of them
            lock (_RequestQueueLock)
            {
                List<Prio<Request>> requests = RequestQueue.Where(R => R.data.Context.SessionID == sessionID).ToList();
                if (requests != null)
                {
                    foreach (Prio<Request> child in requests)
                    {
                        if (child != null)
                        {
                            child.data.AsyncResult.CancelRequest = true;
                            child.data.AsyncResult.IsCompleted = true;
                            RequestQueue.Delete(child.Handle);
                        }
                    }
                }
            }

            if (CurrentRequest != null)
            {
                CurrentRequest.AsyncResult.CancelRequest = true;
            }

            if (Channel != null)
            {
                Channel.CancelRequests(sessionID);
            }
        }

        public virtual List<IOBuffer> GetChannelTrafficData(int position, int count)
        {
            // An empty list, never null, when no channel is set.
            if (_Channel != null)
            {
                return _Channel.GetChannelTrafficData(position, count);
            }
            else
            {
                return Enumerable.Empty<IOBuffer>().ToList();
            }
        }

        public List<IOBuffer> GetChannelTrafficData(long startTicks, long endTicks)
        {
            if (_Channel != null)
            {
                return _Channel.GetChannelTrafficData(startTicks, endTicks);
            }
            return Enumerable.Empty<IOBuffer>().ToList();
        }
        #endregion

        #region Tasks Support Methods

        /// <summary>
        /// Task support in the base class runs nothing: data and tasks are null, statuses report
        /// NotExist, and closing reports success; derived classes override these.
        /// </summary>
        public virtual DiagnosticInfo ExecuteTask(string taskName)
        {
            return null;
        }

        public virtual object GetData(string taskID)
        {
            return null;
        }

        public virtual SOLRELIOTaskStatus GetTaskStatus(string taskID)
        {
            return SOLRELIOTaskStatus.NotExist;
        }
        public virtual SOLRELIOTask GetTask(string taskID)
        {
            return null;
        }
        public virtual Boolean CloseTask(string taskID)
        {
            return true;
        }
        #endregion


        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stops the worker and disposes the queued requests, then disposes and clears the
        /// configurations, definitions, channel and connection properties. Only the disposing path
        /// frees anything.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Free other state (managed objects).
            if (disposing)
            {
                _Isstopped = true;
                DisposeRequestQueue();

                if (FDAConfiguration != null)
                {
                    FDAConfiguration.Dispose();

                }
                
                if (DeviceConfiguration != null)
                {
                    DeviceConfiguration.Dispose();
                    DeviceConfiguration = null;
                }


                if (_Tasks != null)
                {
                    _Tasks.Clear();
                    _Tasks = null;
                }
                if (DeviceDefinition != null)
                {
                    DeviceDefinition.Dispose();
                    DeviceDefinition = null;
                }

                if (DataSourceDefinition != null)
                {
                    DataSourceDefinition.Dispose();
                    DataSourceDefinition = null;
                }

                if (_Channel != null)
                {
                    _Channel.Dispose();
                    _Channel = null;
                }

                if (ConnectionProperties != null)
                {
                    ConnectionProperties.Dispose();
                    ConnectionProperties = null;
                }
            }
        }


        /// <summary>
        /// Disposes the current request and every queued one without completing them or calling
        /// callbacks, then nulls the queue; the worker checks RequestQueue for null before taking
        /// from it.
        /// </summary>
        private void DisposeRequestQueue()
        {

            if (CurrentRequest != null)
            {
                CurrentRequest.Dispose();
                CurrentRequest = null;
            }

            lock (_RequestQueueLock)
            {
                if (RequestQueue != null)
                {
                    while (RequestQueue.Count > 0)
                    {
                        Prio<Request> curentPriority = RequestQueue.DeleteMin();

                        if (curentPriority != null && curentPriority.data != null)
                        {
                            curentPriority.data.Dispose();
                        }
                    }

                    RequestQueue = null;
                }
            }
        }
        #endregion

        #region Properties
        public NamedProperties ConnectionProperties { get; set; }


        public DeviceDefinition Definition { get; set; }

        /// <summary>
        /// Every read and write goes through _CurrentRequestLock, so the worker and the cancelling
        /// threads see the same request.
        /// </summary>
        private Request CurrentRequest
        {
            get
            {
                lock (_CurrentRequestLock)
                {
                    return _CurrentRequest;
                }
            }
            set
            {
                lock (_CurrentRequestLock)
                {
                    _CurrentRequest = value;
                }
            }
        }

        public DeviceDefinition DeviceDefinition { get; set; }

        public DataSourceDefinition DataSourceDefinition { get; set; }

        public IConfiguration DeviceConfiguration { get; protected set; }

        /// <summary>
        /// Forwards to Identity, so Identity must be set before this is read or written.
        /// </summary>
        public string DeviceID
        {
            get
            {
                return Identity.DeviceID;
            }
            set
            {
                Identity.DeviceID  = value;
            }
        }


        public DeviceIdentity Identity { get; set; }

        /// <summary>
        /// Null when DeviceConfiguration is not an FDADeviceConfiguration.
        /// </summary>
        protected FDADeviceConfiguration FDAConfiguration
        {
            get
            {
                return DeviceConfiguration as FDADeviceConfiguration;
            }
        }
        public IDPIApplication SOLRELIOApplication { get; set; }

        /// <summary>
        /// Read-only here; _Channel is assigned outside this class's shown members.
        /// </summary>
        public IChannel Channel
        {
            get
            {
                return _Channel; 
            }
        }


        /// <summary>
        /// Monitor locks are re-entrant, so reading this property inside a lock on
        /// _RequestQueueLock does not deadlock.
        /// </summary>
        private IPriorityQueue<Prio<Request>> RequestQueue
        {
            get
            {
                lock (_RequestQueueLock)
                {
                    return _RequestQueue;

                }
            }
            set
            {
                lock (_RequestQueueLock)
                {
                    _RequestQueue = value;
                }
            }
        }

        public int ReadDelay { get; set; }
        
        public int WriteDelay { get; set; }
        
        /// <summary>
        /// Set to 20 by the parameterless constructor.
        /// </summary>
        public int RetryDelay { get; set; }

        public List<SOLRELIOTask> Tasks
        {
            get
            {
                return _Tasks;
            }
            set
            {
                _Tasks = value;
            }
        }

        #endregion


    }

    
}
