using System;

namespace SOLRELIO.Client {
    /// <summary>
    /// The IndexType indicates whether a device item is a list item with a one dimensional index value or a matrix with two index values.
    /// </summary>
    public enum IndexType {
        /// <summary>Identifier for None.
        ///</summary>
        None,
        /// <summary>
        /// A list item with one index value.
        /// </summary>
        Linear,
        /// <summary>
        /// A matrix with two index values.
        /// </summary>
        Matrix
    }
}

namespace SOLRELIO.Common
{
    /// <summary>
    /// The access type of an item.
    /// </summary>
    public enum AccessType {
        /// <summary>
        /// Read Only.
        /// </summary>
        Read,
        /// <summary>
        /// Write Only.
        /// </summary>
        Write,
        /// <summary>
        /// Read/Write.
        /// </summary>
        ReadWrite
    }

    /// <summary>
    /// The Port Type constants.
    /// </summary>
    public enum CommPortType {
        /// <summary>
        /// Serial.
        /// </summary>
        Serial,
        /// <summary>
        /// USB.
        /// </summary>
        USB,
        /// <summary>
        /// All ports.
        /// </summary>
        AllPorts
    }

    /// <summary>
    /// This class contains all the connections types available.
    /// </summary>
    public static class ConnectionType {
        /// <summary>
        /// This field retrieves the Modbus serial RTU.
        /// </summary>
        public const string RTU = "solrelio.modbus.serial.rtu";

        /// <summary>
        /// This field retrieves the Modbus RTU slave.
        /// </summary>
        public const string RTUSLAVE = "solrelio.modbus.serial.rtuSlave";

        /// <summary>
        /// This field retrieves the Modbus serial TCP.
        /// </summary>
        public const string TCP = "solrelio.modbus.serial.tcp";

        /// <summary>
        /// This field retrieves the Modbus serial ASCII.
        /// </summary>
        public const string ASCII = "solrelio.modbus.serial.ascii";

        /// <summary>
        /// This field retrieves the Bell202 protocol.
        /// </summary>
        public const string BEL202 = "solrelio.hart.serial.bel202";

        /// <summary>
        /// This field retrieves the RS 485 connection.
        /// </summary>
        public const string RS485 = "solrelio.hart.serial.rs485";

        /// <summary>
        ///  This field retrieves the Native Instrument connection.
        ///  </summary>
        public const string NIFF = "solrelio.ni.ff";

        /// <summary>
        /// This field retrieves the multiplexer MTL connection.
        /// </summary>
        public const string MTLMUX = "solrelio.multiplexer.rs485";

        /// <summary>
        /// This field retrieves the Asset Management System provider.
        /// </summary>
        public const string AMS = "solrelio.ams";

        /// <summary>
        /// This field retrieves the HART DTM.
        /// </summary>
        public const string HARTDTM = "solrelio.dtm.hart";

        /// <summary>
        /// This field retrieves the Foundation Fieldbus DTM.
        /// </summary>
        public const string FFDTM = "solrelio.dtm.ff";

        /// <summary>
        /// This field retrieves the Bluetooth connection provider.
        /// </summary>
        public const string Bluetooth = "solrelio.bluetooth";

        /// <summary>
        /// This field retrieves the offline connection provider.
        /// </summary>
        public const string OFFLINE = "solrelio.modbus.serial.offline";

        /// <summary>
        /// This field retrieves the simulation connection provider
        /// </summary>
        public const string SIMULATON = "solrelio.simulation";
    }

    public static class Constants {

        /// <summary>
        /// This field retrieves the PreferenceFileName
        /// </summary>
        public const string PreferenceFileName = "PreferenceSetting.xml";

        /// <summary>
        /// This field returns the port.
        /// </summary>
        public const string PORT = "PORT";

        /// <summary>
        /// This field returns the type.
        /// </summary>
        public const string TYPE = "TYPE";

        /// <summary>
        /// This field returns the stop bites.
        /// </summary>
        public const string STOP_BITS = "STOP_BITS";

        /// <summary>
        /// This field returns the parity.
        /// </summary>
        public const string PARITY = "PARITY";

        /// <summary>
        /// This field returns the baudrate.
        /// </summary>
        public const string BAUD_RATE = "BAUDRATE";

        /// <summary>
        /// This field returns the address.
        /// </summary>
        public const string ADDRESS = "ADDRESS";

        /// <summary>
        /// This field returns the ip address.
        /// </summary>
        public const string IPADDRESS = "IPADDRESS";

