/*
 * Parses flow history CSV exports queued as Meta items on a background thread and hands each
 * file's rows to a SQLite bulk inserter. Run dequeues items through getNext, and ProcessFile first
 * scans the file in HasValidFileContent for a value-column header to pick the delimiter, then
 * rereads it with TextFieldParser. Lines are sorted into export banners, TAG metadata lines,
 * header lines (which ProcessHeaders turns into the position-to-name map _ColumnIndex) and data
 * lines, whose timestamp GetDateTime parses into _DateTime before ProcessPVRow turns the row into
 * a name-to-value dictionary. Export, TAG and data lines are also mirrored into logDataBuilder,
 * which becomes a recalc CSV for Excel-sourced files, and the collected rows go to
 * BulkInsert.Insert once per file. Per-file state lives in instance fields reset at the start of
 * ProcessFile, so an instance handles one file at a time.
 */
namespace DVT.Parser
{
    using Microsoft.VisualBasic.FileIO;
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data.SQLite;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using SOLRELIO.Localization;
    using System.Text.RegularExpressions;

    public class HistLogFileParser : IParser
    {       
        private readonly Logger log = LogManager.GetCurrentClassLogger();
        protected SOLRELIO.Common.FDADeviceConfiguration _DeviceConfiguration;
        /// <summary>
        /// Timestamp of the data row being processed; GetDateTime sets it and ProcessPVRow reads
        /// it, so the two must run in that order for each row.
        /// </summary>
        private DateTime _DateTime;
        /// <summary>
        /// Candidate exact formats from the ProLinkDateTimeFormat app setting; null when the
        /// setting is missing or empty.
        /// </summary>
        private readonly String[] _DateTimeFormats;
        /// <summary>
        /// Format chosen for the current file; reset per file and set by the first format that
        /// parses a row, after which later rows are parsed with it alone.
        /// </summary>
        private string _DateTimePattern = string.Empty;
        /// <summary>
        /// Target path of the recalc CSV; taken from the Meta item and recomputed in ProcessFile
        /// for Excel files that were not renamed.
        /// </summary>
        public string RecalcFilePath = string.Empty;
        /// <summary>
        /// Accumulates the quoted, tab-separated copy of export, TAG and data lines that is written
        /// out as the recalc file.
        /// </summary>
        private readonly StringBuilder logDataBuilder = new StringBuilder();
        /// <summary>
        /// Serializes the count check and dequeue in getNext.
        /// </summary>
        private readonly object _Lock = new object();
        /// <summary>
        /// True when the header's first two fields contain Date and Time, meaning date and time sit
        /// in separate columns that GetDateTime joins.
        /// </summary>
        private bool _IsProLinkIIILogFile;
        private List<string> _ColumnHeadders;
        /// <summary>
        /// Set by ProcessHeaders when the header holds columns other than the value columns; data
        /// rows are then cut down to three fields before mapping.
        /// </summary>
        private bool _Is5700HistLogFile;
        /// <summary>
        /// One dictionary per data row, keyed by mapped variable name, gathered for a single bulk
        /// insert per file.
        /// </summary>
        private List<Dictionary<string, string>> _ValuesList = new List<Dictionary<string, string>>();
        /// <summary>
        /// Column position to variable name; once ProcessHeaders has run, position 0 holds the
        /// synthetic DateTime column.
        /// </summary>
        private Dictionary<int, string> _ColumnIndex = new Dictionary<int, string>();

        /// <summary>
        ///     Filtered Prolink headers that do not directly map to PV values
        /// </summary>
        private readonly List<string> _FilterColumn = new List<string>();

        public Mapping ProlinkVariableMapping { get; set; }
        /// <summary>
        /// Replacement first-field values for Excel-sourced files, indexed by the file row number
        /// counted in ProcessFile.
        /// </summary>
        private List<String> EstimatedSeconds = new List<String>();
        public event EventHandler<FileParseCompletEventArgs> RaiseFileParingCompleted;

        protected virtual void OnFileProcessingCompleted(FileParseCompletEventArgs e) 
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // subscriber list if another thread unsubscribes in between.
            EventHandler<FileParseCompletEventArgs> handler = RaiseFileParingCompleted;
            if (null != handler)
            {
                // The completion time is appended to the message only when a subscriber exists.
                e.Message += string.Format(" at {0}", DateTime.Now.ToString());
                handler(this, e);
            }
        }

