using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using SOLRELIO.Configuration;
using SOLRELIO.Common;
using Microsoft.VisualBasic.FileIO;
using NLog;
using SOLRELIO.Localization;

namespace DVT {

    /// <summary>
    /// This class is Reponsible for Parsing the ProLink CSV(any delimiter) file.
    /// Handles different scenarios and  format variances in ProLink files to get standarized CSV export of ProLink 
    /// which can be imported into SQLite DB.
    /// Supports all ProLink versions.
    /// </summary>
    public class ProLinkParser : IParser {

        /// <summary>
        /// Date formats configuration from application Config
        /// </summary>
        private readonly String[] _DateTimeFormats;

        /// <summary>
        /// Logger of this class.
        /// </summary>
        private readonly NLog.Logger log = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// The GetDateTime(parts ) method will always recieve list of columns from ProcessFile() method
        /// derived Date and Time Value and getting processed. For further analysis
        /// Hence this variable being of a class instance data.
        /// </summary>
        private DateTime _DateTime;

        // Lookup of Index to ProLink-Head
        private Dictionary<Int32, String> _ColumnIndex = new Dictionary<Int32, String>();

        // Store all values as a list of Key-Value pairs where
        // Key is the Literature code
        private List<Dictionary<String, String>> _ValuesList = new List<Dictionary<String, String>>();

        //Stores all the Notes
        private readonly List<Tuple<Int64?, String>> _UserNoteList = new List<Tuple<Int64?, String>>();

        //Stores Notes from ProLink Data
        private Tuple<Int64?, String> prolinkNote;

        //Regular Expression for matching Date-Time formats
        private String _DateTimePattern = String.Empty;

        //A buffer to store all the Values and Units of the Series,to Recalculate Second file
        private readonly StringBuilder logDataBuilder = new StringBuilder();

        //This Variable used for Storing Recalculated Second File path 
        public String RecalcFilePath = String.Empty;
        private readonly Object _Lock = new Object();

        //variable to track dataLog Export Format of ProLink Files
        private Boolean IsProLinkOldDataLogFile;

        //CollumHeaders of the two lines Collected to Verify the ProLink Format
        private List<String> _ColumnHeadders = new List<String>();

        //Stores Status-ID and DateTime Value for every row in ProLink.
        private readonly Dictionary<String, String[]> _StatusCollection = new Dictionary<String, String[]>();

        // variable to check this file is new Datalog ProLink file where we have UOM units parsing from file for each legend
        // like hours,SCF,LGE for totalizers and kg, kg/min  for Mass flow rate and GSCV,NGV for BaseDensity,Liquid BTU unit etc.
        private Boolean DataLogNewFormatFile;

        //FilterColumns to discard fromm Data column List
        private readonly List<String> _FilterColumn = new List<String>();

        /// <summary>
        /// Common Deice for all the Documents(Collections of Flowcomputer Files)
        /// </summary>
        protected FDADeviceConfiguration _DeviceConfiguration;

        #region << Constructor >>

        public ProLinkParser() {

            //Set Default status to false
            this.IsCompleted = false;

            // Load the Date Time Formats from Configuration
            String datetimeFormats = ConfigurationManager.AppSettings["ProLinkDateTimeFormat"];
            if (!String.IsNullOrEmpty(datetimeFormats)) {
                _DateTimeFormats = datetimeFormats.Trim().Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }

            this._FilterColumn.Add("DateTime");
            this._FilterColumn.Add("Date");
            this._FilterColumn.Add("Time");
            this._FilterColumn.Add("Elapse Time");
            this._FilterColumn.Add("Elapsed Time (sec)");
            this._FilterColumn.Add("Elapse Time(sec)");
            this._FilterColumn.Add("Status Report");
            this._FilterColumn.Add("Status Reports");
            this._FilterColumn.Add("Notes");
            this._FilterColumn.Add(String.Empty);
        }

        #endregion

        #region << Properties >>

        /// <summary>
        /// Getter and Setter for Prolink Variable mapping repository
        /// </summary>
        /// <value>complete mapping repository.</value>
        public DVT.Mapping ProlinkVariableMapping { get; set; }

        /// <summary>
        /// Gets and Sets Flag For Checking Error In File Processing.
        /// </summary>
        public bool IsErrorInFile { get; set; }

