/*
 * Configures a chart control: how many minutes of data to show, a chart limit, and lower and upper
 * limits kept as strings.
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
    public class ChartControlDefinition : ControlDefinition
    {
        /// <summary>
        /// Defaults to 10 minutes when no minutesToShow value is set.
        /// </summary>
        private int _MinutesToShow = 10;
        #region Constructor

        public ChartControlDefinition()
            : base()
        {
            // Replaces the base default BackColor; this runs after the base constructor, so this
            // value wins.
            this.BackColor = "#FF0000FF";            
        }
        #endregion

        [ConfigXMLField("chartLimit")]
        public string ChartLimit { get; set; }
        [ConfigXMLField("minutesToShow")]
        public int MinutesToShow 
        {
            get { return _MinutesToShow; }
            set { _MinutesToShow = value;}
        }
        [ConfigXMLField("lowerLimit")]
        public string LowerLimit 
        {
            get;
            set; 
        }
        [ConfigXMLField("upperLimit")]
        public string UpperLimit 
        {
            get; 
            set; 
        }        
    }
}
