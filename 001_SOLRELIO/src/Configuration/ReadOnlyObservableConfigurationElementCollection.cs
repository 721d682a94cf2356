/*
 * Wraps configuration elements in a read-only observable view. ToReadOnlyCollection copies the
 * element references from a ConfigurationElementCollection into a new ObservableCollection, so
 * later additions to the source do not show in the view. Disposing the view disposes every element
 * it holds and then empties the wrapped list, and those are the same element objects the source
 * still refers to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SOLRELIO.Configuration
{
    public class ReadOnlyObservableConfigurationElementCollection : ReadOnlyObservableCollection<IConfigurationElement>, System.IDisposable
    {
        public ReadOnlyObservableConfigurationElementCollection(ObservableCollection<IConfigurationElement> collection)
			: base(collection)
        { 
        }

        public static ReadOnlyObservableConfigurationElementCollection ToReadOnlyCollection(ConfigurationElementCollection collection)
        {
                // Builds a fresh list on each call, filled in the source's enumeration order; an
                // empty source gives an empty view.
                ObservableCollection<IConfigurationElement> oCollection = new ObservableCollection<IConfigurationElement>();

                foreach (IConfigurationElement item in collection)
                {
                    oCollection.Add(item);
                }
                return new ReadOnlyObservableConfigurationElementCollection(oCollection);
            
        }

        #region IDisposable Members
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, 
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, 
        /// or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposable">State of the object.</param>
        protected virtual void Dispose(bool disposable)
        {
            if (disposable)
            {
                // Every element is disposed, including those still reachable from other
                // collections. The as-cast skips any item that is not an IConfigurationElement.
                IEnumerator enumerator = this.GetEnumerator();

                if (enumerator != null)
                {
                    
                    while (enumerator.MoveNext())
                    {
                        IConfigurationElement configurationElement = enumerator.Current as IConfigurationElement;

                        if (configurationElement != null)
                        {
                            configurationElement.Dispose();
                        }
                    }
                }

                // Items is the wrapped ObservableCollection, so clearing it also empties a
                // collection that a caller passed to the constructor.
                if (this.Items != null)
                {
                    this.Items.Clear();
                }
            }
        }

        #endregion
    }
}
