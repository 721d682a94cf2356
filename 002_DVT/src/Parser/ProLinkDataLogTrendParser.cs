/*
 * Parses delimited trend-log exports one file at a time on a background thread and loads their
 * rows into SQLite through BulkInsert. Run dequeues Meta entries under a lock. For each file,
 * ProcessFile first lets HasValidFileContent find the column separator, then reads every line: a
 * TAG: row and the line after it define columns and units, and each data row becomes a dictionary
 * whose first column is converted to seconds since 1970. Every kept line is also mirrored into a
 * tab-separated buffer, which is written to a recalc file for Excel-sourced documents. MetaQueue,
 * BulkInsert, DocumentModel and ProlinkVariableMapping are dereferenced without null checks, so
 * they must be set before Start.
 */
using NLog;
using SOLRELIO.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SOLRELIO.Common;
using System.IO;
using System.Text.RegularExpressions;
using SOLRELIO.Configuration;
using System.Threading;
using System.Globalization;
using System.Configuration;


namespace DVT.Parser
{

    public class ProLinkDataLogTrendParser : IParser
    {
        #region Members

        private readonly NLog.Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// AddColumns looks up each header text in MappingDictonary to get the column name;
        /// unmapped headers are sanitised instead.
        /// </summary>
        public DVT.Mapping ProlinkVariableMapping { get; set; }

        /// <summary>
        /// Holds a value only when DeviceConfiguration is assigned an FDADeviceConfiguration; any
        /// other type leaves it null because the setter uses an as-cast.
        /// </summary>
        protected FDADeviceConfiguration _DeviceConfiguration;

        /// <summary>
        /// columns to be inserted in CSV file
        /// </summary>
        private Dictionary<int, string> _ColumnIndex = new Dictionary<int, string>();

        /// <summary>
        /// Row to be inserted in CSV file
        /// </summary>
        private List<Dictionary<string, string>> _ValuesList = new List<Dictionary<string, string>>();

        /// <summary>
        /// It stores the DateTime Discovered 
        /// </summary>
        private string _DateTimePattern = string.Empty;

        /// <summary>
        /// Set to true when ProcessFile catches an exception. Nothing here resets it, so it stays
        /// true for every later file handled by the same instance.
        /// </summary>
        public bool IsErrorInFile { get; set; }

        // Possible Date time formats
        private readonly string[] _DateTimeFormats;

        /// <summary>
        /// Run overwrites this from each Meta before processing. ProcessFile replaces it only when
        /// the document has not been renamed.
        /// </summary>
        public string RecalcFilePath = string.Empty;

        /// <summary>
        /// Collects a quoted, tab-separated copy of each kept line of the current file; it is
        /// cleared at the start and end of every file.
        /// </summary>
        private readonly StringBuilder logDataBuilder = new StringBuilder();

        /// <summary>
        /// Replacement first-column values indexed by physical line number; they are used only for
        /// Excel-sourced documents.
        /// </summary>
        private List<string> EstimatedSeconds = new List<string>();

        /// <summary>
        /// Serialises dequeues in getNext, so concurrent callers never take the same Meta.
        /// </summary>
        private readonly object _Lock = new object();

        #endregion

        /// <summary>
        /// Reads a comma-separated list of exact date formats from the ProLinkDateTimeFormat app
        /// setting and drops empty entries. If the setting is missing or blank, _DateTimeFormats
        /// stays null, and GetOrUpdatePattern then loops over an empty array.
        /// </summary>
        public ProLinkDataLogTrendParser()
        {
            string dateTimeFormats = ConfigurationManager.AppSettings["ProLinkDateTimeFormat"];

            if (!string.IsNullOrEmpty(dateTimeFormats))
            {
                _DateTimeFormats = dateTimeFormats.Trim().Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);   
            }

            IsCompleted = false;
        }

        #region Properties


        /// <summary>
        /// Raised once per dequeued file from the worker thread, whether or not parsing succeeded,
        /// so handlers run off the UI thread.
        /// </summary>
        public event EventHandler<FileParseCompletEventArgs> RaiseFileParingCompleted;

        #region IParser Members

