using System;
using System.Collections.Generic;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using SOLRELIO.Data;
using SOLRELIO.UI;
using SOLRELIO.DataAccess;
using System.Windows;

namespace SOLRELIO.Network {
    #region Interfaces

    #region IDatasource

    /// <summary>
    /// The IDataSource interface.
    /// </summary>
    public interface IDataSource : IDisposable {
        /// <summary>
        /// Gets or sets the device ID of the device.
        /// </summary>
        string DeviceID { get; set; }

        /// <summary>
        /// Gets or sets the device identity of the device.
        /// </summary>
        DeviceIdentity Identity { get; set; }

        /// <summary>
        /// Gets the device configuration (read only).
        /// </summary>
        IConfiguration DeviceConfiguration { get; }

        /// <summary>
        /// Gets or sets the connection properties of the device.
        /// </summary>
        NamedProperties ConnectionProperties { get; set; }

        /// <summary>
        /// Gets the channel.
        /// </summary>
        /// <value>The channel.</value>
        IChannel Channel { get; }

        /// <summary>
        /// Stores all the tasks to run on this device.
        /// </summary>
        List<SOLRELIOTask> Tasks { get; set; }

        /// <summary>
        /// Gets the communication status.
        /// </summary>
        int GetCommunicationStatus();

        /// <summary>
        /// Sets the communication status.
        /// </summary>
        /// <param name="status">The status.</param>
        void SetCommunicationStatus(int status);

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Sets the connection parameters.
        /// </summary>
        /// <param name="properties">The connection properties.</param>
        void SetConnectionParameters(NamedProperties properties);

        /// <summary>
        /// Initializes the specified definition.
        /// </summary>
        /// <param name="definition">The device definition.</param>
        void Initialize(DeviceDefinition definition);

        /// <summary>
        /// Reads the specified item to read.
        /// </summary>
        /// <param name="context">The operation context used to store information about the operation.</param>						
        /// <param name="itemsToRead">The items to read.</param>
        /// <param name="values">The values.</param>
        /// <param name="diagnosticInfoCollection">The diagnostic info collection.</param>
        StatusCode Read(OperationContext context, ItemCollection itemsToRead, out ItemValueResultCollection values, out DiagnosticInfoCollection diagnosticInfoCollection);
       

        /// <summary>
        /// Asynchronously reads the specified items.
        /// </summary>
        /// <param name="context">The operation context used to store information about the operation.</param>				
        /// <param name="itemsToRead">The items to read.</param>
        /// <param name="deviceReadcallback">The device read callback.</param>
        IAsyncResult ReadAsync(OperationContext context, ItemCollection itemsToRead, DeviceReadCallback deviceReadcallback);

        /// <summary>
        /// Reads the specified context.
        /// </summary>
        /// <param name="context">The operation context used to store information about the operation.</param>			
        /// <param name="itemsToRead">The items to read.</param>
        /// <param name="values">The values.</param>
        /// <param name="diagnosticInfos">The  returned diagnostic info.</param>
        StatusCode Read(OperationContext context, ItemCollection itemsToRead, out ItemValueResult[] values, out DiagnosticInfo[] diagnosticInfos);

        /// <summary>
        /// Reads the specified context.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="itemToRead">The item to read.</param>
        /// <param name="resultValue">The result value.</param>
        /// <param name="diagnosticInfo">The diagnostic info.</param>
        StatusCode Read(OperationContext context, Item itemToRead, out ItemValueResult resultValue, out DiagnosticInfo diagnosticInfo);

        /// <summary>
        /// Asynchronously reads the specified context for the Item requested.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="itemToRead">The item to read.</param>
        /// <param name="deviceReadcallback">The device read callback.</param>
        IAsyncResult ReadAsync(OperationContext context, Item itemToRead, DeviceReadCallback deviceReadcallback);

        /// <summary>
        /// Writes the specified context.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="itemsToWrite">The items to write.</param>
        /// <param name="results">The results.</param>
        /// <param name="diagnosticInfos">The returned diagnostic info.</param>
        StatusCode Write(OperationContext context, ItemValueCollection itemsToWrite, ref ItemResult[] results, ref DiagnosticInfo[] diagnosticInfos);

        /// <summary>
        /// Writes the specified context.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="itemToWrite">The item to write.</param>
        /// <param name="result">The result.</param>
        /// <param name="diagnosticInfo">The diagnostic info.</param>
        StatusCode Write(OperationContext context, ItemValue itemToWrite, out ItemResult result, out DiagnosticInfo diagnosticInfo);

        /// <summary>
        /// Asynchronously writes the specified context.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="itemsToWrite">The items to write.</param>
        /// <param name="deviceReadcallback">The device read callback.</param>
        IAsyncResult WriteAsync(OperationContext context, ItemValueCollection itemsToWrite, DeviceWriteCallback deviceReadcallback);

