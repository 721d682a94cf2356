/*
 * Extends the image-over-text control with a status info string and an isLabel flag. It also
 * records whether the flag was ever set.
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
    public class WaveStatusDefinition : WaveImageOverTextControlDefinition
    {
        #region Variables
        private string _statusInfo;
        private bool _isLabel;
        #endregion Variables       

        #region public properties

        [ConfigXMLField("statusInfo")]
        public string StatusInfo
        {
            get { return _statusInfo; }
            set { _statusInfo = value; }
        }

        [ConfigXMLField("isLabel")]
        public Boolean IsLabel
        {
            get { return _isLabel; }
            set 
            { IsLabelMentioned = true;
             _isLabel = value; }
        }
        /// <summary>
        /// The IsLabel setter turns this to true, which lets callers tell an assigned false from
        /// the default false.
        /// </summary>
        public Boolean IsLabelMentioned { get; set; }

        #endregion public properties


    }
}
