/*
 * An ordered collection of Item objects that can also be looked up by item name, used to list the
 * items for a device read. AddItems wraps plain names into Items, IndexOf finds a position by
 * name, and Dispose empties the collection.
 */
using System;
using System.Collections.ObjectModel;

namespace SOLRELIO.Data
{
	/// <summary>
	/// Defines a KeyedCollection of Item
	/// </summary>
	public class ItemCollection : KeyedCollection<string, Item>, IDisposable
	{
        /// <summary>
        /// Gets the key for item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
		protected override string GetKeyForItem(Item item)
		{
			// ReSharper disable AssignNullToNotNullAttribute
			return item.Name;
			// ReSharper restore AssignNullToNotNullAttribute
		}

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
		public override string ToString()
		{
			// Joins each element's own ToString result with ", ".
			return String.Join(", ", this);
		}

        /// <summary>
        /// Adds the items.
        /// </summary>
        /// <param name="items">The items.</param>
		public void AddItems(params string[] items)
		{
			foreach (string name in items)
			{
				// Each name is wrapped in a new Item. Because the collection is keyed by name, a
				// duplicate name makes Add throw ArgumentException.
				Add(new Item(name));
			}
		}

        /// <summary>
        /// Determine the index of a specific variable type
        /// </summary>
        /// <param name="name">String to search for</param>
        /// <returns>Zero-based index; -1 if no match</returns>
		public int IndexOf(string name)
		{
			// A linear search with ordinal string equality. It returns the first position whose
			// Name equals the argument, or -1 when nothing matches.
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Name == name)
				{
					return i;
				}
			}
			return -1;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposable"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposable)
		{
			if (disposable)
			{
				// ClearItems empties both the list and the name lookup, so the collection can
				// still be used after Dispose, but it is empty.
				ClearItems();
			}
		}
	}
}
