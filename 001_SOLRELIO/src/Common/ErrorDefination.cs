using System;
using System.Collections.Generic;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Definition for a specific Error from the error section
    /// of the CommandClassification.cfg configuration file
    /// </summary>
    [Serializable()]
    public class ErrorDefinition : ElementDefinition
    {
        /// <summary>
        /// Business layer error code
        /// </summary>
        [ConfigXMLField("code")]
        public int Code { get; set; }

        /// <summary>
        /// User classification - unknown, process
        /// auto, recoverable, fatal
        /// </summary>
        [ConfigXMLField("classification")]
        public string Classification { get; set; }

        /// <summary>
        /// Application error code - when code is
        /// displayed to the end user
        /// </summary>
        [ConfigXMLField("appErrorCode")]
        public int AppErrorCode { get; set; }

        /// <summary>
        /// Message resource identifier
        /// </summary>
        [ConfigXMLField("messageID")]
        public string MessageID { get; set; }
    }

    /// <summary>
    /// Class used for definting a collection of Errors
    /// </summary>
    public class ErrorCollection : List<ErrorDefinition>
    {
    }
}
