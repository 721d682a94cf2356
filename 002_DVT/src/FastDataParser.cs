/*
 * Reads delimited device data files on a worker thread and loads their rows into SQLite through
 * BulkInsert. Run takes one Meta at a time from the shared queue, copies its recalculated
 * timestamps and recalc path into the parser, and calls ProcessFile. It then raises the completion
 * event. ProcessFile reads records one at a time: header blocks supply device tag, ids, time zone
 * and sensor data, and AddColumns maps their labels to database columns. Data records pass through
 * AddRowTable, which turns the first field into Unix seconds. Collected row times become
 * per-section time ranges on DocumentModel, and every accepted record is also copied into a text
 * buffer that can be saved as a recalc file.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using SOLRELIO.Localization;
using DPI.Util;
using Microsoft.VisualBasic.FileIO;
using NLog;

namespace DVT
{
    /// <summary>
    /// Parser for Gen5 files.
    /// </summary>
    public class FastDataParser : IParser
    {
        #region Members

        /// <summary>
        /// Filled through the DeviceConfiguration setter, which uses an "as" cast, so any
        /// configuration that is not an FDADeviceConfiguration leaves this null.
        /// </summary>
        protected FDADeviceConfiguration _DeviceConfiguration;
        /// <summary>
        /// Maps a field position in a record to a database column name, and position 0 always maps
        /// to "DateTime". ProcessFile replaces it for each file and nulls it after the insert, and
        /// AddColumns rebuilds it for each header.
        /// </summary>
        private Dictionary<int, string> _ColumnIndex = new Dictionary<int, string>();
        /// <summary>
        /// Holds one dictionary per data row, keyed by the names in _ColumnIndex, and all of them
        /// are handed to BulkInsert.Insert once the whole file has been read.
        /// </summary>
        private List<Dictionary<string, string>> _ValuesList = new List<Dictionary<string, string>>();

        /// <summary>
        /// Static, so every parser instance shares this one lock around dequeuing from its queue.
        /// </summary>
        private static object _Lock = new object();
        /// <summary>
        /// Time zone text cut from the units row by CollectMetaDataInformation; it keeps its value
        /// across sections and files until a later units row replaces it.
        /// </summary>
        private string _TimeZone = string.Empty;
        /// <summary>
        /// The exact date format that last matched; ConvertToDateTime tries it first, so once it is
        /// set most rows avoid the slower fallbacks.
        /// </summary>
        private string _DateTimePattern = string.Empty;
        /// <summary>
        /// Set by Run before each ProcessFile call; AddColumns and ProcessFile read its FileName,
        /// so it must not be null while a file is processed.
        /// </summary>
        private Meta _CurrentMeta;

        /// <summary>
        /// Taken from the current Meta; when it is empty, ProcessFile builds a path under
        /// DocumentModel.SaveDirPath ending in "_recalc.csv".
        /// </summary>
        public string RecalcFilePath = string.Empty;
        /// <summary>
        /// Collects every header, units and data record that was not skipped, each as quoted
        /// tab-separated text, and becomes the content of the recalc file.
        /// </summary>
        private readonly StringBuilder logDataBuilder = new StringBuilder();
        /// <summary>
        /// Parsed timestamps of the current section; they are sorted and their first and last
        /// values stored as that section's range, and then the list is cleared.
        /// </summary>
        private readonly List<DateTime> dateTimeList = new List<DateTime>();
        /// <summary>
        /// Header variables of the previous file, compared with ListOfHeaderVariables to decide
        /// whether a header opens a new section.
        /// </summary>
        public List<string> oldVariablesRowList = new List<string>();
        /// <summary>
        /// Field labels of the first record read while this list is empty, without the leading date
        /// field.
        /// </summary>
        public List<string> ListOfHeaderVariables = new List<string>();

        private readonly Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Null when the ProLinkDateTimeFormat setting is missing or empty; GetOrUpdatePattern then
        /// has nothing to try.
        /// </summary>
        private readonly string[] _DateTimeFormats;

        #endregion

        #region Properties

        /// <summary>
        /// Lookup from header label to database column name used by AddColumns; it must be set
        /// before any file is processed.
        /// </summary>
        public Mapping Gen5VariableMapping { get; set; }

        /// <summary>
        /// Supplies localized strings, such as the fallback device model text and the model name
        /// lookup for a device type.
        /// </summary>
        public IResourceProvider ResourceProvider { get; set; }

        /// <summary>
        /// Shared document state read and updated throughout ProcessFile: load counters, file
        /// names, the detected date format and the section time ranges.
        /// </summary>
        public Document DocumentModel { get; set; }

        /// <summary>
        /// Gets or sets the device configuration.
        /// </summary>
        /// <value>
        /// The device configuration.
        /// </value>
        public IConfiguration DeviceConfiguration
        {
            get { return _DeviceConfiguration; }
            // Any other IConfiguration type is stored as null instead of throwing.
            set { _DeviceConfiguration = value as FDADeviceConfiguration; }
        }

        /// <summary>
        /// Error in File
        /// </summary>
        public bool IsErrorInFile
        {
            // This class only ever sets it to true, when ProcessFile hits an error outside its
            // inner handlers.
            get;
            set;
        }

        /// <summary>
        /// Holds the Files available to process
        /// </summary>
        public Queue<Meta> MetaQueue
        {
            // Must be assigned before Start; getNext dequeues from it under _Lock.
            get;
            set;
        }

        /// <summary>
        /// Returns true if parser completed parsing.
        /// </summary>
        public bool IsCompleted
        {
            // Set to true by Run once the queue has no more entries.
            get;
            set;
        }

        /// <summary>
        /// Holds the recalculated date time entries of the current file.
        /// </summary>
        private List<string> EstimatedSeconds;

        /// <summary>
        /// Gets or sets the thread.
        /// </summary>
        /// <value>
        /// The thread used for processing.
        /// </value>
        public Thread _Thread { get; set; }

        /// <summary>
        /// Gets or sets the SQLite connection.
        /// </summary>
        /// <value>
        /// The DB connection.
        /// </value>
        public SQLiteConnection DBConnection { get; set; }

        #endregion

        /// <summary>
        /// Reads the comma-separated ProLinkDateTimeFormat setting; for example
        /// "dd/MM/yyyy,MM/dd/yyyy" yields two candidate formats, tried in that order.
        /// </summary>
        public FastDataParser()
        {
            string dateTimeFormasts = ConfigurationManager.AppSettings["ProLinkDateTimeFormat"];
            if (!string.IsNullOrEmpty(dateTimeFormasts))
            {
                // RemoveEmptyEntries drops blanks, so "a,,b" gives two formats; entries are not
                // trimmed, so a space after a comma stays part of the format.
                _DateTimeFormats = dateTimeFormasts.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
            }
            IsCompleted = false;
        }

        /// <summary>
        /// Adds the columns.
        /// </summary>
        /// <param name="columnsRow">The columns row.</param>
        /// <param name="unitsRow">The units row.</param>
        private void AddColumns(string[] columnsRow, string[] unitsRow)
        {
            // Cleared first, so a column from an earlier header in the same file cannot survive
            // into a header with fewer fields.
            _ColumnIndex.Clear();

            for (int columnIndex = 0; columnIndex < columnsRow.Count(); columnIndex++)
            {
                // The first field is always treated as the timestamp, whatever its label says.
                if (columnIndex == 0)
                {
                    _ColumnIndex[columnIndex] = "DateTime";
                }
                else
                {
                    String strippedValue = columnsRow[columnIndex].Trim();
                    string DataBaseMappingValue = "";
                    // A mapped label wins; an unmapped label that starts with "s/", in any case,
                    // gets an empty name and is later left out of the column map.
                    if (Gen5VariableMapping.MappingDictonary.ContainsKey(strippedValue))
                    {
                        DataBaseMappingValue = Gen5VariableMapping.MappingDictonary[strippedValue];
                    }
                    else if (!strippedValue.ToLower().StartsWith("s/"))
                    {
                        // The fallback removes parenthesised parts with an optional leading space,
                        // then strips everything but letters, digits and underscores, e.g. "Flow
                        // Rate (m3/h)" becomes "Flow Rate" and then "FlowRate".
                        DataBaseMappingValue = Regex.Replace(Regex.Replace(strippedValue, " ?\\(.*?\\)", string.Empty), "[^a-zA-Z0-9_]+", string.Empty, RegexOptions.Compiled);
                        log.Debug("FastDataParser : AddColumns " + string.Format("{0} mapping missing", strippedValue));
                    }

                    // For files whose name ends in TotHist, the suffix keeps these columns apart,
                    // e.g. "Flow" becomes "FlowTotHist". An empty name turns into plain "TotHist",
                    // which the next check rejects.
                    DataBaseMappingValue = _CurrentMeta.FileName.EndsWith("TotHist") ? DataBaseMappingValue + "TotHist" : DataBaseMappingValue;
                    if (!string.IsNullOrEmpty(DataBaseMappingValue) && DataBaseMappingValue != "TotHist")
                    {
                        _ColumnIndex[columnIndex] = DataBaseMappingValue;
                        // The first unit seen for a column name is kept. A units row shorter than
                        // the header throws here, and the callers in ProcessFile catch and log
                        // that.
                        if (!BulkInsert.UnitLabelMapping.ContainsKey(DataBaseMappingValue))
                        {
                            BulkInsert.UnitLabelMapping[DataBaseMappingValue] = unitsRow[columnIndex];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// convert date and time into Actual Date time format
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private DateTime ConvertToDateTime(string dateTime)
        {
            // Returns default(DateTime) when nothing matches, and callers use that value to mean
            // "not parsed".
            DateTime result = new DateTime();
            try
            {
                // Tries the remembered exact format first, parsed with the invariant culture.
                if(!string.IsNullOrEmpty(_DateTimePattern) || DocumentModel.SectionNameAndDateTimeTuple.Any())
                    DateTime.TryParseExact(dateTime, _DateTimePattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
                // A genuine value of 0001-01-01 00:00 is indistinguishable from a failed parse
                // here and would also trigger the fallbacks.
                if (result == new DateTime())
                {
                    // Scans every pattern of every culture; a match also stores that pattern, so
                    // later rows take the fast path above.
                    GetDateTimePattersFromAllCulture(dateTime, ref result);
                    if (result == new DateTime())
                        DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result);
                }
                return result;
            }
            catch (Exception e)
            {
                log.Error("FastDataParser :: ConvertToDateTime : Exception Occured " + e);
            }
            return result;
        }

        /// <summary>
        /// Turns a date string into whole seconds since 1970-01-01 for the DateTime column, e.g.
        /// "1970-01-02 00:00:00" gives 86400. It returns 0 only when an exception is thrown.
        /// </summary>
        private long DateTimeSQLite(string dateTime)
        {
            try
            {
                // Tries the configured formats when no format is known yet, or when at least one
                // section range has already been recorded.
                if (string.IsNullOrEmpty(_DateTimePattern) || DocumentModel.SectionNameAndDateTimeTuple.Any())
                    GetOrUpdatePattern(dateTime);

                var date = ConvertToDateTime(dateTime);
                // The subtraction ignores DateTimeKind, so local times are counted as if they were
                // UTC. An unparsed date (default value) gives -62135596800.
                var unixstamp = date.Subtract(new DateTime(1970, 1, 1));
                // The cast drops the fraction toward zero, so 1.9 seconds becomes 1; the string
                // round trip then returns the same whole number.
                var result = Convert.ToString((long)unixstamp.TotalSeconds);

                long epoc;
                long.TryParse(result, out epoc);
                return epoc;
            }
            catch (Exception e)
            {
                log.Error("FastDataParser, DateTimeSQLite " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Gets the date time patters from all culture.
        /// </summary>
        public void GetDateTimePattersFromAllCulture(string dateTime, ref DateTime result)
        {
            // Builds the full list of patterns on each call and tries them in framework order. The
            // first match wins, so "03/04/2020" takes whichever of month-first or day-first comes
            // first.
            foreach (string pattern in
                CultureInfo.GetCultures(CultureTypes.AllCultures)
                    .Select(ct => ct.DateTimeFormat.GetAllDateTimePatterns())
                    .SelectMany(x => x).ToArray())
            {
                // A failed attempt still writes default into result, so result stays default when
                // no pattern matches.
                if (DateTime.TryParseExact(dateTime, pattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                {
                    // Stores the winning pattern both locally and on the document, so later rows
                    // and other readers of FileTextFormat use it.
                    DocumentModel.FileTextFormat = _DateTimePattern = pattern;
                    return;
                }
            }
        }

        /// <summary>
        /// Gets the date table if the date pattern does not exists.
        /// </summary>
        /// <param name="dateTime"></param>
        private void GetOrUpdatePattern(string dateTime)
        {
            // Tries the configured formats in order and keeps the first that parses the value. If
            // the document already has a FileTextFormat, only _DateTimePattern changes; otherwise
            // the document format is set too.
            DateTime result;
            foreach (string pattern in _DateTimeFormats ?? new string[0])
            {
                if (DateTime.TryParseExact(dateTime, pattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                {
                    _DateTimePattern = pattern;
                    if (!string.IsNullOrEmpty(DocumentModel.FileTextFormat))
                        break;
                    DocumentModel.FileTextFormat = _DateTimePattern;
                    return;
                }
            }
        }

        /// <summary>
        /// Adds the row table.
        /// </summary>
        /// <param name="values"></param>
        private void AddRowTable(string[] values)
        {
            // Builds one row dictionary over the current column map. A record with fewer fields
            // than a mapped position throws, and ProcessFile catches and logs that, dropping the
            // row.
            Dictionary<string, string> dictValues = new Dictionary<string, string>();

                foreach (KeyValuePair<int, string> column in _ColumnIndex)
                {
                    if (column.Value == "DateTime")
                    {
                        // The timestamp is stored as Unix seconds in text form, and the same
                        // string is parsed again so the section range can use a real DateTime.
                        dictValues[column.Value] = DateTimeSQLite(values[column.Key]).ToString();
                        DateTime rowDateTime = ConvertToDateTime(values[0]);
                        // Rows whose date could not be parsed still get stored, but they do not
                        // widen the section's time range.
                        if (rowDateTime != default(DateTime))
                            dateTimeList.Add(rowDateTime);
                    }
                    else
                    {
                        dictValues[column.Value] = values[column.Key];
                    }
                }
                _ValuesList.Add(dictValues);
        }


        /// <summary>
        /// Processes the file.
        /// </summary>
        /// <param name="filePath"></param>
        public void ProcessFile(string filePath)
        {
            // Both counters go up before the open attempt, so a file that fails to open still
            // counts as loaded.
            DocumentModel.LoadedCount++;
            DocumentModel.ParserLoadedFileCount++;

            FileStream file = null;
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            // When recalculated seconds are present, section names are built from the Meta file
            // name plus "_recalc" instead of the file on disk.
            if (EstimatedSeconds != null && EstimatedSeconds.Count > 0)
            {
                fileName = _CurrentMeta.FileName + "_recalc";
            }

            // The first file handled by this parser starts the chain of previous-file names used
            // later to decide when a section closes.
            if (DocumentModel.ParserLoadedFileCount == 1)
            {
                DocumentModel.PreviousParserFileName = fileName;
            }

            int oldTagCount = 0;
            int sectionCount = 0;
            int processFileLoadCount = 0;
            int dataRowCount = 0;
            string[] unitCheckRow = new string[]{};

            // A file other than the document's last section file restarts numbering at section 1
            // and resets the document tag count to 2. For the same file, numbering starts at 0.
            if (fileName != DocumentModel.SectionFileName)
            {
                DocumentModel.OldTagCount = 2;
                sectionCount = 1;
            }
            try
            {
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                file = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch (Exception e)
            {
                log.Error("FastDataParser : ProcessFile : Exception Occured " + e);
                return;
            }

            // Fresh collections for each file, since the previous call nulled them after its
            // insert.
            _ValuesList = new List<Dictionary<string, string>>();
            _ColumnIndex = new Dictionary<int, string>();

            try
            {
                using (TextFieldParser parser = new TextFieldParser(file, Encoding.Default))
                {
                    int rowIndex = 0;

                    char splitChar;
                    // The tab is always a delimiter; a detected ',' gives {"\t", ","}, and a
                    // detected tab gives only {"\t"}.
                    DocumentModel.CheckDelimiterInCSVFile(filePath, out splitChar);
                    if(splitChar.ToString() != "\t")
                        parser.Delimiters = new[] { "\t", splitChar.ToString() };
                    else
                        parser.Delimiters = new[] { "\t" };

                    // Each pass reads one record, and a header pass also reads the following units
                    // record, so one pass can consume two records.
                    while (!parser.EndOfData)
                    {
                        // e.g. a file "run1" in section 2 gives "run1_Section_2"; the name is
                        // recomputed each pass because sectionCount can change mid-file.
                        string sectionName = fileName + "_Section_" + sectionCount;
                        DocumentModel.ParserSectionName = sectionName;
                        //Processing row
                        string[] firstRow = parser.ReadFields();
                        // Only the first record read while the list is empty fills it, normally
                        // the file's first header.
                        if(ListOfHeaderVariables.Count == 0)
                        {
                            ListOfHeaderVariables = firstRow.ToList();
                            ListOfHeaderVariables.RemoveAt(0);
                        }
                        // Empty records and records dated 01/JAN/1970 are skipped but still
                        // advance rowIndex, keeping it aligned with recalculated seconds.
                        if (firstRow.Length == 0 || firstRow[0].Contains("01/JAN/1970"))
                        {
                            rowIndex++;
                            continue;
                        }

                        // A record whose first field starts with "F" (after trimming) or with
                        // "tag" (any case) starts a header block.
                        if ((firstRow.Length != 0 && firstRow[0].Trim().StartsWith("F")) || firstRow[0].ToLower().StartsWith("tag"))
                        {
                            // From the second header on, the timestamps gathered so far close the
                            // previous section and the section number advances.
                            dataRowCount++;
                            if (dataRowCount > 1 && dateTimeList.Any())
                            {
                                dateTimeList.Sort();
                                DocumentModel.SectionNameAndDateTimeTuple.Add(sectionName, new Tuple<DateTime, DateTime>(dateTimeList[0],dateTimeList.Last()));
                                dateTimeList.Clear();
                                sectionCount++;
                            }
                            processFileLoadCount++;
                            double splits;

                            // A record with a numeric second field and a first field starting with
                            // F or D is skipped before being copied or parsed; it needs at least
                            // two fields.
                            if (double.TryParse(firstRow[1], out splits) && (firstRow[0].StartsWith("F") || firstRow[0].StartsWith("D")))
                                continue;
                            WritetoCSVFile(firstRow.ToList());
                            // A change in header variables since the previous file also closes the
                            // section, but only when more than one timestamp was gathered.
                            if (!oldVariablesRowList.SequenceEqual(ListOfHeaderVariables) && oldVariablesRowList.Count != 0 && dateTimeList.Count > 1)
                            {
                                dateTimeList.Sort();
                                DocumentModel.SectionNameAndDateTimeTuple.Add(sectionName, new Tuple<DateTime, DateTime>(dateTimeList[0], dateTimeList.Last()));
                                dateTimeList.Clear();
                                sectionCount++;
                            }
                            rowIndex++;

                            // Because the pattern has capture groups, a match splits into an empty
                            // lead, the groups and an empty tail, e.g. "F1 TAG:abc UID:12 SW:3"
                            // gives ["", "F1", "abc", "12", "3", ""]. No match gives a single
                            // element.
                            string[] parameters = Regex.Split(firstRow[0].Trim(), "(\\w+)\\s+TAG:(.+)\\s+UID:([\\w]+)\\s+SW:([\\w]+)\\s*.*");
                            if (parameters.Length == 1)
                            {
                                // In the DTYPE form, element 4 is the device type; leading zeros
                                // are stripped before int.Parse, so "0005" becomes 5. An all-zero
                                // value leaves an empty string, and the outer handler catches the
                                // throw.
                                parameters = Regex.Split(firstRow[0].Trim(), "(\\w+)\\s+TAG:(.+)\\s+UID:([\\w]+)\\s+DTYPE:([\\w]+)\\s+SW:([\\w]+)\\s*.*");
                                if (parameters.Length >= 5)
                                {
                                    var deviceType = int.Parse(parameters[4].ToString().TrimStart(new[] { '0' }));
                                    DocumentModel.DeviceModel =  PackUtil.SetDeviceModelName(deviceType, ResourceProvider);
                                }
                            }

                            string currentSourceFileName = string.Empty;
                            // Element 2 is the tag; each matched tag header in this file is
                            // counted.
                            if (parameters.Length > 2)
                            {
                                currentSourceFileName = parameters[2];
                                oldTagCount++;
                            }

                            // Only the third and later tag headers in one file raise the
                            // document's tag count.
                            if(oldTagCount > 2)
                                DocumentModel.OldTagCount++;

                            if (!string.IsNullOrEmpty(currentSourceFileName) && !BulkInsert.DeviceTags.Contains(currentSourceFileName))
                                BulkInsert.DeviceTags.Add(currentSourceFileName);

                            // For F-prefixed headers the UID (element 3) becomes the device id.
                            if (parameters.Count() > 2 && firstRow[0].Trim().StartsWith("F"))
                                BulkInsert.DeviceID = parameters[3];

                            // The record after a header is its units and metadata row, used for
                            // metadata and units below.
                            unitCheckRow = parser.ReadFields();
                            double splitsValue;

                            if (double.TryParse(firstRow[1], out splitsValue) && (firstRow[0].StartsWith("F") || firstRow[0].StartsWith("D")))
                                continue;
                            WritetoCSVFile(unitCheckRow.ToList());

                            try
                            {
                                rowIndex++;
                                try
                                {
                                    // A tag header with "UID:N/A" carries its model data inline
                                    // and uses the legacy reader; other headers take metadata from
                                    // the units row.
                                    if (firstRow[0].Trim().Contains("TAG") && firstRow[0].Trim().Contains("UID:N/A"))
                                        CollectMetaDataInformationLegacy(firstRow[0]);
                                    else
                                        CollectMetaDataInformation(unitCheckRow);
                                }
                                catch
                                {
                                    log.Debug("FastDataParser:  error while processing CreateMetaDataAndColumn");
                                }
                            }
                            catch
                            {
                                log.Debug("FastDataParser:  error while processing CreateMetaDataAndColumn");
                            }

                            try
                            {
                                // Maps this header's labels and takes their units from the units
                                // row just read.
                                AddColumns(firstRow, unitCheckRow);
                            }
                            catch (Exception e)
                            {
                                log.Error("FastDataParser ::  ProcessFile : Exception occured" + e);
                            }
                        }

                        // Runs only after a header has been seen in this file, so records before
                        // the first header are never stored.
                        if (processFileLoadCount >= 1)
                        {
                            // A header processed above also lands here when its first field
                            // contains "TAG", which makes sure the database columns exist.
                            if (firstRow.Length != 0 && firstRow[0].Trim().Contains("TAG"))
                            {
                                //first row is the TAG row
                                rowIndex++;
                                //Processing Device Tag information to get Device Model , Serial
                                {
                                    // Without the leading word group, element 2 is the UID, e.g.
                                    // "TAG:abc UID:12 SW:3" gives ["", "abc", "12", "3", ""].
                                    string[] parameters = Regex.Split(firstRow[0].Trim(), "TAG:(.+)\\s+UID:([\\w]+)\\s+SW:([\\w]+)\\s*.*");

                                    if (parameters.Count() > 1)
                                        BulkInsert.DeviceID = parameters[2];
                                }

                                rowIndex++;
                                try
                                {
                                    AddColumns(firstRow, unitCheckRow);
                                }
                                catch (Exception e)
                                {
                                    log.Debug("FastDataParser:  error while processing AddColumns " + e.Message);
                                }
                                BulkInsert.CreateColumnsIfNotExits(_ColumnIndex);
                            }
                            else
                            {
                                if (firstRow.Length != 0 && firstRow[0] != string.Empty)
                                {
                                    try
                                    {
                                        // For Excel-sourced files, the timestamp is replaced by
                                        // the recalculated value at the same record position.
                                        // rowIndex counts every record read, skipped ones
                                        // included.
                                        if (DocumentModel.IsFileFromExcel && EstimatedSeconds != null)
                                        {
                                            if (rowIndex < EstimatedSeconds.Count)
                                            {
                                                firstRow[0] = EstimatedSeconds[rowIndex];
                                            }
                                        }

                                        double splitsValue;

                                        if (double.TryParse(firstRow[1], out splitsValue) && (firstRow[0].StartsWith("F") || firstRow[0].StartsWith("D")))
                                            continue;
                                        WritetoCSVFile(firstRow.ToList());
                                        // The record is copied to the recalc buffer first and then
                                        // stored as a row.
                                        AddRowTable(firstRow);
                                    }
                                    catch
                                    {
                                        log.Error("FastDataParser Processfile AddRowTable");
                                    }
                                }
                                else if (firstRow.Length != 0 && firstRow[0] == string.Empty)
                                {
                                    // A record with an empty date field is logged and dropped, and
                                    // rowIndex still advances.
                                    log.Error("FastDataParser :: ProcessFile : Date is Empty while processing columns ");
                                }
                                rowIndex++;
                            }

                            // With a single file loaded, the last section is closed once the data
                            // runs out, unless that section name already has a range.
                            if (DocumentModel.CountOfFilesLoaded == 1)
                            {
                                if (oldTagCount >= 1 && dateTimeList.Any())
                                {
                                    if (parser.EndOfData && !DocumentModel.SectionNameAndDateTimeTuple.ContainsKey(sectionName))
                                    {
                                        dateTimeList.Sort();
                                        DocumentModel.SectionNameAndDateTimeTuple.Add(sectionName, new Tuple<DateTime, DateTime>(dateTimeList[0],dateTimeList.Last()));
                                        dateTimeList.Clear();
                                    }
                                }
                            }
                            else if (DocumentModel.CountOfFilesLoaded > 1 && oldTagCount >= 1)
                            {
                                // With several files loaded, this file becomes the document's
                                // section file, and passes with no gathered timestamps end here.
                                DocumentModel.SectionFileName = fileName;
                                if (dateTimeList.Count == 0)
                                    continue;
                                // Closes the section at an F-prefixed record when more data
                                // follows and this file is the same one processed before.
                                if (DocumentModel.ParserLoadedFileCount > 1 && !parser.EndOfData && !parser.EndOfData && firstRow[0].StartsWith("F") && DocumentModel.ParserLoadedFileCount > 1 && fileName == DocumentModel.PreviousParserFileName)
                                {
                                    dateTimeList.Sort();
                                    DocumentModel.SectionNameAndDateTimeTuple.Add(sectionName, new Tuple<DateTime, DateTime>(dateTimeList[0], dateTimeList.Last()));
                                    dateTimeList.Clear();
                                }
                                if (parser.EndOfData)
                                {
                                    // Only the last of the document's files closes its final
                                    // section here; the others keep their timestamps for the next
                                    // file.
                                    if (DocumentModel.LoadedCount == DocumentModel.FastDataFileCount)
                                    {
                                        dateTimeList.Sort();
                                        DocumentModel.SectionNameAndDateTimeTuple.Add(sectionName, new Tuple<DateTime, DateTime>(dateTimeList[0], dateTimeList.Last()));
                                    }
                                    else
                                    {
                                        // For files that are not the last, this file's header
                                        // variables are saved for comparison and the list is
                                        // cleared, so the next file refills it.
                                        if (DocumentModel.ParserLoadedFileCount == 1)
                                        {
                                            oldVariablesRowList = new List<string>(ListOfHeaderVariables);
                                            if (ListOfHeaderVariables.Count == 0)
                                                continue;
                                            ListOfHeaderVariables.Clear();
                                        }
                                        else if (DocumentModel.ParserLoadedFileCount > 1)
                                        {
                                            oldVariablesRowList = new List<string>(ListOfHeaderVariables);
                                            ListOfHeaderVariables.Clear();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no loaded files counted, the only step is to record this
                                // file as the previous one.
                                DocumentModel.PreviousParserFileName = fileName;
                            }
                        }
                    }
                    // Recorded after the loop, so the next file compares against this one.
                    DocumentModel.PreviousParserFileName = fileName;
                    // The parser and stream are closed here, and the using block disposes the
                    // parser again when it exits.
                    parser.Close();
                    parser.Dispose();
                    file.Close();
                    file.Dispose();
                }

                // The buffer is written only for Excel-sourced files when missing seconds were
                // requested.
                if (DocumentModel.IsFileFromExcel && DocumentModel.CalcMissingSecFile)
                {
                    //A source file from Excel may miss a few seconds in its date time entries. The recalculated rows
                    //are written to the recalc file, which is then loaded again by this parser into the SQLite DB.

                    if (string.IsNullOrEmpty(RecalcFilePath))
                        RecalcFilePath = DocumentModel.SaveDirPath + "\\" + Path.GetFileNameWithoutExtension(filePath) + "_recalc.csv";

                    // Written only when recalculated seconds exist, so files without them leave no
                    // recalc output.
                    if (EstimatedSeconds != null && EstimatedSeconds.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(DocumentModel.NewRecalcDirectory))
                        {
                            // A file with the same name in the recalc folder is removed first,
                            // e.g. C:\in\a.csv with recalc C:\out\a_recalc.csv deletes
                            // C:\out\a.csv.
                            string oldCsvFilePath = filePath.Replace(Path.GetDirectoryName(filePath),Path.GetDirectoryName(RecalcFilePath));

                            if (File.Exists(oldCsvFilePath))
                                File.Delete(oldCsvFilePath);
                        }

                        // Overwrites any existing file and writes UTF-16 text with a byte order
                        // mark.
                        using (StreamWriter outputFile = new StreamWriter(RecalcFilePath, false, Encoding.Unicode))
                        {

                            // Writes the whole buffer followed by one extra line break.
                            outputFile.WriteLine(logDataBuilder);
                        }
                    }
                }

                // All rows of the file go in one call, tagged with the file name and its
                // extension.
                BulkInsert.Insert(_ColumnIndex, _ValuesList, Path.GetFileName(filePath));
                // Nulled after the insert and recreated by the next ProcessFile call.
                _ValuesList = null;
                _ColumnIndex = null;
                logDataBuilder.Clear();

            }
            catch (Exception e)   
            {
                // Any error not handled inside marks the file as failed and skips the insert.
                log.Error("FastDataParser: Processing file operation failed" + e.Message);
                IsErrorInFile = true;
            }
        }

        /// <summary>
        /// Quotes each field and puts a tab after every field, the last one included, e.g.
        /// ["a","b"] becomes "a" tab "b" tab, each quoted, and then a newline. A null field is left
        /// empty.
        /// </summary>
        public void WritetoCSVFile(List<string> FilePartsList)
        {
            FilePartsList.ForEach(item =>
            {
                if (item != null)
                {
                    logDataBuilder.Append(string.Format("\"{0}\"", item));
                }
                logDataBuilder.Append("\t");
            });
            logDataBuilder.Append(Environment.NewLine);
        }

        /// <summary>
        /// Collects the meta data information from the CSV.
        /// </summary>
        /// <param name="dataRows"></param>
        private void CollectMetaDataInformationLegacy(string dataRows)
        {
            // Works on legacy headers that start with "TAG:" and contain "Model:". The text after
            // "Model:" must mention SM and SSN and must not mention DST.
            if (string.IsNullOrEmpty(dataRows))
                return;
            string[] metaDatas = null;
            string[] parameters = null;

            //Legacy format TAG: 1	Model: SM:	010124 SSN: 8150578 TSN: 13

            dataRows = dataRows.Trim();

            if (dataRows.StartsWith("TAG:") && dataRows.Contains("Model:"))
            {
                metaDatas = Regex.Split(dataRows, "Model:");

                if (metaDatas != null && metaDatas.Length > 1 && metaDatas[1].Contains("SM") && metaDatas[1].Contains("SSN")
                    && !metaDatas[1].Contains("DST"))
                {
                    // The split with three groups gives [prefix, SM value, SSN value, TSN value,
                    // ...], so more than two elements means at least SM and SSN were captured.
                    parameters = Regex.Split(metaDatas[1], "SM:(.+)\\s+SSN:(.+)\\s+TSN:(.+)\\s*");

                    if (parameters != null && parameters.Length > 2)
                    {
                        // The prefix becomes the device model only if it starts with a letter or
                        // digit and ends in whitespace; otherwise the localized "NotAvailable"
                        // text is used.
                        BulkInsert.DeviceModel = Regex.IsMatch(parameters[0], "^[a-zA-Z0-9](.+)\\s$") ? parameters[0] : ResourceProvider.GetString("NotAvailable");
                        BulkInsert.SensorModel = parameters[1];
                        BulkInsert.SensorSerialNumber = parameters[2];
                    }
                }
            }
        }

        /// <summary>
        /// Reads the first field of the units row. When it names SM and SN, the time zone is the
        /// text from position 7 up to one character before "SM", e.g. seven characters, "UTC", a
        /// space, then "SM:A SN:B" gives "UTC".
        /// </summary>
        private void CollectMetaDataInformation(string[] secondRow)
        {
            if (secondRow.Length != 0 && secondRow[0].Contains("SM") && secondRow[0].Contains("SN"))
            {
                int indexOfSM = secondRow[0].IndexOf("SM");
                if (secondRow.Length != 0 && secondRow[0].Length > 7)
                    _TimeZone = secondRow[0].Substring(7, indexOfSM - 8);
                // Group 1 is the sensor model and group 2 the serial number; the greedy model
                // group stops at the last whitespace before "SN:".
                string[] metaDatas = Regex.Split(secondRow[0], "SM:(.+)\\s+SN:(.+)\\s*");

                //Getting Sensor model, sensor serialnumber
                if (metaDatas.Count() > 1)
                    BulkInsert.SensorModel = metaDatas[1];

                if (metaDatas.Count() > 2)
                    BulkInsert.SensorSerialNumber = metaDatas[2];
            }
            else
            {
                // Without sensor data, everything from position 7 on is taken as the time zone.
                if (secondRow[0].Length > 7)
                    _TimeZone = secondRow[0].Substring(7);
            }

            //Getting Time zone value
            if (!string.IsNullOrEmpty(_TimeZone) && !BulkInsert.TimeZones.Contains(_TimeZone.Trim()))
                BulkInsert.TimeZones.Add(_TimeZone.Trim());
        }

        /// <summary>
        /// Returns null when the queue is empty. It also returns null when the queue is unset,
        /// since that exception is caught and logged.
        /// </summary>
        public Meta getNext()
        {
            lock (_Lock)
            {
                try
                {
                    if (MetaQueue.Count > 0)
                        return MetaQueue.Dequeue();
                }
                catch (Exception e)
                {
                    log.Error("FastDataParser : getNext() : Exception occured" + e);
                }
            }
            return null;
        }

        /// <summary>
        /// Each call creates and starts a new foreground thread running Run.
        /// </summary>
        public void Start()
        {
            _Thread = new Thread(Run);
            _Thread.Start();
        }

        protected void Run()
        {
            MetaQueue = MetaQueue;
            do
            {
                // A null Meta means the queue is exhausted and ends the loop.
                _CurrentMeta = getNext();
                if (_CurrentMeta == null) break;

                _CurrentMeta.StartTime = DateTime.Now;
                // These per-file values are copied into parser fields because ProcessFile reads
                // them from there.
                EstimatedSeconds = _CurrentMeta.EstimatedSecondsList;
                RecalcFilePath = _CurrentMeta.RecalcFilePath;
                ProcessFile(_CurrentMeta.FilePath);
                _CurrentMeta.EndTime = DateTime.Now;
                // Raised after every file, failed ones included, because ProcessFile handles its
                // own errors.
                FileParseCompletEventArgs args = new FileParseCompletEventArgs(_CurrentMeta.FileName);
                OnFileProcessingCompleted(args);
            }
            while (true);

            // Set only after the queue runs dry.
            IsCompleted = true;
        }

        /// <summary>
        /// Gets or sets the components for the individual bulk inserts.
        /// </summary>
        /// <value>
        /// The components.
        /// </value>
        public SQLiteBulkInsert BulkInsert { get; set; }

        /// <summary>
        /// Occurs when [raise file paring completed].
        /// </summary>
        public event EventHandler<FileParseCompletEventArgs> RaiseFileParingCompleted;

        /// <summary>
        /// Handle the file parsing completed event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnFileProcessingCompleted(FileParseCompletEventArgs e)
        {
            // Copying the delegate to a local keeps a subscriber that leaves between the null
            // check and the call from causing a null call.
            EventHandler<FileParseCompletEventArgs> handler = RaiseFileParingCompleted;

            // Event will be null if there are no subscribers 
            if (handler != null)
            {
                // Use the () operator to raise the event.
                e.Message += string.Format(" at {0}", DateTime.Now.ToString());
                // Receives the end time of the current file, not a duration.
                e.TimeTakenToParse = _CurrentMeta.EndTime;
                handler(this, e);
            }
        }

        public bool IsInvalidDate
        {
            get;
            set;
        }
    }
}
