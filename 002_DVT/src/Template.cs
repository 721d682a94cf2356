/*
 * Defines the XML form of saved chart templates: each Template names a chart type and holds trend
 * and status variable lists, and Templates is the root list serialized as a whole.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;
using ProcessViz.Infrastructure;
namespace DVT
{
    [XmlRoot("Template")]    
    [Serializable]
    public class Template: IBaseDraggedData
    {
        public Template()
        { }

        /// <summary>
        /// XmlElement on a list writes each item as its own repeated element, with no wrapping list
        /// element.
        /// </summary>
        [XmlElement("TrendVariables")]
        public List<PlottableData> TrendVariables { get; set; }
        [XmlElement("StatusVariables")]
        public List<PlottableData> StatusVariables { get; set; }

        /// <summary>
        /// As an attribute, the enum is written by member name.
        /// </summary>
        [XmlAttribute("ChartType")]
        public KnownChartTypes ChartType { get; set; }

        [XmlAttribute("TemplateName")]
        public string TemplateName { get; set; }
    }

    [XmlRoot("Templates")]    
    [Serializable]
    public class Templates : List<Template>
    {
        public Templates()
        {

        }
    }
}
