/*
 * Parses alarm-log text files, whose paths come from MetaQueue, into rows and writes them to the
 * AlarmLog table over a shared SQLite connection. Start runs Run on a new thread. Run takes files
 * from the queue one at a time, parses each one and raises RaiseFileParingCompleted after it. Each
 * file is read twice. DetectDeviceID first sets the device ID and picks one of two fixed-column
 * layouts. The main pass then sends header blocks to ProcessHeader, which updates the tag and time
 * zone, and slices every other line with ProcessData. A file's rows collect in
 * AlaramDataParserValues, are inserted in one transaction when the file ends, and the list is then
 * cleared.
 */
using System;
using System.Collections.Generic;
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using NLog;
using System.IO;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading;
using System.Data.SQLite;
namespace DVT
{
    public class AlaramLogDataParser : IParser
    {
        private readonly ILogger log = LogManager.GetCurrentClassLogger();
        protected FDADeviceConfiguration _DeviceConfiguration;
        /// <summary>
        /// Guards the check-and-dequeue in getNext; the lock belongs to this instance only.
        /// </summary>
        private readonly object _Lock = new object();
        /// <summary>
        /// The file being worked on. OnFileProcessingCompleted reads its EndTime, so it must stay
        /// set until that file's event has been raised.
        /// </summary>
        private Meta _CurrentMeta;
        /// <summary>
        /// Set by DetectDeviceID, or by ProcessHeader while it is still empty. It is never cleared
        /// between files, so once it is set ProcessHeader stops looking for a UID.
        /// </summary>
        private string _DeviceID = string.Empty;
        /// <summary>
        /// Copied onto every data row. It keeps the last header value seen, even one from an
        /// earlier file in the queue, until a header line replaces it.
        /// </summary>
        private string _TimeZone = string.Empty;
        private string _Tag = string.Empty;
        /// <summary>
        /// Column map for the standard layout: each key is a start offset and each value a width.
        /// ProcessData reads the entries in enumeration order as Name, Category, Action and Date.
        /// </summary>
        public Dictionary<int, int> Rules = new Dictionary<int, int>();
        /// <summary>
        /// Column map used instead of Rules when _Is4200device is set.
        /// </summary>
        public Dictionary<int, int> Rules4200 = new Dictionary<int, int>();
        /// <summary>
        /// Holds rows of the current file only; ProcessAlarmLogFile empties it after the insert.
        /// </summary>
        public List<AlaramLogTable> AlaramDataParserValues = new List<AlaramLogTable>();

        public IConfiguration DeviceConfiguration
        {
            get
            {
                return _DeviceConfiguration;
            }

            set
            {
                _DeviceConfiguration = value as FDADeviceConfiguration;
            }
        }

        /// <summary>
        /// Set to true when the database insert throws; nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool IsErrorInFile
        {
            get;
            set;
        }

        /// <summary>
        /// Must be assigned before Start. Run ends as soon as getNext finds the queue empty.
        /// </summary>
        public Queue<Meta> MetaQueue
        {
            get;
            set;
        }

        /// <summary>
        /// Set by Run after the queue is drained and the last completion event has fired.
        /// </summary>
        public bool IsCompleted
        {
            get;
            set;
        }

        /// <summary>
        /// ProcessAlarmLogFile locks on this object around the insert, which serialises it with
        /// other code that locks the same connection.
        /// </summary>
        public SQLiteConnection DBConnection
        {
            get;
            set;
        }
        public SQLiteBulkInsert BulkInsert
        {
            get;
            set;
        }

        public Thread _Thread
        {
            get;
            set;
        }

        public event EventHandler<FileParseCompletEventArgs> RaiseFileParingCompleted;

        /// <summary>
        /// The delegate is copied to a local before the null check, so a handler removed on another
        /// thread in between cannot lead to a null call. TimeTakenToParse receives the current
        /// file's EndTime, so this must run after Run has stamped EndTime.
        /// </summary>
        protected virtual void OnFileProcessingCompleted(FileParseCompletEventArgs e)
        {
            var handler = RaiseFileParingCompleted;

            if (handler != null)
            {

                e.Message += $" at {DateTime.Now.ToString()}";
                e.TimeTakenToParse = _CurrentMeta.EndTime;
                handler(this, e);
            }

        }

        /// <summary>
        /// Returns at once. The parsing happens on the new thread, and IsCompleted becomes true
        /// when that thread has finished the queue.
        /// </summary>
        public void Start()
        {
            _Thread = new Thread(Run);
            _Thread.Start();
        }