        /// <summary>
        /// This field returns start ip address
        /// </summary>
        public const string START_IPADDRESS = "START_IPADDRESS";

        /// <summary>
        /// This field returns end ip address
        /// </summary>
        public const string END_IPADDRESS = "END_IPADDRESS";

        /// <summary>
        /// This field returns tcp port
        /// </summary>
        public const string TCP_PORT = "PORT";

        /// <summary>
        /// This field returns The ADDRESS_SET.
        /// </summary>
        public const string ADDRESS_SET = "ADDRESS_SET";

        /// <summary>
        /// This field returns the TOGGLES_RTS_SETTINGS.
        /// </summary>
        public const string TOGGLES_RTS = "TOGGLES_RTS";

        /// <summary>
        /// This field returns the master type
        /// </summary>
        public const string MASTER_TYPE = "MASTER_TYPE";

        /// <summary>
        /// This field returns the connection type.
        /// </summary>
        public const string CONNECTION_TYPE = "CONNECTION_TYPE";

        /// <summary>
        /// This field returns the host.
        /// </summary>
        public const string HOST = "HOST";

        /// <summary>
        /// This field returns the device tag.
        /// </summary>
        public const string DEVICE_TAG = "DEVICE_TAG";

        /// <summary>
        /// This field returns the vendor code.
        /// </summary>
        public const string VENDOR_CODE = "VENDOR";

        /// <summary>
        /// This field returns the version.
        /// </summary>
        public const string VERSION = "VERSION";

        /// <summary>
        /// This field returns the device type code.
        /// </summary>
        public const string DEVICE_TYPE_CODE = "DEVICE_TYPE_CODE";

        /// <summary>
        /// This field returns the maximum timout
        /// </summary>
        public const string MAX_TIMEOUT = "MAX_TIMEOUT";

        /// <summary>
        /// This field returns the estimated time.
        /// </summary>
        public const string ESTIMATED_TIME = "ESTIMATED_TIME";

        /// <summary>
        /// This field returns the device id key.
        /// </summary>
        public const string DEVICE_ID = "DeviceID";

        /// <summary>
        /// This field returns the device name key.
        /// </summary>
        public const string DEVICE_NAME = "DEVICE_NAME";

        /// <summary>
        /// This field returns the vendor name key
        /// </summary>
        public const string VENDOR_NAME = "VENDOR_NAME";

        /// <summary>
        /// This field returns the version value.
        /// </summary>
        public const string VERSION_TEXT = "VERSION_TEXT";

        /// <summary>
        /// This field returns the Feature Validation Key
        /// </summary>
        public const string FEATURE_KEY = "FEATURE_KEY";

        /// <summary>
        /// This field returns the Name
        /// </summary>
        public const string NAME = "NAME";

        /// <summary>
        /// This field returns the Mode.
        /// </summary>
        public const string MODE = "MODE";

        /// <summary>
        /// This field returns the device name.
        /// </summary>
        public const string BTDeviceName = "BT_DEVICE_NAME";

        /// <summary>
        /// This field returns the device address.
        /// </summary>
        public const string BTDeviceAddress = "BT_DEVICE_ADDRESS";

        /// <summary>
        /// This field returns the Delay
        /// </summary>
        public const string DELAY = "DELAY";

        /// <summary>
        /// This field determines the device is supported.
        /// </summary>
        public const string ISSUPPORTED = "ISSUPPORTED";

        /// <summary>
        /// This field returns the Language.
        /// </summary>
        public const string LANGUAGE = "Language";

        /// <summary>
        /// This field returns the Indicator Type
        /// </summary>
        public const string INDICATORTYPE = "IndicatorType";

        /// <summary>
        /// This field returns the Network Tree State.
        /// </summary>
        public const string NETWORKTREESTATE = "NetworkTreeState";

        /// <summary>
        /// This field returns the Show Only Vendor Supported Devices.
        /// </summary>
        public const string SHOWONLYVENDERSUPPORTEDDEVICES = "ShowOnlyVendorSupportedDevices";

        /// <summary>
        /// This field returns if the service is running.
        /// </summary>
        public const string ISSERVICERUNNING = "IsServiceRunning";

        /// <summary>
        /// This field returns the preference setting.
        /// </summary>
        public const string PREFERENCESETTING = "PreferenceSetting";

        /// <summary>
        /// This field returns the placeholder image.
        /// </summary>
        public const string PLACEHOLDERICON = "PlaceHolderIcon";

