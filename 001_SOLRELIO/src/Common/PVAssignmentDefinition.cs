using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class PVAssignmentDefinition : ControlDefinition
    {
        #region Private variable

        private bool _horizontalAlignment;

        #endregion

        #region Public

        [ConfigXMLField("controltype")]
        public string ControlType
        {
            get;
            set;
        }

        /// <summary>
        /// Fetch or sets whether the orientation is horizontal or vertical
        /// </summary>
        [ConfigXMLField("horizontalAlignment")]
        public bool HorizontalAlignment
        {
            get { return _horizontalAlignment; }
            set { _horizontalAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the constant item name
        /// </summary>
        [ConfigXMLField("constantItemName")]
        public string ConstantItemName
        {
            get;
            set;
        }

        #endregion

    }
}
