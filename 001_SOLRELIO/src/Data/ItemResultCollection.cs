/*
 * A name-keyed collection of ItemResult objects. Its string form lists only the item names, one
 * per line.
 */
using System.Collections.ObjectModel;
using System.Text;

namespace SOLRELIO.Data
{
    /// <summary>
    /// Defines a KeyedCollection of ItemResult
    /// </summary>
    public class ItemResultCollection : KeyedCollection<string, ItemResult>
    {
        /// <summary>
        /// Gets the key for item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override string GetKeyForItem(ItemResult item)
        {
            // Keyed by Name, so two results with the same name cannot both be added; Add throws
            // ArgumentException.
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
            StringBuilder builder = new StringBuilder();
            // Only names are written, each followed by a line break; results and status codes are
            // left out.
            foreach (ItemResult item in this)
            {
                builder.Append(item.Name);
                builder.AppendLine();
            }
            return builder.ToString();
        }
    }
}
