/*
 * Holds two flags for one operation item, writeLast and isReadOnly, each read through
 * ConfigXMLField. Both are auto-properties with no initializer, so each reads false until set.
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
    public class OperationItemDefinition : ElementDefinition
    {
        public OperationItemDefinition() { }

        [ConfigXMLField("writeLast")]
        public bool WriteLast
        {
            get;
            set;
        }
        [ConfigXMLField("isReadOnly")]
        public bool IsReadOnly
        {
            get;
            set;
        }
 
    }
}
