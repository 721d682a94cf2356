/*
 * An item value together with a status code and diagnostic info, and the element type that device
 * reads return. The status starts as Good unless a constructor sets it. IsSuccess reports whether
 * the status counts as good, and ToString prints "name = value".
 */
using SOLRELIO.Common;

namespace SOLRELIO.Data
{
	/// <summary>
    /// This value object is an ItemValue with associaed status code and diagnostic information.
    /// </summary>
    public class ItemValueResult : ItemValue
	{
        private DiagnosticInfo m_DiagnosticInfo;
        /// <summary>
        /// The field starts at Good, so results built from an identifier or a value report success
        /// until a status is assigned.
        /// </summary>
        private StatusCode m_StatusCode = StatusCode.Good;

        
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemValueResult" /> class.
        /// </summary>
        public ItemValueResult() : base()
		{
            StatusCode = StatusCode.Good;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemValueResult" /> class.
        /// </summary>
        /// <param name="item">The item.</param>
        public ItemValueResult(ItemIdentifier item) : base(item)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemValueResult" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public ItemValueResult(string name) : base(new ItemIdentifier(name))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemValueResult" /> class.
        /// </summary>
        /// <param name="item">The item.</param>
        public ItemValueResult(ItemValue item) : base(item)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemValueResult" /> class.
        /// </summary>
        /// <param name="item">The item.</param>
        public ItemValueResult(ItemValueResult item) : base(item)
        {
            if (item != null)
            {
                // Only the ItemValueResult copy adds status and diagnostics; the ItemValue
                // overload above keeps the default Good status.
                StatusCode = item.StatusCode;
                DiagnosticInfo = item.DiagnosticInfo;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemValueResult" /> class.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <param name="statusCode">The status code.</param>
        public ItemValueResult(string itemName, int statusCode) : base(itemName)
        {
            // The int is cast to StatusCode unchecked, so any integer is accepted.
            StatusCode = (StatusCode)statusCode;
        }

        /// <summary>
        /// Initializes the result with a name, status code, and diagnostic info.
        /// </summary>
        public ItemValueResult(string itemName, int statusCode, DiagnosticInfo diagnosticInfo) : base(itemName)
        {
            StatusCode = (StatusCode) statusCode;
            m_DiagnosticInfo = diagnosticInfo;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemValueResult" /> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="statusCode">The status code.</param>
        public ItemValueResult(ItemIdentifier item, int statusCode) : base(item)
        {
            StatusCode = (StatusCode)statusCode;
        }

        /// <summary>
        /// Initializes the result with an item, status code, and diagnostic info.
        /// </summary>
        public ItemValueResult(ItemIdentifier item, int statusCode, DiagnosticInfo diagnosticInfo) : base(item)
        {
            StatusCode = (StatusCode) statusCode;
            m_DiagnosticInfo = diagnosticInfo;
        }

        public StatusCode StatusCode
        {
            get => m_StatusCode;
            set => m_StatusCode = value;
        }

        public DiagnosticInfo DiagnosticInfo
        {
            get => m_DiagnosticInfo;
            set => m_DiagnosticInfo = value;
        }
        
        /// <summary>
        /// Delegates to StatusCode.IsGood and returns its answer.
        /// </summary>
        public bool IsSuccess()
        {
            if (StatusCode.IsGood(StatusCode))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // A null value prints as "Null", for example "PV = Null".
            return Name + " = " + (Value == null ? "Null" : Value.ToString());
        }
	}
}
