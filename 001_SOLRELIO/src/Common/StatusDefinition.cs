/*
 * Derives a status definition from AlertDefinition and redeclares the acknowledge and severity
 * item names with new.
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
    public class StatusDefinition : AlertDefinition 
    {
        public StatusDefinition() : base()
        { }

        /// <summary>
        /// These fields are separate from the base class fields, so a value set through an
        /// AlertDefinition reference is not returned here, and the reverse also holds.
        /// </summary>
        private string _acknowledgeItemName=string.Empty;
        private string _severityItemName=string.Empty;

        [ConfigXMLField("acknowledgeItem")]
        public new string AcknowledgeItemName
        {
            get { return _acknowledgeItemName; }
            set { _acknowledgeItemName = value; }
        }
        [ConfigXMLField("severityItem")]
        public new string SeverityItemName
        {
            get { return _severityItemName; }
            set { _severityItemName = value; }
        }
       
    }
}
