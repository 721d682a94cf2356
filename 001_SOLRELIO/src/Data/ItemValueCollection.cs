/*
 * A name-keyed collection of ItemValue objects. Its string form prints one "name = value" line per
 * entry, and Dispose empties it.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace SOLRELIO.Data
{
    /// <summary>
    /// Defines a KeyedCollection of ItemValue
    /// </summary>
    public class ItemValueCollection : KeyedCollection<string, ItemValue>, IDisposable
    {
        /// <summary>
        /// Gets the key for item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override string GetKeyForItem(ItemValue item)
        {
            // Keyed by Name, so adding a second value with the same name throws ArgumentException.
            return item.Name;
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
            foreach (ItemValue result in this)
            {
                builder.Append(result.Name);
                builder.Append(" = ");
                if (result.Value == null)
                {
                    // Null values print as " Null " with surrounding spaces, the same layout as
                    // ItemValueResultCollection uses.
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
                // Empties the list and the name lookup; the entries themselves are not disposed.
                ClearItems();
            }
        }
    }
}