        /// <summary>
        /// Asynchronously writes the specified context.
        /// </summary>
        /// <param name="context">The operation context.</param>
        /// <param name="itemToWrite">The item to write.</param>
        /// <param name="deviceReadcallback">The device read callback.</param>
        IAsyncResult WriteAsync(OperationContext context, ItemValue itemToWrite, DeviceWriteCallback deviceReadcallback);

        /// <summary>
        /// Cancels the request.
        /// </summary>
        /// <param name="result">The IASynchResult to cancel.</param>
        void CancelRequest(IAsyncResult result);

        /// <summary>
        /// Cancels the requests.
        /// </summary>
        /// <param name="sessionID">The session ID.</param>
        void CancelRequests(Guid sessionID);

        /// <summary>
        /// Gets the channel traffic data.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="count">The count.</param>
        /// <returns>The IOBuffer list.</returns>
        List<IOBuffer> GetChannelTrafficData(int position, int count);

        /// <summary>
        /// Gets the channel traffic data.
        /// </summary>
        /// <param name="startTicks">The start ticks.</param>
        /// <param name="endTicks">The end ticks.</param>
        List<IOBuffer> GetChannelTrafficData(long startTicks, long endTicks);

        /// <summary>
        /// Executes the task.
        /// </summary>
        /// <param name="taskName">Name of the task.</param>
        DiagnosticInfo ExecuteTask(string taskName);

        /// <summary>
        /// Gets the status of a task.
        /// </summary>
        /// <param name="taskID">The task ID.</param>
        SOLRELIOTaskStatus GetTaskStatus(string taskID);

        /// <summary>
        /// Gets the task.
        /// </summary>
        /// <param name="taskID">The task ID.</param>
        SOLRELIOTask GetTask(string taskID);

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="taskID">The task ID.</param>
        object GetData(string taskID);
                 
        /// <summary>
        /// Closes the task.
        /// </summary>
        /// <param name="taskID">The task ID.</param>
        bool CloseTask(string taskID);

        /// <summary>
        /// Called by TaskManager to start the communication service.
        /// Opens any communication port needed and performs initial setup of communication protocol.
        /// </summary>
        void Start();

        /// <summary>
        /// Called by TaskManager to stop the communication service.
        /// Performs any cleanup needed by communication protocol and closes the communication cleanup needed by communication protocol and closes the communication port.
        /// </summary>
        void Stop();

    }
    #endregion

    #region IDataSourceConnect
    /// <summary>
    /// The IDataSourceConnector interface.
    /// </summary>
    public interface IDataSourceConnector {
        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets the max time.
        /// </summary>
        int MaxTime { get; }

        /// <summary>
        /// Gets the connected string of the device.
        /// </summary>
        string ConnectedDeviceString { get; }

        /// <summary>
        /// Gets the connection properties.
        /// </summary>
        NamedProperties ConnectionProperties { get; }

        /// <summary>
        /// Gets the data source.
        /// </summary>
        IDataSource DataSource { get; }

        /// <summary>
        /// Gets the diagnostic info.
        /// </summary>
        DiagnosticInfo DiagnosticInfo { get; }

        /// <summary>
        /// Gets the identity.
        /// </summary>
        DeviceIdentity Identity { get; }

        /// <summary>
        /// Gets or sets the session ID.
        /// </summary>
        object SessionID { get; set; }

        /// <summary>
        /// Gets or sets the device setup.
        /// </summary>
        IDeviceSetup DeviceSetup { get; set; }

        /// <summary>
        /// Determines whether this instance is in progress.
        /// </summary>
        bool IsInProgress();

        /// <summary>
        /// Stops this instance.
        /// </summary>
        void Stop();

        /// <summary>
        /// Gets the time remaining.
        /// </summary>
        int GetTimeRemaining();

        /// <summary>
        /// Initializes the specified connection properties.
        /// </summary>
        /// <param name="connectionProperties">The connection properties.</param>
        StatusCode Initialize(NamedProperties connectionProperties);

        /// <summary>
        /// Connects this instance.
        /// </summary>
        DiagnosticInfo Connect();

        /// <summary>
        /// Gets the errors.
        /// </summary>
        DiagnosticInfoCollection GetErrors();
    }
    #endregion

    #region IDeviceSetup

    /// <summary>
    /// The IDeviceSetup interface.
    /// </summary>
    public interface IDeviceSetup {
        /// <summary>
        /// Setups the device.
        /// </summary>
        /// <param name="connector">The connector.</param>
        void SetupDevice(IDataSourceConnector connector);
    }

    #endregion

    #endregion
}
