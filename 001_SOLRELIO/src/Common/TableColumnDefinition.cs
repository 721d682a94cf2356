/*
 * Adds a style and a width type to a table column control. Both are strings read through
 * ConfigXMLField.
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
    public class TableColumnDefinition : ControlDefinition
    {
        #region Constructor

        public TableColumnDefinition()
            : base()
        {
        }

        [ConfigXMLField("style")]
        public string Style
        {
            get;
            set;
        }
        /// <summary>
        /// Neither string has a default, so both are null until set.
        /// </summary>
        [ConfigXMLField("widthType")]
        public string WidthType
        {
            get;
            set;
        }
        #endregion
    }
}
