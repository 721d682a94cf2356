/*
 * Resolves the communication objects for the connection type named by the "CONNECTION_TYPE"
 * connection property. It looks up that type's channel definition in the application's device
 * registry configuration, loads the type named there through TypeLoader and creates it with
 * Activator. Channel providers are created once per name and kept in a static map shared by every
 * caller, and channels come from the provider rather than from this class. Device finders and
 * device connectors are built anew on each call, each given the application as its constructor
 * argument.
 */
using System;
using System.Collections.Generic;

using SOLRELIO.Common;
using SOLRELIO.Core;
using SOLRELIO.Util;
using NLog;

namespace SOLRELIO.Network
{
    /// <summary>
    /// IChannelFactory provides resolves IChannel instances and IDataDevice instances.
    /// </summary>
    public abstract class ChannelFactory
    {
        /// <summary>
        /// Cache keyed by connection type name; an entry is added only after a provider was
        /// created, so a failed lookup is tried again on the next call.
        /// </summary>
        private static Dictionary<string,IChannelProvider> _ChannelProviderMap = new Dictionary<string, IChannelProvider>();

        public static IChannelProvider GetChannelProvider(string name, IDPIApplication solrelioApplication)
        {
            // Creation runs only on the first request for a name; later calls return the cached
            // instance.
            if (!_ChannelProviderMap.ContainsKey(name))
            {
                // check if the provider exist
                ChannelDefinition channelDefinition = solrelioApplication.DeviceRegistry.Configuration.GetChannelDefinition(name);

                if (channelDefinition != null)
                {
                    Type providerType = TypeLoader.LoadType(channelDefinition.ProviderType);

                    if (providerType != null)
                    {
                        IChannelProvider provider = Activator.CreateInstance(providerType) as IChannelProvider;

                        // The as-cast leaves null when the created type does not implement
                        // IChannelProvider, and then nothing is cached.
                        if (provider != null)
                        {
                            _ChannelProviderMap[name] = provider;
                        }
                    }
                }
            }

            if (_ChannelProviderMap.ContainsKey(name))
            {
                return _ChannelProviderMap[name];
            }

            // Reached when the definition is missing, the type could not be loaded, or it did not
            // implement IChannelProvider.
            return null;
        }

        public static IChannel GetChannel(OperationContext context, NamedProperties connectionProperties, IDPIApplication solrelioApplication, out DiagnosticInfo diagnosticInfo)
        {
            // Stays null unless a provider is found and sets it.
            diagnosticInfo = null;

            // Without a CONNECTION_TYPE key there is no provider to ask, so the method returns
            // null.
            if (connectionProperties.ContainsKey("CONNECTION_TYPE"))
            {
                string connectionType = connectionProperties["CONNECTION_TYPE"];

                // just to be safe
                IChannelProvider provider = GetChannelProvider(connectionType,solrelioApplication);

                // extract the channel provider from the connection string
                if (provider != null)
                {
                    // let the provider create the channel 
                    return provider.GetOrCreateChannel(context, connectionProperties,solrelioApplication, out diagnosticInfo);
                }
            }

            return null;
        }

        public static IDeviceFinder GetDeviceFinder(NamedProperties connectionProperties, IDPIApplication solrelioApplication)
        {
            IDeviceFinder deviceFinder = null;

            // The guard rejects null or empty properties before any lookup.
            Guard.CollectionNotNullOrEmpty(connectionProperties, "connectionString");

            string connectionType = connectionProperties.GetValueAsString("CONNECTION_TYPE");
   
            // get the channel definition
            ChannelDefinition channelDefinition = solrelioApplication.DeviceRegistry.Configuration.GetChannelDefinition(connectionType);

            if (channelDefinition != null)
            {
                // load assembly
                Type type = TypeLoader.LoadType(channelDefinition.DeviceFinderType);

                // create an instance of the object
                IDeviceFinder deviceFinderType = Activator.CreateInstance(type, new object[] { solrelioApplication }) as IDeviceFinder;

                // The as-cast gives null when the created object is not an IDeviceFinder, and the
                // method then returns null.
                if (deviceFinderType != null)
                {
                    deviceFinder = deviceFinderType;
                }
            }

            return deviceFinder;
        }

        public static IDataSourceConnector GetDeviceConnector(NamedProperties connectionProperties, IDPIApplication solrelioApplication)
        {
            IDataSourceConnector device = null;

            Guard.CollectionNotNullOrEmpty(connectionProperties, "connectionProperties");

            string connectionType = connectionProperties.GetValueAsString("CONNECTION_TYPE");

            // get the channel definition
            ChannelDefinition channelDefinition = solrelioApplication.DeviceRegistry.Configuration.GetChannelDefinition(connectionType);

            if (channelDefinition != null)
            {
                // load assembly
                Type type = TypeLoader.LoadType(channelDefinition.DeviceConnectorType);

                // create an instance of the object
                device = Activator.CreateInstance(type, new object[] { solrelioApplication }) as IDataSourceConnector;

                // Null here when the created object does not implement IDataSourceConnector.
                return device;
            }

            return device;
        }
    }
}
