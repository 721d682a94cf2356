/*
 * Loads a device repository file from a package and indexes it so callers can look up device
 * definitions, device information and channel definitions. DeviceRegistry creates a
 * DeviceRegistryConfiguration, loads the file at the package's Repositories/DeviceRegistry.xml
 * path, then calls Initialize. Initialize fills a list of device definitions from "deviceSection"
 * and a dictionary of device information from "deviceInformationSection". The lookups read that
 * list and dictionary, so Initialize must have run after Load before any query. Disposing the
 * registry disposes the configuration, which disposes every stored definition and drops both
 * collections.
 */
namespace SOLRELIO.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SOLRELIO.Configuration;
    using SOLRELIO.Util;
    using SOLRELIO.Core;


    public class DeviceRegistry : IDisposable
    {

        /// <summary>
        /// Owned by this registry and set to null on dispose, so a second Dispose does nothing.
        /// </summary>
        DeviceRegistryConfiguration _Configuration;
        public DeviceRegistryConfiguration Configuration
        {
            get { return _Configuration; }
        }

        /// <summary>
        /// Load must come before Initialize, because Initialize reads sections that exist only once
        /// the file is parsed. The package turns the relative repository path into an absolute one.
        /// </summary>
        public DeviceRegistry(IDPIPackage package)
        {
            _Configuration = new DeviceRegistryConfiguration();

            var filePath = package.GetFileAbsoultePath(@"Repositories/DeviceRegistry.xml");
            _Configuration.Load(filePath);
            _Configuration.Initialize();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed path releases the configuration, and the null check makes repeated
        /// calls harmless.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing && (_Configuration != null))
            {
                _Configuration.Dispose();
                _Configuration = null;
            }
        }

        #endregion

    }

    /// <summary>
    /// Configuration over the device repository file. It keeps a flat list of DeviceDefinition in
    /// document order and a dictionary of DeviceInformationDefinition keyed by device type code.
    /// </summary>
    public class DeviceRegistryConfiguration : Configuration
    {

        List<DeviceDefinition> _DeviceDefinitionList;
        Dictionary<string, DeviceInformationDefinition> _DeviceInformationDictionary;

        public List<DeviceDefinition> DeviceDefinitionList
        {
            get { return _DeviceDefinitionList; }
        }

        public Dictionary<string, DeviceInformationDefinition> DeviceInformationDictionary
        {
            get { return _DeviceInformationDictionary; }
        }

        /// <summary>
        /// Rebuilds the dictionary on each call. If the section is missing, the dictionary stays
        /// empty rather than null, so later lookups return null instead of failing.
        /// </summary>
        internal void InitializeDeviceInformation()
        {
            _DeviceInformationDictionary = new Dictionary<string, DeviceInformationDefinition>();

            Section deviceInformationSection = GetSection("deviceInformationSection");
            if (deviceInformationSection == null)
            {
                return;
            }

            foreach (DeviceInformationDefinition deviceInfo in deviceInformationSection.Children.OfType<DeviceInformationDefinition>())
            {
                // Entries with type code "61" are keyed by type code plus DeviceType, so several
                // of them can coexist; for example, code "61" with DeviceType "A" is stored under
                // "61A". Other codes use the code alone, and a later entry with the same key
                // replaces an earlier one.
                if (!deviceInfo.DeviceTypeCode.Equals("61"))
                {
                    _DeviceInformationDictionary[deviceInfo.DeviceTypeCode] = deviceInfo;
                    Log.Debug("Initialize Device Information : " + deviceInfo.Name);
                }
                else
                {
                    _DeviceInformationDictionary[deviceInfo.DeviceTypeCode + deviceInfo.DeviceType] = deviceInfo;
                    Log.Debug("Initialize Device Information : " + deviceInfo.Name);
                } 
            }
            
        }

        /// <summary>
        /// Copies every DeviceDefinition child of "deviceSection" into a new list in document
        /// order. Unlike the information section, the section is not null-checked, so it must
        /// exist.
        /// </summary>
        internal void InitialzeDeviceList()
        {
            Section deviceSection = this.GetSection("deviceSection");
            _DeviceDefinitionList = new List<DeviceDefinition>();


            foreach (DeviceDefinition device in deviceSection.Children.OfType<DeviceDefinition>())
            {
                _DeviceDefinitionList.Add(device);
            } 
        }

        /// <summary>
        /// Load the Configuration from the path
        /// </summary>
        /// <param name="path"></param>
        public override bool Load(string path)
        {
            // Rejects a null or empty path before base loading runs.
            Guard.StringNotNullOrEmpty(path, "configurationFilePath");
            return base.Load(path);
        }

        /// <summary>
        /// Initialize the Configratuion
        /// </summary>
        public override void Initialize()
        {
            // Both collections are built here, and every lookup below depends on them.
            InitialzeDeviceList();
            InitializeDeviceInformation();
        }

        /// <summary>
        /// Get the Device Information
        /// from the deviceTypeCode
        /// </summary>
        /// <param name="deviceTypeCode"></param>
        /// <returns></returns>
        public DeviceInformationDefinition GetDeviceInformation(string deviceTypeCode)
        {
            // Looks up the key as given. Code "61" entries are stored under the combined key, so
            // passing "61" alone returns null for them.
            if (_DeviceInformationDictionary.ContainsKey(deviceTypeCode))
            {
                return _DeviceInformationDictionary[deviceTypeCode];
            }

            return null;
        }

        /// <summary>
        /// Returns an entry only when its VendorCode equals vendorCode; a key hit with another
        /// vendor gives null.
        /// </summary>
        public DeviceInformationDefinition GetDeviceInformation(string vendorCode, string deviceTypeCode)
        {
            if (_DeviceInformationDictionary.ContainsKey(deviceTypeCode))
            {
                DeviceInformationDefinition deviceInfo = _DeviceInformationDictionary[deviceTypeCode];
                if (deviceInfo.VendorCode.Equals(vendorCode))
                {
                    return _DeviceInformationDictionary[deviceTypeCode];
                }
            }

            return null;
        }

        /// <summary>
        /// Get the Device Definition
        /// from the device identity
        /// </summary>
        /// <param name="deviceIdentity"></param>
        /// <returns></returns>
        public DeviceDefinition GetDeviceDefinition(DeviceIdentity deviceIdentity)
        {
            // Passes the type code to the string overload, which treats it as an element name in
            // "deviceSection".
            return GetDeviceDefinition(deviceIdentity.DeviceTypeCode );
        }


        /// <summary>
        /// Finds the one definition that matches vendor, type code and DeviceType and whose
        /// MinVersion..MaxVersion range holds the version. If none matches, it steps the version
        /// down until a definition is found or version 0 has failed. Convert.ToInt32 throws on a
        /// non-numeric version.
        /// </summary>
        public DeviceDefinition GetDeviceDefinition(string vendor, string deviceTypeCode, string version, string DeviceType)
        {
            int versionNumber = Convert.ToInt32(version);

            do
            {
                // The version is divided at most once per pass. Version "250" is tried as 25, then
                // 24, 23 and so on down to 0. Version "5000" is tried as 500, then 499 becomes 49,
                // then 48 and downward.
                if (versionNumber > 100)
                {
                    versionNumber = versionNumber / 10;
                }

                try
                {
                    // Single throws when no definition matches or when more than one does. The
                    // exception is logged and the next lower version is tried, so an ambiguous
                    // match is handled the same as no match.
                    var deviceDefinition = _DeviceDefinitionList
                        .Where<DeviceDefinition>(delegate(DeviceDefinition definition)
                        {
                            return
                                definition.VendorCode == vendor &&
                                definition.MinVersion <= versionNumber &&
                                definition.MaxVersion >= versionNumber &&
                                definition.DeviceTypeCode == deviceTypeCode &&
                                definition.DeviceType == DeviceType;
                        }).Single();

                    return deviceDefinition;
                }
                catch (Exception ex)
                {
                    Log.Error("Exception Captured in GetDeviceDefinition()", ex);
                }

            } while (--(versionNumber) > -1);

            // Reached only after the version 0 attempt has also failed.
            return null;
        }

        /// <summary>
        /// Name lookup in "deviceSection"; returns null when the name is absent or the element is
        /// not a DeviceDefinition.
        /// </summary>
        public DeviceDefinition GetDeviceDefinition(string name)
        {
            DeviceDefinition deviceDefinition = null;
            Section deviceSection = this.GetSection("deviceSection");
            if (deviceSection.ContainsElement(name))
            {
                deviceDefinition = deviceSection.GetElement(name) as DeviceDefinition;
            }
            return deviceDefinition;
        }

        /// <summary>
        /// Uses the same combined key that initialization uses for code "61". For other codes,
        /// which are stored under the code alone, it finds an entry only when DeviceType is null or
        /// empty.
        /// </summary>
        public DeviceInformationDefinition GetDeviceInformation(string vendorCode, string deviceTypeCode, string DeviceType)
        {
            if (_DeviceInformationDictionary.ContainsKey(deviceTypeCode + DeviceType))
            {
                DeviceInformationDefinition deviceInfo = _DeviceInformationDictionary[deviceTypeCode + DeviceType];
                if (deviceInfo.VendorCode.Equals(vendorCode))
                {
                    return deviceInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Get the Definition of the Device from its type code.
        /// </summary>
        /// <param name="deviceTypeCode"></param>
        /// <returns></returns>
        public DeviceDefinition GetDeviceDefinition(int deviceTypeCode)
        {
            // Compares as strings, so 61 matches "61" but not "061". The first match in list order
            // wins, and null is returned when there is none.
            DeviceDefinition deviceDefinition = _DeviceDefinitionList.FirstOrDefault(D => (D.DeviceTypeCode == deviceTypeCode.ToString()));
            return deviceDefinition;
        }
        
        /// <summary>
        /// Get the channel definition based of the name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ChannelDefinition GetChannelDefinition(string name)
        {

            // Name lookup in "channelSection"; returns null when the name is absent.
            Section channelSection = GetSection("channelSection");
            if (channelSection.ContainsElement(name))
            {
                return channelSection.GetElement(name) as ChannelDefinition;
            }
            return null;
        }

        /// <summary>
        /// Disposes every definition in both collections, then clears and nulls them before base
        /// disposal. Any lookup that uses the list or the dictionary after disposal fails.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_DeviceDefinitionList != null)
                {

                    System.Collections.IEnumerator enumerator = (System.Collections.IEnumerator)_DeviceDefinitionList.GetEnumerator();
                    if (enumerator != null)
                    {
                        while (enumerator.MoveNext())
                        {
                            DeviceDefinition definition = enumerator.Current as DeviceDefinition;
                            if (definition != null)
                            {
                                definition.Dispose();
                            }
                        }
                    }
                    _DeviceDefinitionList.Clear();
                    _DeviceDefinitionList = null;
                }

                if (_DeviceInformationDictionary != null)
                {

                    System.Collections.IEnumerator enumerator = (System.Collections.IEnumerator)_DeviceInformationDictionary.Values.GetEnumerator();
                    if (enumerator != null)
                    {
                        while (enumerator.MoveNext())
                        {
                            DeviceInformationDefinition definition = enumerator.Current as DeviceInformationDefinition;
                            if (definition != null)
                            {
                                definition.Dispose();
                            }
                        }
                    }

                    _DeviceInformationDictionary.Clear();
                    _DeviceInformationDictionary = null;

                }

            }
            base.Dispose(disposing);
        }

    }

}
