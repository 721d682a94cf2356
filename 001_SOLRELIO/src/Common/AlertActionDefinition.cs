/*
 * Holds the settings of one alert action. Action, ButtonType and Visible are mapped to XML
 * attributes through ConfigXMLField. Text and Visibility are plain properties without that
 * attribute.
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
    public class AlertActionDefinition : ElementDefinition
    {
        #region Constructor

        public AlertActionDefinition()
            : base()
        {

        }
        #endregion
       
        [ConfigXMLField("action")]
        public String Action
        {
            get;
            set;
        }

        private String _buttonType;
        [ConfigXMLField("buttonType")]
        public String ButtonType
        {
            get { return _buttonType; }
            set { _buttonType = value;}
        }

        /// <summary>
        /// Visible starts as true, so an action stays visible unless something sets it to false.
        /// </summary>
        private bool _Visible = true;
        [ConfigXMLField("visible")]
        public bool Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }

        private string _text;
        public String Text
        {
            get { return _text; }
            set { _text = value; }
        }

        private string _visibility;
        public string Visibility 
        {
            get { return _visibility; }
            set { _visibility = value; }
        }

    }
}
