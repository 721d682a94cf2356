/*
 * Defines the object shape that XmlSerializer reads and writes for the preferences document: a
 * Preferences root with one element per settings section, where each setting is an XML attribute
 * with an explicit name. A section missing from the XML leaves its property null, and a missing
 * attribute leaves the property at its default.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SOLRELIO.Data
{
    [XmlRoot("Preferences")]
    public class Preference
    {
        [XmlElement]
        public AuditLogSetting AuditLogSetting { get; set; }

        [XmlElement]
        public EMailSetting EMailSetting { get; set; }

        [XmlElement]
        public GeneralSetting GeneralSetting { get; set; }

        [XmlElement]
        public LanguageSetting LanguageSetting { get; set; }

        [XmlElement]
        public ReportSetting ReportSetting { get; set; }

        [XmlElement]
        public SchedulerSetting SchedulerSetting { get; set; }

        [XmlElement]
        public CommunicationSetting CommunicationSetting { get; set; }
    }

    public class AuditLogSetting
    {
        [XmlAttribute("maxSize")]
        public int MaxSize { get; set; }
    }

    public class EMailSetting
    {
        [XmlAttribute("server")]
        public int Server { get; set; }

        [XmlAttribute("protocol")]
        public string Protocol { get; set; }

        [XmlAttribute("userID")]
        public string UserID { get; set; }

        [XmlAttribute("password")]
        public string Password { get; set; }
    }

    public class GeneralSetting
    {
        [XmlAttribute("showOnlyDeviceSupportedByEIMlink")]
        public bool ShowOnlyDeviceSupportedByEIMlink { get; set; }

        [XmlAttribute("showNetworkTreeCollapsedOnStartup")]
        public bool ShowNetworkTreeCollapsedOnStartup { get; set; }

        [XmlAttribute("isDigitalIndicator")]
        public bool IsDigitalIndicator { get; set; }
    }

    public class LanguageSetting
    {
        [XmlAttribute("defaultLanguage")]
        public int DefaultLanguage { get; set; }
    }

    public class ReportSetting
    {
        [XmlAttribute("paperSize")]
        public int PaperSize { get; set; }

        /// <summary>
        /// The attribute is serialized under the name defalutPath exactly as written; changing that
        /// string changes which attribute is read.
        /// </summary>
        [XmlAttribute("defalutPath")]
        public string DefalutPath { get; set; }

        [XmlAttribute("type")]
        public int Type { get; set; }
    }

    public class SchedulerSetting
    {
        [XmlAttribute("purgeLog")]
        public int PurgeLog { get; set; }
    }

    public class CommunicationSetting
    {
        /// <summary>
        /// These lists carry no XML attributes, so each serializes as an element named after its
        /// property, holding one element per entry named after the entry type.
        /// </summary>
        public List<ModbusSetting> ModbusSettings { get; set; }

        public List<HARTSetting> HARTSettings { get; set; }

        public List<MUXSetting> MUXSettings { get; set; }
    }

    /// <summary>
    /// Shared id, port and baud attributes, all kept as strings with no parsing or range check.
    /// </summary>
    public class ProtocolSetting
    {
        [XmlAttribute("id")]
        public string ID { get; set; }

        [XmlAttribute("comPort")]
        public string ComPort { get; set; }

        [XmlAttribute("baudRate")]
        public string BaudRate { get; set; }
    }

    public class ModbusSetting : ProtocolSetting
    {
        [XmlAttribute("mode")]
        public string Mode { get; set; }

        [XmlAttribute("parity")]
        public string Parity { get; set; }

        [XmlAttribute("stopBits")]
        public string StopBit { get; set; }

        /// <summary>
        /// Defaults to "8" when the dataBits attribute is absent, because the serializer assigns
        /// only the attributes present in the XML.
        /// </summary>
        private string _DataBit = "8";

        [XmlAttribute("dataBits")]
        public string DataBits
        {
            get
            {
                return _DataBit;
            }
            set
            {
                _DataBit = value;
            }
        }

        [XmlAttribute("delay")]
        public string Delay { get; set; }

        [XmlAttribute("ipAddress")]
        public string IPAddress { get; set; }

        [XmlAttribute("ipPort")]
        public string IPPort { get; set; }

        /// <summary>
        /// Runtime-only state that is left out of the XML.
        /// </summary>
        [XmlIgnore]
        public State State { get; set; } 
    }

    public class HARTSetting : ProtocolSetting 
    { }

    public class MUXSetting : ProtocolSetting
    { }
}
