namespace SOLRELIO.Common
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Collection of IOperations keyed by the 
    /// IOperation name - which must be unique
    /// </summary>
    public class OperationCollection : KeyedCollection<string, IOperation>, IDisposable
    {
        #region Override Definitions

        /// <summary>
        /// Get the key for an item - here the 
        /// key to to use is the operation nam
        /// </summary>
        /// <param name="item">Operation to get key for</param>
        /// <returns>Key to be used for this item</returns>
        protected override string GetKeyForItem(IOperation item)
        {
            return item.Name;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases all currently used resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes every operation and clears the collection.
        /// </summary>
        /// <param name="disposable">True if disposing else false.</param>
        protected virtual void Dispose(bool disposable)
        {
            if (disposable)
            {
                foreach (IOperation operation in this)
                {
                    if (operation != null)
                    {
                        operation.Dispose();
                    }
                }
                Clear();
            }
        }
        #endregion
    }
}
