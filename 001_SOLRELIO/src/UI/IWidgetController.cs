using System;

namespace SOLRELIO.UI
{
    /// <summary>
    /// The controller of a device widget, as the device keeps it in its widget collection (keyed
    /// by Name) and disposes it.
    /// </summary>
    public interface IWidgetController : IDeviceWidget, IDisposable
    {
    }
}
