/*
 * Keyed list of traffic entries in which each entry's key is also written into its ID. Keys count
 * up from 1 and are not reused when the oldest entries are removed.
 */
namespace SOLRELIO.DataAccess
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// 
    /// </summary>
    public class IOBufferCollection : KeyedCollection<long, IOBuffer>
    {
        private long _LastID;

        /// <summary>
        /// When implemented in a derived class, extracts the key from the specified element.
        /// </summary>
        /// <param name="item">The element from which to extract the key.</param>
        /// <returns>
        /// The key for the specified element.
        /// </returns>
        protected override long GetKeyForItem(IOBuffer item)
        {
            // KeyedCollection also asks for the key of an entry it removes, so an entry keeps the
            // ID it was given when it was added.
            return item.ID != 0 ? item.ID : item.ID = ++this._LastID;
        }
    }
}
