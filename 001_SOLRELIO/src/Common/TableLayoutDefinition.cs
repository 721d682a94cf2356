/*
 * Adds a canUserReorderColumns flag to a table layout control.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class TableLayoutDefinition : ControlDefinition
    {
        #region Constructor

        public TableLayoutDefinition()
            : base()
        {
            // Column reordering starts off; the explicit false equals the bool default anyway.
            CanUserReorderColumns = false;
        }

        [ConfigXMLField("canUserReorderColumns")]
        public bool CanUserReorderColumns
        {
            get;
            set;
        }
        #endregion
    }
}
