using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;


namespace SOLRELIO.Common
{
    [Serializable]
    public class WaveImageOverTextControlDefinition : WaveControlDefinition
    {
        #region Private Variables
        private string _trueImage;
        private string _truePrefixImage;
        private string _trueSufixImage;
        private string _falseImage;
        private string _falsePrefixImage;
        private string _falseSufixImage;
        private string _falseLabel;
        private string _trueLabel;
        #endregion 
        #region Constructor
        public WaveImageOverTextControlDefinition()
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
        /// Set the prefix image can be viewed, when the datapoint values is true
        /// </summary>
        [ConfigXMLField("onTruePrefixImage")]
        public string TruePrefixImage
        {
            get { return _truePrefixImage; }
            set { _truePrefixImage = value;}
        }
        
        /// <summary>
        /// Set the sufix image can be viewed, when the datapoint values is true
        /// </summary>
        [ConfigXMLField("onTrueSufixImage")]
        public string TrueSufixImage
        {
            get { return _trueSufixImage; }
            set { _trueSufixImage = value; }
        }
        /// <summary>
        /// Set the image can be viewed, when the datapoint values is false
        /// </summary>
        [ConfigXMLField("onFalseImage")]
        public string FalseImage
        {
            get { return _falseImage; }
            set { _falseImage = value; }
        }
        
        /// <summary>
        /// Set the Prefix image can be viewed, when the datapoint values is false
        /// </summary>
        [ConfigXMLField("onFalsePrefixImage")]
        public string FalsePrefixImage
        {
            get { return _falsePrefixImage; }
            set { _falsePrefixImage = value;}
        }
        
        /// <summary>
        /// Set the sufix image can be viewed, when the datapoint values is false
        /// </summary>
        [ConfigXMLField("onFalseSufixImage")]
        public string FalseSufixImage
        {
            get { return _falseSufixImage; }
            set { _falseSufixImage = value;}
        }
        
        /// <summary>
        /// Set false conditional label
        /// </summary>
        [ConfigXMLField("onFalseLabel")]
        public string FalseLabel
        {
            get { return _falseLabel; }
            set { _falseLabel = value;}
        }
         
        /// <summary>
        /// Set True conditional label
        /// </summary>
        [ConfigXMLField("onTrueLabel")]
        public string TrueLabel
        {
            get { return _trueLabel; }
            set {_trueLabel = value;}
        }
    }
}
