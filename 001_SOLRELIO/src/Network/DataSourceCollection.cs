/*
 * Collection of data sources looked up by device ID.
 */
using System.Collections.ObjectModel;



namespace SOLRELIO.Network
{
    /// <summary>
    /// Collection of datasouces
    /// </summary>
    public class DataSourceCollection : System.Collections.ObjectModel.KeyedCollection<string, IDataSource>
    {
        /// <summary>
        /// Adding a second source with an existing DeviceID throws ArgumentException.
        /// </summary>
        protected override string GetKeyForItem(IDataSource dataSource)
        {
            return dataSource.DeviceID;
        }
    }
}
