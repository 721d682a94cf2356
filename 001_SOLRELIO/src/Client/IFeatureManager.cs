using System;

namespace SOLRELIO.Client
{
    /// <summary>
    /// The IFeatureManager tracks, enable, disables device features.
    /// A feature typically represents a sub-device association or unit version for a device.
    /// You can use the feature manager to determine whether a device has a particular associated feature.
    /// </summary>
    public interface IFeatureManager : IDisposable
    {
        /// <summary>
        /// Initializes the features for a device.
        /// </summary>
        void InitializeFeatures();
        /// <summary>
        /// Verifies that the given expression match any enabled feature.
        /// </summary>
        /// <param name="expressionString">The expression string.</param>
        bool IsFeatureSetMatch(string expressionString);
        /// <summary>
        /// Determines whether the specified feature is enabled.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        ///   <c>true</c> if the specified name is enabled; otherwise, <c>false</c>.
        /// </returns>
        bool IsFeatureEnabled(string name);
        /// <summary>
        /// Clears this instance.
        /// </summary>
        void Clear();
        /// <summary>
        /// Determines whether this instance is feature initialized.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is feature initialized; otherwise, <c>false</c>.
        /// </returns>
        bool IsFeatureInitialized();
    }
} 
