using System;
using System.Collections.Generic;
using SOLRELIO.Util;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Collection of diagnostic information.
    /// </summary>
    public class DiagnosticInfoCollection : List<DiagnosticInfo>, ICloneable
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticInfoCollection"/> class.
        /// </summary>
        public DiagnosticInfoCollection()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticInfoCollection"/> class.
        /// </summary>
        /// <param name="items">The items.</param>
        public DiagnosticInfoCollection(IEnumerable<DiagnosticInfo> items)
            : base(items)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticInfoCollection"/> class.
        /// </summary>
        /// <param name="capacity">The capacity.</param>
        public DiagnosticInfoCollection(int capacity)
            : base(capacity)
        {
        }

        #endregion constructors

        #region operators

        /// <summary>
        /// Converts an array implicitly to a DiagnosticInfoCollection.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator DiagnosticInfoCollection(DiagnosticInfo[] values)
        {
            Guard.ArgumentNotNull(values, "values");

            return ToDiagnosticInfoCollection(values);
        }
        #endregion operators

        #region static methods

        /// <summary>
        /// Converts an array  to a DiagnosticInfoCollection
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The DiagnosticInfoCollection</returns>
        public static DiagnosticInfoCollection ToDiagnosticInfoCollection(DiagnosticInfo[] values)
        {
            Guard.ArgumentNotNull(values, "values");


            if (values != null)
            {
                return new DiagnosticInfoCollection(values);
            }

            return new DiagnosticInfoCollection();
        }


        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a shallow copy of the collection.
        /// </summary>
        /// <returns>A new collection holding the same items.</returns>
        public object Clone()
        {
            return new DiagnosticInfoCollection(this);
        }

        #endregion
    }
}