        /// <summary>
        /// The loop stops the first time the queue is empty. Files added after that point are not
        /// picked up by this thread.
        /// </summary>
        protected void Run()
        {
            MetaQueue = MetaQueue;
            while (true)
            {
                _CurrentMeta = getNext();
                if (_CurrentMeta == null)
                {
                    break;
                }
                // StartTime and EndTime enclose both the parsing and the database insert of the
                // file.
                _CurrentMeta.StartTime = DateTime.Now;
                ProcessAlarmLogFile(_CurrentMeta.FilePath);
                _CurrentMeta.EndTime = DateTime.Now;
                OnFileProcessingCompleted(new FileParseCompletEventArgs(_CurrentMeta.FileName));
            }
            IsCompleted = true;
        }

        /// <summary>
		/// Get the next entry in queue
		/// </summary>
		/// <returns></returns>
		public Meta getNext()
        {
            // If MetaQueue is null, the exception is logged and null is returned, which ends Run.
            lock (_Lock)
            {
                try
                {
                    if (MetaQueue.Count > 0)
                        return MetaQueue.Dequeue();
                }
                catch (Exception ex) { log.Error("AlaramLogDataParser : getNext() : Expection Occured" + ex); }
            }
            return null;
        }

        public bool IsInvalidDate
        {
            get;
            set;
        }


        /// <summary>
        /// The standard layout reaches column 79 (60 + 20). A data line shorter than 80 characters
        /// therefore makes Substring throw in ProcessData, and that line is dropped.
        /// </summary>
        public AlaramLogDataParser()

        {
            /*
             * 
             Name        40
             Category     3
             Action       9
             Date        20
             */
            Rules.Add(0, 40);
            Rules.Add(43, 3);
            Rules.Add(49, 9);
            Rules.Add(60, 20);

            /*
             * Offset-Length
             Name        40
             Category     4
             Action       9
             Date        20
             */
            Rules4200.Add(0, 40);
            // In this layout Category is four wide and Date starts at 59, so lines need at least
            // 79 characters (59 + 20).
            Rules4200.Add(43, 4);
            Rules4200.Add(49, 9);
            Rules4200.Add(59, 20);

        }

        /// <summary>
        /// DetectDeviceID runs before the main pass so that ProcessData uses the right column map
        /// for every line, including lines that come before any header block.
        /// </summary>
        public void ProcessAlarmLogFile(string filePath)
        {
            // Reset for each file so that one file's layout does not carry over to the next.
            _Is4200device = false;
            //Detect device identifier
            DetectDeviceID(filePath);
            using (var reader = new StreamReader(filePath, Encoding.Default))
            {
                while (reader.Peek() != -1)
                {
                    var line = reader.ReadLine();
                    if (!string.IsNullOrEmpty(line))
                    {
                        // A line made only of NUL characters splits into no entries and is
                        // skipped.
                        var split = line.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
                        if ((!string.IsNullOrEmpty(line)) && split.Any())
                        {
                            // A line starting with = or UID opens a header block. ProcessHeader
                            // reads on from the same reader, so the block's lines never reach
                            // ProcessData. Its result is discarded; what matters is the updated
                            // _Tag, _TimeZone and _DeviceID.
                            if (line.Trim().StartsWith("=") || line.Trim().StartsWith("UID"))
                            {
                                var decoderHeaderInformation = ProcessHeader(reader);
                            }
                            else
                            {
                                // ProcessData returns null for a line that does not fit the
                                // layout; such a line adds no row.
                                var itemValues = ProcessData(line);
                                if (itemValues != null)
                                {
                                    itemValues.Tag = _Tag;
                                    itemValues.TimeZone = _TimeZone;
                                    AlaramDataParserValues.Add(itemValues);
                                }                              
                            }
                        }
                    }
                }
            }
            // Clearing after the insert keeps this file's rows from being written again with the
            // next file.
            lock (DBConnection) InsertIntoAlaramLogTable();
            AlaramDataParserValues.Clear();
        }

