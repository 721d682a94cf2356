using SOLRELIO.Core;
using SOLRELIO.DataAccess;
using SOLRELIO.Network;
using SOLRELIO.Common;

namespace SOLRELIO.Connection
{
    public interface INetworkChannel {
		/// <summary>
        /// Open the specified connection string
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        void Open(string connectionString);

        /// <summary>
        /// Closes this instance.
        /// </summary>
        void Close();

        /// <summary>
        /// Polls the specified connection string.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="solrelioApplication">The solrelio application.</param>
        /// <param name="deviceFinder">The device finder.</param>
        /// <returns>StatusCode</returns>
        StatusCode Poll(string connectionString, IDPIApplication solrelioApplication, out IDeviceFinder deviceFinder);

        /// <summary>
        /// Connects the specified connection string.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="solrelioApplication">The solrelio application.</param>
        /// <param name="deviceConnector">The device connector.</param>
        StatusCode Connect(string connectionString, IDPIApplication solrelioApplication, out IDataSourceConnector deviceConnector);
    }
} 
