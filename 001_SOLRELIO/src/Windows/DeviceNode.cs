/*
 * Node for a device, carrying its DeviceIdentity and a supported flag, with the placeholder icon
 * when a WPF application exists.
 */
using System;
using SOLRELIO.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SOLRELIO.Windows
{
    public class DeviceNode : Node
    {
        DeviceIdentity _DeviceInfo;
        public DeviceIdentity DeviceInfo
        {
            get 
            {
                return _DeviceInfo; 
            }
            set 
            {
                _DeviceInfo = value;
                OnPropertyChanged("DeviceInfo");
            }

        }
        bool _IsSupported;
        public bool IsSupported
        {  get 
            { 
                return _IsSupported; 
            }        
            set 
            { 
                // Unlike DeviceInfo, changing this raises no property-changed notification.
                _IsSupported = value; 
            }
        }
        public DeviceNode()
        {
            Type = NodeTypes.Device;
            if(Application.Current != null)
            {
                Icon = Application.Current.FindResource("PlaceHolderIcon") as ImageSource;
            }
        }
        /// <summary>
        /// this() runs first to set the type and icon; the field is assigned directly, so no
        /// DeviceInfo change is raised.
        /// </summary>
        public DeviceNode(DeviceIdentity deviceInfo)
            :this()
        {
            _DeviceInfo = deviceInfo;
        }
    }
}
