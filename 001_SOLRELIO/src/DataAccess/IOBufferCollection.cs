/*
 * Keyed list of traffic entries in which each entry's key is also written into its ID.
 */
namespace SOLRELIO.DataAccess
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// 
    /// </summary>
    public class IOBufferCollection : KeyedCollection<long, IOBuffer>
    {
        /// <summary>
        /// When implemented in a derived class, extracts the key from the specified element.
        /// </summary>
        /// <param name="item">The element from which to extract the key.</param>
        /// <returns>
        /// The key for the specified element.
        /// </returns>
        protected override long GetKeyForItem(IOBuffer item)
        {
            // KeyedCollection asks for the key while inserting, before the item is counted, so
            // adding to a collection of 2 gives key and ID 3.
            return item.ID = this.Count + 1;
        }
    }
}
