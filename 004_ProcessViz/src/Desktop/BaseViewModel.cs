/*
 * Base for view models: it raises PropertyChanged, tracks a dirty flag that subclasses set and
 * clear through MarkDirty and MarkClean, and clears the display-name key on Dispose. The
 * single-argument notifier logs and swallows handler exceptions. The old-value notifier passes a
 * DataArgs wrapper as the sender so handlers can read the previous value. VerifyPropertyName
 * checks names against the object's runtime properties in debug builds only.
 */
using NLog;
using System;
using System.ComponentModel;
using System.Diagnostics;
using ProcessViz.Infrastructure;

namespace ProcessViz.Desktop
{
    public class BaseViewModel : INotifyPropertyChanged, IDisposable
    {
        bool _isDirty;

        #region ctor
        private readonly Logger log = LogManager.GetCurrentClassLogger();

        protected BaseViewModel()
        {
        }

        #endregion // ctor

        #region DisplayName

        public virtual string DisplayNameResKey { get; protected set; }

        #endregion // DisplayName

        #region Debugging Aides

        /// <summary>
        /// Calls are compiled out unless DEBUG is defined. The lookup uses TypeDescriptor, so a
        /// name must match a property of the runtime type. A mismatch is logged at Info level only
        /// when ThrowOnInvalidPropertyName is true, and nothing is thrown.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                // trace
                if (this.ThrowOnInvalidPropertyName)
                    log.Info(msg);
            }
        }

        /// <summary>
        /// The private setter means it stays false unless a subclass overrides the getter, so
        /// mismatched names are silent by default.
        /// </summary>
        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        #endregion // Debugging Aides

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying to a local keeps the null check and the invocation on the same delegate,
            // even if a handler unsubscribes in between.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                // An exception from a handler is logged and swallowed, so it stops the remaining
                // subscribers in the invocation list but never reaches the code that raised the
                // event.
                try
                {
                    handler(this, e);
                }
                catch (Exception ex)
                {
                    log.Error("BaseViewModel : OnPropertyChanged " + ex.Message);
                }
            }
        }

        protected virtual void OnPropertyChanged(string propertyName, object Oldvalue)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                // Handlers get a DataArgs as sender, not this view model, so they must read
                // DataArgs.sender for the source and oldValue for the prior value. Handler
                // exceptions are not caught here.
                var args = new DataArgs { sender = this, oldValue = Oldvalue };
                var e = new PropertyChangedEventArgs(propertyName);
                handler(args, e);
            }
        }

        #endregion // INotifyPropertyChanged Members

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path does any work; with disposing false the method returns at
        /// once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (disposing && this.DisplayNameResKey != null)
            {
                this.DisplayNameResKey = null;
            }
        }
        #endregion // IDisposable Members

        /// <summary>
        /// Returns whether this object has had changes 
        /// made to it.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
        }

        /// <summary>
        /// Marks this object as being dirty.  This method
        /// is invoked when a property is changed.
        /// </summary>
        protected void MarkDirty()
        {
            _isDirty = true;
        }

        /// <summary>
        /// Marks the object as being unchanged.  This 
        /// method has no effect on child objects (if any).
        /// </summary>
        protected void MarkClean()
        {
            _isDirty = false;
        }
    }

    /// <summary>
    /// Sender payload of the old-value notifier, pairing the raising view model with the property's
    /// previous value.
    /// </summary>
    public class DataArgs
    {
        public object sender { get; set; }

        public object oldValue { get; set; }
    }
}
