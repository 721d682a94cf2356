/*
 * Creates and caches the feature objects described in the device configuration's featureSection,
 * keyed by feature name. Each feature type is loaded by name and resolved through a fresh
 * CompactContainer that supplies the configured value, the device and its FDADeviceConfiguration.
 * Features marked Singleton share one instance per type across names. Queries create features
 * lazily, feature change events are forwarded to the device, and Dispose releases the section and
 * every cached feature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using SOLRELIO.Feature;
using SOLRELIO.Network;
using SOLRELIO.Util;
using InversionOfControl;
namespace SOLRELIO.Client
{
   

    public class FeatureManager : IFeatureManager, IDisposable
    {
        #region Private members

        private IDevice _Device;

        /// <summary>
        /// holds the list of features supported by the device from the communication definition configuration file
        /// </summary>
        private Section _FeatureSection;

        /// <summary>
        /// holds the list of initialized features which have to dispose during the device cleanup
        /// </summary>
        private Dictionary<string, IFeature> _Featuredictionary;

        private readonly string _FeatureSecName = "featureSection";

        #endregion

        #region Constructor

        public FeatureManager(IDevice Device)
        {
            _Device = Device;

            _Featuredictionary = new Dictionary<string, IFeature>();

            // DeviceConfiguration takes precedence. When both configurations are null, the section
            // stays null, so no feature is ever created, IsFeatureEnabled returns false and
            // IsFeatureInitialized returns true.
            if ( _Device.DeviceConfiguration != null )
            {
                _FeatureSection = _Device.DeviceConfiguration.GetSection( _FeatureSecName );
            }
            else if ( _Device.FDADeviceConfiguration != null )
            {
                _FeatureSection = _Device.FDADeviceConfiguration.GetSection( _FeatureSecName );
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Initialize the features found in the communication definition file
        /// </summary>
        public void InitializeFeatures()
        {
            //Initialize the device features
            if ( _FeatureSection != null )
            {
               // Only children that are FeatureDefinition elements are taken, by their names;
               // other children of the section are ignored.
               IEnumerable<String> lisoOfFeatureNames = _FeatureSection.Children.OfType<FeatureDefinition>().Select( featureDefinition => featureDefinition.Name );

               foreach ( var tempFeatureName in lisoOfFeatureNames )
                {
                    GetOrCreateFeature( ( string )tempFeatureName );
                    Log.Debug( "GetOrCreate Features to the dictionary : " + ( string )tempFeatureName );

                }
            }
        }

        /// <summary>
        /// Checks whether the given feature is enabled or not
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool IsFeatureEnabled(string name)
        {
            if ( string.IsNullOrEmpty( name ) ) return false;

            bool isEnabled = false;

            IFeature feature = GetOrCreateFeature( name );

            if ( feature != null )
            {
                // The feature is also given the name, because one Singleton instance can stand
                // behind several names.
                isEnabled = feature.IsFeatureEnabled( name );
            }

            return isEnabled;
        }

        public bool IsFeatureSetMatch( string expressionString )
        {
            if (expressionString == null) return false;
           
            // A new FeatureExpression, given this manager, evaluates the expression on each call;
            // a null expression returns false before one is built.
            var expression = new FeatureExpression( this );
            return expression.Evaluate( expressionString );
        }
        #endregion

        #region Private methods

        private IFeature GetOrCreateFeature(string name)
        {
            // Cached features, including a Singleton instance stored under several names, are
            // returned without consulting the section again.
            if ( _Featuredictionary.ContainsKey( name ) )
            {
                return _Featuredictionary[ name ];
            }

            if ( _FeatureSection == null ) return null;

            if ( !_FeatureSection.ContainsElement( name ) )
            {
                return null;
            }

            var featureDefinition = _FeatureSection.GetElement( name ) as FeatureDefinition;
            if ( featureDefinition == null )
            {
                return null;
            }

            string value = featureDefinition.Value;
            if ( string.IsNullOrEmpty( value ) )
            {
                // A missing value becomes an empty string so that a string instance can still be
                // registered under "value" below.
                value = string.Empty;
            }

            

            try
            {
                Type featureType = TypeLoader.LoadType( featureDefinition.Type );
                IFeature feature = null;
                //check if singleton pattern is used and feature type already created then add the feature instance to the device
                if(featureDefinition.InstanceType=="Singleton")
                {
                    // This reuses the first cached feature of exactly the same type. The new name
                    // then maps to that instance without subscribing FeatureChanged again, so its
                    // events are forwarded only once.
                    foreach ( IFeature tempfeature in _Featuredictionary.Values )
                    {
                        if ( featureType == tempfeature.GetType() )
                        {
                            feature = tempfeature;
                            break;
                        }
                    }
                }

                if( feature !=null )
                {
                   _Featuredictionary[ name ] = feature;
					return feature;
                }

                //create new feature object if there is no instance created alreday for the feature 
                if ( feature == null )
				{
					// Each feature gets a new container, so the registrations below serve only
					// this one resolution.
					var container = new CompactContainer();
					container.AddComponentInstance("value", typeof(string),value); 
					container.AddComponentInstance( _Device.ToString(), typeof( IDevice ), _Device );
                    if ( _Device.FDADeviceConfiguration != null )
                    {
                        container.AddComponentInstance( _Device.FDADeviceConfiguration.GetType().ToString(), typeof( FDADeviceConfiguration ), _Device.FDADeviceConfiguration );
                    }
                    container.AddComponent( typeof( IFeature ).ToString(), typeof( IFeature ), featureType );

                    feature = container.Resolve<IFeature>();
                    if ( feature != null )
                    {
                        // The feature is subscribed and cached before InitializeFeature runs. If
                        // initialization throws, the catch logs the error and returns null, but
                        // the instance stays cached under this name.
                        feature.FeatureChanged += feature_FeatureChanged;
                        _Featuredictionary[name] = feature;
                        feature.InitializeFeature();
                    }
                    return feature;
                }
            }
            catch(Exception ex)
            {
                // Any failure in loading, resolving or initializing is logged and reported as
                // null, so callers treat the feature as absent.
                Log.Error( "Error in creating feature " + name + " type : " + featureDefinition.Type, ex );
            }
            return null;
        }

        private void feature_FeatureChanged(object sender, FeatureChangedEventArgs args)
        {
            if (args == null) return;
            if ( string.IsNullOrWhiteSpace( args.Name ) ) return;

            // Each change is forwarded to the device as a single-element list of names.
            _Device.FeatureChanged( new List<string>{args.Name});
        }

        public void Clear()
        {
            // This disposes the cached features and detaches their FeatureChanged handlers;
            // later queries create new instances.
            foreach ( IFeature feature in _Featuredictionary.Values.Distinct() )
            {
                feature.FeatureChanged -= feature_FeatureChanged;
                feature.Dispose();
            }
            _Featuredictionary.Clear();
        }

        public bool IsFeatureInitialized()
        {
            bool isfeatureInitialized = true;
            if ( _FeatureSection != null )
            {
                IEnumerable<String> lisoOfFeatureNames = _FeatureSection.Children.OfType<FeatureDefinition>().Select( featureDefinition => featureDefinition.Name );

                foreach ( var tempFeatureName in lisoOfFeatureNames )
                {
                    IFeature feature = GetOrCreateFeature( ( string )tempFeatureName );
                    // This call creates any feature not yet cached. Features that could not be
                    // created count as initialized, and the scan stops at the first feature that
                    // reports it is not initialized.
                    if (feature != null && !feature.IsInitialized())
                    {
                        isfeatureInitialized = false; 
                        Log.Debug( "GetOrCreate Features to the dictionary : " + ( string )tempFeatureName + ":" + isfeatureInitialized.ToString() );

                        break;
                    }
                    Log.Debug( "GetOrCreate Features to the dictionary : " + ( string )tempFeatureName + ":" + isfeatureInitialized.ToString() );
                }
            }
            return isfeatureInitialized;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        protected virtual void Dispose( bool disposable )
        {
            if ( disposable )
            {
                if ( _FeatureSection != null )
                {
                    _FeatureSection.Dispose();
                    _FeatureSection = null;
                }

                if ( _Featuredictionary != null )
                {
                    foreach ( var element in _Featuredictionary )
                    {
                        IFeature feature = element.Value;
                        // A Singleton instance cached under several names receives Dispose once
                        // per name.
                        feature.Dispose();
                    }
                    _Featuredictionary.Clear();
                    _Featuredictionary = null;
                }

                if ( _Device != null )
                {
                    //cannot dispose the device because this is a handle
                    _Device = null;
                }
            }
        }
        #endregion
    }
}