        /// <summary>
        /// Internal Configuration
        /// </summary>
        public IConfiguration DeviceConfiguration
        {
            get { return _DeviceConfiguration; }
            set { _DeviceConfiguration = value as FDADeviceConfiguration; }
        }

        /// <summary>
        /// Supplies IsFileFromExcel, CalcMissingSecFile, IsFileRenamed, SaveDirPath and
        /// FileTextFormat. FileTextFormat also caches the discovered date pattern across files.
        /// </summary>
        public Document DocumentModel { get; set; }

        /// <summary>
        /// Meta data to be parsed
        /// </summary>
        public Queue<Meta> MetaQueue { get; set; }


        /// <summary>
        /// BIT Set if file is Data Log Trend type
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// SQLite Db Connection
        /// </summary>
        public System.Data.SQLite.SQLiteConnection DBConnection { get; set; }

        /// <summary>
        /// Receives column definitions, device metadata, unit labels and, at the end of each file,
        /// all parsed rows.
        /// </summary>
        public SQLiteBulkInsert BulkInsert { get; set; }

        /// <summary>
        /// Multilingual Support
        /// </summary>
        public IResourceProvider ResourceProvider { get; set; }

        #endregion

        /// <summary>
        /// Determines whether [is invalid date].
        /// </summary>
        /// <value><c>true</c> if [is invalid date]; otherwise, <c>false</c>.</value>
        public bool IsInvalidDate { get; set; }