        /// <summary>
        /// Constant for localization culture.
        /// </summary>
        public const int ENGLISH = 0x0409;

        /// <summary>
        /// This field returns the invalid data message.
        /// </summary>
        public const string INVALID_DATA = "Invalid Range.";

        /// <summary>
        /// This field retrieves the configuration file.
        /// </summary>
        public const string CONFIG_FILE = "ProcessViz.exe.config";
    }

    /// <summary>
    /// Specifies the type of converter.
    /// </summary>
    public enum ConverterType {
        /// <summary>
        /// RS232 to 485
        /// </summary>
        RS232to485,
        /// <summary>
        /// RS232 to Bell202
        /// </summary>
        RS232toBell202,
        /// <summary>
        /// USB to 485
        /// </summary>
        USBto485,
        /// <summary>
        /// USB to Bell202
        /// </summary>
        USBtoBell202
    }

    /// <summary>
    /// Represents a message box to user in SOLRELIO application.
    /// </summary>
    public enum DPIMessageBoxButtons {
        /// <summary>
        /// The message box contains an OK button.
        /// </summary>
        OK = 0,
        /// <summary>
        /// The message box contains OK and Cancel buttons.
        /// </summary>
        OKCancel = 1,
        /// <summary>
        /// The message box contains Yes, No and Cancel buttons.
        /// </summary>
        YesNoCancel = 3,
        /// <summary>
        /// The message box contains Yes and No buttons.
        /// </summary>
        YesNo = 4,
        /// <summary>
        /// The message box contains Apply and Discard buttons.
        /// </summary>
        ApplyDiscard = 5,
        /// <summary>
        /// The message box contains Apply, Discard and Cancel buttons.
        /// </summary>
        ApplyDiscardCancel = 6
    }

    /// <summary>
    /// Represents a message box to user in SOLRELIO application.
    /// </summary>
    public enum DPIMessageBoxDefaultButton {
        /// <summary>
        /// Abort.
        /// </summary>
        Abort = 0,
        /// <summary>
        /// Retry.
        /// </summary>
        Retry = 1,
        /// <summary>
        /// Ignore.
        /// </summary>
        Ignore = 2,
        /// <summary>
        /// OK.
        /// </summary>
        Ok = 3,
        /// <summary>
        /// Cancel.
        /// </summary>
        Cancel = 4,
        /// <summary>
        /// Yes.
        /// </summary>
        Yes = 5,
        /// <summary>
        /// No.
        /// </summary>
        No = 6
    }

    /// <summary>
    /// Represents a message box result to user in SOLRELIO application.
    /// </summary>
    public enum DPIMessageBoxResults {
        /// <summary>
        /// No result.
        /// </summary>
        None = 0,
        /// <summary>
        /// OK.
        /// </summary>
        OK = 1,
        /// <summary>
        /// Cancel.
        /// </summary>
        Cancel = 2,
        /// <summary>
        /// Yes.
        /// </summary>
        Yes = 6,
        /// <summary>
        /// No.
        /// </summary>
        No = 7,
        /// <summary>
        /// Apply.
        /// </summary>
        Apply = 8,
        /// <summary>
        /// Discard.
        /// </summary>
        Discard = 9
    }

    /// <summary>
    /// SOLRELIO Message Box Return Values
    /// </summary>
    public enum DPIMessageBoxReturnValue
    {
        /// <summary>
        /// Cancel.
        /// </summary>
        Cancel,
        /// <summary>
        /// Ok, Yes or Apply.
        /// </summary>
        OkYesApply,
        /// <summary>
        /// No or Discard.
        /// </summary>
        NoDiscard
    }

    /// <summary>
    /// The status of SOLRELIO task.
    /// </summary>
    public enum SOLRELIOTaskStatus {
        /// <summary>
        /// Case Not Exist.
        /// </summary>
        NotExist = 0,
        /// <summary>
        /// Case Pending.
        /// </summary>
        Pending = 1,
        /// <summary>
        /// Case In Progress.
        /// </summary>
        InProgress = 2,
        /// <summary>
        /// Case stopped.
        /// </summary>
        Stoped = 3,
        /// <summary>
        /// Case Completed.
        /// </summary>
        Completed = 4,
        /// <summary>
        /// Case Paused.
        /// </summary>
        Paused = 5,
        /// <summary>
        /// Case Aborted.
        /// </summary>
        Aborted = 6,
        /// <summary>
        /// Error.
        /// </summary>
        Error = 7
    }

