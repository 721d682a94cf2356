/*
 * Pairs an item with a result object, a status code and a diagnostic string. Assigning Result
 * raises a "Result" property change, and the constructors copy the item and optionally set the
 * status from an int.
 */
using SOLRELIO.Common;

namespace SOLRELIO.Data
{
    /// <summary>
    /// Defines the class for an Expression Item
    /// </summary>
    public class ItemResult : Item
    {
        /// <summary>
        /// Stored as plain text here, unlike ItemValueResult, where diagnostic info has its own
        /// DiagnosticInfo type.
        /// </summary>
        private string m_DiagnosticInfo;
        private StatusCode m_StatusCode;

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public object Result
        {
            get => _result;

            // Every assignment raises the notification, even when the new value equals the old
            // one.
            set
            {
                _result = value;
                OnPropertyChanged("Result");
            }
        }
        private object _result;
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemResult" /> class.
        /// </summary>
        public ItemResult()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemResult" /> class.
        /// </summary>
        /// <param name="item">The item.</param>
        public ItemResult(ItemIdentifier item) : base(item)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemResult" /> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="statusCode">The status code.</param>
        public ItemResult(ItemIdentifier item, int statusCode) : base(item)
        {
            // The int is cast straight to StatusCode without checking its range.
            StatusCode = (StatusCode)statusCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemResult" /> class.
        /// </summary>
        /// <param name="item">The item.</param>
        public ItemResult(Item item) : base(item)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemResult" /> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="statusCode">The status code.</param>
        public ItemResult(Item item, int statusCode) : base(item)
        {
            StatusCode = (StatusCode)statusCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemResult" /> class.
        /// </summary>
        /// <param name="item">The item.</param>
        public ItemResult(ItemResult item)
            : base(item)
        {
            // Copies only the status and the diagnostic text; Result is not carried over, so the
            // copy starts with a null Result.
            if (item != null)
            {
                m_StatusCode = item.StatusCode;
                DiagnosticInfo = item.DiagnosticInfo;
            }
        }

        /// <summary>
        /// Gets or sets the diagnostic info.
        /// </summary>
        /// <value>
        /// The diagnostic info.
        /// </value>
        public string DiagnosticInfo
        {
            get => m_DiagnosticInfo;

            set => m_DiagnosticInfo = value;
        }

        /// <summary>
        /// Gets or sets the status code.
        /// </summary>
        /// <value>
        /// The status code.
        /// </value>
        public StatusCode StatusCode
        {
            get => m_StatusCode;

            set => m_StatusCode = value;
        }
    }
}
