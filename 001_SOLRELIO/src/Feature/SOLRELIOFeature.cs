using System;
using SOLRELIO.Core;

namespace SOLRELIO.Feature {
    /// <summary>
    /// The feature status change.
    /// </summary>
    public enum FeatureActionType {
        /// <summary>The feature is added.</summary>
        Added,

        /// <summary>The feature is removed.</summary>
        Removed
    }

    /// <summary>
    /// The feature changed event delegate.
    /// </summary>
    /// <param name="sender">The feature changed sender.</param>
    /// <param name="args">The feature changed event args.</param>
    public delegate void FeatureChangedDelegate(object sender, FeatureChangedEventArgs args);

    /// <summary>
    /// The feature expression interface.
    /// </summary>
    public interface IExpression {
        /// <summary>
        /// Evaluates the expression.
        /// </summary>
        /// <param name="expression">The resource expression.</param>
        /// <returns>The expression value.</returns>
        bool Evaluate(string expression);
    }

    /// <summary>
    /// The feature interface.
    /// </summary>
    public interface IFeature : IDisposable {
        /// <summary>
        /// Determines whether the specified feature is enabled.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        ///   <c>true</c> if the specified name is enabled; otherwise, <c>false</c>.
        /// </returns>
        bool IsFeatureEnabled(string name);

        /// <summary>
        /// Closes this instance.
        /// </summary>
        void Close();

        /// <summary>
        /// Initializes the feature.
        /// </summary>
        void InitializeFeature();

        /// <summary>
        /// Determines whether the instance is initialized.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the instance is initialized; otherwise, <c>false</c>.
        /// </returns>
        bool IsInitialized();

        /// <summary>
        /// Occurs when [feature changed].
        /// </summary>
        event FeatureChangedDelegate FeatureChanged;
    }
}