        /// <summary>
        /// Every buffered row is inserted in one transaction, committed only after the last insert
        /// succeeds. On an exception the error is logged, IsErrorInFile is set, and the transaction
        /// is disposed uncommitted, which rolls back the file's rows.
        /// </summary>
        private void InsertIntoAlaramLogTable()
        { 
         var transaction = DBConnection.BeginTransaction();
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand("INSERT INTO AlarmLog (DateTime,Name,Category,Action,TimeZone,Tag) VALUES (@DateTime, @Name, @Category, @Action, @TimeZone, @Tag)", DBConnection))
                foreach (var row in AlaramDataParserValues)
                {
                    cmd.Parameters.AddWithValue("@DateTime", row.DataTime);
                    cmd.Parameters.AddWithValue("@Name", row.Name);
                    cmd.Parameters.AddWithValue("@Category", row.Category);
                    cmd.Parameters.AddWithValue("@Action", row.Action);
                    cmd.Parameters.AddWithValue("@TimeZone", row.TimeZone);
                    cmd.Parameters.AddWithValue("@Tag", row.Tag);
                    cmd.ExecuteNonQuery();

                }
                transaction.Commit();               
            }
            catch (Exception ex)
            {
                log.Error("AlarmLogDataParser : InsertIntoAlaramLogTable " + ex.Message);
                IsErrorInFile = true;
            }
            finally
            {
                if (transaction != null)
                    transaction.Dispose();
            }
        }

        private AlaramLogTable ProcessData(string data)
        {
            
            var alarmLogTable = new AlaramLogTable();
            try
            {
                // NULs become spaces instead of being removed, so the fixed offsets still line up;
                // Trim then strips them along with the padding.
                data = data.Replace("\0", " ");
                string[] itemValues = new string[4];

                int i = 0;
                // The flag picks the column map, and both maps fill itemValues in the same order.
                if (_Is4200device)
                {
                    foreach (var item in Rules4200)
                    {
                        itemValues[i] = data.Substring(item.Key, item.Value).Trim();
                        i++;
                    }
                }
                else
                {
                    foreach (var item in Rules)
                    {
                        itemValues[i] = data.Substring(item.Key, item.Value).Trim();
                        i++;
                    }
                }

                alarmLogTable.Name = itemValues[0];
                alarmLogTable.Category = itemValues[1];
                alarmLogTable.Action = itemValues[2];
                alarmLogTable.DataTime = 0;

                if (itemValues.Count() > 3)
                {
                    // A blank Date column leaves DataTime at 0.
                    if (!string.IsNullOrEmpty(itemValues[3]) && !string.IsNullOrWhiteSpace(itemValues[3]))
                    {
                        long unixTime = 0;
                        // The result counts seconds from 1970 by wall-clock value. The 1970
                        // DateTime has unspecified kind, so the subtraction applies no zone shift.
                        // The seconds pass through a string into long.TryParse: a whole value such
                        // as 1600000000 is kept, while a fractional one fails to parse and leaves
                        // 0.
                        long.TryParse(Convert.ToString((ConvertToDateTime(itemValues[3]) - new DateTime(1970, 1, 1)).TotalSeconds), out unixTime);
                        alarmLogTable.DataTime = unixTime;
                    }
                }

            }
            catch (Exception ex)
            {
                // The row is dropped whether the cause is a line too short for Substring or a date
                // rejected by ConvertToDateTime.
                log.Error("AlarmLogDataParser : ProcessData " + ex.Message);
                alarmLogTable = null;
            }
            return alarmLogTable;
        }

        /// <summary>
        /// Convert dateTime
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        DateTime ConvertToDateTime(string value)
        {
            // Parses with the invariant culture and treats a value without a zone as local. On
            // failure it throws FormatException, which ProcessData catches, dropping the row.
            DateTime outValue;
            if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out outValue))
                throw new FormatException("Invalid date value: " + value);

            return outValue;
        }

        /// <summary>
        /// Reads the lines after the opener up to and including the next one starting with =. Each
        /// line may update _DeviceID (only while it is empty), _Tag and _TimeZone. If the file ends
        /// first, the null line throws inside the loop; the exception is logged and the outer loop
        /// then stops because Peek returns -1. The returned object is always empty.
        /// </summary>
        private AlaramLogTable ProcessHeader(StreamReader reader)
        {
            var alarmEventTable = new AlaramLogTable();
            try
            {
                string line;
                do
                {
                    line = reader.ReadLine();
                    string uid = "";
                    string tag = "";
                    string timezone = "";
                    if (string.IsNullOrEmpty(_DeviceID))
                    {
                        if (HasUID(line, out uid))
                            _DeviceID = uid;
                    }

                    if (HasTag(line, out tag))
                    {
                        _Tag = tag;
                    }

                    if (HasTimeZone(line, out timezone))
                    {
                        _TimeZone = timezone;
                    }
                }
                while (!line.Trim().StartsWith("="));
            }
            catch (Exception ex)
            {
                log.Error("AlarmLogDataParser : ProcessHeader Error occurred while capturing processing header " + ex.Message);

            }
            return alarmEventTable;
        }

        /// <summary>
        /// Stops at the first line longer than 12 characters that contains UID, in any letter case.
        /// Device UID is tested first because those lines also contain UID. For Device UID: 12345,
        /// Substring(12) drops the 12-character label and leaves 12345.
        /// </summary>
        private void DetectDeviceID(string filePath)
        {
            using (var reader = new StreamReader(filePath, Encoding.Default))
            {
                while (reader.Peek() != -1)
                {
                    var line = reader.ReadLine();
                    if (line.Length > 12 && Regex.IsMatch(line, "Device UID", RegexOptions.IgnoreCase))
                    {
                        _DeviceID = line.Substring(12).Trim();
                        return;
                    }
                    else if (line.Length > 12 && Regex.IsMatch(line, "UID", RegexOptions.IgnoreCase))
                    {
                        // Sets the alternate layout before the split, so it stays chosen for the
                        // rest of the file.
                        _Is4200device = true;
                        // Regex.Split also returns the captured groups. For UID:AB12 Tag:T1 Drev:3
                        // it gives empty text, AB12, T1, 3 and empty text, so [1] is the UID and
                        // [2] the tag. This only holds when the line fits the pattern.
                        var itemValue = Regex.Split(line.Trim(), @"UID:(.+)\s+Tag:(.+)\s+Drev:(.+)\s*");
                        _DeviceID = itemValue[1].Trim();
                        _Tag = itemValue[2].Trim();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Picks Rules4200 in ProcessData. It is reset for each file and set by DetectDeviceID or
        /// HasUID when a UID line without the Device prefix appears.
        /// </summary>
        private bool _Is4200device
        {
            get;
            set;
        }

        /// <summary>
        /// The Device UID form takes whatever follows the 12-character label. The other form
        /// expects UID: at the start and reads from index 4 up to Tag; for UID:AB12 Tag:T1 Drev:3,
        /// Tag is at 9, so Substring(4, 5) trims to AB12. That form also switches the file to the
        /// alternate layout.
        /// </summary>
        private bool HasUID(string line, out string uid)
        {
            uid = "";
            // For PA device
            if (line.Length > 12 && line.IndexOf("Device UID") != -1)
            {
                uid = line.Substring(12).Trim();
                return true;
            }
            else if (line.Length > 12 && line.IndexOf("UID") != -1)
            {
                _Is4200device = true;
                var deviceTagIndex = line.IndexOf("Tag");
                uid = deviceTagIndex > 4 ? line.Substring(4, deviceTagIndex - 4).Trim() : line.Substring(4).Trim();
                return true;
            }

            return false;
        }

        /// <summary>
        /// When the line contains Time Zone, it is split on Time Zone: and " Host", and the second
        /// piece is returned untrimmed: " UTC+1" from Time Zone: UTC+1 Host: X. Otherwise the value
        /// starts five characters past Zone and runs up to DST: Zone:+01:00 DST:0 gives
        /// Substring(5, 7), trimmed to +01:00. Math.Min keeps Substring in range when Zone ends the
        /// line.
        /// </summary>
        private bool HasTimeZone(string line, out string timezone)
        {
            timezone = "";
            if (line.IndexOf("Time Zone") != -1)
            {
                var timzoneValues = line.Split(new string[] { "Time Zone:", " Host" }, StringSplitOptions.None);
                if (timzoneValues.Count() > 1)
                {
                    timezone = timzoneValues[1];
                }
                return true;
            }
            else if (line.IndexOf("Zone") != -1)
            {
                var dstTimzoneIndex = line.IndexOf("DST");
                var zoneIndex = line.IndexOf("Zone") + 5;
                timezone = dstTimzoneIndex > zoneIndex ? line.Substring(zoneIndex, dstTimzoneIndex - zoneIndex).Trim() : line.Substring(Math.Min(zoneIndex, line.Length)).Trim();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The Device Tag form takes what follows the 12-character label. The other form reads from
        /// four past Tag up to Drev: in UID:AB12 Tag:T1 Drev:3 the start is 9 + 4 = 13 and Drev is
        /// at 16, so Substring(13, 3) trims to T1. Lines of 12 characters or fewer never match.
        /// </summary>
        private bool HasTag(string line, out string tag)
        {
            tag = "";
            // For PA device
            if (line.Length > 12 && line.IndexOf("Device Tag") != -1)
            {
                tag = line.Substring(12).Trim();
                return true;
            }
            else if (line.Length > 12 && line.IndexOf("Tag") != -1)
            {
                var tagIndex = line.IndexOf("Tag") + 4;
                var drevTagIndex = line.IndexOf("Drev");
                tag = drevTagIndex > tagIndex ? line.Substring(tagIndex, drevTagIndex - tagIndex).Trim() : line.Substring(Math.Min(tagIndex, line.Length)).Trim();
                return true;
            }
            return false;
        }
    }
}
