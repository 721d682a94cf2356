/*
 * Keeps configuration elements keyed by their Name, so names must be unique within one collection
 * and adding a duplicate throws.
 */
using System;
using System.Collections.ObjectModel;

namespace SOLRELIO.Configuration
{
	[Serializable]
	public class ConfigurationElementCollection : KeyedCollection<string,IConfigurationElement>,IDisposable
	{
		public ConfigurationElementCollection()
		{
		}

		protected override string GetKeyForItem(IConfigurationElement item)
		{
			return item.Name;
		}


		/// <summary>
		/// Items that are not ConfigurationElement become null entries in the array.
		/// </summary>
		public ConfigurationElement[] ToArray()
		{
			var configElements = new ConfigurationElement[this.Count];

			for(int i=0;i<this.Count;i++)
			{
				configElements[i] = this.Items[i] as ConfigurationElement;
			}
			return configElements;
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Each element is disposed before the list is emptied.
				var enumerator = this.GetEnumerator();
				if (enumerator != null)
				{
					while(enumerator.MoveNext())
					{
						var element = enumerator.Current as IConfigurationElement;
						if(element != null)
						{
							element.Dispose();
						}
					}
				}
				this.ClearItems();				
			}
		}
	}
}
