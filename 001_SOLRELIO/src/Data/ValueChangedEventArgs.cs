/*
 * Carries the new and previous values of a change. Both are set once in the constructor and cannot
 * be changed afterward.
 */
using System;

namespace SOLRELIO.Data
{
    /// <summary>
    /// Provides event data used when a data item's value has changed
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        public object Value { get; private set; }
        public object OldValue { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueChangedEventArgs"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="oldValue">The old value.</param>
        public ValueChangedEventArgs(object value, object oldValue)
        {
            // The constructor takes the new value first and the old value second.
            OldValue = oldValue;
            Value = value;
        }
    }
}
