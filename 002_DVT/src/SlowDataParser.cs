/*
 * Parses comma-separated slow-data log files taken from a queue on a background thread, and writes
 * their rows into a database through the BulkInsert helper. Run dequeues each queued item through
 * getNext and calls ProcessFile, which reads a file line by line. A line starting with "S" opens a
 * section: it carries the tag, UID and software version in its first cell and the column names in
 * the rest, and the line after it holds units plus time zone and sensor details. Every later line
 * is a data row whose first cell becomes Unix seconds. Each section's time range goes into
 * DocumentModel.SectionNameAndDateTimeTuple. Gen5VariableMapping, BulkInsert, DocumentModel,
 * ResourceProvider and MetaQueue must all be set before Start, because ProcessFile and its helpers
 * use them directly and share counters and header lists across files.
 */
namespace DVT
{
    using SOLRELIO.Common;
    using SOLRELIO.Configuration;
    using SOLRELIO.Localization;
    using DPI.Util;
    using Microsoft.VisualBasic;
    using NLog;
    using System;
    using System.Linq;
    using System.Configuration;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;

    /// <summary>
    /// Summary description for SlowDataParser
    /// </summary>
    public class SlowDataParser : IParser
    {
        #region Member Variables

        /// <summary>
        /// One logger for the class; every parsing failure below is logged here and then swallowed
        /// rather than rethrown.
        /// </summary>
        private readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// DeviceConfiguration
        /// </summary>
        protected FDADeviceConfiguration _DeviceConfiguration;

        /// <summary>
        /// Meata Data
        /// </summary>
        private Meta _CurrentMeta;

        /// <summary>
        /// DataTime Format pattern
        /// </summary>
        private string _DateTimePattern = string.Empty;

        /// <summary>
        /// List of Columns
        /// </summary>
        private Dictionary<int, string> _ColumnIndex = new Dictionary<int, string>();

        /// <summary>
        /// List of Values(Rows)
        /// </summary>
        private List<Dictionary<string, string>> _ValuesList = new List<Dictionary<string, string>>();

        /// <summary>
        /// List of Date Time formats
        /// </summary>
        private readonly string[] _DateTimeFormats;

        /// <summary>
        /// TimeZone
        /// </summary>
        private string _TimeZone = string.Empty;

        /// <summary>
        /// Datetime List
        /// </summary>
        private readonly List<DateTime> dateTimeList = new List<DateTime>();

        /// <summary>
        /// oldVariablesRowList
        /// </summary>
        public List<string> oldVariablesRowList = new List<string>();

        /// <summary>
        /// ListOfHeaderVariables
        /// </summary>
        public List<string> ListOfHeaderVariables = new List<string>();

        /// <summary>
        /// _Lock
        /// </summary>
        private static object _Lock = new object();

        #endregion Member Variables

        /// <summary>
        /// Initializes a new instance of the <see cref="SlowDataParser"/> class.
        /// </summary>
        public SlowDataParser()
        {
            // The setting is a comma-separated list tried in order; for example "dd/MMM/yyyy
            // HH:mm:ss,yyyy-MM-dd HH:mm:ss" gives two candidate formats, and empty entries from
            // doubled commas are dropped.
            var formats = ConfigurationManager.AppSettings["ProLinkDateTimeFormat"];
            if (!string.IsNullOrEmpty(formats))
                _DateTimeFormats = formats.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            // Stays false until Run finds the queue empty, so callers can poll it to learn when
            // every queued file has been handled.
            IsCompleted = false;
        }

        #region Properties

        /// <summary>
        /// Mapping
        /// </summary>
        public Mapping Gen5VariableMapping { get; set; }

        /// <summary>
        /// IsErrorInFile
        /// </summary>
        public bool IsErrorInFile { get; set; }

        /// <summary>
        /// Model to tranfer data between UI Webbrowser and Parser
        /// </summary>
        public Document DocumentModel { get; set; }

        /// <summary>
        /// Reference to Resource Provider
        /// </summary>
        public IResourceProvider ResourceProvider { get; set; }

        /// <summary>
        /// Current device configuration
        /// </summary>
        public IConfiguration DeviceConfiguration
        {
            get { return _DeviceConfiguration; }
            // The cast uses "as", so a configuration of any other type is stored as null rather
            // than throwing.
            set { _DeviceConfiguration = value as FDADeviceConfiguration; }
        }