        public SOLRELIO.Configuration.IConfiguration DeviceConfiguration
        {
            get { return _DeviceConfiguration; }
            // The as-cast stores null for any IConfiguration that is not an
            // FDADeviceConfiguration.
            set { _DeviceConfiguration = value as SOLRELIO.Common.FDADeviceConfiguration; }
        }

        public Document DocumentModel { get; set; }

        public Queue<Meta> MetaQueue
        {
            get;
            set;
        }

        public bool IsCompleted { get; set; }

        public SQLiteConnection DBConnection { get; set; }

        public SQLiteBulkInsert BulkInsert { get; set; }

        public Thread _Thread { get; set; }

        public bool IsErrorInFile { get; set; }
        public IResourceProvider ResourceProvider { get; set; }

        /// <summary>
        /// Date value, if the value is read from the log file
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// Time value, if the value is read from the log file
        /// </summary>
        public string Time { get; set; }

        public HistLogFileParser()
        {
            // The setting is a comma-separated list; only the whole string is trimmed, so a space
            // after a comma stays at the start of the next format and becomes part of it.
            string dateTimeFormats = ConfigurationManager.AppSettings["ProLinkDateTimeFormat"];
            if (!string.IsNullOrEmpty(dateTimeFormats))
            {
                _DateTimeFormats = dateTimeFormats.Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
            // A header literally named DateTime is dropped by ProcessHeaders, which inserts its
            // own DateTime column at position 0.
            _FilterColumn.Add("DateTime");
        }

        public void Start()
        {
            // Parsing runs on a new thread; IsCompleted turns true when that thread finds the
            // queue empty.
            _Thread = new Thread(Run);
            _Thread.Start();
        }

        protected void Run()
        {
            MetaQueue = MetaQueue;
            while (true)
            {
                // A null item means the queue is empty or could not be read, which ends the loop.
                Meta file = getNext();
                if (file == null)
                {
                    break;
                }
                file.StartTime = System.DateTime.Now;
                // Per-file inputs are copied from the Meta item into fields before ProcessFile,
                // which reads them.
                EstimatedSeconds = file.EstimatedSecondsList;
                RecalcFilePath = file.RecalcFilePath;
                ProcessFile(file.FilePath);
                file.EndTime = System.DateTime.Now;
                // The event fires after every dequeued item, including files that were rejected or
                // failed during parsing, since ProcessFile catches its own exceptions.
                OnFileProcessingCompleted(new FileParseCompletEventArgs(file.FileName));
            }
            IsCompleted = true;
        }

        public Meta getNext()
        {
            lock (_Lock)
            {
                try 
                {
                    // Checking Count and dequeuing under the same lock keeps two getNext callers
                    // from racing for the last item; any exception is logged and reported as null.
                    if (MetaQueue.Count > 0)
                         return MetaQueue.Dequeue();
                }
                catch(Exception ex)
                {
                    log.Error("HistLogFileParser ::  getNext() : Exception occured" + ex);
                }
            }
            return null;
        }

        public void ProcessFile(string filePath)
        {
            string delimiter = string.Empty;
            FileStream fstream = null;
            // Per-file state is reset here, since one instance processes a queue of files in
            // sequence.
            _ColumnHeadders = new List<string>();
            _IsProLinkIIILogFile = _Is5700HistLogFile = false;
            _DateTimePattern = string.Empty;
            _ValuesList = new List<Dictionary<string, string>>();
            logDataBuilder.Clear();
            try
            {
                // FileShare.ReadWrite lets the file be opened while another process still has it
                // open for writing.
                fstream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch(Exception ex)
            {
                log.Error("HistLogFileParser : ProcessFile : Exception occured" + ex);
                return;
            }
            if (null == fstream)
            {
                log.Debug("HistLogFileParser : ProcessFile : File stream is null cannot be processed further for parsing");
                return;
            }
          
            try
            {
                // Validation reads through fstream and disposing its StreamReader closes it, so
                // the parser below opens a second stream on the same file.
                if (HasValidFileContent(filePath, fstream, out delimiter))
                {
                    using (TextFieldParser csvParser = new TextFieldParser(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.Default))
                    {
                        // Tab is always a delimiter and the detected one is added when it differs;
                        // for example a comma-separated header gives delimiters tab and comma.
                        if(delimiter != "\t")
                            csvParser.Delimiters = new string[] { "\t", delimiter };
                        else
                            csvParser.Delimiters = new string[] { "\t" };

                        // rowCount counts every line read, including export, TAG, header and
                        // empty-date lines, and indexes EstimatedSeconds.
                        int rowCount = 0;
                        
                        while (!csvParser.EndOfData)
                        {
                            List<string> parts;
                            List<string> dataParts = new List<string>();
                            try
                            {
                                parts = csvParser.ReadFields().ToList();
                            }
                            catch (Exception ex)
                            {
                                log.Error("HistLogFileParser : ProcessFile : Exception occured " + ex);
                                // On a malformed line the raw text is used instead, with quotes
                                // removed and split on tab only; empty cells are dropped, so later
                                // fields move left.
                                parts = csvParser.ErrorLine.Replace("\"", "").Split(new[] { "\t" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            }
                            // Avoids flow history export line
                            if (parts[0].ToLower().Contains("flowhistory export") || parts[0].ToLower().Contains("flowhistory export_flowrange") || parts[0].ToLower().Contains("flowhistory export_multiphase"))
                            {
                                // Export banners are still copied to the recalc output and
                                // counted, keeping EstimatedSeconds aligned with file rows.
                                WritetoCSVFile(parts);
                                rowCount++;
                                continue;
                            }

                            if (!string.IsNullOrEmpty(parts[0]) && parts.Count > 0 && parts[0].StartsWith("TAG:"))
                            {
                                WritetoCSVFile(parts);
                                if (!parts[0].Contains("DST") || !parts[0].Contains("SM") || !parts[0].Contains("SSN")) // metadata is spread over the following fields
                                {
                                    // Fields from the TAG field through the first field containing
                                    // SSN are joined with spaces into parts[0]. Example: TAG,
                                    // Model, SM and SSN in fields 0 to 3 become one string in
                                    // field 0 and fields 1 to 3 are removed; without an SSN field
                                    // only field 0 is used.
                                    int splitIdxStart = parts.FindIndex(s => s.StartsWith("TAG:"));
                                    int splitIdxEnd = Math.Max(splitIdxStart, parts.FindIndex(s => s.Contains("SSN")));
                                    string metaData = string.Join(" ", parts.GetRange(splitIdxStart, splitIdxEnd - splitIdxStart + 1));
                                    parts[0] = metaData;
                                    parts.RemoveRange(splitIdxStart + 1, splitIdxEnd - splitIdxStart);
                                }
                                // CollectMetaDataInformation reads device, sensor and time-zone
                                // details into BulkInsert from the joined text.
                                CollectMetaDataInformation(parts[0]);
                                rowCount++;
                                continue;
                            }

                            // Contains compares whole fields, so the header must have a field
                            // exactly equal to one of the value-column names.
                            if (parts.Contains("Flow Range Value") || parts.Contains("Multiphase flow Value"))
                            {
                                // Date and Time in the first two header fields mark a layout with
                                // separate date and time columns.
                                if (parts[0].Contains("Date") && parts[1].Contains("Time"))
                                {
                                    _IsProLinkIIILogFile = true;
                                }
                                _ColumnHeadders = parts; 
                                ProcessHeaders();
                                // Columns are created in the target table as soon as the header is
                                // known, before any data row is added.
                                BulkInsert.CreateColumnsIfNotExits(_ColumnIndex);
                            }
                            else if (!string.IsNullOrEmpty(parts[0]))
                            {
                                // For Excel-sourced files the first field is replaced by the
                                // estimated value for this row number, when the list is long
                                // enough.
                                if (DocumentModel.IsFileFromExcel && null != EstimatedSeconds && rowCount < EstimatedSeconds.Count)
                                {
                                    parts[0] = EstimatedSeconds[rowCount];
                                }
                                
                                // The row is mirrored after the replacement, so the recalc file
                                // carries the estimated value instead of the original first field.
                                WritetoCSVFile(parts);
                                // GetDateTime may rewrite parts[1] into an AM/PM form; the
                                // mirrored copy above keeps the original text.
                                _DateTime = GetDateTime(parts);
                                try
                                {
                                    // Only three fields survive: 0, 1 and 3 for a single date
                                    // column, or 0, 2 and 4 when date and time are split. The kept
                                    // field at position k is then read for _ColumnIndex position
                                    // k, while position 0 is filled from _DateTime.
                                    if (_Is5700HistLogFile)
                                    {
                                        for (int i = 0; i < parts.Count; i++)
                                        {
                                            if (!_IsProLinkIIILogFile)
                                            {
                                                if (i == 0 || i == 1 || i == 3)
                                                {
                                                    dataParts.Add(parts[i]);
                                                }
                                            }
                                            else if (_IsProLinkIIILogFile)
                                            {
                                                if (i == 0 || i == 2 || i == 4)
                                                {
                                                    dataParts.Add(parts[i]);
                                                }
                                            }
                                            
                                        }
                                        parts = dataParts;
                                    }
                                    
                                    ProcessPVRow(parts);
                                }
                                catch (Exception ex)
                                {
                                    // A failed row marks the file as erroneous but parsing
                                    // continues with the next line.
                                    IsErrorInFile = true;
                                    log.Error("HistLogFileParser :: ProcessFile : Exception occured in ProcessPVRow" + ex);
                                }
                            }
                            else if (parts.Count > 0 && parts[0] == string.Empty)
                            {    
                                // Rows with an empty first field are logged and skipped but still
                                // counted in rowCount.
                                log.Error("HistLogFileParser :: ProcessFile : Date is Empty while processing columns ");
                            }
                            rowCount++;
                            
                        }
                        csvParser.Close();
                        csvParser.Dispose();
                    }
                    // The recalc CSV is produced only for Excel-sourced files with
                    // CalcMissingSecFile set, and written only when estimated seconds exist.
                    if (DocumentModel.IsFileFromExcel && DocumentModel.CalcMissingSecFile)
                    {
                        if (!DocumentModel.IsFileRenamed)
                        {
                             // Example: a source named log.csv gives SaveDirPath followed by
                             // \log_recalc.csv.
                             RecalcFilePath = DocumentModel.SaveDirPath + "\\" +Path.GetFileNameWithoutExtension(filePath) + "_recalc.csv";
                        }

                        if (null != EstimatedSeconds && EstimatedSeconds.Count > 0)
                        {
                            if (!string.IsNullOrEmpty(DocumentModel.NewRecalcDirectory))
                            {
                                // Swapping the directory part yields a same-named file in the
                                // recalc file's directory, which is deleted before the recalc file
                                // is written.
                                string file_path = filePath.Replace(Path.GetDirectoryName(filePath), Path.GetDirectoryName(RecalcFilePath));
                                if (File.Exists(file_path))
                                {
                                    File.Delete(file_path);
                                }
                            }
                            // append is false, so an existing recalc file is overwritten;
                            // Encoding.Unicode writes UTF-16 with a byte order mark.
                            using (StreamWriter sw = new StreamWriter(RecalcFilePath, false, Encoding.Unicode))
                            {
                                sw.WriteLine(logDataBuilder);
                            }
                        }
                    }
                    
                    // All rows of the file go to the database in one call after parsing; a file
                    // that fails validation reaches neither this nor the recalc output.
                    BulkInsert.Insert(_ColumnIndex, _ValuesList, Path.GetFileName(filePath));
#region Clean Collections
                    // Collections are replaced after the insert so the next file starts empty.
                    _ValuesList = new List<Dictionary<string, string>>();
                    _ColumnIndex = new Dictionary<int, string>();
                    logDataBuilder.Clear();
                }
#endregion Clean Collections
            }

            catch (Exception ex)
            {
                log.Error("HistLogFileParser "+ ex);
                IsErrorInFile = true;
            }
        }

        /// <summary>
        /// Writes the Parts as string to an output file
        /// </summary>
        /// <param name="FilePartsList"></param>
        public void WritetoCSVFile(List<string> FilePartsList)
        {

            // Each non-null item is wrapped in double quotes and every item, the last included, is
            // followed by a tab; a null item leaves only the tab. Example: "a" and null append the
            // quoted a, two tabs and a newline.
            FilePartsList.ForEach((item) =>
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
        /// Valiade the file is of the expceted format and can be parsed
        /// </summary>
        /// <param name="file_path"></param>
        /// <returns></returns>
        private bool HasValidFileContent(string file_path, Stream stream, out string delimiter)
        {
            bool isValid = false;
            delimiter = string.Empty;
            // Disposing the reader also closes the caller's stream.
            using (var sr = new StreamReader(stream))
            {
                while (sr.Peek() != -1)
                {
                    var lineText = sr.ReadLine();

                    // Lines of four characters or fewer are skipped.
                    if (string.IsNullOrEmpty(lineText) || lineText.Length == 0 || lineText.Length <= 4) continue;
                    
                    if (lineText.Contains("Flow Range Value") || lineText.Contains("Multiphase flow Value"))
                    {
                        FileInfo finfo = new FileInfo(file_path);
                        // Only a .csv file counts as valid; for other extensions the scan goes on
                        // to the end and returns false.
                        if (finfo.Extension.ToLower() == ".csv")
                        {
                            isValid = true;
                            // The delimiter is the character right after the first segment.
                            // Example: Date,Time,Flow Range Value splits first into Date, length
                            // 4, and the character at index 4 is the comma.
                            int splitStringLength = lineText.Split(new char[] { '\t',',',';','|' })[0].Length;
                            string splitString = lineText.Substring(splitStringLength, 1);
                            delimiter = splitString;
                            break;
                        }
                    }
                }
                sr.Close();
            }
            return isValid;
        }

  #region Process Headers
        /// <summary>
        /// Reads the header line from file, additionally does a mapping based on the LookUp configuration provided
        /// </summary>
        private void ProcessHeaders()
        {
            // Cleared so that each header line rebuilds the map from scratch.
            _ColumnIndex.Clear();
            List<string> notUsedColumns = new List<string>();
            List<string> unParseData = new List<string>();
            try
            {
                if (null != _ColumnHeadders)
                {
                    // Except is a set operation, so besides dropping DateTime it also collapses
                    // duplicate header names to their first occurrence.
                    var headers = _ColumnHeadders.Except(_FilterColumn);

                    #region Removes non-parsed data [Units labels]
                    foreach (var header in headers)
                    {
                        if (null != header)
                        {
                            if (header != "Flow Range Value" && header != "Multiphase flow Value")
                            {
                                // Every header that is not one of the two value names is treated
                                // as unused.
                                notUsedColumns.Add(header);
                            }
                        }

                    }
                    
                    if (notUsedColumns.Any())
                    {
                        headers = headers.Except(notUsedColumns);
                        // Any unused column switches data rows to the reduced three-field form in
                        // ProcessFile.
                        _Is5700HistLogFile = true;
                    }
                    #endregion Removes non-parsed data

                    var columnHeaders = headers.ToList();
                    // DateTime is placed at position 0 to match the timestamp slot ProcessPVRow
                    // fills from _DateTime.
                    columnHeaders.Insert(0, "DateTime");
                    for (int colIndex = 0; colIndex < columnHeaders.Count; colIndex++)
                    {
                        if (columnHeaders[colIndex] == "DateTime")
                        {
                            _ColumnIndex[colIndex] = "DateTime";
                        }
                        else
                        {
                            string columnHeader = string.Empty;
                            string[] splittedHeaders = new string[0];
                            string variableName = string.Empty;
                            // The full header is looked up first; only when that fails is a name
                            // derived from it.
                            if (ProlinkVariableMapping.MappingDictonary.ContainsKey(columnHeaders[colIndex]))
                            {
                                variableName = ProlinkVariableMapping.MappingDictonary[columnHeaders[colIndex]];
                            }
                            else
                            {
                                // Example: Flow Range Value (kg/s) becomes Flow Range Value for
                                // lookup, and splitting on parentheses gives Flow Range Value with
                                // a trailing space and kg/s, the latter becoming the unit label.
                                columnHeader = Regex.Replace(columnHeaders[colIndex], @" ?\(.*?\)", string.Empty);
                                splittedHeaders = columnHeaders[colIndex].Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
                                if (!string.IsNullOrEmpty(columnHeader))
                                {
                                    if (ProlinkVariableMapping.MappingDictonary.ContainsKey(columnHeader))
                                    {
                                        variableName = ProlinkVariableMapping.MappingDictonary[columnHeader];
                                    }
                                    else
                                    {
                                        log.Debug("HistLogFileParser : ProcessHeadders " + string.Format("{0} definition not found in ProLink Mapping dictonary", columnHeader));
                                        // Unmapped names fall back to the header with every
                                        // character other than letters, digits, underscore and dot
                                        // removed, so Flow Range Value becomes FlowRangeValue.
                                        variableName = Regex.Replace(columnHeader, "[^a-zA-Z0-9_.]+", "", RegexOptions.Compiled);
                                    }
                                }
                                
                            }                            

                            // A header that yields no name leaves its position without an entry;
                            // ProcessPVRow's lookup for it then fails, is logged and marks the
                            // file as erroneous.
                            if (!string.IsNullOrEmpty(variableName))
                            {
                                _ColumnIndex[colIndex] = variableName;
                                // The first unit seen for a variable is kept; later headers do not
                                // overwrite it.
                                if (!BulkInsert.UnitLabelMapping.ContainsKey(variableName) && splittedHeaders.Count() > 1)
                                {
                                    BulkInsert.UnitLabelMapping[variableName] = splittedHeaders[1];
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IsErrorInFile = true;
                log.Error("HistLogFileParser :: ProcessHeadders : Exception Occured" + ex);
            }
        } 
#endregion Process Headers

        /// <summary>
        /// Collects the MetaData information and stores in the DB
        /// </summary>
        /// <param name="MetaData"></param>
        private void CollectMetaDataInformation(string MetaData)
        {
            string WholeMetaData = MetaData;
            try
            {
                string[] tagData = null;
                string[] splitData = null;
                WholeMetaData = WholeMetaData.Trim();
                if (WholeMetaData.StartsWith("TAG:"))
                {
                    // Regex.Split returns captured groups as elements, so index 1 is the word
                    // after UID:. Example: TAG:T1 UID:ABC SW:12 splits into the prefix, ABC, 12
                    // and an empty rest, and ABC becomes DeviceID.
                    string[] tageName = Regex.Split(WholeMetaData, "UID:([\\w]+)\\s+SW:([\\w]+)\\s*.*");
                    if (tageName != null && tageName.Length > 1)
                    {
                        BulkInsert.DeviceID = tageName[1];
                    }

                    if (WholeMetaData.Contains("Model:"))
                    {
                        string notAvailable = this.ResourceProvider.GetString("NotAvailable");
                        // Everything after Model: is split further; which pattern applies depends
                        // on whether a DST part is present.
                        tagData = Regex.Split(WholeMetaData, "Model:");
                        if (tagData != null && tagData.Length > 1)
                        {
                            if ((tagData[1].Contains("DST")) && (tagData[1].Contains("SM")) && (tagData)[1].Contains("SSN"))
                            {
                                // Example: M1 DST:X SM:S1 SSN:N1 TSN:T1 gives M1 with a trailing
                                // space, :X, S1, N1, T1 and an empty tail; the DST group keeps its
                                // leading colon, removed below.
                                splitData = Regex.Split(tagData[1], "DST(.+)\\s+SM:(.+)\\s+SSN:(.+)\\s+TSN:(.+)\\s*");
                                if (splitData != null && splitData.Length > 0)
                                {
                                    // Takes the text after the first colon and trims it, so :X
                                    // becomes X.
                                    int dstIndex = splitData[1].IndexOf(":") + 1;
                                    splitData[1] = splitData[1].Substring(dstIndex, splitData[1].Length - dstIndex).Trim();
                                    if (splitData.Length > 3)
                                    {
                                        string dst = string.Empty;
                                        // The model is kept only if it starts with a letter or
                                        // digit, has at least three characters and ends with
                                        // whitespace, as the text before DST does; it is stored
                                        // with that trailing space. Anything else becomes the
                                        // localized NotAvailable text.
                                        BulkInsert.DeviceModel = Regex.IsMatch(splitData[0], @"^[a-zA-Z0-9](.+)\s$") ? splitData[0] : notAvailable;
                                        // Fields containing N/A are replaced by the localized
                                        // NotAvailable text.
                                        dst = splitData[1].Contains(@"N/A") ? notAvailable : splitData[1];
                                        // One time-zone entry is added per TAG line carrying a DST
                                        // part, so TimeZones can hold several.
                                        BulkInsert.TimeZones.Add(dst);
                                        BulkInsert.SensorModel = splitData[2].Contains(@"N/A") ? notAvailable : splitData[2];
                                        BulkInsert.SensorSerialNumber = splitData[3].Contains(@"N/A") ? notAvailable : splitData[3];

                                    }
                                }
                            }
                            else if ((tagData[1].Contains("SM")) && (tagData[1].Contains("SSN")) && (!(tagData[1].Contains("DST"))))
                            {
                                // Without DST the split elements are the model prefix, SM, SSN and
                                // TSN.
                                splitData = Regex.Split(tagData[1], "SM:(.+)\\s+SSN:(.+)\\s+TSN:(.+)\\s*");
                                if (splitData != null && splitData.Length > 2)
                                {
                                    BulkInsert.DeviceModel = Regex.IsMatch(splitData[0], @"^[a-zA-Z0-9](.+)\s$") ? splitData[0] : notAvailable;
                                    BulkInsert.SensorModel = splitData[1].Contains(@"N/A") ? notAvailable : splitData[1];
                                    BulkInsert.SensorSerialNumber = splitData[2].Contains(@"N/A") ? notAvailable : splitData[2];                                   
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as text that does not fit the expected layout, is logged and
                // leaves BulkInsert values set before it in place.
                log.Error("HistLogFileParser() : CollectMetaDataInformation : Exception Occured " + ex);
            }
        }

  #region ProcessPVRow
        /// <summary>
        /// Processess the PV Row and stores in respective tables based on the Column Header
        /// </summary>
        /// <param name="parts"></param>
        private void ProcessPVRow(List<string> parts)
        {
            // Builds one dictionary per row by walking _ColumnIndex positions 0 to Count-1 and
            // reading parts at the same positions.
            Dictionary<string, string> dataValues = new Dictionary<string, string>();
            for (int colIndex = 0; colIndex < _ColumnIndex.Count; colIndex++)
            {
                try
                {
                    if (_ColumnIndex[colIndex] == "DateTime")
                    {
                        long dateTimeAsLong;
                        // DateTime is stored as whole seconds since 1970-01-01 with Kind ignored,
                        // so no time-zone conversion happens; a time 90.7 seconds after that
                        // midnight gives 90. A failed parse leaves DateTime.MinValue, giving
                        // -62135596800.
                        long.TryParse(Convert.ToString((long)_DateTime.Subtract(new DateTime(1970, 1, 1)).TotalSeconds), out dateTimeAsLong);
                        dataValues["DateTime"] = dateTimeAsLong.ToString();
                    }
                    else
                    {
                        // A duplicate mapped name keeps the value of the later column; a row
                        // shorter than the header throws here, which is logged per column without
                        // dropping the row.
                        dataValues[_ColumnIndex[colIndex]] = parts[colIndex];
                    }
                }
                catch (Exception ex)
                {
                    IsErrorInFile = true;
                    log.Error("HistLogFileParser : ProcessPVRow : Exception occured" + ex);
                }
            }
            // The row is added even if some columns failed.
            _ValuesList.Add(dataValues);

        }

        /// <summary>
        /// Gets the date and time from log entries
        /// </summary>
        /// <param name="parts"></param>
        /// <returns></returns>
        private DateTime GetDateTime(List<string> parts)
        {
            DateTime result = new DateTime(); ;

            // Normalizes a bare meridiem in parts[1]: from the first p onward the text is replaced
            // by PM. Example: 10:15 p.m. has no pm, so p.m. becomes PM giving 10:15 PM; the a
            // branch does the same for AM.
            if (parts.Count > 1 && !parts[1].ToLower().Contains("pm") && parts[1].ToLower().Contains("p"))
            {
                int indexPM = parts[1].ToLower().IndexOf("p");
                string splitString = parts[1].Substring(indexPM, parts[1].Length - indexPM);
                parts[1] = parts[1].Replace(splitString, "PM");
            }
            else if (parts.Count > 1 && !parts[1].ToLower().Contains("am") && parts[1].ToLower().Contains("a"))
            {
                int indexAM = parts[1].ToLower().IndexOf("a");
                string splitString2 = parts[1].Substring(indexAM, parts[1].Length - indexAM);
                parts[1] = parts[1].Replace(splitString2, "AM");
            }

            string textDateTime = string.Empty;

            if (parts.Count > 0)
            {
                if (_IsProLinkIIILogFile)
                {
                    // Separate date and time fields are joined with a space before parsing.
                    textDateTime = parts[0] + " " + parts[1];
                }
                else
                {
                    textDateTime = parts[0];
                }
                // The configured formats are tried on each row until one matches, after which the
                // pattern stays fixed for the file.
                if (string.IsNullOrEmpty(_DateTimePattern))
                {
                    GetOrUpdatePattern(textDateTime);
                }
            }
           
            try
            {
                if (!string.IsNullOrEmpty(_DateTimePattern))
                {
                    // On failure TryParseExact leaves result at DateTime.MinValue, which
                    // ProcessPVRow then stores; no fallback is tried once a pattern is set.
                    DateTime.TryParseExact(textDateTime, _DateTimePattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
                }
                else
                {
                    // A culture pattern that matches also fixes _DateTimePattern, so later rows
                    // take the exact branch above.
                    GetDateTimePattersFromAllCulture(textDateTime, ref result);
                    // result still equal to default(DateTime) means no culture pattern matched.
                    if (result == new DateTime())
                    {
                        DateTime.TryParse(textDateTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result);
                    }
                }
            }
            catch(Exception ex)
            {
                log.Error("HistLogFileParser :: GetDateTime : Exception Occured " + ex);
            }
            return result;
        }

        /// <summary>
        /// Updates the DateTime Pattern depending on the Test
        /// </summary>
        /// <param name="dateTime"></param>
        private void GetOrUpdatePattern(string dateTime)
        {
            DateTime dummyDT;
            // A missing app setting leaves _DateTimeFormats null, handled here as an empty list.
            foreach (string dtf in _DateTimeFormats ?? new string[0])
            {
                if (DateTime.TryParseExact(dateTime, dtf, CultureInfo.InvariantCulture, DateTimeStyles.None, out dummyDT))
                {
                    _DateTimePattern = dtf;
                    // FileTextFormat is set only if nothing set it before.
                    if (string.IsNullOrEmpty(DocumentModel.FileTextFormat))
                    {
                        DocumentModel.FileTextFormat = _DateTimePattern;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Get all the DateTime Pattern from culture and parse the Exact DateTime object
        /// </summary>
        /// <param name="dateTime">DateTime as string</param>
        /// <param name="result">DateTime object</param>
        public void GetDateTimePattersFromAllCulture(string dateTime, ref DateTime result)
        {
            // Collects every date/time pattern of every culture on each call; duplicates are kept
            // and tried in culture order.
            IEnumerable<string> culturePatterns = CultureInfo.GetCultures(CultureTypes.AllCultures).Cast<CultureInfo>()
                .Select(ct => ct.DateTimeFormat.GetAllDateTimePatterns())
                .SelectMany(x => x)
                .ToArray();

            foreach (string dateTimeFormat in culturePatterns)
            {
                // Each pattern is applied with the invariant culture, so culture-specific month or
                // AM/PM names do not match. A failed attempt resets result to default, so after a
                // full miss result is default(DateTime).
                if (DateTime.TryParseExact(dateTime, dateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                {
                    // Unlike GetOrUpdatePattern, this overwrites FileTextFormat unconditionally.
                    DocumentModel.FileTextFormat = _DateTimePattern = dateTimeFormat;
                    break;
                }
            }
        }
        #endregion ProcessPVRow
        public bool IsInvalidDate { get; set; }
    }
}
