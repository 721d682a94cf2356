using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SOLRELIO.Common;
namespace SOLRELIO.UI
{
    /// <summary>
    /// The widget list is an internal generic list of widgets.
    /// </summary>
    public class DeviceWidgetCollection : KeyedCollection<string,IWidgetController>, IDisposable
    {

        #region Private Methods
        /// <summary>
        /// Extracts the key from the specified element. Unique identifier for a widget object.
        /// </summary>
        /// <param name="item">The element from which to extract the key.</param>
        /// <returns>The key for the specified element.</returns>
        protected override string GetKeyForItem(IWidgetController item)
        {
            return item.Name;
        }
        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposable)
        {
            // Free other state (managed objects).
            if (disposable)
            {
                IEnumerator<IWidgetController> tr = this.GetEnumerator();
                while (tr.MoveNext())
                {
                    IWidgetController current = tr.Current;
                    if (current == null)
                        continue;
                    current.Dispose();
                }

                Clear();
            }
        }

        #endregion
    }
}
