using System;

using SOLRELIO.Network;
namespace SOLRELIO.Network
{
    /// <summary>
    /// Event arguments containing the IDataSource when a connection has been made
    /// </summary>
    public class DataSourceConnectedEventArgs : EventArgs
    {
        public IDataSource DataSource { get; protected set; }

        public DataSourceConnectedEventArgs(IDataSource dataSource)
        {
            this.DataSource = dataSource;
        }
    }
}
