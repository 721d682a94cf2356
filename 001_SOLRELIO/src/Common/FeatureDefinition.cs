using System;
using SOLRELIO.Configuration;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Feature of the featureSection; Type names the IFeature class, Value is handed to it.
    /// </summary>
    [Serializable]
    public class FeatureDefinition : ElementDefinition
    {
        /// <summary>
        /// "Singleton" makes all features of the same type share one instance.
        /// </summary>
        [ConfigXMLField("instanceType")]
        public string InstanceType { get; set; }
    }
}
