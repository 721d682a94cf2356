/*
 * Identifies one item by name and an optional path, and carries opaque client and server handles.
 * Key combines name and path into one string, and the copy constructor and Clone both copy the
 * identity. ItemValue and the result classes build on this type, so their name-keyed collections
 * depend on Name.
 */
using System;
using SOLRELIO.Core;

namespace SOLRELIO.Data
{
	/// <summary>
	/// IdendtifierData provides the ability to identify an item that needs to be complimented
	/// with data.  No value is provided here.  This is used just for defining what a variable
	/// is to retreive, but no value.
	/// </summary>
    public class ItemIdentifier : SOLRELIOBase, ICloneable
	{
        // The item name.
        private string m_ItemName;
        // The path to the variable
        // This is reserved for future use when we need to deal with multiple networks or devices.
        // an example of a path might be: /devices/deviceOne
        private string  m_ItemPath;

        /// <summary>
        /// Both handles are stored as plain objects and are never read or interpreted in this type.
        /// </summary>
        private object m_ClientHandle;
        private object m_ServerHandle;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            // Name is what every collection in this data layer uses as its key, so renaming an
            // item that is already in a collection leaves its old key in place.
            get => m_ItemName;
            set => m_ItemName = value;
        }

        /// <summary>
        /// Gets or sets the item path.
        /// </summary>
        /// <value>
        /// The item path.
        /// </value>
        public string ItemPath
        {
            get => m_ItemPath;
            set => m_ItemPath = value;
        }

        /// <summary>
        /// Gets or sets the client handle.
        /// </summary>
        /// <value>
        /// The client handle.
        /// </value>
        public object ClientHandle
        {
            get => m_ClientHandle;
            set => m_ClientHandle = value;
        }

        /// <summary>
        /// Gets or sets the server handle.
        /// </summary>
        /// <value>
        /// The server handle.
        /// </value>
        public object ServerHandle
        {
            get => m_ServerHandle;
            set => m_ServerHandle = value;
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public string Key => new System.Text.StringBuilder(64)
            .Append(Name == null ? "null" : Name)
            .Append("\r\n")
            .Append(ItemPath == null ? "null" : ItemPath)
            .ToString();

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemIdentifier" /> class.
        /// </summary>
        public ItemIdentifier()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemIdentifier" /> class.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        public ItemIdentifier(string itemName)
        {
            // A single-name identifier always has a null path.
            ItemPath = null;
            Name = itemName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemIdentifier" /> class.
        /// </summary>
        /// <param name="itemPath">The item path.</param>
        /// <param name="itemName">Name of the item.</param>
        public ItemIdentifier(string itemPath, string itemName)
        {
            ItemPath = itemPath;
            Name = itemName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemIdentifier" /> class.
        /// </summary>
        /// <param name="itemID">The item ID.</param>
        public ItemIdentifier(ItemIdentifier itemID)
        {
            // A null source leaves every field at its default instead of throwing.
            if (itemID != null)
            {
                ItemPath = itemID.ItemPath;
                Name = itemID.Name;
                ClientHandle = itemID.ClientHandle;
                ServerHandle = itemID.ServerHandle;
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public virtual object Clone()
		{
			// A shallow copy: the clone shares the same handle objects as the original.
			return MemberwiseClone();
		}
	}
}
