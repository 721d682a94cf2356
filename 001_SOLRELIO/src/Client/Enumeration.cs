/*
 * Observable list of EnumItem choices with lookup by name. GetEnumItem scans in order and returns
 * the first match, so when names repeat, the later items are never returned. Dispose disposes
 * every item and then empties the list.
 */
using System;
using System.Collections.Generic;
using DPI.Util;

namespace SOLRELIO.Client
{
	public class Enumeration : ObservableCollectionEx<EnumItem>
	{
		/// <summary>
		/// Returns the first item in the list with the given Name, if any.
		/// </summary>
		/// <param name="name">The name of the enum item, return null if not found.</param>
		/// <returns>null if nothing was found.</returns>
		public EnumItem GetEnumItem(string name)
		{
			foreach (EnumItem item in this)
			{
				if (item.Name == name)
				{
					return item;
				}
			}
			return null;
		}
		///<summary>
		///Disposable calss for collection of enums
		/// </summary>
		public void Dispose( )
		{
			Dispose( true);
			System.GC.SuppressFinalize( this );
		}

		private void Dispose( bool disposable)
		{
			if ( disposable)
			{
				IEnumerator<EnumItem> enmItem = this.GetEnumerator();
				while ( enmItem.MoveNext() )
				{
					EnumItem enmItems = enmItem.Current;
					if ( enmItems != null )
					{
						enmItems.Dispose();
					}
				}
				this.ClearItems();
			}
		}


	}
}
