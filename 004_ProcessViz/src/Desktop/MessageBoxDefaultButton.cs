namespace ProcessViz.Desktop
{
    /// <summary>
    /// This enumeration specifies the number of the button that should be the default.
    /// </summary>
    public enum MessageBoxDefaultButton
    {
        /// <summary>
        /// The first message box button("Abort") is the default button.
        /// </summary>
        Abort = 0,

        /// <summary>
        /// The second message box button("Retry") is the default button.
        /// </summary>
        Retry = 1,

        /// <summary>
        /// The third message box button("Ignore") is the default button.
        /// </summary>
        Ignore = 2,

        /// <summary>
        /// The first message box button("Ok") is the default button.
        /// </summary>
        Ok = 3,

        /// <summary>
        /// The second message box button("Cancel") is the default button.
        /// </summary>
        Cancel = 4,

        /// <summary>
        /// The first message box button("Yes") is the default button.
        /// </summary>
        Yes = 5,

        /// <summary>
        /// The second message box button("No") is the default button.
        /// </summary>
        No = 6
    }
}