    /// <summary>
    /// This class contains all the data types available.
    /// </summary>
    public static class DataType {
        /// <summary>
        /// This field returns a boolean data type.
        /// </summary>
        public const string Bool = "Bool";

        /// <summary>
        /// This field returns a byte data type.
        /// </summary>
        public const string Byte = "Byte";

        /// <summary>
        /// This field returns a int16 data type.
        /// </summary>
        public const string Int16 = "Int16";

        /// <summary>
        /// This field returns a int24 data type.
        /// </summary>
        public const string Int24 = "Int24";

        /// <summary>
        /// This field returns a int32 data type.
        /// </summary>
        public const string Int32 = "Int32";

        /// <summary>
        /// This field returns a float data type.
        /// </summary>
        public const string Float = "Float";

        /// <summary>
        /// This field returns a packed data type.
        /// </summary>
        public const string Packed = "Packed";

        /// <summary>
        /// This field returns a string data type.
        /// </summary>
        public const string String = "String";

        /// <summary>
        /// This field returns a data data type.
        /// </summary>
        public const string Date = "Date";
    }

    /// <summary>
    /// This class contains all the FDA codes available
    /// </summary>
    public static class FDAStatusCodes {
        /// <summary>
        /// This field returns all good value
        /// </summary>
        public const int Good = 0x0000; // Hex 0x00

        /// <summary>
        /// This field returns, bad
        /// </summary>
        public const int Bad = 5100;

        /// <summary>
        /// This field returns bad communication error
        /// </summary>
        public const int BadCommunicationError = 5101;

        /// <summary>
        /// This field returns bad connection closed.
        /// </summary>
        public const int BadConnectionClosed = 5102;

		/// <summary>
        /// This field returns bad type mismatch.
        /// </summary>
        public const int BadTypeMismatch = 5103;

        /// <summary>
        /// This field returns a bad configuration error
        /// </summary>
        public const int BadConfigurationError = 5104;

        /// <summary>
        /// This field returns the bad communication abort
        /// </summary>
        public const int BadCommunicationAbort = 5105;

        /// <summary>
        /// This field returns the bad timeout.
        /// </summary>
        public const int BadTimeout = 5106;

        /// <summary>
        /// This field returns bad unknown response
        /// </summary>
        public const int BadUnknownResponse = 5107;

        /// <summary>
        /// This field returns bad node id invalid
        /// </summary>
        public const int BadNodeIdInvalid = 5108;

        /// <summary>
        /// This field returns bad data lost
        /// </summary>
        public const int BadDataLost = 5109;

        /// <summary>
        /// This field returns bad write not supported
        /// </summary>
        public const int BadWriteNotSupported = 5110;

        /// <summary>
        /// This field returns bad no writeable
        /// </summary>
        public const int BadNotWritable = 5111;

        /// <summary>
        /// This field returns a bad exception
        /// </summary>
        public const int BadExceptionOccured = 5112;
    }

    /// <summary>
    /// The condition manager interface.
    /// </summary>
    public interface IConditionManager : IDisposable {
        bool IsConditionValid(string name);

        void InitializeConditions();
    }

    /// <summary>
    /// The operation interface.
    /// </summary>
    public interface IOperation : IDisposable {
        bool Execute();

        string Name { get; set; }

        OperationDefinition OperationDefinition { get; set; }

        SOLRELIO.Network.IDevice Device { get; set; }

        SOLRELIO.Localization.IResourceProvider ResourceProvider { get; }

        ControlDefinition ControlDefinition { get; set; }
    }

    /// <summary>
    /// The Parity Type constants.
    /// </summary>
    public static class ParityType {
        /// <summary>
        /// None.
        /// </summary>
        public const int None = 0;

        /// <summary>
        /// Odd.
        /// </summary>
        public const int Odd = 1;

        /// <summary>
        /// Even.
        /// </summary>
        public const int Even = 2;

        /// <summary>
        /// Mark.
        /// </summary>
        public const int Mark = 3;

        /// <summary>
        /// Space.
        /// </summary>
        public const int Space = 4;
    }

    /// <summary>
    /// The StopBits Type constants.
    /// </summary>
    public static class StopBitsType {
        /// <summary>
        /// One.
        /// </summary>
        public const int One = 0;

        /// <summary>
        /// One Point Five.
        /// </summary>
        public const int OnePointFive = 1;

        /// <summary>
        /// Two.
        /// </summary>
        public const int Two = 2;
    }
}
