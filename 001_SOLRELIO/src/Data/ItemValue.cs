/*
 * Adds a value to an item identifier, along with a timestamp, flags for whether quality and
 * timestamp were supplied, and unit and label text. The identifier-based constructor copies only
 * identity, while the ItemValue copy constructor also copies the value, the flags and the
 * timestamp.
 */
using System;
using SOLRELIO.Core;

namespace SOLRELIO.Data
{
	/// <summary>
	/// Defines the class for an Item, it just adds a value to the base item class
	/// </summary>
    public class ItemValue : ItemIdentifier
	{
        /// <summary>
        /// MinValue stands for a timestamp that was never set; TimestampSpecified is tracked
        /// separately.
        /// </summary>
        private DateTime m_Timestamp = DateTime.MinValue;
        private object m_Value;
        private bool m_QualitySpecified;
        private bool m_TimestampSpecified;
        /// <summary>
        /// Unit and Label start as empty strings rather than null, so callers can concatenate them
        /// without a null check.
        /// </summary>
        private string _unit = string.Empty;
        private string _label = string.Empty;

        public object Value
        {
            get => m_Value;

            set => m_Value = value;
        }

        public bool QualitySpecified
        {
            get => m_QualitySpecified;

            set => m_QualitySpecified = value;
        }

        public DateTime Timestamp
        {
            get => m_Timestamp;

            set => m_Timestamp = value;
        }

        public bool TimestampSpecified
        {
            get => m_TimestampSpecified;

            set => m_TimestampSpecified = value;
        }

        public string Unit
        {
            get => _unit;
            set => _unit = value;
        }

        public string Label
        {
            get => _label;
            set => _label = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemValue" /> class.
        /// </summary>
        public ItemValue()
		{
		}

        public ItemValue(ItemIdentifier item)
        {
            // A null source leaves the identity empty, and no value is copied in any case.
            if (item != null)
            {
                Name = item.Name;
                ItemPath = item.ItemPath;
                ClientHandle = item.ClientHandle;
                ServerHandle = item.ServerHandle;
            }
        }

        public ItemValue(string itemName) : base(itemName)
        {
        }

        public ItemValue(string itemName, object value) : base(itemName)
        {
            Value = value;
        }

        /// <summary>
        /// Unit and Label are not copied, so a copy made this way has empty unit and label text.
        /// </summary>
        public ItemValue(ItemValue item) : base(item)
        {
            if (item != null)
            {
                Value = item.Value;
                QualitySpecified = item.QualitySpecified;
                Timestamp = item.Timestamp;
                TimestampSpecified = item.TimestampSpecified;
            }
        }

        public override object Clone()
        {
            var clone = (ItemValue)MemberwiseClone();

            // MemberwiseClone has already copied the reference, so this assignment keeps the same
            // value object, and both copies share it.
            clone.Value = Value;

            return clone;
        }

        public override string ToString()
        {
            // Name and value are joined with no separator: Name "PV" with value 12.5 gives
            // "PV12.5", and a null value gives "PVNull".
            return Name + (Value == null ? "Null" : Value.ToString());
        }

    }
}
