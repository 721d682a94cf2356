using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SOLRELIO.Common;
namespace SOLRELIO.UI
{
    /// <summary>
    /// The widget list is an internal generic list of widgets.
    /// </summary>
    public class ControlCollection : KeyedCollection<string,IControl>, IDisposable
    {
        #region Private Methods
        /// <summary>
        /// Extracts the key from the specified element. Unique identifier for a widget object.
        /// </summary>
        /// <param name="item">The element from which to extract the key.</param>
        /// <returns>The key for the specified element.</returns>
        protected override string GetKeyForItem(IControl item)
        {
            return item.Definition.Name;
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
                IEnumerator<IControl> tr = this.GetEnumerator();
                while (tr.MoveNext())
                {
                    IControl current = tr.Current;
                    if (current == null)
                        continue;
                    if(current.Device != null)
                    {
                        current.Device.RemoveControl(current);
                    }
                    current.Dispose();
                }

                ClearItems();
            }
        }


        #endregion
    }
}
