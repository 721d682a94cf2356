/*
 * Extends FDAVariableDefinition with a data item name read from the dataItemName attribute.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;

namespace SOLRELIO.Common
{
    [Serializable]
    public class ConfigrationItemDefinition : FDAVariableDefinition
    {
        #region Constructor

        public ConfigrationItemDefinition()
            : base()
        {

        }
        #endregion

        /// <summary>
        /// Starts empty rather than null, so callers read an empty string when nothing sets it.
        /// </summary>
        private string _dataItemName = string.Empty;
        [ConfigXMLField("dataItemName")]
        public string DataItemName
        {
            get { return _dataItemName; }
            set { _dataItemName = value; }
        }

    }
}
