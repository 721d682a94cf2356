/*
 * Common base providing property-change notification and the dispose pattern; subclasses such as
 * ChannelBase override Dispose(bool) to release their own resources.
 */
namespace SOLRELIO.Core
{
    using System;
    using System.ComponentModel;

    public class SOLRELIOBase : INotifyPropertyChanged, IDisposable
    {
        #region Protected and Private Variables

        /// <summary>
        /// Protected so subclasses can invoke the handlers directly; the event's accessors add to
        /// and remove from this field.
        /// </summary>
        protected PropertyChangedEventHandler _PropertyChanged;

        #endregion

        public SOLRELIOBase()
        {
        }   

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { this._PropertyChanged += value; }
            remove { this._PropertyChanged -= value; }
        }

        protected void OnPropertyChanged(string info)
        {
            if (this._PropertyChanged != null)
            {
                this._PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Runs the virtual cleanup and then skips finalization; the base Dispose(bool) itself
            // does nothing.
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        { }
    }
}
