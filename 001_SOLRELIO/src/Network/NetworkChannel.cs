using System;
using System.Collections.Generic;
using SOLRELIO.DataAccess;
using SOLRELIO.Common;

namespace SOLRELIO.Network {
    #region Interfaces
    #region IChannel
    /// <summary>
    /// The IChannel interface.
    /// </summary>
    public interface IChannel : IDisposable {
        /// <summary>
        /// Connects the specified connection.
        /// </summary>
        /// <param name="diagnosticInfo">The diagnostic info.</param>
        SOLRELIO.Common.StatusCode Connect(out SOLRELIO.Common.DiagnosticInfo diagnosticInfo);

        /// <summary>
        /// Begins the execution of an async data request from the device through the protocol dll.		
        /// </summary>
        /// <param name="query">The query.</param>
        IAsyncResult ExecuteQuery(IChannelQuery query);
        /// <summary>
        /// Synchronously executes a request from the device through the protocol dll.
        /// </summary>
        /// <param name="query">The query.</param>
        IChannelResponse ExecuteQuerySync(IChannelQuery query);

        /// <summary>
        /// Shuts down the channel.
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Gets the connecton Properties.
        /// </summary>
        NamedProperties ConnectionProperties { get;}

        string Name { get; set; }

        /// <summary>
        /// The method will associate a data source with the channel.
        /// </summary>
        /// <param name="dataSource">Represent a data source abstacts a device from the network perspective</param>
        void RequestChannel(IDataSource dataSource);

        /// <summary>
        /// Release the connection of a channel
        /// </summary>
        /// <param name="dataSource">Represent a data source abstacts a device from the network perspective</param>
        void ReleaseChannel(IDataSource dataSource);

        /// <summary>
        /// Initialize a channel with connection properties.
        /// </summary>
        /// <param name="connectionProperties">connection information of a device.</param>
        void Initialize(NamedProperties connectionProperties);

        /// <summary>
        /// Gets the channel traffic data.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="count">The count.</param>
        /// <returns>Get IOBuffer List</returns>
        List<IOBuffer> GetChannelTrafficData(int position, int count);

        /// <summary>
        /// Gets the channel traffic data.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="count">The count.</param>
        /// <param name="deviceAddress">The device address.</param>
        /// <returns>Get IOBuffer List</returns>
        List<IOBuffer> GetChannelTrafficData(int position, int count, int deviceAddress);

        /// <summary>
        /// Gets the channel traffic data.
        /// </summary>
        /// <param name="startTicks">The start ticks.</param>
        /// <param name="endTicks">The end ticks.</param>
        /// <returns>Get IOBuffer List</returns>
        List<IOBuffer> GetChannelTrafficData(long startTicks, long endTicks);

        /// <summary>
        /// Cancels the requests.
        /// </summary>
        /// <param name="sessionID">The session ID.</param>
        void CancelRequests(Guid sessionID);
    
        /// <summary>
        /// Starts this instance.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops this instance.
        /// </summary>
        void Stop();
    }
    #endregion

    /// <summary>
    /// The IChannelProvider interface.
    /// </summary>
    public interface IChannelProvider {

        /// <summary>
        ///  Gets or creates the channel.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="connectionProperties">The connection properties.</param>
        /// <param name="solrelioApplication">The solrelio application.</param>
        /// <param name="diagnosticInfo">The diagnostic info.</param>
        /// <returns>Get IChannel.</returns>
        IChannel GetOrCreateChannel(OperationContext context, NamedProperties connectionProperties, Core.IDPIApplication solrelioApplication, out DiagnosticInfo diagnosticInfo);
    }

    /// <summary>
    /// The IChannelQuery interface.
    /// </summary>
    public interface IChannelQuery {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        object Data { get; set; }
        /// <summary>
        /// Gets or sets the delay.
        /// </summary>
        int Delay { get; set; }
        /// <summary>
        /// Gets or sets the retry delay.
        /// </summary>
        int RetryDelay { get; set; }
        /// <summary>
        /// Gets or sets the async result.
        /// </summary>
        IAsyncResult AsyncResult { get; set; }
        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        OperationContext Context { get; set; }
    }

    /// <summary>
    /// The IChannelResponse interface.
    /// </summary>
    public interface IChannelResponse {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        byte[] Data { get; set; }
        /// <summary>
        /// Gets or sets the statusCode.
        /// </summary>
        StatusCode StatusCode { get; set; }
        /// <summary>
        /// Gets or sets the diagnosticInfo.
        /// </summary>
        DiagnosticInfo DiagnosticInfo { get; set; }
    }
		
    #endregion
}
