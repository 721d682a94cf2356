/*
 * Configures a gauge control. It holds a gauge type, lower and upper limits and an optimal low and
 * high, all kept as strings. It also holds four integer radii for the gauge, its scale, its scale
 * labels and its range indicator.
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
    public class GaugeControlDefinition : ControlDefinition
    {
        [ConfigXMLField("guageType")]
        public string GuageType { get; set; }
        /// <summary>
        /// The limits stay strings here; nothing in this class parses them.
        /// </summary>
        [ConfigXMLField("lowerLimit")]
        public string LowerLimit { get; set; }
        [ConfigXMLField("upperLimit")]
        public string UpperLimit { get; set; }
        [ConfigXMLField("optimalLow")]
        public string OptimalRangeLow { get; set; }
        [ConfigXMLField("optimalHigh")]
        public string OptimalRangeHigh { get; set; }
        /// <summary>
        /// The radius properties have no default and read 0 until set.
        /// </summary>
        [ConfigXMLField("radius")]
        public int Radius { get; set; }
        [ConfigXMLField("scaleRadius")]
        public int ScaleRadius { get; set; }
        [ConfigXMLField("scaleLabelRadius")]
        public int ScaleLabelRadius { get; set; }
        [ConfigXMLField("rangeIndicatorRadius")]
        public int RangeIndicatorRadius { get; set; }

        #region Constructor

        public GaugeControlDefinition()
            : base()
        {
        }
        #endregion
    }
}
