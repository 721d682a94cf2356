namespace SOLRELIO.Data
{
    /// <summary>
    /// A bindable item that holds a user value and the value read from the device.
    /// </summary>
    public interface IDataItem
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the text.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Gets or sets the user value.
        /// </summary>
        object UserValue { get; set; }

        /// <summary>
        /// Gets a value indicating whether this item is a device item.
        /// </summary>
        bool IsDeviceItem { get; }

        /// <summary>
        /// Sets the user value.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetUserValue(object value);

        /// <summary>
        /// Sets the device value.
        /// </summary>
        /// <param name="itemValueResult">The item value result.</param>
        void SetDeviceValue(ItemValueResult itemValueResult);

        /// <summary>
        /// Forces the device value to be set.
        /// </summary>
        /// <param name="itemValueResult">The item value result.</param>
        void ForceSetDeviceValue(ItemValueResult itemValueResult);

        /// <summary>
        /// Gets the formated text.
        /// </summary>
        string GetFormatedText();

        /// <summary>
        /// Gets the value to write to the device.
        /// </summary>
        ItemValue GetWritableValue();

        /// <summary>
        /// Gets the item to read from the device.
        /// </summary>
        Item GetItemToRead();
    }
}
