using SOLRELIO.Network;

namespace SOLRELIO.Feature
{
    /// <summary>
    /// Base of the device features that FeatureManager creates from the featureSection: it keeps
    /// the configured value and the device. The base reports no feature as enabled.
    /// </summary>
    public class FeatureBase : IFeature
    {
        #region Properties
        /// <summary>
        /// The value attribute of the feature definition.
        /// </summary>
        public string Value { get; protected set; }

        public IDevice Device { get; protected set; }
        #endregion

        #region Constructors
        public FeatureBase(string value, IDevice device)
        {
            this.Value = value;
            this.Device = device;
        }
        #endregion

        #region IFeature
        public event FeatureChangedDelegate FeatureChanged;

        public virtual bool IsFeatureEnabled(string name)
        {
            return false;
        }

        public virtual void InitializeFeature()
        {
        }

        public virtual bool IsInitialized()
        {
            return true;
        }

        public virtual void Close()
        {
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            Close();
            FeatureChanged = null;
            Device = null;
        }
        #endregion
    }
}
