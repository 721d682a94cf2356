/*
 * Holds an item value collection for BeforeWriteItemsEventDelegate handlers. The reference is
 * read-only, but the collection itself is shared, so handlers see and can change the same items.
 */
using SOLRELIO.Data;

namespace SOLRELIO.Client
{
	public class WriteItemsEventArgs
	{
		private readonly ItemValueCollection _itemValueCollection;

		public ItemValueCollection ItemValueCollection
		{
			get { return _itemValueCollection; }
		}

		public WriteItemsEventArgs(ItemValueCollection itemValueCollection)
		{
			_itemValueCollection = itemValueCollection;
		}
	}

	public delegate void BeforeWriteItemsEventDelegate(object source, WriteItemsEventArgs eventArgs);
}
