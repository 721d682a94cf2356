using System;
using System.Windows;
using System.Windows.Controls;
using SOLRELIO.Configuration;
using SOLRELIO.Util;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Definition for a Method Page
    /// </summary>
    [Serializable]
    public class MethodPageDefinition : LayoutDefinition
    {
        /// <summary>
        /// Visual Element (View) for the Method
        /// </summary>
        public ViewDefinition View
        {
            get { return GetElement("View") as ViewDefinition; }
        }
        /// <summary>
        /// Subscriptions Collction Definition for the Method
        /// </summary>
        public SubscriptionCollctionDefinition Subscriptions
        {
            get { return GetElement("subscriptions") as SubscriptionCollctionDefinition; }
        }
        /// <summary>
        /// Mediators for the Method
        /// </summary>
        public WidgetMediatorsDefinition Mediators
        {
            get { return GetElement("Mediators") as WidgetMediatorsDefinition; }
        }
    }
    /// <summary>
    /// Configuration definition for the method widget
    /// </summary>
    [Serializable()]
    public class MethodWidgetDefinition : WidgetDefinition
    {
        /// <summary>
        /// Default file for the method.
        /// This is loaded on starup
        /// </summary>
        [ConfigXMLField("defaultMethodPath")]
        public string DefaultMethodPath { get; set; }
    }
    /// <summary>
    /// Definition for the Jobs Configuration
    /// </summary>
    [Serializable()]
    public class MethodPathCollectionDefinition : ElementDefinition
    {       
    }
    /// <summary>
    /// Definition for a single file
    /// in the Jobs Configuration
    /// </summary>
    [Serializable()]
    public class MethodPathDefinition : ElementDefinition
    {
    }
    /// <summary>
    /// Definition for a single file
    /// in the Jobs Configuration
    /// </summary>
    [Serializable()]
    public class MethodPageNameDefinition : ElementDefinition
    {
    }
}
