/*
 * Carries a status code with optional numeric namespace, symbolic id and localized-text values,
 * free-text additional information, an untyped Data payload and an inner DiagnosticInfo for
 * chaining. Constructors accept either a StatusCode or an int, which is wrapped in a new
 * StatusCode. Every constructor assigns a fresh GUID, so no two instances share an identity even
 * when their other fields are equal. Values a constructor does not take keep their defaults: null
 * strings and 0 numbers.
 */
using System;
using DPI.Util;

namespace SOLRELIO.Common
{
    public class DiagnosticInfo : IFormattable
    {
        /// <summary>
        /// Private, set once per constructor to a new GUID, and not read anywhere in this class.
        /// </summary>
        private Guid UID { get; set; }

        public string PropertyString { get; set; }

        public string AdditionalInfo { get; set; }

        /// <summary>
        /// Filled only by callers; no constructor sets it.
        /// </summary>
        public DiagnosticInfo InnerDiagnosticInfo { get; set; }

        public StatusCode StatusCode { get; set; }
        /// <summary>
        /// NamespaceUri, SymbolicId and LocalizedText are integers, not strings. LocalizedText is
        /// never set by any constructor.
        /// </summary>
        public int NamespaceUri { get; set; }

        public int SymbolicId { get; set; }

        public int LocalizedText { get; set; }

        private object _Data;
        public object Data
        {
            get { return this._Data; }
            set { this._Data = value; }
        }

        #region ctr
        /// <summary>
        /// The only constructor that chooses a status itself, StatusCode.Good; all the others take
        /// it from an argument.
        /// </summary>
        public DiagnosticInfo()
        {
            this.UID = System.Guid.NewGuid();
            this.StatusCode = StatusCode.Good;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticInfo"/> class.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        /// <param name="nameSpaceUri">The name space URI.</param>
        /// <param name="symbolicId">The symbolic id.</param>
        public DiagnosticInfo(StatusCode statusCode, int nameSpaceUri, int symbolicId)
        {
            this.StatusCode = statusCode;
            this.NamespaceUri = nameSpaceUri;
            this.SymbolicId = symbolicId;
            this.UID = System.Guid.NewGuid();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticInfo"/> class.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        /// <param name="nameSpaceUri">The name space URI.</param>
        /// <param name="symbolicId">The symbolic id.</param>
        /// <param name="addtionalInfo">Additional information about theuest that failed, e.g. for debugging purpose</param>
        public DiagnosticInfo(
            StatusCode statusCode,
            int nameSpaceUri,
            int symbolicId,
            string addtionalInfo)
        {
            this.AdditionalInfo = addtionalInfo;
            this.StatusCode = statusCode;
            this.NamespaceUri = nameSpaceUri;
            this.SymbolicId = symbolicId;
            this.UID = System.Guid.NewGuid();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticInfo"/> class.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        /// <param name="nameSpaceUri">The name space URI.</param>
        /// <param name="symbolicId">The symbolic id.</param>
        public DiagnosticInfo(int statusCode, int nameSpaceUri, int symbolicId)
        {
            // The int overloads wrap the raw number in a new StatusCode and otherwise assign the
            // same fields as the StatusCode overloads with matching parameters.
            this.StatusCode = new StatusCode(statusCode);
            this.NamespaceUri = nameSpaceUri;
            this.SymbolicId = symbolicId;
            this.UID = System.Guid.NewGuid();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticInfo"/> class.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        /// <param name="nameSpaceUri">The name space URI.</param>
        /// <param name="symbolicId">The symbolic id.</param>
        /// <param name="addtionalInfo">Additional information about theuest that failed, e.g. for debugging purpose</param>
        public DiagnosticInfo(
            int statusCode,
            int nameSpaceUri,
            int symbolicId,
            string addtionalInfo)
        {
            this.StatusCode = new StatusCode(statusCode);
            this.NamespaceUri = nameSpaceUri;
            this.SymbolicId = symbolicId;
            this.AdditionalInfo = addtionalInfo;
            this.UID = System.Guid.NewGuid();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticInfo"/> class.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        public DiagnosticInfo(
            StatusCode statusCode)
        {
            this.StatusCode = statusCode;
            // Only an error status fills AdditionalInfo, by joining the code, classification,
            // message and spec error code after their labels. For any other status, AdditionalInfo
            // stays null.
            if (StatusCode.IsError(statusCode))
            {
                this.AdditionalInfo = "AppErrorCode : " + statusCode.Code +
                                      "Classification : " + statusCode.Classification +
                                      "Message" + statusCode.Message +
                                      "SpecErrorCode" + statusCode.SpecErrorCode;
            }
            this.UID = System.Guid.NewGuid();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticInfo"/> class.
        /// </summary>
        /// <param name="statusCode">The status code.</param>
        public DiagnosticInfo(
            int statusCode)
        {
            // Unlike the single StatusCode overload, this does not build AdditionalInfo for an
            // error code.
            this.StatusCode = new StatusCode(statusCode);
            this.UID = System.Guid.NewGuid();
        }

        public DiagnosticInfo(
          StatusCode statusCode,
          string additionalInfo)
        {
            // Keeps the caller's text as AdditionalInfo even for an error status, without the
            // generated summary.
            this.StatusCode = statusCode;
            this.AdditionalInfo = additionalInfo;
            this.UID = System.Guid.NewGuid();
        }

        public DiagnosticInfo(
          int statusCode,
          string additionalInfo)
        {
            this.StatusCode = new StatusCode(statusCode);
            this.AdditionalInfo = additionalInfo;
            this.UID = System.Guid.NewGuid();
        }


        #endregion

        #region IFormattable Members
        public string ToString(string format, IFormatProvider formatProvider)
        {
            Guard.StringNotNullOrEmpty(format, "format");

            return string.Format("{0}:{1}", this.AdditionalInfo, this.InnerDiagnosticInfo);
        }
        #endregion
    }
}
