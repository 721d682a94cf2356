/*
 * Base for finders that search a connection for devices. Initialize stores the connection
 * properties, clears the stop request and marks the search in progress. A subclass's Find then
 * walks addresses, reports its position through the poll fields, checks IsStop and adds each
 * device through AddDeviceList, which drops duplicates. GetDeviceList returns the found devices
 * whose connection type matches the current properties, and errors gather in ErrorCollection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using SOLRELIO.Core;
using SOLRELIO.Common;
using DPI.Util;

namespace SOLRELIO.Network
{
    public abstract class DeviceFinderBase : IDeviceFinder
    {
        #region members

        /// <summary>
        /// Set by Stop and cleared by Initialize; it takes effect only where Find checks it.
        /// </summary>
        protected bool IsStop { get; set; }

        protected string _CurrentPollDevice;

        protected int _CurrentPollAddress;

        public NamedProperties ConnectionProperties { get; set; }

        /// <summary>
        /// Set true by Initialize; nothing in this class sets it back to false, so that is left to
        /// Find.
        /// </summary>
        public bool _IsInProgress { get; set; }

        public int TimeRemaining { get; set; }
        /// <summary>
        /// Kept across Initialize calls, so errors build up over successive searches.
        /// </summary>
        public DiagnosticInfoCollection ErrorCollection { get; set; }
        /// <summary>
        /// Not cleared by Initialize, so devices from earlier searches remain; GetDeviceList
        /// filters them by connection type.
        /// </summary>
        protected DeviceIdentifierList _DeviceList;
        

        public IDPIApplication DPIApplication { get; set; }

        public IDataSource DataSource { get; protected set; }
        #endregion



        public DeviceFinderBase(IDPIApplication application)
        {
            DPIApplication = application;
            IsStop = false;
            _IsInProgress = false;
            _DeviceList = new DeviceIdentifierList();
            ErrorCollection = new DiagnosticInfoCollection();
        }

        /// <summary>
        /// Searches the connection for devices, adding each one found with AddDeviceList; every
        /// finder plug-in does this in its own way.
        /// </summary>
        public abstract void Find();

        public virtual int GetTimeRemaining()
        {
            return TimeRemaining;
        }

        public virtual int GetCurrentPollAddress()
        {
            return _CurrentPollAddress;
        }

        public virtual string GetCurrentPollDevice()
        {
            return _CurrentPollDevice;
        }

        public virtual bool IsInProgress()
        {
            return _IsInProgress;
        }

        public virtual void Initialize(NamedProperties connectionProperties)
        {
            ConnectionProperties = connectionProperties;
            IsStop = false;
            // In progress from here on, so that a poll that starts the find on its own thread
            // doesn't see the find as over before that thread has begun it.
            _IsInProgress = true;
        }

        /// <summary>
        /// Needs ConnectionProperties, so Initialize must have run first. The list returned is new,
        /// so callers can change it without touching the internal one.
        /// </summary>
        public virtual DeviceIdentifierList GetDeviceList()
        {
            DeviceIdentifierList deviceIdentifierList = new DeviceIdentifierList();

            foreach (DeviceIdentity identity in _DeviceList)
            {
                if (identity["CONNECTION_TYPE"] == ConnectionProperties["CONNECTION_TYPE"])
                {
                    deviceIdentifierList.Add(identity);
                }
            }
            return deviceIdentifierList;
        }

        public virtual void Stop()
        {
            IsStop = true;
        }

        protected void AddDeviceList(DeviceIdentity deviceIdentifier)
        {
            Guard.ArgumentNotNull(deviceIdentifier, "deviceIdentifier");
            if (deviceIdentifier != null)
            {
                // Two identities count as the same device when CONNECTION_TYPE and ADDRESS both
                // match; the first one added is kept.
                if (!CheckDeviceExist(deviceIdentifier))
                {
                    _DeviceList.Add(deviceIdentifier);
                }
            }
        }

        private bool CheckDeviceExist(DeviceIdentity deviceIdentifier)
        {
            bool bResult = false;
            foreach (DeviceIdentity idenity in _DeviceList)
            {
                if (idenity != null && idenity["CONNECTION_TYPE"] == deviceIdentifier["CONNECTION_TYPE"] && idenity["ADDRESS"] == deviceIdentifier["ADDRESS"])
                {
                    bResult = true;
                    break;
                }
            }
            return bResult;
        }

        public DiagnosticInfoCollection GetErrors()
        {
            return ErrorCollection;
        }

        protected void AddErrors(DiagnosticInfo diagnosticInfo)
        {
            ErrorCollection.Add(diagnosticInfo);
        }

        protected virtual void FillDeviceInfo(DiagnosticInfo diagnosticInfo, DeviceIdentity deviceInfo)
        {

        }


        /// <summary>
        /// Parses an address list such as "1,3-5" into 1, 3, 4, 5. A piece that doesn't parse
        /// counts as 0, so "a" gives 0. A reversed range such as "5-3" adds nothing, repeated
        /// addresses are kept, and an empty string gives an empty list.
        /// </summary>
        public List<int> ParseToStringList(string address)
        {
            List<int> addressList = new List<int>();

            if (string.IsNullOrEmpty(address))
            {
                return addressList;
            }
            string[] addressSplitArray = address.Split(',');
            if (addressSplitArray != null)
            {
                foreach (string addressSplit in addressSplitArray)
                {
                    // A hyphen is always a range separator, so "-2" reads as the range 0 to 2
                    // rather than as a negative number.
                    string[] addressSplitSplitArray = addressSplit.Split('-');
                    if (addressSplitSplitArray != null)
                    {
                        int startAddress = 0;
                        if (addressSplitSplitArray.Any())
                        {
                            int.TryParse(addressSplitSplitArray[0], out startAddress);
                        }
                        else
                        {
                            startAddress = -1;
                        }


                        int endAddress = 0;
                        if (addressSplitSplitArray.Count() > 1)
                        {
                            // Anything after a second hyphen is ignored, so "1-3-9" is the range 1
                            // to 3.
                            int.TryParse(addressSplitSplitArray[1], out endAddress);
                        }
                        else
                        {
                            endAddress = startAddress;
                        }
                        if (startAddress == -1)
                        {
                            return addressList;
                        }
                        for (int counter = startAddress; counter <= endAddress; counter++)
                        {
                            addressList.Add(counter);
                        }
                    }
                }
            }
            return addressList;
        }
    }
}
