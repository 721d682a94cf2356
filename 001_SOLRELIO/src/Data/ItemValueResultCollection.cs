/*
 * A name-keyed collection of ItemValueResult objects, which device reads return. HasValidValue
 * lets callers test for a usable value before indexing by name, and ToString prints one "name =
 * value" line per result. Dispose empties the collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace SOLRELIO.Data
{
    /// <summary>
    /// Defines a KeyedCollection of ItemValueResult
    /// </summary>
    public class ItemValueResultCollection : KeyedCollection<string, ItemValueResult>, IDisposable
    {
        /// <summary>
        /// Gets the key for item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
		protected override string GetKeyForItem(ItemValueResult item)
        {
            // Keyed by Name, so a read result can be fetched with result["PV"], and adding a
            // second result with the same name throws ArgumentException.
            return item.Name;
        }

		/// <summary>
		/// Determines whether the specified name (field) has a valid value (not null).
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>
		/// 	<c>true</c> if the result field has a non null value; otherwise, <c>false</c>.
		/// </returns>
    	public bool HasValidValue(string name)
    	{
			// Checks Contains before the indexer, so a missing name returns false instead of
			// throwing KeyNotFoundException. A stored null entry or a null value also returns
			// false.
			if (Contains(name) && this[name] != null && this[name].Value != null)
			{
				return true;
			}
			return false;
    	}

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
		public override string ToString()
		{
			var builder = new StringBuilder();
			foreach (ItemValueResult result in this)
			{
				builder.Append(result.Name);
				builder.Append(" = ");
				if (result.Value == null)
				{
					// Null values print as " Null " with spaces on both sides, giving lines such
					// as "PV =  Null ".
					builder.Append(" Null ");
				}
				else
				{
					builder.Append(result.Value.ToString());
				}
				builder.AppendLine();
			}
			return builder.ToString();
		}

		public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ClearItems empties both the list and the name lookup, so the collection stays
                // usable after Dispose.
                ClearItems();
            }
        }
    }
}