        /// <summary>
        /// Called when [file processing completed].
        /// </summary>
        /// <param name="e">The <see cref="FileParseCompletEventArgs"/> instance containing the event data.</param>
        protected virtual void OnFileProcessingCompleted(FileParseCompletEventArgs e)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe between the null
            // check and the call from causing a null reference.
            EventHandler<FileParseCompletEventArgs> handler = RaiseFileParingCompleted;
            if (handler != null)
            {
                // Mutates the caller's event args by appending " at " and the current local time
                // to Message.
                e.Message += string.Format(" at {0}", DateTime.Now.ToString());
                        handler.Invoke(this, e);
                    }
        }

        #endregion

        #region Methods

       /// <summary>
        /// Started this instance.
        /// </summary>
        public void Start()
        {
            // Returns at once; callers learn of progress from RaiseFileParingCompleted and of
            // completion from IsCompleted.
            _Thread = new Thread(Run);
            _Thread.Start();
        }

        /// <summary>
        /// Gets the _ thread.
        /// </summary>
        /// <value>The _ thread.</value>
        public Thread _Thread { get; set; }

        /// <summary>
        /// Runs this instance.
        /// </summary>
        protected void Run()
        {
            while (true)
            {
                // getNext returns null both when the queue is empty and when dequeuing throws, and
                // either case ends the loop.
                Meta _Meta = getNext();
                if (_Meta == null)
                {
                    break;
                }
                _Meta.StartTime = DateTime.Now;
               // Per-file state is copied from the Meta before ProcessFile, because ProcessFile
               // reads these fields instead of taking parameters.
               EstimatedSeconds = _Meta.EstimatedSecondsList;
                RecalcFilePath = _Meta.RecalcFilePath;
                ProcessFile(_Meta.FilePath);
                _Meta.EndTime = DateTime.Now;

                // Raised even after ProcessFile has logged an exception; IsErrorInFile is the only
                // failure signal.
                OnFileProcessingCompleted(new FileParseCompletEventArgs(_Meta.FileName));
            }

            IsCompleted = true;
        }

        /// <summary>
        /// Gets the next.
        /// </summary>
        /// <returns></returns>
        public Meta getNext()
        {
            // If MetaQueue is null, the resulting exception is caught and logged and null is
            // returned, so Run finishes without processing anything.
            lock (_Lock)
            {
                try
                {
                    if (MetaQueue.Count > 0)
                    {
                        return MetaQueue.Dequeue();
               }
                }
                catch (Exception e)
            {
                    log.Error("ProLinkDataLogTrendParser :: getNext() : Exception occured " + e);
                }
            }
            return null;
        }

        /// <summary>
        /// Processes the given Data Log Trend file
        /// </summary>
        /// <param name="filePath">File Path to be processed</param>
        public void ProcessFile(string filePath)
        {
            string columnSeparator = string.Empty;
            FileStream fileStream = null;
            FileStream fileStreamReadingContent = null;

            try
            {
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                if (fileStream == null)
                {
                    log.Error("ProLinkDataLogTrendParser : ProcessFile() : File stream is null cannot be processed further for parsing");
                    return;
                }
                // HasValidFileContent consumes and closes fileStream, which is why a second stream
                // is opened below. When no separator is found, columnSeparator stays empty and
                // indexing [0] throws; the catch at the end then marks the file as an error.
                HasValidFileContent(filePath, fileStream, out columnSeparator);

                char separator = Convert.ToChar(columnSeparator[0]);
                // These are reset here because the previous file left them set to null after its
                // insert.
                _ValuesList = new List<Dictionary<string, string>>();
                _ColumnIndex = new Dictionary<int, string>();
                logDataBuilder.Clear();

                fileStreamReadingContent = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                using (StreamReader reader = new StreamReader(fileStreamReadingContent, Encoding.Default))
                {
                    // Counts every physical line, including the units line read inside the loop,
                    // so it stays aligned with EstimatedSeconds indices.
                    int rowCounts = 0;
                    while (reader.Peek() != -1)
                    {
                        // All double quotes are stripped and the line is trimmed before splitting.
                        string dataRow = reader.ReadLine().Replace("\"", string.Empty).Trim();
                        string[] fileParts = dataRow.Split(new[] { separator });

                        // Only Store Rows
                        if (dataRow.Length == 0 ||  dataRow.Contains(DataVizStringConstants.TrendExport))
                        {
                            // Blank lines and title lines go to the recalc buffer only. An empty
                            // line splits into one empty field and is written as two quote marks,
                            // a tab and a newline.
                            WritetoCSVFile(fileParts.ToList());
                            rowCounts++;
                            continue;
                        }

                        if (fileParts.Length == 0)
                        {
                            rowCounts++;
                            continue;
                        }

                        // Meta Information
                        if (fileParts.Length > 1)
                        {
                            // The header row is the one whose first field contains TAG:. That
                            // first field carries the device metadata, and the remaining fields
                            // are variable names.
                            if (fileParts.Length > 1 && fileParts[0].Trim().Contains(MetadataConstants.TAG))
                            {
                                WritetoCSVFile(fileParts.ToList());

                                CollectMetaDataInformation(fileParts[0]);
                                // The line after the header is consumed as the units row. At end
                                // of file it becomes a single empty field, so unit lookups in
                                // AddColumns fail per column and are logged. rowCounts is bumped
                                // for this extra line.
                                string[] unitsRow = (reader.ReadLine() ?? String.Empty).Replace("\"", String.Empty).Trim().Split(new[] { separator });
                                rowCounts++;

                                // Parse Columns and Units
                                AddColumns(fileParts, unitsRow);
                                // Ensures the table has every column named in _ColumnIndex before
                                // rows are collected.
                                BulkInsert.CreateColumnsIfNotExits(_ColumnIndex);
                            }
                            else if (fileParts.Length > 1 && fileParts[0] != string.Empty)
                            {
                                // Append Estimated elapsed seconds
                                if (DocumentModel.IsFileFromExcel && EstimatedSeconds != null && rowCounts < EstimatedSeconds.Count)
                                {
                                    fileParts[0] = EstimatedSeconds[rowCounts];
                                }

                                // If no header row has been seen yet, _ColumnIndex is empty and an
                                // empty dictionary is added. A row with fewer fields than the
                                // header throws in AddRowTable, and the rest of the file is
                                // abandoned.
                                AddRowTable(fileParts);
                                WritetoCSVFile(fileParts.ToList());
                        }
                        else
                        {
                                // Rows with an empty first field are logged and dropped; they are
                                // not written to the buffer either.
                                log.Error("ProLinkDataLogTrendParser : ProcessFile() : Date is Empty while processing columns");
                            }
                        }
                        else
                        {
                            // Lines without a separator split into one field and are logged and
                            // dropped.
                            log.Error("ProLinkDataLogTrendParser : ProcessFile() : Date is Empty while processing columns ");
                        }
                        rowCounts++;
                    }
                    reader.Close();
                    reader.Dispose();
                    fileStreamReadingContent.Close();
                    fileStreamReadingContent.Dispose();
                }

                if (DocumentModel.IsFileFromExcel && DocumentModel.CalcMissingSecFile)
                {
                    if (!DocumentModel.IsFileRenamed)
                    {
                        // Builds the recalc path from SaveDirPath and the source name; for
                        // example, run1.txt becomes SaveDirPath\run1_recalc.csv. A renamed
                        // document keeps the path taken from Meta.
                        RecalcFilePath = DocumentModel.SaveDirPath + "\\" + Path.GetFileNameWithoutExtension(filePath) + "_recalc.csv";
                    }
                    // Overwrites any existing file and writes UTF-16 text; its content is
                    // tab-separated even though the default name ends in .csv.
                    using (var reader = new StreamWriter(RecalcFilePath, false, Encoding.Unicode))
                    {
                        reader.WriteLine(logDataBuilder);
                    }
                }

                // All rows of the file are inserted in one call, tagged with the file name. An
                // exception earlier in the method skips this, so nothing from that file is
                // inserted.
                BulkInsert.Insert(_ColumnIndex, _ValuesList, Path.GetFileName(filePath));
                // Releases the per-file rows and columns; the next ProcessFile call recreates
                // them.
                _ValuesList = null;
                _ColumnIndex = null;
            logDataBuilder.Clear();

            }
            catch (Exception E)
            {
                log.Error("ProLinkDataLogTrendParser : ProcessFile : Exception Occured " + E);
                IsErrorInFile = true;
            }
        }


        /// <summary>
        /// Methods to write to local CSV File, used for temp
        /// </summary>
        /// <param name="FilePartsList"></param>
        public void WritetoCSVFile(List<string> FilePartsList)
        {
            // Wraps each item in double quotes and follows it with a tab; a null item yields only
            // the tab. For example, a and b become "a", tab, "b", tab, then a newline.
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
        /// Parses the first field of a TAG: row and fills BulkInsert's device ID, device model,
        /// time zone list, sensor model and sensor serial number. Any exception is logged and
        /// swallowed, so a malformed metadata line leaves those fields unchanged.
        /// </summary>
        private void CollectMetaDataInformation(string dataRows)
        {
            if (string.IsNullOrEmpty(dataRows))
            {
                return;
            }

            string tzname = string.Empty;
            dataRows = dataRows.Trim();
            string[] Model = null;
            string[] parts = null;

            try
            {
                // Scan Installation Settings and get All information from it
                // Use Regex
                if (dataRows.StartsWith(MetadataConstants.TAG))
                {
                    // Regex.Split keeps captured groups. For example, "TAG: x UID:ABC SW:12 rest"
                    // splits into "TAG: x ", "ABC", "12" and "". A non-matching line returns one
                    // element, so DeviceID is left unchanged.
                    string[] uid = System.Text.RegularExpressions.Regex.Split(dataRows, "UID:([\\w]+)\\s+SW:([\\w]+)\\s*.*");
                    if (uid != null && uid.Length > 1)
                    {
                        BulkInsert.DeviceID = uid[1];
                    }

                    // DST ON       SM: 4392-AA1403   SSN: N/A       TSN: 9001064
                    // DST OFF       SM: CFG USB       SSN: 25958    TSN: 4500040
                    // Model: 2700-AA1400   SM: 2700-AA1401  SSN: 3255700C  TSN: 9004722
                    if (dataRows.Contains(MetadataConstants.Model))
                    {
                        // This localized text replaces any field containing N/A and any device
                        // model that fails the format check.
                        string NA = ResourceProvider.GetString("NotAvailable");

                        // Model: contains no regex metacharacters, so this splits on the literal
                        // text, and Model[1] is everything after the first Model:.
                        Model = System.Text.RegularExpressions.Regex.Split(dataRows, MetadataConstants.Model);
                        if (Model != null && Model.Length > 1)
                        {
                            if (Model[1].Contains("DST") && Model[1].Contains("SM") && Model[1].Contains("SSN"))
                            {
                                // On a match, parts holds the model text, the DST group, SM, SSN,
                                // TSN and a trailing empty string. For " 2700 DST ON: UTC SM: A
                                // SSN: B TSN: C", the DST group is " ON: UTC", and trimming after
                                // its first colon gives "UTC". On no match, parts has one element,
                                // and reading parts[1] throws into the catch.
                                parts = System.Text.RegularExpressions.Regex.Split(Model[1], "DST(.+)\\s+SM:(.+)\\s+SSN:(.+)\\s+TSN:(.+)\\s*");
                                if (parts != null && parts.Length > 0)
                                {
                                    int timezoneindexlowerbound = parts[1].IndexOf(":") + 1;
                                    parts[1] = parts[1].Substring(timezoneindexlowerbound, (parts[1].Length - (timezoneindexlowerbound))).Trim();

                                    if (parts.Length > 3)
                                    {
                                        // The model text is kept only when it starts with a letter
                                        // or digit, has at least one more character and ends in
                                        // whitespace, for example "2700-AA1400 "; otherwise it
                                        // becomes the localized N/A text.
                                        BulkInsert.DeviceModel = System.Text.RegularExpressions.Regex.IsMatch(parts[0], "^[a-zA-Z0-9](.+)\\s$") ? parts[0] : NA;
                                        tzname = parts[1].Contains("N/A") ? NA : parts[1];
                                        // One entry is appended per matching metadata line, so
                                        // repeated headers add duplicate time zones.
                                        BulkInsert.TimeZones.Add(tzname);
                                        BulkInsert.SensorModel = parts[2].Contains("N/A") ? NA : parts[2];
                                        BulkInsert.SensorSerialNumber = parts[3].Contains("N/A") ? NA : parts[3];
                                    }
                                }
                            }
                            else if (Model[1].Contains(MetadataConstants.SM) && Model[1].Contains(MetadataConstants.SSN) && !Model[1].Contains(MetadataConstants.DST))
                            {
                                // Lines with SM and SSN but no DST split into model text, SM, SSN,
                                // TSN and a trailing empty string, so SensorModel and
                                // SensorSerialNumber come from parts[1] and parts[2].
                                parts = System.Text.RegularExpressions.Regex.Split(Model[1], "SM:(.+)\\s+SSN:(.+)\\s+TSN:(.+)\\s*");
                                if (parts != null && parts.Length > 2)
                                {
                                    BulkInsert.DeviceModel = System.Text.RegularExpressions.Regex.IsMatch(parts[0], "^[a-zA-Z0-9](.+)\\s$") ? parts[0] : NA;
                                    BulkInsert.SensorModel = parts[1].Contains("N/A") ? NA : parts[1];
                                    BulkInsert.SensorSerialNumber = parts[2].Contains("N/A") ? NA : parts[2];
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception E)
            {
                log.Error("ProLinkDataLogTrendParser() : CollectMetaDataInformation : Exception Occured" + E);
            }
        }

        /// <summary>
        /// Adds Row used for bulk inserstion
        /// </summary>
        /// <param name="values"></param>
        private void AddRowTable(string[] values)
        {
            // Keys are column names, so if two headers map to the same name, the later column's
            // value overwrites the earlier one in the row.
            Dictionary<string, string> _RowDictonary = new Dictionary<string, string>();
            foreach (int column in _ColumnIndex.Keys)
            {
                if (_ColumnIndex[column] == "DateTime")
                {
                    // The DateTime column is stored as a decimal string of seconds since 1970. A
                    // date that cannot be converted yields 0 if an exception occurs, or a large
                    // negative value if parsing silently fails.
                    _RowDictonary[_ColumnIndex[column]] = DateTimeSQLite(values[column]).ToString();
                }
                else
                {
                    _RowDictonary[_ColumnIndex[column]] = values[column];
                }
            }
            _ValuesList.Add(_RowDictonary);
        }


        /// <summary>
        /// Convert DateTime to SQLite DateTime 
        /// Number of seconds from 1970 1st Jan
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private long DateTimeSQLite(string dateTime)
        {
            try
            {
                // Pattern detection runs only while the document has no FileTextFormat. A new
                // instance whose document already has one skips this step, and ConvertToDateTime
                // then falls back to the all-culture search once before caching the pattern.
                if (string.IsNullOrEmpty(DocumentModel.FileTextFormat))
                {
                    GetOrUpdatePattern(dateTime);
                }
                DateTime result = ConvertToDateTime(dateTime);

                long sqliteDateTime;
                // Subtracts midnight on 1 January 1970 with no time zone adjustment and truncates
                // fractional seconds; for example, 2020-01-01 00:00:00 gives 1577836800. An
                // unparsed default date (year 1) gives -62135596800.
                long.TryParse(Convert.ToString((long)result.Subtract(new DateTime(1970, 1, 1)).TotalSeconds), out sqliteDateTime);
                return (sqliteDateTime);
            }
            catch (Exception E)
            {
                log.Error("ProLinkDataLogTrendParser :: DateTimeSQLite: Exception Occured: " + E);
                return 0;
            }
        }

        /// <summary>
        /// Parsing of DateTime for SQLite, incase the first parse fails then use settings to parse the data
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private DateTime ConvertToDateTime(string dateTime)
        {
            DateTime result = default(DateTime);
            try
            {
                // Once a pattern is known, only exact parsing is tried, and a failure returns the
                // default DateTime rather than throwing.
                if (!string.IsNullOrEmpty(_DateTimePattern))
                {
                    DateTime.TryParseExact(dateTime, _DateTimePattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
                }
                else
                {
                    GetDateTimePattersFromAllCulture(dateTime, ref result);

                    if (result == default(DateTime))
                    {
                        // A lenient invariant-culture parse is the last resort, used when no
                        // culture pattern matched exactly.
                        DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result);
                    }
                }
            }
            catch (Exception E)
            {
                log.Error("ProLinkDataLogTrendParser :: ConvertToDateTime : Exception Occured " + E);
            }
            return result;
        }

        /// <summary>
        /// Prepares the Date time pattern
        /// This method will help to update the pattern once and reuse
        /// If the Document has parsed pattern it will be used
        /// </summary>
        /// <param name="dateTime"></param>
        private void GetOrUpdatePattern(string dateTime)
        {
            // use the set of patterns to try and parse the first time, if fails the use Culture 
            foreach (string format in _DateTimeFormats ?? new string[0])
            {
                DateTime datetime;
                // The first configured format that parses wins, so list order decides ambiguous
                // dates; 01/02/2020 reads as 1 February if dd/MM/yyyy comes first. Both branches
                // stop at the first match, and the document's format is written only while it is
                // still empty.
                if (DateTime.TryParseExact(dateTime, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out datetime))
                {
                    _DateTimePattern = format;

                    if (string.IsNullOrEmpty(DocumentModel.FileTextFormat))
                    {
                        DocumentModel.FileTextFormat = _DateTimePattern;
                        break;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares Patterns based on all culture
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public void GetDateTimePattersFromAllCulture(string dateTime, ref DateTime result)
        {
            // Rebuilds a flat array of every pattern from every culture on each call; this runs
            // only while no pattern is known. Parsing always uses the invariant culture, so
            // patterns with localized month names match only English text.
            var dateTimePatters = CultureInfo.GetCultures(CultureTypes.AllCultures).Cast<CultureInfo>().Select(ct => ct.DateTimeFormat.GetAllDateTimePatterns()).SelectMany(x => x).ToArray();

            foreach (string format in dateTimePatters)
            {
                // result is passed by ref and reset to default by each failed attempt, so it ends
                // as default when nothing matches, which ConvertToDateTime checks.
                if (DateTime.TryParseExact(dateTime, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                {
                    DocumentModel.FileTextFormat = _DateTimePattern = format;
                    break;
                }
            }
        }

        /// <summary>
        /// Checks the file for type counter and totalizer file data log trend file 
        /// </summary>
        /// <param name="file_path"></param>
        /// <returns></returns>
        private void HasValidFileContent(string file_path, Stream fileStream, out string delimiter)
        {
            // The delimiter stays empty unless the file has a .csv extension and contains a line
            // longer than 4 characters that includes DateTime. Blank lines, title lines and TAG
            // lines (matched case-insensitively here) are skipped.
            delimiter = string.Empty;
            using (StreamReader sr = new StreamReader(fileStream))
            {
                while (sr.Peek() != -1)
                {
                    string contentLine = sr.ReadLine();

                    if (string.IsNullOrEmpty(contentLine) || contentLine.Length == 0 
                      || contentLine.Contains(DataVizStringConstants.TrendExport)
                      || contentLine.ToLower().Contains("tag:"))
                        continue;

                    if (contentLine.Length > 4)
                    {
                        if (contentLine.Contains("DateTime"))
                        {
                            if (new FileInfo(file_path).Extension.ToLower() == DataVizStringConstants.CSV)
                            {
                                // The separator is the character right after the first field,
                                // where fields are split on tab, comma, semicolon, colon or pipe;
                                // for "DateTime,Mass", the first field has length 8, so the
                                // separator is the comma. A line with none of these characters
                                // makes Substring throw.
                                int lengthDate = contentLine.Split('\t', ',', ';', ':', '|')[0].Length;
                                string possibleSeparator = contentLine.Substring(lengthDate, 1);
                                delimiter = possibleSeparator;
                                break;
                            }
                        }
                    }
                }
                // Closes the caller's stream as well, so it cannot be reused after this call.
                sr.Close();
                sr.Dispose();
                fileStream.Close();
                fileStream.Dispose();
            }
        }

        /// <summary>
        /// Add Columns
        /// Step 1: Try Mapping the variable file to the registry mapping file. Variable will be changed to 
        /// it's mapping value from the file
        /// Step 2: Otherwise remove bracketed text, spaces, symbols and anything else not 0-9 A-Z or _
        /// </summary>
        /// <param name="columnsRow">variable row of variable names</param>
        /// <param name="unitsRow">units row</param>
        private void AddColumns(string[] columnsRow, string[] unitsRow)
        {
            _ColumnIndex.Clear();
            // The header row was written to the buffer by ProcessFile just before this call, so
            // writing the units here keeps header then units in order.
            WritetoCSVFile(unitsRow.ToList());

            for (int column = 0; column < columnsRow.Count(); column++)
            {
                if (column == 0)
                {
                    // Column 0 is always named DateTime whatever the header says, and AddRowTable
                    // converts it by that name.
                    _ColumnIndex[column] = "DateTime";
                }
                else
                {
                    string variable = columnsRow[column];
                    string variableName = string.Empty;

                    // Data Log exports from the new ProLink have an additional column
                    // We need to identify such variables and process accordingly
                    if (ProlinkVariableMapping.MappingDictonary.ContainsKey(variable))
                    {
                        // Exact header text is looked up in the mapping first. Otherwise, unless
                        // the header starts with s/ in any case, parenthesised text and every
                        // character outside letters, digits and underscore are removed; for
                        // example, "Mass Flow (kg/s)" becomes "MassFlow". Headers starting with s/
                        // keep an empty name and are left out.
                        variableName = ProlinkVariableMapping.MappingDictonary[variable];
                    }
                    else if (!variable.ToLower().StartsWith("s/"))
                    {
                        // Remove * with Empty
                        variableName = Regex.Replace(Regex.Replace(variable, " ?\\(.*?\\)", string.Empty), @"[^a-zA-Z0-9_]+", string.Empty, RegexOptions.Compiled);
                        log.Debug("ProLinkDataLogTrendParser : AddColumns " + string.Format("{0} mapping missing", variable));
                    }

                    try
                    {
                        // Columns with empty names are never added to _ColumnIndex, so their
                        // values are dropped from every row.
                        if (!string.IsNullOrEmpty(variableName))
                        {
                            _ColumnIndex[column] = variableName;

                            // BulkInsert keeps UnitLabelMapping across files, so the first unit
                            // recorded for a name is kept. A short units row throws here after the
                            // column has already been indexed, leaving that column without a unit.
                            if (!BulkInsert.UnitLabelMapping.ContainsKey(variableName))
                            {
                                BulkInsert.UnitLabelMapping[variableName] = unitsRow[column];
                            }
                        }
                    }
                    catch (Exception E)
                    {
                        log.Error("ProLinkDataLogTrendParser :: AddColumns : Exception Occured : " + E);
                    }
                }
            }
        }

        #endregion
    }
}
