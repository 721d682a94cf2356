/*
 * Event arguments that carry one value of any type, fixed at construction and read back through
 * Data.
 */
using System;


namespace SOLRELIO.Network
{
    public class ConnectionProgressEventArgs<T> : EventArgs
    {
        private readonly T _data;

        public ConnectionProgressEventArgs(T data)
        {
            _data = data;
        }

        public T Data
        {
            get
            {
                return _data;
            }
        }

    }
}
