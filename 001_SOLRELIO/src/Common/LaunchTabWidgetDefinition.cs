/*
 * Holds the launch target for a tab widget; the constructor sets Target to Tab until something
 * assigns another value.
 */
using System;
using System.Runtime;
using DPI.Util;
using SOLRELIO.Configuration;
using System.Windows;


namespace SOLRELIO.Common
{
    [Serializable]
    public class LaunchTabWidgetDefinition : ElementDefinition
    {
        public LaunchTabWidgetDefinition()
        {
           Target = "Tab";

        }

        [ConfigXMLField("target")]
        public String Target { get; set; }
    }
}
