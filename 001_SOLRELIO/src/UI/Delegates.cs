namespace SOLRELIO.UI
{
    /// <summary>
    /// Raised by a widget controller when its widget is to be saved as PDF.
    /// </summary>
    public delegate void SaveToPDFDelegate();

    /// <summary>
    /// Raised by a widget controller when its widget is to be printed.
    /// </summary>
    public delegate void PrintDelegate();

    /// <summary>
    /// Raised by a widget that asks its host to close it.
    /// </summary>
    public delegate void RequestCloseWidgetDelegate(IWidget widget);

    /// <summary>
    /// Raised by a widget once it is closed.
    /// </summary>
    public delegate void WidgetClosedDelegate(IWidget widget);

    /// <summary>
    /// Called back by a method page once it has handled Next, telling whether the next page may load.
    /// </summary>
    public delegate void LoadNextCallback(bool canLoadNext);
}
