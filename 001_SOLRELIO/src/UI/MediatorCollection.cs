/*
 * Keeps a controller's mediators keyed by each mediator's Name, so a second mediator with the same
 * name is rejected by the base collection when added.
 */
using System;
using System.Collections.ObjectModel;

namespace SOLRELIO.UI
{
    /// <summary>
    /// The mediators of a widget controller, keyed by mediator name.
    /// </summary>
    public class MediatorCollection : KeyedCollection<string, IWidgetMediator>, IDisposable
    {
        #region Private Methods
        protected override string GetKeyForItem(IWidgetMediator item)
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

        /// <summary>
        /// Disposing only removes the mediators from the collection and calls nothing on them.
        /// </summary>
        protected virtual void Dispose(bool disposable)
        {
            if (disposable)
            {
                Clear();
            }
        }

        #endregion
    }
}
