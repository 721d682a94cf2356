using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class WaveImageDefinition : WaveControlDefinition
    {
        #region Private Variables
        private string _trueImage;
        private string _falseImage;
        #endregion 
        #region Constructor
        public WaveImageDefinition()
        {
           
        }
        #endregion 

        /// <summary>
        /// Set the image can be viewed, when the datapoint values is true
        /// </summary>
        [ConfigXMLField("onTrueImage")]
        public string TrueImage
        {
            get { return _trueImage; }
            set { _trueImage = value;}
        }

        /// <summary>
        /// Set the image can be viewed, when the datapoint values is false
        /// </summary>
        [ConfigXMLField("onFalseImage")]
        public string FalseImage
        {
            get { return _falseImage; }
            set { _falseImage = value;}
        }
    }
}
