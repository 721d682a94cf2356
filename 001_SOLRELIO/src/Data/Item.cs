/*
 * An item to read from or subscribe on a device: an item identifier, keyed by Name in an
 * ItemCollection. ItemResult builds on it.
 */
using System;

namespace SOLRELIO.Data
{
	/// <summary>
	/// Defines the class for an Item, it identifies a device item without a value.
	/// </summary>
    public class Item : ItemIdentifier
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="Item" /> class.
        /// </summary>
        public Item()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Item" /> class.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        public Item(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Item" /> class with the identity of another item.
        /// </summary>
        /// <param name="item">The item.</param>
        public Item(ItemIdentifier item) : base(item)
        {
        }

        /// <summary>
        /// Returns the item name, as ItemCollection.ToString lists the items.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
	}
}
