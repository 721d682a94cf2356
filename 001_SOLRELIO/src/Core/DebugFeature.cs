/*
 * Feature wrapper whose IsFeatureEnabled always returns false, whatever name is asked for.
 */
namespace SOLRELIO.Core
{
    using SOLRELIO.Feature;
    using SOLRELIO.Network;
    using SOLRELIO.UI;
    using SOLRELIO.Util;

    public class DebugFeature : FeatureBase
    {
        public DebugFeature(string value, IDevice device) : base(value, device)
        { }

        public bool IsFeatureEnabled(string name)
        {
            return false;
        }
    }
}