        /// <summary>
        /// Getter and Setter for Deive configuratin
        /// </summary>
        public SOLRELIO.Configuration.IConfiguration DeviceConfiguration {
            get {
                return this._DeviceConfiguration;
            }
            set {
                this._DeviceConfiguration = value as FDADeviceConfiguration;
            }
        }

        /// <summary>
        /// Getter and Setter for Document Model
        /// We will have a thread per file.
        /// </summary>
        /// <value>sigle Document.</value>
        public DVT.Document DocumentModel { get; set; }

        /// <summary>
        /// Getter and Setter for Meta data Container 
        /// Each Instance file specific Meta-data
        /// </summary>
        /// <value>queue of file meta-data.</value>
        public Queue<DVT.Meta> MetaQueue { get; set; }

        /// <summary>
        /// Getter and Setter for Thread CompleteFlag
        /// </summary>
        /// <value><c>true</c> if this instance is completed; otherwise, <c>false</c>.</value>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// We will have One SQLite DB per Document
        /// </summary>
        /// <value>The db connection.</value>
        public SQLiteConnection DBConnection { get; set; }

        /// <summary>
        /// Performance Improvement ::
        /// Each Document will have a single DB
        /// The DB-Perations are most expensive operation,
        /// so instead of creating side by side DB Transactions of a single document
        /// We will exploit the alreday closed for modification Bulkinsert Feature
        /// to improve the time and out of memory execptions.
        /// Note :: Make sure the document are created and destroyed properly
        /// else there will be more trouble like many open connection to Database.
        /// </summary>
        /// <value>utility class for bulk insert</value>
        public SQLiteBulkInsert BulkInsert { get; set; }


        /// <summary>
        /// Gets and sets the resource provider. This dictionnary contains all the labels and texts to be displayed in the GUI.
        /// </summary>
        public SOLRELIO.Localization.IResourceProvider ResourceProvider { get; set; }

        #region << Observer Pattern : for signaling the text File Processing Status >>

        //This will act as Observer event to Notify on File processing Completion.
        public event EventHandler<FileParseCompletEventArgs> RaiseFileParingCompleted;