        /// <summary>
        /// Intrusive/ Non Intrusive data
        /// </summary>
        public Queue<Meta> MetaQueue { get; set; }

        /// <summary>
        /// IsCompleted
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// DBConnection
        /// </summary>
        public SQLiteConnection DBConnection { get; set; }

        /// <summary>
        /// Thread
        /// </summary>
        public Thread _Thread { get; set; }
        #region BulkInsert
        /// <summary>
        /// SQLite BulkInsert for slowdata
        /// </summary>
        public SQLiteBulkInsert BulkInsert { get; set; }

        #endregion
        #endregion Properties

        #region Events

        /// <summary>
        /// ParserEvent - Handler (Observer Event)
        /// </summary>
        public event EventHandler<FileParseCompletEventArgs> RaiseFileParingCompleted;

        #endregion Events

        #region Implementation of IParser

        /// <summary>
        /// Add Columns to temp dbTable
        /// </summary>
        /// <param name="columnsRow">first row in file</param>
        /// <param name="secondRow">second row in file</param>
        private void AddColumns(string[] columnsRow, string[] secondRow)
        {
            // A new header row replaces the whole column map, so rows after it are keyed by the
            // latest section's columns only.
            _ColumnIndex.Clear();

            // Column 0 is always the timestamp. Any other column that gets no name here gets no
            // entry at all, so the map's keys can have gaps.
            for (var i = 0; i < columnsRow.Count(); i++)
            {
                if (i == 0)
                {
                    _ColumnIndex[i] = "DateTime";
                }
                else
                {
                    var col = columnsRow[i].Trim();

                    //Adding  secondrow for generating label and unitlabel for gen5
                    var variableSecondrow = Regex.Split(secondRow[i], " ");
                    var columnName = string.Empty;

                    // Only a units cell with at least two space-separated tokens produces a
                    // column; its first token is the unit label and its last token is appended to
                    // the header name to form the lookup key.
                    if (variableSecondrow.Count() > 1)
                    {
                        //Adding Unit of Measure to temp_table columns so that it matches with protable
                        col = col + variableSecondrow.Last();

                        // Example: header "Temp (C)" with units cell "degC A" gives the key "Temp
                        // (C)A"; if the mapping has that key, its value becomes the column name.
                        if (Gen5VariableMapping.MappingDictonary.ContainsKey(col))
                        {
                            columnName = Gen5VariableMapping.MappingDictonary[col];
                        }
                        else
                        {
                            // Unmapped names starting with "s/" in any letter case are left
                            // unnamed, so that column is dropped from the table.
                            if (col.ToLower().StartsWith("s/") == false)
                            {
                                // Removes parenthesised parts (with one leading space), then every
                                // character outside letters, digits and underscore; "Temp (C)A"
                                // becomes "TempA".
                                columnName = Regex.Replace(Regex.Replace(col, @" ?\(.*?\)", string.Empty), "[^a-zA-Z0-9_]+", string.Empty, RegexOptions.Compiled);

                                log.Debug("SlowDataParser : AddColumns " + string.Format("{0} mapping missing", col));
                            }
                        }

                        if (!string.IsNullOrEmpty(columnName))
                        {
                            // The position-to-name entry is what AddRowTable uses to key each
                            // value of a data row.
                            _ColumnIndex[i] = columnName;
                            // Adding Unit Lable information to Global variable for populating it in Protable.
                            if (!BulkInsert.UnitLabelMapping.ContainsKey(columnName))
                            {
                                // The first unit label seen for a column name is kept; later
                                // sections with the same column do not overwrite it.
                                BulkInsert.UnitLabelMapping[columnName] = variableSecondrow[0];
                            }
                        }
                        else
                        {
                            log.Debug("SlowDataParser : AddColumns " + string.Format("{0} mapping missing", col));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts MRDataTime to DateTime
        /// </summary>
        /// <param name="dateTime">MRDataTime</param>
        /// <returns>DateTime</returns>
        private DateTime ConvertToDateTime(string dateTime)
        {
            // Starts as default(DateTime), 0001-01-01, and stays so if parsing fails, because
            // TryParse writes the default on failure.
            DateTime dt=new DateTime();
            try
            {
                // First try with known pattern if it is available.
                if (!string.IsNullOrEmpty(_DateTimePattern))
                    DateTime.TryParseExact(dateTime, _DateTimePattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);

                // Otherwise parse with the invariant culture.
                else if (dt == default(DateTime))
                    DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dt);
            }
            catch (Exception ex)
            {
                log.Error("SlowDataParser :: ConvertToDateTime : Exception Occured " + ex);
            }
            // Callers get 0001-01-01 for any string that did not parse, never an exception.
            return dt;
        }

        /// <summary>
        /// Converts MRDataTime to DateTime in seconds
        /// </summary>
        /// <param name="dateTime">MRDataTime</param>
        /// <returns>DateTime in seconds</returns>
        private long DateTimeSQLite(string dateTime)
        {
            // Converts a row's timestamp text to whole seconds since 1970-01-01; no time zone
            // shift is applied, so the result is the clock time read as if it were UTC.
            try
            {
                // DateTime pattern is not defined, try within known formats, and update pattern if succeed.
                if (string.IsNullOrEmpty(_DateTimePattern))
                    GetOrUpdatePattern(dateTime);

                // The first row of the parser fixes the pattern, and all later rows, in this file
                // and later files, are parsed with it.
                var date = ConvertToDateTime(dateTime);
                // An unparsed date gives 0001-01-01, so the difference is -62135596800 seconds.
                var dtms = (date - new DateTime(1970, 1, 1)).TotalSeconds;
                // Whole seconds go through their string form into a long; for example
                // 1600000000.5 gives 1600000000.
                long.TryParse(Convert.ToString((long)dtms), out long seconds);
                return seconds;
            }
            catch (Exception ex)
            {
                log.Error("SlowDataParser :: DateTimeSQLite : Exception Occured " + ex);
                // Any exception maps to 0, which the table stores as 1970-01-01.
                return 0;
            }
        }

        /// <summary>
        /// Get dattime pattern by parsing row
        /// </summary>
        /// <param name="dateTime">First column value in Text file</param>
        private void GetOrUpdatePattern(string dateTime)
        {
            // The first format that matches exactly wins. If none matches, the pattern stays empty
            // and the next row tries the list again.
            foreach (var format in _DateTimeFormats ?? new string[0])
            {
                if (DateTime.TryParseExact(dateTime, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt))
                {
                    // Remembered for the life of this instance, so ConvertToDateTime switches from
                    // loose parsing to exact parsing.
                    _DateTimePattern = format;
                    // Only the first detected pattern is published to the document model; later
                    // ones do not replace it.
                    if (string.IsNullOrEmpty(DocumentModel.FileTextFormat))
                        DocumentModel.FileTextFormat = _DateTimePattern;
                    break;
                }
            }
        }

        /// <summary>
        /// Method to add rows to List  before Inserting
        /// </summary>
        /// <param name="values">Rows</param>
        private void AddRowTable(string[] values)
        {
            // To accumulate the Dictionary  for each row and add  it  to the list before
            // bulk inserting is done
            var dict = new Dictionary<string, string>();
            // Values are taken by position: value i goes under the column name stored for position
            // i, so the row must reach the last position in the map.
            foreach (var i in _ColumnIndex.Keys)
            {
                // The timestamp cell is stored as Unix seconds text, and its parsed DateTime is
                // also kept in dateTimeList so the section's min and max can be computed later.
                if (_ColumnIndex[i] == "DateTime")
                {
                    // Converting datetime to seconds format by calling DateTimeSQLite to enable tableau to do time  transfert
                    var sqliteTime = DateTimeSQLite(values[i]).ToString();

                    //Removing Time zones
                    DateTime rowDateTime = ConvertToDateTime(values[0]);
                    if (rowDateTime != default(DateTime))
                        dateTimeList.Add(rowDateTime);
                    dict[_ColumnIndex[i]] = sqliteTime;
                }
                else
                {
                    dict[_ColumnIndex[i]] = values[i];
                }
            }
            // The row is added only after every cell is mapped, so an exception part-way through
            // leaves the whole row out.
            _ValuesList.Add(dict);
        }

        /// <summary>
        /// Process the text File data
        /// </summary>
        /// <param name="filePath">File Path</param>
        public void ProcessFile(string filePath)
        {
            // Both counters go up before any reading, so they count attempted files even when
            // parsing later fails.
            DocumentModel.LoadedCountSlowData++;
            DocumentModel.ParserLoadedFileCount++;
            var fileName = Path.GetFileNameWithoutExtension(filePath);
            // The first file this parser handles seeds the previous-file name that the multi-file
            // range logic compares against.
            if (DocumentModel.ParserLoadedFileCount == 1)
            {
                DocumentModel.PreviousParserFileName = fileName;
            }

            // Counts heading lines in this file whose tag parsed; the range bookkeeping below runs
            // only once this is at least 1.
            var tag = 0;

            // section is the number in the section name; sectionCount counts "S" heading lines in
            // this file.
            var section = 0;
            var sectionCount = 0;

            // Stays 0 until the first heading, and every line before it is ignored.
            var subHeading = 0;

            // A different file from the one last recorded starts numbering at 1; a repeat of the
            // same file name starts at 0.
            if (fileName != DocumentModel.SectionFileName)
            {
                DocumentModel.OldTagCount = 2; // First Line in Second File is considered as tag.
                section = 1; // To avoid same section Date
            }
            try
            {
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // Fresh row and column buffers for each file, because the end of the previous call
                // set both to null.
                _ValuesList = new List<Dictionary<string, string>>();
                _ColumnIndex = new Dictionary<int, string>();
                using (var sr = new StreamReader(fs, Encoding.Default))
                {
                    // Peek returns -1 only at end of stream, so each pass handles exactly one
                    // line.
                    while (sr.Peek() != -1)
                    {

                        // For example file "log1" in section 2 gives "log1_Section_2"; it also
                        // keys the time range stored for that section.
                        var sectionName = fileName + "_Section_" + section;
                        DocumentModel.ParserSectionName = sectionName;
                            
                            var row = sr.ReadLine();

                            // Blank lines are skipped before any other check.
                            if (row == null || row.Length == 0)
                                continue;

                            // A plain comma split with no quoting, so a value containing a comma
                            // shifts every later column.
                            var firstRow = row.Split(',');

                        // When empty, the first non-blank line of a file is captured as the header
                        // set, minus its first cell, for comparing column sets between files.
                        if (ListOfHeaderVariables.Count == 0)
                        {
                            ListOfHeaderVariables = firstRow.ToList();
                            ListOfHeaderVariables.RemoveAt(0);
                        }
                        // Rows stamped 01/JAN/1970 are skipped before the heading check, so they
                        // never reach the table or the time range.
                        if (firstRow.Length ==0 || firstRow[0].Contains("01/JAN/1970"))
                            continue;

                        if(firstRow[0].Trim().StartsWith("S"))
                        {
                            sectionCount++;

                            // Closes the previous section, if it has dated rows, when a second
                            // heading appears, or when this file's headers differ from the saved
                            // list of the previous file. The range is stored under the current
                            // name before section is incremented.
                            if ((sectionCount > 1 || (oldVariablesRowList.SequenceEqual(ListOfHeaderVariables) == false && oldVariablesRowList.Count != 0)) && dateTimeList.Count > 0)
                            {
                                if (!DocumentModel.FastDataParserAccess)
                                    DocumentModel.SectionNameAndDateTimeTuple.Add(sectionName, new Tuple<DateTime, DateTime>(dateTimeList.Min(), dateTimeList.Max()));
                                dateTimeList.Clear();

                                section++;

                            }
                            // From here on, lines are no longer skipped by the heading gate below.
                            subHeading++;

                            // Regex.Split keeps captured groups, so "S200 TAG:FT-101 UID:0A1B
                            // SW:0300" splits into ["", "S200", "FT-101", "0A1B", "0300", ""];
                            // index 2 is the tag and index 3 is the UID. A line that does not
                            // match gives one element.
                            var firstCol = Regex.Split(firstRow[0].Trim(), @"(\w+)\s+TAG:(.+)\s+UID:([\w]+)\s+SW:([\w]+)\s*.*");

                            // One element means the heading is not in the SW form, so the DTYPE
                            // form is tried instead.
                            if (firstCol.Length == 1)
                            {
                                //For Mito : Software version is not present , so check if dtype field present
                                firstCol = Regex.Split(firstRow[0].Trim(), @"(\w+)\s+TAG:(.+)\s+UID:([\w]+)\s+DTYPE:([\w]+)\s+SW:([\w]+)\s*.*");
                                // Get the device model from the device type.
                                if(firstCol.Length >= 5)
                                {
                                    // Leading zeros are trimmed before parsing, so "0042" gives
                                    // 42; a value that is not decimal digits makes int.Parse
                                    // throw, and the outer catch then ends this file.
                                    int calobjId = int.Parse(firstCol[4].ToString().TrimStart('0'));
                                    DocumentModel.DeviceModel = PackUtil.SetDeviceModelName(calobjId, ResourceProvider);
                                }
                            

                        }

                            // Check Valid TAG
                            if (firstCol.Length > 2)
                            {
                                // Index 2 is the tag in both heading forms.
                                var tagValue = firstCol[2];
                                // A heading with a parsed tag is what lets the section time ranges
                                // below be recorded for this file.
                                tag++; // To check if file has valid TAG and continue parsing

                                // Tags are collected once each across all files handled by the
                                // same BulkInsert.
                                if (!string.IsNullOrEmpty(tagValue)&& !BulkInsert.DeviceTags.Contains(tagValue))
                                    BulkInsert.DeviceTags.Add(tagValue);

                            }

                            // Device Id
                            if (firstCol.Length > 3)
                                BulkInsert.DeviceID = firstCol[3];
                        }

                        // Lines before the first heading are not treated as columns or data.
                        if (subHeading < 1)
                            continue;

                            // The heading line itself contains "TAG", so it lands here as the
                            // column-name row, with the tag text in cell 0 standing for the
                            // timestamp column.
                            if (firstRow.Length > 0 && firstRow[0].Trim().Contains("TAG"))
                            {

                                // This pattern starts at "TAG:", so the text before it is element
                                // 0 and the UID is element 2.
                                var firstCol = Regex.Split(firstRow[0].Trim(), @"TAG:(.+)\s+UID:([\w]+)\s+SW:([\w]+)\s*.*");

                                // Device Id
                                if (firstCol.Length > 1)
                                {
                                    // Overwrites any DeviceID set from the heading match above
                                    // with the UID taken by this pattern.
                                    BulkInsert.DeviceID = firstCol[2];
                                }


                                // Using StreamReader to read the second line in the file, to confirm if it's in CSV format.
                                // Switch to the second row and read the columns to build data types.
                                var secondRow = (sr.ReadLine() ?? string.Empty).Split(',');


                                // Collect MetaData information
                                try
                                {
                                    // Metadata failures are logged and ignored, so the columns are
                                    // still built.
                                    CollectMetaDataInformation(secondRow);
                                }
                                catch
                                {
                                    log.Error("SlowDataParser : ProcessFile  error while CollectMetaDataInformation ");
                                }
                                // Generate columns by parsing first string sparated by ","

                                try
                                {
                                    // A failure here can leave the column map partly filled; it is
                                    // still passed on for column creation.
                                    AddColumns(firstRow, secondRow);
                                }
                                catch (Exception ex)
                                {
                                    log.Error("SlowDataParser : ProcessFile  error while adding columns" + ex.Message);
                                }

                                // Create column only if the column does not exists
                                BulkInsert.CreateColumnsIfNotExits(_ColumnIndex);
                            }
                            else
                            {
                                // On Success read process other
                                if (firstRow[0] != string.Empty)
                                {
                                    try
                                    {
                                        // Any line after a heading that does not contain "TAG" is
                                        // treated as a data row.
                                        AddRowTable(firstRow);
                                    }
                                    catch
                                    {
                                        // Only the failing row is lost; parsing continues with the
                                        // next line.
                                        log.Error("SlowDataParser Processfiles addrowtable");
                                    }
                                }
                                else
                                {
                                    if (firstRow[0] == string.Empty)
                                    {
                                        // A data row with an empty first cell has no timestamp, so
                                        // it is logged and not added.
                                        log.Error("SlowDataParser : ProcessFile  Date is Empty while processing columns ");
                                    }
                                }
                            }
                        // TAG Count is greater than zero
                        if (DocumentModel.CountOfFilesLoaded == 1)
                        {
                            // Single-file path: once a tag was seen, the range of the last section
                            // is recorded when the final line has been read.
                            if (tag >=1)
                            {
                                if (dateTimeList.Count > 0)
                                {
                                    //Setting DateTime for SectionNameAndDateTimeTuple while processing first section file
                                    var minDateTime = dateTimeList.First();
                                    var maxDateTime = dateTimeList.Last();

                                    // -1 here means the line just handled was the last one in the
                                    // file.
                                    if (sr.Peek() == -1)
                                    {
                                        // The check avoids a duplicate key when the heading logic
                                        // above already stored this section's range.
                                        if (!DocumentModel.SectionNameAndDateTimeTuple.ContainsKey(sectionName))
                                        {
                                            if (!DocumentModel.FastDataParserAccess)
                                                DocumentModel.SectionNameAndDateTimeTuple.Add(sectionName, new Tuple<DateTime, DateTime>(dateTimeList.Min(), dateTimeList.Max()));
                                            dateTimeList.Clear();
                                        }
                                    }
                                }
                            }                   
                        }
                        else
                        {
                            // Multi-file path: recording the file name here decides section
                            // numbering when the next call sees the same name.
                            if (DocumentModel.CountOfFilesLoaded >= 1 && tag >= 1)
                            {
                                DocumentModel.SectionFileName = fileName;
                                if (dateTimeList.Count > 0)
                                {
                                    // Within a repeated file name, a line starting with "F" that
                                    // is not the last line closes the current range early.
                                    if(DocumentModel.ParserLoadedFileCount > 1 && sr.Peek() != -1 && sr.Peek() != -1 && firstRow[0].StartsWith("F") && DocumentModel.ParserLoadedFileCount > 1 && fileName == DocumentModel.PreviousParserFileName)
                                    {
                                        if (!DocumentModel.FastDataParserAccess)
                                            DocumentModel.SectionNameAndDateTimeTuple.Add(sectionName, new Tuple<DateTime, DateTime>(dateTimeList.Min(), dateTimeList.Max()));
                                        dateTimeList.Clear();
                                    }

                                    var minDateTime = dateTimeList.FirstOrDefault();
                                    var maxDateTime = dateTimeList.LastOrDefault();

                                    if (sr.Peek() == -1)
                                    {

                                        // Only the final slow-data file records its last section's
                                        // range here, unless such a line stored this section's range
                                        // above; earlier files instead hand their header set to the
                                        // next file.
                                        if(DocumentModel.LoadedCountSlowData == DocumentModel.SlowDataFileCount) // Calclate dateTime for last section only
                                        {
                                            if (!DocumentModel.FastDataParserAccess && !DocumentModel.SectionNameAndDateTimeTuple.ContainsKey(sectionName))
                                                DocumentModel.SectionNameAndDateTimeTuple.Add(sectionName, new Tuple<DateTime, DateTime>(dateTimeList.Min(), dateTimeList.Max()));
                                        }
                                        else
                                        {
                                            // The first file copies its headers and then clears
                                            // the live list, so the next file's first line is
                                            // captured afresh for comparison.
                                            if(DocumentModel.ParserLoadedFileCount==1)
                                            {
                                                // Copy First FIles Header columns to need for comparison.
                                                oldVariablesRowList = new List<string>(ListOfHeaderVariables); 
                                                if (ListOfHeaderVariables.Count != 0)
                                                {
                                                    ListOfHeaderVariables.Clear();
                                                }
                                            }
                                            else if (DocumentModel.ParserLoadedFileCount > 1)
                                            {
                                                oldVariablesRowList = new List<string>(ListOfHeaderVariables);
                                                ListOfHeaderVariables.Clear();
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no tag yet, the current name still becomes the
                                // previous-file name used by the checks above.
                                DocumentModel.PreviousParserFileName = fileName;
                                
                            }

                        }

                    }
                    // Set after every successful read so the next file compares against this one.
                    DocumentModel.PreviousParserFileName = fileName;
                    sr.Close();
                    sr.Dispose();
                }
                // All rows of the file go in one bulk call, and only when reading finished without
                // an exception; a failure anywhere above skips the insert for the whole file.
                BulkInsert.Insert(_ColumnIndex, _ValuesList, Path.GetFileName(filePath));
                // Both buffers are nulled to release the rows; the next ProcessFile call recreates
                // them before reading.
                _ValuesList = null;
                _ColumnIndex = null;
            }
            catch (Exception ex)
            {
                // Only the message is logged and the file flagged, and nothing is rethrown, so Run
                // still raises the completion event.
                log.Error("SlowDataParser: Processing files failed. " + ex.Message);
                IsErrorInFile = true;
            }
        }

        /// <summary>
        /// Collect MetaData Information
        /// </summary>
        /// <param name="secondRow">second row in file</param>
        private void CollectMetaDataInformation(string[] secondRow)
        {
            // Only the first cell of the units row is read; it carries the time zone and may carry
            // sensor model and serial.
            if (secondRow[0].Contains("SM") && secondRow[0].Contains("SN"))
            {
                // The zone is the text from position 7 up to one character before "SM". For "<7
                // chars>UTC+01:00 SM:X1 SN:42", "SM" is at index 17, so Substring(7, 9) gives
                // "UTC+01:00".
                var indexSM = secondRow[0].IndexOf("SM");
                if (secondRow[0].Length > 7)
                    _TimeZone = secondRow[0].Substring(7, indexSM - 8);

                // Splitting SN and SM
                var sm = Regex.Split(secondRow[0], @"SM:(.+)\s+SN:(.+)\s*");

                if (sm.Count() > 1)
                    BulkInsert.SensorModel = sm[1];

                if (sm.Count() > 2)
                    BulkInsert.SensorSerialNumber = sm[2];
            }
            else if (secondRow[0].Length > 7)
            {
                // With no sensor details, everything after position 7 is taken as the zone.
                _TimeZone = secondRow[0].Substring(7);
            }

            // _TimeZone is kept from the previous call when this row sets none, and each distinct
            // zone is listed once.
            if (!string.IsNullOrEmpty(_TimeZone) && !(BulkInsert.TimeZones.Contains(_TimeZone)))
                BulkInsert.TimeZones.Add(_TimeZone);
        }

        /// <summary>
        /// Get Next Process from Queue
        /// </summary>
        /// <returns>Process</returns>
        public Meta getNext()
        {
            // The lock is static, so dequeues from every instance are serialized. An empty queue
            // or any exception returns null.
            lock (_Lock)
            {
                try
                {
                    if (MetaQueue.Count > 0)
                        return MetaQueue.Dequeue();
                }
                catch(Exception ex)
                {
                    log.Error("SlowDataParser :getNext() : Exception occured " + ex);
                }
            }
            return null;
        }

        /// <summary>
        /// Start the parser and begin processing documents.
        /// </summary>
        public void Start()
        {
            // Each call makes a new thread, which ends once the queue is empty.
            _Thread = new Thread(Run);
            _Thread.Start();
        }

        /// <summary>
        /// Method to run on background thread
        /// </summary>
        protected void Run()
        {
            // Loops until the queue is found empty; items added after that point are not picked up
            // by this thread.
            while (true)
            {
                // Read next process from meta Queue
                _CurrentMeta = getNext();

                if (_CurrentMeta == null)
                    break;
                // Start and end times bracket ProcessFile, which logs its own failures, so the end
                // time is set even for a file that failed.
                _CurrentMeta.StartTime = DateTime.Now;

                // Process TagFile
                 ProcessFile(_CurrentMeta.FilePath);

                // Raise an event and notify waiting subscribers (i.e UI) 
                _CurrentMeta.EndTime = DateTime.Now;
                // Raised once per dequeued file, on the background thread, not the UI thread.
                OnFileProcessingCompleted(new FileParseCompletEventArgs(_CurrentMeta.FileName));
            }
            // Set only after the queue is drained, after the last completion event.
            IsCompleted = true;
        }

        /// <summary>
        /// IsInvalidDate is invalid
        /// </summary>
        public bool IsInvalidDate { get; set; }

        /// <summary>
        /// Raise an event after processing the file.
        /// </summary>
        /// <param name="e">FileParserEventArgs</param>
        protected virtual void OnFileProcessingCompleted(FileParseCompletEventArgs e)
        {
            // Copying the delegate first means a subscriber removed between the null check and the
            // call cannot cause a null reference.
            var handler = RaiseFileParingCompleted;
            if (handler != null)
            {
                // The time suffix is appended only when someone is subscribed.
                e.Message += string.Format(" at {0}", DateTime.Now.ToString());
                // Set from the end timestamp of the item being reported, which Run assigned just
                // before raising the event.
                e.TimeTakenToParse = _CurrentMeta.EndTime;
                handler(this, e);
            }
        }

        #endregion Implementation of IParser
    }
}
