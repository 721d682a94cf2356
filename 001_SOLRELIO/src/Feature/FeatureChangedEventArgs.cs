using System;

namespace SOLRELIO.Feature
{
    /// <summary>
    /// Provides Event Argument class to registered features about enable and disbale event
    /// </summary>
    public class FeatureChangedEventArgs: EventArgs
    {

        #region Properties
        public String Name { get; protected set; }
        public FeatureActionType ActionType { get; protected set; }
        #endregion


        #region Constructors
        public FeatureChangedEventArgs(String featureName, FeatureActionType featureChanged)
        {
            this.Name = featureName;
            this.ActionType = featureChanged;
        }
        #endregion
    }
}