        /// <summary>
        /// This will be Called on CompletePorcessing of File.
        /// </summary>
        /// <param name="e">Event Args( here. the doucment).</param>
        protected virtual void OnFileProcessingCompleted(FileParseCompletEventArgs e) {

            EventHandler<FileParseCompletEventArgs> handler = RaiseFileParingCompleted;
            if (handler != null) {
                // Append the local TimeStamp for Information
                e.Message += String.Format(" at {0}", DateTime.Now.ToString());
                // if any other delivegate is registered
                handler(this, e);
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// The file parser runs on a separate thread.
        /// </summary>
        /// <value>The thread.</value>
        public Thread _Thread { get; set; }

        /// <summary>
        /// Method which will be expouesed to all consumer classes
        /// of the PCCU Object class.
        /// </summary>
        public void Start() {

            this._Thread = new Thread(new ThreadStart(this.Run));
            this._Thread.Start();
        }
        /// <summary>
        /// Thread Method runs in seperate thread to 
        /// manipulate the PCCU File and ccovert to the parsed CSV Format.
        /// provides the file processing notification to subscriber/consumer
        /// of the object instance. 
        /// </summary>
        protected void Run() {

            this.MetaQueue = MetaQueue;
            while (true) {
                Meta fileMeta = null;
                fileMeta = this.getNext();
                // Exit Sequeuntial iteration on Null Item
                if (fileMeta == null) {
                    break;
                }
                fileMeta.StartTime = DateTime.Now;
                this.RecalcFilePath = fileMeta.RecalcFilePath;
                this.ProcessFile(fileMeta.FilePath);
                fileMeta.EndTime = DateTime.Now;
                // Raise the notification for subscriber to be named as proLinkFIleProcessingHandler()
                //(ProcessingCompleteEvent raise action)
                this.OnFileProcessingCompleted(new FileParseCompletEventArgs(fileMeta.FileName));
            }
            this.IsCompleted = true;
        }

        /// <summary>
        /// MOST IMPORTANT UTILITY METHOD for concurrent queue data structure
        /// The method makes sure that Except no two threads can read the same item
        /// while extracting the next element from the list for partitioning the work.
        /// </summary>
        /// <returns>The next Item.</returns>
        public Meta getNext() {
            lock (this._Lock) {
                try {
                    if (this.MetaQueue.Count > 0) {
                        return this.MetaQueue.Dequeue();
                    }
                } catch (Exception e) {
                    log.Error("ProLinkParser :: getNext() : Exception Occured" + e);
                }
            }
            return null;
        }

        /// <summary>
        /// Validates the if Date Time Is Invalid Format
        /// </summary>
        public bool IsInvalidDate { get; set; }

        #region << File processing Method >>

        /// <summary>
        /// Processes the file to verify and so manipulate
        /// the CSV File Rows.
        /// </summary>
        /// <param name="FilePath">CSV file path.</param>
        public void ProcessFile(String filePath) {
            string delimiterStr;
            String fileType = string.Empty;
            FileStream fStream;
            this._ColumnHeadders = new List<String>();
            this._ColumnIndex = new Dictionary<Int32, String>();
            this._ValuesList = new List<Dictionary<String, String>>();
            this._UserNoteList.Clear();
            this.IsProLinkOldDataLogFile = this.DataLogNewFormatFile = false;

            try {
                fStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                if (fStream == null) {
                    log.Error("ProLinkParser : ProcessFile File stream is null cannot be processed further for parsing");
                    return;
                }
                // Check if the file has valid content
                if (this.HasValidFileContent(filePath, fStream, out delimiterStr)) {
                    // For Delimited Text File
                    using (TextFieldParser parser = new TextFieldParser(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.Default)) {
                        // Fields are delimited by tab and the detected delimiter
                        if (delimiterStr != "\t") {
                            parser.Delimiters = new String[] { "\t", delimiterStr };
                        } else {
                            parser.Delimiters = new String[] { "\t" };
                        }
                        while (!parser.EndOfData) {
                            List<String> fileParts;
                            try {
                                // Process row
                                fileParts = parser.ReadFields().ToList();
                            } catch (Exception ex) {
                                this.log.Error("ProLinkParser : ProcessFile " + ex);
                                fileParts = parser.ErrorLine.Replace("\"", "").Split(new Char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries).ToList<String>();
                            }
                            //WARNING :: This part of Report contains basic Device Information
                            if (String.IsNullOrEmpty(fileParts[0]) || fileParts[0].Contains("DataLog Export")) {
                                fileType = fileParts[0].Contains("DataLog Export") ? fileParts[0].Replace("DataLog Export", String.Empty).Trim() : fileType;
                                this.WritetoCSVFile(fileParts);

                            } else
                            if (!String.IsNullOrEmpty(fileParts[0]) && fileParts[0].StartsWith("TAG:")) {
                                this.CollectMetaDataInformation(fileParts[0]);
                                this.WritetoCSVFile(fileParts);
                            } else if
                                /* else  if Headder had Date or DateTime */
                                (fileParts.Contains("DateTime") || fileParts.Contains("Date")) {
                                this.WritetoCSVFile(fileParts);
                                // read the units of the PROLINK DataLog File in here.
                                List<string> units = new List<string>();
                                if (fileParts[1] == "Elapse Time") {
                                    units = parser.ReadFields().ToList();
                                    this.WritetoCSVFile(units);
                                    units.RemoveAt(0);
                                    this.DataLogNewFormatFile = true;
                                }
                                this._ColumnHeadders = fileParts;
                                this.ProcessHeadders(units);

                                // Overcoming a limitation of SQLite that only 2000 columns can be created
                                // Here, we are creating the extra columns before hand.
                                this.BulkInsert.CreateColumnsIfNotExits(this._ColumnIndex);
                            } else /*if the Row has valid Date*/
                            if (fileParts[0] != String.Empty) {

                                //Check if Pro-link File is from Excel,then generate DateTime
                                //For recalculating the seconds with DateTime
                                if (this.DocumentModel.IsFileFromExcel) {
                                    if (string.IsNullOrEmpty(this.DocumentModel.FileTextFormat)) {
                                        //Take the support of Hepler- GetorUpdatePattern()
                                        //And obtain the Date and Time Format for Excel Generated ProLink File.
                                        this.GetOrUpdatePattern(fileType);
                                    }

                                    //Assign the DateTime to FilePart[0],because the Excel Imported ProLinkFiles
                                    //have separate date and time columns.
                                    fileParts[0] = fileType;

                                    //Derived DateTime with same column used by -->GetDateTime[FilePart[0],FilePart[1]]
                                    //Get the DateTime derived from file to calaculate time in seconds
                                    _DateTime = this.GetDateTime(fileParts);

                                    //The Time/DateTime in ProLink File values are formatted into decimal-point.
                                    //This is With assumption that "the decimal time format is indicating 
                                    //the seconds equivallent of time once you remove the numeber of hours".
                                    //EG:: for reference ::(1/24) * Val will give you the correct seconds 
                                    //in order to conver higher seconds value to DateTime Pattern.

                                    //Extracting Seconds from ProLink-Time string which in this case is fileParts[1]
                                    //Split the non-numeric characters and only numeric are allowed.
                                    String[] seconds = Regex.Split(fileParts[1], @"[\D]");
                                    _DateTime = _DateTime.AddSeconds(double.Parse(seconds[0]));

                                    //Re-Assign the date with the format selected from Pro-Link-Application.
                                    fileParts[0] = !this.DocumentModel.FileTextFormat.EndsWith("tt") ? _DateTime.ToString(this.DocumentModel.FileTextFormat) : _DateTime.ToString(this.DocumentModel.FileTextFormat, new CultureInfo("en-US"));

                                    //writing back the columns
                                    this.WritetoCSVFile(fileParts);

                                } else {

                                    //index 0 is date and index 1 is time
                                    //This function will recognize the Local by it self.
                                    this._DateTime = this.GetDateTime(fileParts);
                                }
                                this.ProcessPVRow(fileParts);
                                this.ProcessStatusRow(fileParts);
                                this.ProcessUserNoteRow(fileParts);
                            } else if (fileParts.Count > 0 && fileParts[0] == String.Empty) {
                                this.log.Error("ProLinkParser : ProcessFile : Date is Empty while processing columns ");
                            }
                        }
                        parser.Close();
                        parser.Dispose();
                    }
                    // Check if the file extract is from Excel.
                    // Check if any minute/Sec has any missing seconds.
                    if (this.DocumentModel.IsFileFromExcel && this.DocumentModel.CalcMissingSecFile) {
                        if (!this.DocumentModel.IsFileRenamed) {
                            this.RecalcFilePath = this.DocumentModel.SaveDirPath + "\\" + Path.GetFileNameWithoutExtension(filePath) + "_recalc" + ".csv";
                        }
                        using (StreamWriter file_out = new StreamWriter(this.RecalcFilePath, false, Encoding.Unicode)) {
                            file_out.WriteLine(this.logDataBuilder);
                        }
                    }
                    this.BulkInsert.Insert(this._ColumnIndex, this._ValuesList, Path.GetFileName(filePath));

                    int cs = this._StatusCollection.Count;

                    if (this._UserNoteList.Count > 0) {
                        this.InsertIntoUserNoteList();
                    }
                    //Mem Optimization
                    this._ValuesList = null;
                    this._ColumnIndex = null;
                    this.logDataBuilder.Clear();
                }
            } catch (Exception ex) {
                this.IsErrorInFile = true;
                this.log.Error("ProLinkParser : ProcessFile : Exception Occured " + ex);
            }
        }

        #endregion

        #region << Text-File Processing Methods >>



        /// <summary>
        /// WritetoCSVFile is The Method WILL BE USED NOT ONLY TO
        /// write back the Excel-Imported ProLink File into TextFormat,
        /// but also to Recalculat the Time in it.
        /// </summary>
        /// <param name="FilePartsList">List of ProLink file Columns.</param>
        public void WritetoCSVFile(List<String> FilePartsList) {
            FilePartsList.ForEach(item => {
                //Check null.
                if (item != null) {
                    logDataBuilder.Append(String.Format("\"{0}\"", item));
                }
                logDataBuilder.Append("\t");
            });
            logDataBuilder.Append(Environment.NewLine);
        }

        /// <summary>
        /// Before Processing each row ,need to process the headders columns
        /// header(columns)-Normalization
        /// - Make use of Variable literature and thier corresponding Variable Code.
        /// - Mapping Literature against Variable-Code.
        /// </summary>
        /// <param name="units">List of ProLink units.</param>
        private void ProcessHeadders(List<String> units) {

            this._ColumnIndex.Clear();

            // Discard Filter column and Insert DateTime as the prop Column.
            List<String> HeaderPartList = this._ColumnHeadders.Except(this._FilterColumn).ToList<String>();
            HeaderPartList.Insert(0, "DateTime");

            for (int rowItrLen = 0; rowItrLen < HeaderPartList.Count; ++rowItrLen) {
                try {
                    if (HeaderPartList[rowItrLen] == "DateTime") {
                        this._ColumnIndex[rowItrLen] = "DateTime";
                        continue;
                    }
                    String literature = String.Empty;

                    // Units are sometimes present in the literature inside ()
                    String[] parts_with_units = { };
                    String variableCode = string.Empty;
                    String units_for_var_code = string.Empty;
                    if (units != null && units.Count > 0 && this.DataLogNewFormatFile) {
                        if (this.ProlinkVariableMapping.MappingDictonary.ContainsKey(HeaderPartList[rowItrLen])) {
                            variableCode = this.ProlinkVariableMapping.MappingDictonary[HeaderPartList[rowItrLen]];
                        } else {
                            string temp = HeaderPartList[rowItrLen].Length >= 6 ? HeaderPartList[rowItrLen].Remove(HeaderPartList[rowItrLen].Length - 6, 6) : HeaderPartList[rowItrLen];
                            if (this.ProlinkVariableMapping.MappingDictonary.ContainsKey(temp)) {
                                variableCode = this.ProlinkVariableMapping.MappingDictonary[temp];
                            } else {
                                variableCode = Regex.Replace(HeaderPartList[rowItrLen], "[^0-9a-zA-Z]+", string.Empty);
                            }
                        }
                        //if  there are units(UOM for new format file datalog file unlike in[]  with columns so do not remove
                        units_for_var_code = (units[rowItrLen].Trim() == "N/A") ? string.Empty : units[rowItrLen];
                    } else {
                        if (this.ProlinkVariableMapping.MappingDictonary.ContainsKey(HeaderPartList[rowItrLen])) {
                            variableCode = this.ProlinkVariableMapping.MappingDictonary[HeaderPartList[rowItrLen]];
                        } else {
                            literature = Regex.Replace(HeaderPartList[rowItrLen], @" ?\(.*?\)", String.Empty);
                            parts_with_units = HeaderPartList[rowItrLen].Split(new Char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
                            if (!String.IsNullOrEmpty(literature)) {
                                if (this.ProlinkVariableMapping.MappingDictonary.ContainsKey(literature)) {
                                    variableCode = this.ProlinkVariableMapping.MappingDictonary[literature];
                                } else {
                                    this.log.Debug("ProLinkParser : ProcessHeadders " + String.Format("{0} definition not found in ProLink Mapping dictonary", literature));
                                    variableCode = Regex.Replace(HeaderPartList[rowItrLen], "[^a-zA-Z0-9_]+", String.Empty, RegexOptions.Compiled);
                                }
                            }
                        }
                        if (parts_with_units.Length > 1) {
                            units_for_var_code = parts_with_units[1];
                        }
                    }
                    if (!String.IsNullOrEmpty(variableCode)) {
                        // Replacing "." to empty in Columns to avoid SQLite Errors
                        variableCode = variableCode.Replace(".", String.Empty);
                        this._ColumnIndex[rowItrLen] = variableCode;
                        this.BulkInsert.UnitLabelMapping[variableCode] = units_for_var_code;
                    }
                } catch (Exception ex) {
                    this.IsErrorInFile = true;
                    this.log.Error("ProLinkParser : ProcessHeadders : Exception Occured " + ex);
                }
            }
        }

        /// <summary>
        /// Collects the meta data information like Device model, device ID,
        /// sensor model etc.
        /// </summary>
        /// <param name="dataRows">tab delimited Data Row.</param>
        private void CollectMetaDataInformation(String dataRows) {

            try {
                if (String.IsNullOrEmpty(dataRows)) {
                    return;
                }

                string[] first_part_header = null;
                String[] sensor_header = null;
                String timezone = String.Empty;

                dataRows = dataRows.Trim();
                if (dataRows.StartsWith("TAG:")) {

                    //First Search for UID and SW version
                    String[] uid = Regex.Split(dataRows, @"UID:([\w]+)\s+SW:([\w]+)\s*.*");
                    if ((uid != null) && uid.Length > 1) {
                        this.BulkInsert.DeviceID = uid[1];
                    }

                    //Search for Model Number
                    if (dataRows.Contains("Model:")) {

                        String header = ResourceProvider.GetString("NotAvailable");
                        // Split the row on Model: - The part after Model Contains
                        // DST, SM, SSN and TSN
                        first_part_header = Regex.Split(dataRows, @"Model:");

                        if (first_part_header != null && first_part_header.Length > 1) {
                            if (first_part_header[1].Contains("DST") && first_part_header[1].Contains("SM") && first_part_header[1].Contains("SSN")) {
                                sensor_header = Regex.Split(first_part_header[1], @"DST(.+)\s+SM:(.+)\s+SSN:(.+)\s+TSN:(.+)\s*");
                                if ((sensor_header != null) && (sensor_header.Length > 0)) {
                                    var n = sensor_header[1].IndexOf(":") + 1;
                                    sensor_header[1] = sensor_header[1].Substring(n, sensor_header[1].Length - n).Trim();
                                    if (sensor_header.Length > 3) {
                                        this.BulkInsert.DeviceModel = Regex.IsMatch(sensor_header[0], @"^[a-zA-Z0-9](.+)\s$") ? sensor_header[0] : header;
                                        timezone = sensor_header[1].Contains("N/A") ? header : sensor_header[1];
                                        this.BulkInsert.TimeZones.Add(timezone);
                                        this.BulkInsert.SensorModel = sensor_header[2].Contains("N/A") ? header : sensor_header[2];
                                        this.BulkInsert.SensorSerialNumber = sensor_header[3].Contains("N/A") ? header : sensor_header[3];
                                    }
                                }
                            } else if (first_part_header[1].Contains("SM") && first_part_header[1].Contains("SSN") && (!first_part_header[1].Contains("DST"))) {
                                sensor_header = Regex.Split(first_part_header[1], @"SM:(.+)\s+SSN:(.+)\s+TSN:(.+)\s*");

                                if (sensor_header != null && sensor_header.Length > 2) {
                                    this.BulkInsert.DeviceModel = Regex.IsMatch(sensor_header[0], @"^[a-zA-Z0-9](.+)\s$") ? sensor_header[0] : header;
                                    this.BulkInsert.SensorModel = sensor_header[1].Contains("N/A") ? header : sensor_header[1];
                                    this.BulkInsert.SensorSerialNumber = sensor_header[2].Contains("N/A") ? header : sensor_header[2];
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                this.log.Error("ProLinkParser() : CollectMetaDataInformation : Exception occured " + ex);
            }
        }
        /// <summary>
        /// Processes the PVR part of the csv row.
        /// </summary>
        /// <param name="parts">List of ProLink column.</param>
        private void ProcessPVRow(List<String> parts) {
            if (this._ColumnHeadders != null && parts != null) {
                //If File is old DataLog File Remove "Date" and "Time" columns

                if (this._ColumnHeadders[0] == "Date" && this._ColumnHeadders.Contains("Notes")) {
                    this.IsProLinkOldDataLogFile = true;
                    parts.RemoveRange(0, 2);
                } else {
                    parts.RemoveRange(0, 1);
                }
                Dictionary<String, String> UnitsValues = new Dictionary<String, String>();
                foreach (int i in this._ColumnIndex.Keys) {
                    if (this._ColumnIndex[i] == "DateTime") {
                        long dateTimeValue = 0;
                        long.TryParse(Convert.ToString((long)_DateTime.Subtract(new DateTime(1970, 1, 1)).TotalSeconds), out dateTimeValue);
                        UnitsValues[this._ColumnIndex[i]] = Convert.ToString(dateTimeValue);
                    } else {
                        UnitsValues[this._ColumnIndex[i]] = parts[i];
                    }
                }
                this._ValuesList.Add(UnitsValues);
            } else {
                this.log.Error("ProLinkParser : ProcessPVRow : Data is Empty while Processing Row ");
            }
        }
        /// <summary>
        /// Processes the staus row.
        /// </summary>
        /// <param name="parts">List of ProLink column.</param>
        private void ProcessStatusRow(List<String> parts) {

            int isValidStatus = 0;
            if (this._ColumnHeadders != null && parts != null) {
                if (string.IsNullOrEmpty(parts[parts.Count - 2])) {
                    return;
                }
                if (this.IsProLinkOldDataLogFile) {
                    isValidStatus = (parts.Count + 2 == this._ColumnHeadders.Count) ? 2 : 1;
                } else {
                    isValidStatus = (parts.Count == this._ColumnHeadders.Count) ? 2 : 1;
                }

                String[] statuses = parts[parts.Count - isValidStatus].Split(new String[] { "--" }, StringSplitOptions.RemoveEmptyEntries);
                if (statuses.Any()) {
                    this._StatusCollection[Convert.ToString(this._DateTime)] = statuses;
                }
            } else {
                log.Error("ProLinkParser : ProcessStatusRow : Data is Empty while Processing Row ");
            }
        }

        /// <summary>
        /// Processes the user note row.
        /// </summary>
        /// <param name="parts">List of ProLink column.</param>
        private void ProcessUserNoteRow(List<String> parts) {
            String Description = String.Empty;
            if (this._ColumnHeadders != null && parts != null && this._ColumnHeadders.Contains("Notes")) {
                int LocateNotesColumnIndex = this._ColumnHeadders.Count - 2;
                int LocateNotesValueIndex = parts.Count;
                if (this.IsProLinkOldDataLogFile) {
                    LocateNotesValueIndex += 2;
                    LocateNotesColumnIndex = this._ColumnHeadders.Count - 3;
                }
                //Checks condition when both have values but have multiple spaces between them
                if (this._ColumnHeadders.Count < LocateNotesValueIndex && !String.IsNullOrEmpty(parts[LocateNotesColumnIndex])) {
                    Description = parts[LocateNotesColumnIndex];
                } else if (this._ColumnHeadders.Count == LocateNotesValueIndex && !String.IsNullOrEmpty(parts[LocateNotesColumnIndex])) {
                    Description = parts[LocateNotesColumnIndex];
                }
                if (!String.IsNullOrEmpty(Description)) {
                    if (this._ColumnIndex[0] == "DateTime") {
                        long UnixTimestamp = 0;
                        long.TryParse(Convert.ToString((long)_DateTime.Subtract(new DateTime(1970, 1, 1)).TotalSeconds), out UnixTimestamp);
                        this.prolinkNote = new Tuple<long?, string>(UnixTimestamp, Description);
                    }
                    this._UserNoteList.Add(this.prolinkNote);
                }
            } else {
                log.Error("ProLinkParser : ProcessUserNoteRow : Data is Empty while Processing Row ");
            }
        }


        private void InsertIntoUserNoteList() {
            using (SQLiteTransaction Transaction = this.DBConnection.BeginTransaction()) {
                try {
                    using (SQLiteCommand cmd = new SQLiteCommand("INSERT INTO UserNoteTable (DateTime,NoteDescription) VALUES (@DateTime, @NoteDescription)", DBConnection))
                    foreach (var value in this._UserNoteList) {
                        cmd.Parameters.AddWithValue("@DateTime", value.Item1);
                        cmd.Parameters.AddWithValue("@NoteDescription", value.Item2);
                        cmd.ExecuteNonQuery();
                    }
                } catch {
                    log.Error("ProLinkParser : InsertIntoUserNoteList ");
                }
                Transaction.Commit();
            }
        }
        /// <summary>
        /// Method to check if the file has valid content i.e.
        /// maintain the prolink file format.
        /// </summary>
        /// <returns><c>true</c> if has valid file content the specified file_path stream delimiter; otherwise, <c>false</c>.</returns>
        /// <param name="file_path">File path.</param>
        /// <param name="stream">Stream.</param>
        /// <param name="delimiter">Delimiter token.</param>
        private Boolean HasValidFileContent(String file_path, Stream stream, out String delimiter) {
            Boolean isValidFile = false;
            delimiter = String.Empty;
            using (StreamReader reader = new StreamReader(stream)) {
                //Look for the header line and detect its delimiter
                while (reader.Peek() >= 0) {
                    String line = reader.ReadLine();
                    if (!String.IsNullOrEmpty(line) && line.Length != 0) {
                        if ((!line.Contains("DataLog Export")) && !line.ToLower().Contains("tag:") && line.Length > 4) {
                            if (((line.Contains("Status Report") && (line.Contains("Notes"))) || line.Contains("Date"))) {
                                FileInfo fileInfo = new FileInfo(file_path);
                                if (fileInfo.Extension.ToLower() == ".csv") {
                                    isValidFile = true;
                                    int index = line.Split(new char[] { '\t', ',', ';', ':', '|' })[0].Length;
                                    var del = line.Substring(index, 1);
                                    delimiter = del;
                                    break;
                                }
                            }
                        }
                    }
                }
                //Close the reader
                reader.Close();
            }

            //return result
            return isValidFile;
        }

        #endregion

        #region Date Manipulation Helper Methods

        /// <summary>
        /// Converts Date Time To Universal Time Value.
        /// </summary>
        /// <returns>The date time.</returns>
        /// <param name="parts">Parts.</param>
        private DateTime GetDateTime(List<String> parts) {
            String dateTime = string.Empty;
            if (this._ColumnHeadders[0] == "DateTime") {
                if (parts.Count > 1) {
                    dateTime = parts[0];
                }
            } else {
                //Sometimes we might not get PM or P,AM or A as part of time so look for it and add PM or AM as is needed.
                if (parts.Count > 1 && (!parts[1].ToLower().Contains("pm") && parts[1].ToLower().Contains("p"))) {
                    int index = parts[1].ToLower().IndexOf("p");
                    var newString = parts[1].Substring(index, parts[1].Length - index);
                    string formatedString1 = parts[1].Replace(newString, "PM");
                    parts[1] = formatedString1;
                } else if (parts.Count > 1 && (!parts[1].ToLower().Contains("am") && parts[1].ToLower().Contains("a"))) {
                    int index = parts[1].ToLower().IndexOf("a");
                    var newString = parts[1].Substring(index, parts[1].Length - index);
                    string formatedString2 = parts[1].Replace(newString, "AM");
                    parts[1] = formatedString2;
                }

                if (parts.Count > 1) {
                    dateTime = String.Format("{0} {1}", parts[0], parts[1]);
                }
            }

            DateTime result = new DateTime();


            if (String.IsNullOrEmpty(this._DateTimePattern)) {
                GetOrUpdatePattern(dateTime);
            }

            try {
                if (!String.IsNullOrEmpty(this._DateTimePattern)) {
                    DateTime.TryParseExact(dateTime, this._DateTimePattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
                } else {
                    GetDateTimePattersFromAllCulture(dateTime, ref result);
                    if (result == new DateTime()) {
                        DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result);
                    }
                }
            } catch (Exception ex) {
                this.log.Error("ProLinkParser :: GetDateTime : Exception Occured " + ex);
            }

            return result;
        }

        /// <summary>
        /// Gets the or update tthe date time  pattern variable.
        /// </summary>
        /// <param name="dateTime">Date time.</param>
        private void GetOrUpdatePattern(String dateTime) {
            DateTime parseDateTime;
            foreach (String pattern in this._DateTimeFormats ?? new String[0]) {
                if (DateTime.TryParseExact(dateTime, pattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out parseDateTime)) {
                    this._DateTimePattern = pattern;
                    if (string.IsNullOrEmpty(this.DocumentModel.FileTextFormat)) {
                        this.DocumentModel.FileTextFormat = this._DateTimePattern;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Gets the date time pattens from all culture.
        /// </summary>
        /// <param name="dateTime">Date time.</param>
        /// <param name="result">Parsed date time.</param>
        public void GetDateTimePattersFromAllCulture(String dateTime, ref DateTime result) {
            foreach (var pattern in CultureInfo.GetCultures(CultureTypes.AllCultures)
                                        .Select(ct => ct.DateTimeFormat.GetAllDateTimePatterns()).SelectMany(x => x).ToArray()) {

                if (DateTime.TryParseExact(dateTime, pattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)) {
                    this.DocumentModel.FileTextFormat = this._DateTimePattern = pattern;
                    break;
                }
            }
        }

        #endregion
    }
}
