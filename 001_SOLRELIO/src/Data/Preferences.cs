/*
 * Provides the fixed choice lists for the preference settings: languages, paper sizes, report
 * types, servers, Modbus modes, baud rates and parities. Each entry is a small SOLRELIOBase object
 * whose setters raise property-change notifications. Each static factory builds a new list on
 * every call, so a caller can change its copy without affecting others. Only ModbusModes takes an
 * argument, a resource provider used to localize its labels.
 */
using System.Collections.Generic;
using System.Text;
using SOLRELIO.Core;
using SOLRELIO.Localization;

namespace SOLRELIO.Data
{
    public class Language : SOLRELIOBase
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            // The setter stores the value and then raises the change for ID, the same pattern that
            // every property in this file follows.
            set { _ID = value; OnPropertyChanged("ID"); }
        }

        private string _Code;
        public string Code
        {
            get { return _Code; }
            set { _Code = value; OnPropertyChanged("Code"); }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// Each ID is the Windows locale identifier of the culture code beside it, for example 1033
        /// for en-US. Name pairs text in that language with the English name in parentheses.
        /// </summary>
        public static List<Language> Languages()
        {
            List<Language> languages = new List<Language>();
            languages.Add(new Language { ID = 1033, Code = "en-US", Name = "English (English)" });
            languages.Add(new Language { ID = 2052, Code = "zh-CHS", Name = "中国的 (Chinese)" });
            languages.Add(new Language { ID = 1041, Code = "ja-JP", Name = "日本人 (Japanese)" });
            languages.Add(new Language { ID = 1036, Code = "fr-FR", Name = "français (French)" });
            languages.Add(new Language { ID = 1031, Code = "de-DE", Name = "Deutsch (German)" });
            return languages;
        }
    }

    public class PaperSize : SOLRELIOBase
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; OnPropertyChanged("ID"); }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// IDs run from 1 in list order; Name holds the size text shown to the user.
        /// </summary>
        public static List<PaperSize> PaperSizes()
        {
            List<PaperSize> paperSizes = new List<PaperSize>();
            paperSizes.Add(new PaperSize { ID = 1, Name = "Letter (8.5 x 11)" });
            paperSizes.Add(new PaperSize { ID = 2, Name = "A4 (210 x 297 mm)" });
            return paperSizes;
        }
    }

    public class ReportType : SOLRELIOBase
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; OnPropertyChanged("ID"); }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// Returns two fresh entries; the ID identifies the format, and the Name is display text
        /// including the file pattern.
        /// </summary>
        public static List<ReportType> ReportTypes()
        {
            List<ReportType> types = new List<ReportType>();
            types.Add(new ReportType { ID = 1, Name = "PDF (*.pdf)" });
            types.Add(new ReportType { ID = 2, Name = "Word Document (*.doc)" });
            return types;
        }
    }

    public class Server : SOLRELIOBase
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; OnPropertyChanged("ID"); }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// A single fixed entry with ID 1.
        /// </summary>
        public static List<Server> Servers()
        {
            List<Server> servers = new List<Server>();
            servers.Add(new Server { ID = 1, Name = "www.devicevendor.example" });
            return servers;
        }
    }

    public class ModbusMode : SOLRELIOBase
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; OnPropertyChanged("ID"); }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        private string _Label;
        public string Label
        {
            get { return _Label; }
            set { _Label = value; OnPropertyChanged("Label"); }
        }

        /// <summary>
        /// Label is localized through the provider, or keeps the res_ key text when no provider is
        /// given. Name stays the same fixed identifier in both cases.
        /// </summary>
        public static List<ModbusMode> ModbusModes(IResourceProvider resourceProvider)
        {
            List<ModbusMode> modbusModes = new List<ModbusMode>();
            modbusModes.Add(new ModbusMode { ID = 1, Label = (resourceProvider == null ? "res_ModbusMaster" : resourceProvider.GetString("res_ModbusMaster")), Name = "ModbusMaster" });
            modbusModes.Add(new ModbusMode { ID = 2,  Label =(resourceProvider == null ? "res_RDMSlave":resourceProvider.GetString("res_RDMSlave")), Name = "RDMSlave" });
            modbusModes.Add(new ModbusMode { ID = 3,  Label =(resourceProvider == null ? "res_ModbusTCP":resourceProvider.GetString("res_ModbusTCP")), Name = "ModbusTCP" });
            return modbusModes;
        }
    }

    public class BaudRate : SOLRELIOBase
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; OnPropertyChanged("ID"); }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// The ID is the 1-based position in the list, not the rate, so ID 4 is 9600 baud. The rate
        /// itself appears only in Name, as a string.
        /// </summary>
        public static List<BaudRate> BaudRates()
        {
            List<BaudRate> baudRates = new List<BaudRate>();
            baudRates.Add(new BaudRate { ID = 1, Name = "1200" });
            baudRates.Add(new BaudRate { ID = 2, Name = "2400" });
            baudRates.Add(new BaudRate { ID = 3, Name = "4800" });
            baudRates.Add(new BaudRate { ID = 4, Name = "9600" });
            baudRates.Add(new BaudRate { ID = 5, Name = "19200" });
            baudRates.Add(new BaudRate { ID = 6, Name = "38400" });
            return baudRates;
        }
    }

    public class Parity : SOLRELIOBase
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; OnPropertyChanged("ID"); }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// Unlike the other lists, IDs here start at 0, with None first.
        /// </summary>
        public static List<Parity> Parities()
        {
            List<Parity> parities = new List<Parity>();
            parities.Add(new Parity { ID = 0, Name = "None" });
            parities.Add(new Parity { ID = 1, Name = "Odd" });
            parities.Add(new Parity { ID = 2, Name = "Even" });
            return parities;
        }
    }
}
