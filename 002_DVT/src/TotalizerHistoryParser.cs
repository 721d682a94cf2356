/*
 * Parses comma-separated totalizer history files and loads their rows into SQLite through the
 * BulkInsert helper. Start launches a thread whose Run loop dequeues Meta items under a shared
 * lock and calls ProcessFile on each until the queue is empty, then sets IsCompleted. ProcessFile
 * reads line by line: a header line starting with F or TAG updates the device tags and ID, takes
 * the next line as metadata and units, and rebuilds the column map. Every other non-empty line
 * becomes a row keyed by those column names. The date pattern is found from the first timestamp
 * and reused, and all rows of a file are inserted in one call after it is read.
 */
using System;
using SOLRELIO.Common;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using NLog;
using SOLRELIO.Configuration;
using System.Text.RegularExpressions;
using System.Configuration;
using System.Globalization;
using System.Data.SQLite;
using System.Threading;
namespace DVT
{
    public class TotalizerHistoryParser : IParser
    {
        protected FDADeviceConfiguration _DeviceConfiguration;
        readonly NLog.Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Set by Run before each ProcessFile call; AddColumns reads its FileName to decide on the
        /// TotHist suffix.
        /// </summary>
        private Meta _CurrentMeta;
        private bool _IsVaildTotalizerData;
        public Mapping Gen5VariableMapping
        {
            get;
            set;
        }
        public IConfiguration DeviceConfiguration
        {
            get { return _DeviceConfiguration; }
            set
            {
                _DeviceConfiguration = value as FDADeviceConfiguration;
            }
        }
        #region  Privates
        /// <summary>
        /// Maps a column position in the CSV to its database column name; position 0 is always
        /// "DateTime".
        /// </summary>
        Dictionary<int, string> _ColumnIndex = new Dictionary<int, string>();
        /// <summary>
        /// One dictionary per data line, keyed by database column name, collected for the whole
        /// file and inserted at the end.
        /// </summary>
        List<Dictionary<string, string>> _ValuesList = new List<Dictionary<string, string>>();
        /// <summary>
        /// Keeps the last time zone read, so a metadata row that sets none leaves the previous
        /// value in place.
        /// </summary>
        private string _TimeZone = string.Empty;
        private readonly string[] _DateTimeFormats;
        private string _DateTimePattern = string.Empty;
        #endregion
        #region Constructor
        public TotalizerHistoryParser()
        {
            // The setting is a comma-separated list of exact date formats, tried in order; empty
            // entries are dropped, and if the setting is absent the array stays null.
            string formats = ConfigurationManager.AppSettings["ProLinkDateTimeFormat"];
            if (!string.IsNullOrEmpty(formats))
            {
                _DateTimeFormats = formats.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
            IsCompleted = false;
        }
        #endregion
        #region add column
        //Addting the Columns into collection based on the Units collected as compound index.
        private void AddColumns(string[] columnsRow, string[] unitsRow)
        {
            // Each header line rebuilds the map, so data lines always use the most recent header's
            // layout.
            _ColumnIndex.Clear();
            for (int i = 0; i < columnsRow.Count(); i++)
            {
                if (i == 0)
                {
                    _ColumnIndex[i] = "DateTime";
                    continue;
                }
                string _columnKey = columnsRow[i].Trim();
                string _dBName = string.Empty;

                // A configured mapping wins; columns without one, other than those starting with
                // "s/", get a name derived from the header text, and "s/" columns are left with an
                // empty name.
                if (Gen5VariableMapping.MappingDictonary.ContainsKey(_columnKey))
                {
                    _dBName = Gen5VariableMapping.MappingDictonary[_columnKey];
                }
                else if (!_columnKey.ToLower().StartsWith("s/"))
                {
                    // The first pass drops a parenthesised part with its leading space and the
                    // second strips anything not alphanumeric or underscore, so "Mass Total (kg)"
                    // becomes "MassTotal".
                    _dBName = Regex.Replace(Regex.Replace(_columnKey, @" ?\(.*?\)", string.Empty), @"[^a-zA-Z0-9_]+", string.Empty, RegexOptions.Compiled);
                    log.Debug("TotalizerDataParser : AddColumns " + string.Format("{0} mapping missing", _columnKey));
                }
                // When the file name ends in TotHist or IsVaildTotalizerData is set, every name
                // gets the suffix, so an empty name becomes exactly "TotHist" and is rejected by
                // the next check.
                if ((_CurrentMeta.FileName.EndsWith("TotHist")) || (this.IsVaildTotalizerData))
                {
                    _dBName = _dBName + "TotHist";
                }
                if ((!string.IsNullOrEmpty(_dBName)) && (_dBName != "TotHist"))
                {
                    _ColumnIndex[i] = _dBName;
                    // Only the first unit seen for a column is kept; later headers with a
                    // different unit for the same name do not overwrite it.
                    if (!BulkInsert.UnitLabelMapping.ContainsKey(_dBName))
                    {
                        BulkInsert.UnitLabelMapping[_dBName] = unitsRow[i];
                    }
                }
            }
        }
        #endregion

        #region DateTime


        /// <summary>
        /// Converts a date time string to datetime.
        /// </summary>
        private DateTime ConvertToDateTime(string dateTime)
        {
            DateTime date = new DateTime();
            try
            {
                // With a detected pattern only an exact invariant-culture parse is tried; if it
                // fails, date is left at DateTime.MinValue.
                if (!string.IsNullOrEmpty(_DateTimePattern))
                {
                    DateTime.TryParseExact(dateTime, _DateTimePattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
                }
                else if (date == DateTime.MinValue)
                {
                    DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date);
                }
               
            }
            catch (Exception error)
            {
                log.Error("TotalizerHistoryParser :: ConvertToDateTime : Exception Occured " + error);
            }
            return date;
        }

        /// <summary>
        ///Converts a date time string to sqlite time.
        /// </summary> 
        private long DateTimeSQLite(string dateTime)
        {
            try
            {
               
                // The pattern is detected once, from the first timestamp, and kept for all later
                // lines and files handled by this parser instance.
                if (string.IsNullOrEmpty(_DateTimePattern))
                {
                    GetOrUpdatePattern(dateTime);
                }
                DateTime date = ConvertToDateTime(dateTime);
                long sqliteTime;
                // Counts whole seconds since 1970-01-01 with no time zone adjustment, so
                // "2020-01-01 00:00:00" gives 1577836800.
                long.TryParse(Convert.ToString((long)date.Subtract(new DateTime(1970, 1, 1)).TotalSeconds), out sqliteTime);
                return sqliteTime;
            }
            catch (Exception error)
            {
                // Any exception here ends up as a stored timestamp of 0.
                log.Error("TotalizerHistoryParser :: DateTimeSQLite : Exception Occured" + error.Message);
                return 0;
            }
        }

        private void GetOrUpdatePattern(string dateTime)
        {
            DateTime date;
            // The first configured format that matches exactly becomes the pattern; if none match,
            // the pattern stays empty and ConvertToDateTime falls back to a general parse.
            foreach (var pattern in _DateTimeFormats ?? new string[0])
            {
                if(DateTime.TryParseExact(dateTime, pattern, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out date))
                {
                    _DateTimePattern = pattern;
                    // The document keeps the first pattern detected across all files and is not
                    // overwritten by later ones.
                    if (string.IsNullOrEmpty(DocumentModel.FileTextFormat))
                    {
                        DocumentModel.FileTextFormat = _DateTimePattern;
                    }
                    break;

                }
            }
        }
        #endregion

        #region row
        //Adding the rows based on columns values.
        private void AddRowTable(string[] values)
        {
            // Values are taken by position from the split line; the DateTime column is stored as
            // Unix seconds in text form, the others as the raw field text.
            var row = new Dictionary<string, string>();
            foreach (int i in _ColumnIndex.Keys)
            {
                if (_ColumnIndex[i] == "DateTime")
                {
                    row[_ColumnIndex[i]] = DateTimeSQLite(values[i]).ToString();
                }
                else
                {
                    row[_ColumnIndex[i]] = values[i];
                }
            }
            _ValuesList.Add(row);
        }
        #endregion



        #region Main Processing Funciton
        //Main Function where the totalizer data is processed.
        public void ProcessFile(string filePath)
        {
            FileStream _FileStream = null;
            try
            {
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing; if opening fails nothing is inserted for this file.
                _FileStream = File.Open(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            }
            catch (Exception error)
            {
                log.Error("TotalizerHistoryParser : ProcessFile " + error.Message);
                return;
            }
            // Fresh collections per file keep rows and columns from a previous file out of this
            // insert.
            _ValuesList = new List<Dictionary<string, string>>();
            _ColumnIndex = new Dictionary<int, string>();
            using (var reader = new StreamReader(_FileStream, Encoding.Default))
            {
                while (reader.Peek() != -1)
                {
                    string line = reader.ReadLine();
                    if (string.IsNullOrEmpty(line))
                    {
                        continue;
                    }
                    string[] columnsRow = line.Split(new char[] { ',' });
                    if (columnsRow.Length == 0)
                    {
                        continue;
                    }
                    // Lines stamped at the Unix epoch are skipped and never stored.
                    if (columnsRow[0].Contains("01/JAN/1970"))
                    {
                        continue;
                    }
                    if ((columnsRow.Length != 0) && columnsRow[0].Trim().StartsWith("F"))
                    {
                        //Modified the second valiue from 1 to 2 as now the Meters is showing 2nd element as Tag ID.
                        string[] tagcatvalue = Regex.Split(columnsRow[0].Trim(), @"(\w+)\s+TAG:(.+)\s+UID:([\w]+)\s+SW:([\w]+)\s*.*");
                        string tag = string.Empty;
                        if (tagcatvalue.Length > 2)
                        {
                            tag = tagcatvalue[2];
                        }
                        if (!string.IsNullOrEmpty(tag) && (!BulkInsert.DeviceTags.Contains(tag)))
                        {
                            BulkInsert.DeviceTags.Add(tag);
                        }
                        if (tagcatvalue.Count() > 2 && (columnsRow[0].Trim().StartsWith("F")))
                        {
                            BulkInsert.DeviceID = tagcatvalue[3];
                        }
                        // The line after a header is consumed here as the metadata and units row,
                        // so it is never treated as data.
                        string[] secondRow = (reader.ReadLine() ?? string.Empty).Split(new char[] { ',' });
                        try
                        {
                            CollectMetaDataInformation(secondRow);
                        }
                        catch
                        {
                            log.Debug("TotalizerHistoryParser:  error while processing CreateMetaDataAndColumn" );
                        }
                        try
                        {
                            AddColumns(columnsRow, secondRow);
                        }
                        catch (Exception error)
                        {
                            log.Debug("TotalizerHistoryParser:  error while processing AddColumns " + error.Message);
                        }
                        // Columns are created before any data rows of this header reach the
                        // insert.
                        BulkInsert.CreateColumnsIfNotExits(_ColumnIndex);
                    }
                    else if ((columnsRow.Length != 0) && columnsRow[0].Trim().StartsWith("TAG"))
                    {
                        // Without the leading word the groups shift by one: item 1 is the tag,
                        // item 2 the UID used as DeviceID; this branch adds nothing to DeviceTags.
                        string[] tagvalue = Regex.Split(columnsRow[0].Trim(), @"TAG:(.+)\s+UID:([\w]+)\s+SW:([\w]+)\s*.*");
                        if (tagvalue.Count() > 1)
                        {
                            BulkInsert.DeviceID = tagvalue[2];
                        }
                        string[] secondRow = (reader.ReadLine() ?? string.Empty).Split(new char[] { ',' });
                        try
                        {
                            CollectMetaDataInformation(secondRow);
                        }
                        catch
                        {
                            log.Debug("TotalizerHistoryParser:  error while processing CreateMetaDataAndColumn");
                        }
                        try
                        {
                            AddColumns(columnsRow, secondRow);
                        }
                        catch (Exception error)
                        {
                            log.Debug("TotalizerHistoryParser:  error while processing AddColumns " + error.Message);
                        }
                        BulkInsert.CreateColumnsIfNotExits(_ColumnIndex);
                    }
                    else
                    {
                        //Once the columns like ("Date & Time,..") then below condition will be executed.
                        if ((columnsRow.Length != 0) && columnsRow[0] != string.Empty)
                        {
                            //Adding the values to the rows, based on the columns info.
                            try
                            {
                                // A line that fails to convert is logged and dropped; the rest of
                                // the file continues.
                                AddRowTable(columnsRow);
                            }
                            catch
                            {
                                log.Error("FastDataParser Processfile AddRowTable");
                            }
                        }
                        else if ((columnsRow.Length != 0) && columnsRow[0] == string.Empty)
                        {
                            log.Error("TotalizerHistoryParser : ProcessFile Date is Empty while processing columns " );
                        }
                    }
                }
                reader.Close();
                reader.Dispose();
                _FileStream.Close();
                _FileStream.Dispose();
                _FileStream = null;
            }
            try
            {
                // All rows of the file go in one call using the column map of the last header
                // read.
                BulkInsert.Insert(_ColumnIndex, _ValuesList, Path.GetFileName(filePath));
            }
            catch (Exception error)
            {
                log.Error("TotalizerHistoryParser : ProcessFile " + error.Message);
                IsErrorInFile = true;
            }
            
            _ValuesList = null;
            _ColumnIndex = null;
        }
        #endregion

        #region Custom Functions
        //Sensor Model,Serial Number & time zone
        private void CollectMetaDataInformation(string[] secondRow)
        {
            // When both SM and SN appear, the time zone is the text from index 7 up to two
            // characters before "SM": for "abcdefgZONE SM:M1 SN:42", "SM" is at 12 and
            // Substring(7, 4) gives "ZONE".
            if (secondRow.Length !=0 && secondRow[0].Contains("SM") && secondRow[0].Contains("SN"))
            {
                int lastIndex = secondRow[0].IndexOf("SM");
                if (secondRow.Length != 0 && secondRow[0].Length > 7)
                {
                    _TimeZone = secondRow[0].Substring(7, lastIndex - 8);
                }
                // Split returns the prefix, the model, the serial and a trailing empty item, so
                // "M1" and "42" in the example above.
                string[] valuesCondition = Regex.Split(secondRow[0], @"SM:(.+)\s+SN:(.+)\s*");
                if (valuesCondition.Count() > 1)
                {
                    BulkInsert.SensorModel = valuesCondition[1];
                }
                if (valuesCondition.Count() > 2)
                {
                    BulkInsert.SensorSerialNumber = valuesCondition[2];
                }
            }

            else if (secondRow[0].Length > 7)
            {
                _TimeZone = secondRow[0].Substring(7);
            }
            // Time zones are trimmed and each is recorded only once.
            if (!string.IsNullOrEmpty(_TimeZone) && (!BulkInsert.TimeZones.Contains(_TimeZone.Trim())))
            {
                BulkInsert.TimeZones.Add(_TimeZone.Trim());
            }




        }
        #endregion

        #region IParser Members
        public Document DocumentModel { get; set; }
        public bool IsErrorInFile { get; set; }
        public Queue<Meta> MetaQueue { get; set; }
        public bool IsCompleted { get; set; }
        public SQLiteConnection DBConnection { get; set; }
        /// <summary>
        /// The lock is static, so all instances of this parser serialize on it and parsers sharing
        /// one MetaQueue never take the same item.
        /// </summary>
        private static object _Lock = new object();
        // returns next operation(meta data) from the list of operation to be performed, Specified by queueue Index 
        public Meta getNext()
        {


            lock (_Lock)
            {
                try
                {
                    // An empty queue returns null, which ends the Run loop.
                    if (MetaQueue.Count > 0)
                    {
                        return MetaQueue.Dequeue();
                    }
                }
                catch (Exception error)
                {
                    log.Error("TotalizerHistoryParser : getNext() : Exception Occured" + error);
                }
            }


            return null;


        }

        public Thread _Thread { get; set; }
        public void Start()
        {
            // Each call starts a new thread running Run against the same queue.
            _Thread = new Thread(new ThreadStart(Run));
            _Thread.Start();
        }
        protected void Run()
        {
            while (true)
            {
                _CurrentMeta = getNext();
                if (_CurrentMeta == null)
                {
                    break;
                }
                _CurrentMeta.StartTime = System.DateTime.Now;
                ProcessFile(_CurrentMeta.FilePath);
                _CurrentMeta.EndTime = System.DateTime.Now;
                OnFileProcessingCompleted(new FileParseCompletEventArgs(_CurrentMeta.FileName));
            }
            // Set only after the queue is drained; completion of single files is signalled through
            // the event instead.
            IsCompleted = true;
        }

        public SQLiteBulkInsert BulkInsert { get; set; }
        #endregion

        #region IParser Events


        public event EventHandler<FileParseCompletEventArgs> RaiseFileParingCompleted;
        protected virtual void OnFileProcessingCompleted(FileParseCompletEventArgs e)
        {
            var handler = RaiseFileParingCompleted;
            if (handler != null)
            {
                // The message is only stamped when someone is subscribed; TimeTakenToParse
                // receives the file's end time.
                e.Message += String.Format(" at {0}", DateTime.Now.ToString());
                e.TimeTakenToParse = _CurrentMeta.EndTime;
                handler(this, e);
            }
        }

        public bool IsInvalidDate { get; set; }

        /// <summary>
        /// When true, AddColumns suffixes every column name with TotHist whatever the file name.
        /// </summary>
        public bool IsVaildTotalizerData
        {
            get
            {
                return _IsVaildTotalizerData;

            }
            set
            {
                _IsVaildTotalizerData = value;
            }
        }
        #endregion
    }
}
