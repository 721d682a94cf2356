/*
 * Declares asynchronous device reads and writes that return an IAsyncResult and report back
 * through callbacks, plus a delegate that hands over one untyped object.
 */
using System;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Data;

namespace SOLRELIO.UI
{
    public delegate void GenericCallback(Object data);

    public interface IAsyncIO : IDisposable
    {
        IAsyncResult WriteAsync(OperationContext context, ItemValueCollection itemsToWrite, DeviceWriteCallback deviceReadcallback);
        IAsyncResult ReadAsync(OperationContext context, ItemCollection itemsToRead, DeviceReadCallback deviceReadcallback);
        /// <summary>
        /// The callback is optional and defaults to null, so a caller may start the write without a
        /// completion handler.
        /// </summary>
        IAsyncResult WriteHotItemsAsync(int priority, DeviceWriteCallback callback = null);
    }
}
