// Stand-in device (no field device here): the feature plug-in that the stand-in device's
// configuration (featureSection) names. A feature is enabled while the device item named by its
// configured value reads non-zero.
using System;
using SOLRELIO.Common;
using SOLRELIO.Feature;
using SOLRELIO.Network;

namespace StandInDevice
{
    public class ItemFeature : FeatureBase
    {
        public ItemFeature(string value, IDevice device) : base(value, device)
        {
        }

        public override bool IsFeatureEnabled(string name)
        {
            object itemValue;
            return StatusCode.IsGood(Device.Read(Value, out itemValue)) && Convert.ToDouble(itemValue) != 0;
        }
    }
}
