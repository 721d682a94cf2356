/*
 * Adds a checked state to a wave control and records whether that state was ever assigned.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class WaveCheckBoxDefinition : WaveControlDefinition
    {

        private bool _checked = false;
        /// <summary>
        /// Any Checked assignment sets this to true, which lets callers tell an explicit false from
        /// the default false.
        /// </summary>
        public bool isChecked = false;
        #region Constructor
        public WaveCheckBoxDefinition()
        {

        }
        #endregion
       
        /// <summary>
        /// Check Status of the Checkbox
        /// </summary>
        [ConfigXMLField("checked")]
        public bool Checked
        {
            get { return _checked; }
            set {
                _checked = value;
                isChecked = true;
            }
        }
    }
}
