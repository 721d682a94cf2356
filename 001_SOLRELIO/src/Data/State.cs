namespace SOLRELIO.Data
{
    public enum State {
        New,
        Edit,
        Delete
    }

    /// <summary>
    /// The ValueChanged event delegate.
    /// </summary>
    /// <param name="sender">The object that sends the event.</param>
    /// <param name="args">The variable arguments.</param>
    public delegate void ValueChangedDelegate(object sender, ValueChangedEventArgs args);
}
