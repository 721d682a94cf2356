/*
 * List of widgets that, when disposed, disposes each widget it holds and then empties itself.
 */
using System;
using System.Collections.Generic;

namespace SOLRELIO.UI
{
    public class UIWidgetCollection : List<IWidget>, IDisposable
    {
        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Null entries are skipped; after the disposing path runs, Count is 0.
        /// </summary>
        protected virtual void Dispose(bool disposable)
        {
            // Free other state (managed objects).
            if (disposable)
            {
                IEnumerator<IWidget> en = GetEnumerator();

                while (en.MoveNext())
                {
                    IWidget w = en.Current;
                    if (w == null) continue;

                    w.Dispose();
                }

                Clear();
            }
        }

        #endregion
    }
}
