/*
 * Parses audit-trail text files, whose paths come from MetaQueue, into rows for the AuditTrail
 * table of a shared SQLite connection, on a thread that Start launches. Each file is read twice.
 * DetectDeviceID picks the device ID and one of two fixed-column layouts, then the main pass sends
 * header blocks to ProcessHeader and every other line to ProcessData. ProcessHeader updates the
 * tag, time zone and device ID copied onto data rows. When it meets a date line followed by a
 * status line, it returns that pair as a row of its own. A file's rows are inserted in one
 * transaction when the file ends, and a completion event follows.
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
    public class AuditTrailDataParser : IParser
    {
        private readonly ILogger log = LogManager.GetCurrentClassLogger();
        protected FDADeviceConfiguration _DeviceConfiguration;
        private readonly object _Lock = new object();
        /// <summary>
        /// The file being processed. The completion event reads its EndTime, so it must stay set
        /// until that event fires.
        /// </summary>
        private Meta _CurrentMeta;
        /// <summary>
        /// Set by the pre-scan, or by ProcessHeader while it is still empty, and never cleared
        /// between files.
        /// </summary>
        private string _DeviceID = string.Empty;
        /// <summary>
        /// Copied onto each data row. It keeps its last value, even one from an earlier file, until
        /// a header line replaces it.
        /// </summary>
        private string _TimeZone = string.Empty;
        private string _Tag = string.Empty;
        /// <summary>
        /// Each key is a start offset and each value a width. ProcessData reads the entries in
        /// enumeration order as Address, Name, OldValue, NewValue, Unit, date and Host.
        /// </summary>
        public Dictionary<int, int> Rules = new Dictionary<int, int>();
        public Dictionary<int, int> Rules4200 = new Dictionary<int, int>();
        /// <summary>
        /// Rows of the current file only; the list is cleared after the insert.
        /// </summary>
        public List<AuditTrailTable> AuditDataParserValues = new List<AuditTrailTable>();

        /// <summary>
        /// Picks Rules4200 in ProcessData. It is reset at the start of each file and set when a UID
        /// line without the Device prefix is found.
        /// </summary>
        private bool _Is4200device;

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
        /// Set to true when the insert throws; never reset here.
        /// </summary>
        public bool IsErrorInFile
        {
            get;
            set;
        }

        /// <summary>
        /// Must be assigned before Start; the worker stops the first time it finds the queue empty.
        /// </summary>
        public Queue<Meta> MetaQueue
        {
            get;
            set;
        }

        /// <summary>
        /// Becomes true once Run has drained the queue.
        /// </summary>
        public bool IsCompleted
        {
            get;
            set;
        }

        /// <summary>
        /// The insert runs under a lock on this object, which serialises it with other code that
        /// locks the same connection.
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
        /// TimeTakenToParse receives the current file's EndTime, so this must run after EndTime is
        /// stamped. The local copy of the delegate avoids a null call if a handler is removed on
        /// another thread between the check and the call.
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
        /// Returns at once while Run drains the queue on the new thread.
        /// </summary>
        public void Start()
        {
            _Thread = new Thread(Run);
            _Thread.Start();
        }

        /// <summary>
        /// Files queued after the loop first finds the queue empty are not processed by this
        /// thread.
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
                _CurrentMeta.StartTime = DateTime.Now;
                ProcessAuditTrailFile(_CurrentMeta.FilePath);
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
            // A null MetaQueue makes the count check throw; the exception is logged, and the null
            // return ends Run.
            lock (_Lock)
            {
                try
                {
                    if (MetaQueue.Count > 0)
                        return MetaQueue.Dequeue();
                }
                catch (Exception ex)
                {
                    log.Error("AuditTrailDataParser : getNext() : Exception occured" + ex);
                }
            }
            return null;
        }
        public bool IsInvalidDate
        {
            get;
            set;
        }
        /// <summary>
        /// Standard layout: Address 0–4, Name 6–19, OldValue 21–33, NewValue 35–47, Unit 49–53,
        /// date 55–74, Host 76–82. A data line therefore needs at least 83 characters, or Substring
        /// throws and ProcessData returns null.
        /// </summary>
        public AuditTrailDataParser()

        {
            Rules.Add(0, 5);
            Rules.Add(6, 14);
            Rules.Add(21, 13);
            Rules.Add(35, 13);
            Rules.Add(49, 5);
            Rules.Add(55, 20);
            Rules.Add(76, 7);

            // In the alternate layout Host ends at column 79 (73 + 7), so its lines need at least
            // 80 characters.
            Rules4200.Add(0, 7);
            Rules4200.Add(6, 22);
            Rules4200.Add(27, 13);
            Rules4200.Add(39, 10);
            Rules4200.Add(49, 1);
            Rules4200.Add(50, 23);
            Rules4200.Add(73, 7);
        }

        /// <summary>
        /// The pre-scan by DetectDeviceID fixes the layout before any line is sliced, including
        /// lines that come before a header block.
        /// </summary>
        private void ProcessAuditTrailFile(string filePath)
        {
            // Reset for each file so that the previous file's layout does not carry over.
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
                        var itemValues = line.Split(new char[] { '\0' }, System.StringSplitOptions.RemoveEmptyEntries);
                        AuditTrailTable auditTrailTable = new AuditTrailTable();

                        if (itemValues.Any())
                        {
                            // Any of these openers starts a header block. ProcessHeader keeps
                            // reading from the same reader, so the block's lines never reach
                            // ProcessData.
                            if (line.Trim().StartsWith("=") || line.Trim().StartsWith("Device UID") || line.Trim().StartsWith("UID") || line.Trim().StartsWith("Addr"))
                            {
                                auditTrailTable = ProcessHeader(reader);
                                //Status is required in case of AT Audit file
                                if (!string.IsNullOrEmpty(auditTrailTable.Status))
                                {
                                    // A header row carries only DataTime and Status; unlike data
                                    // rows, it does not get Tag or TimeZone.
                                    AuditDataParserValues.Add(auditTrailTable);
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(line))
                                {
                                    auditTrailTable = ProcessData(line);
                                    // A null result means the line did not fit the column layout,
                                    // so no row is added for it.
                                    if (auditTrailTable == null)
                                        continue;
                                }

                                {
                                    auditTrailTable.Tag = _Tag;
                                    auditTrailTable.TimeZone = _TimeZone;
                                    AuditDataParserValues.Add(auditTrailTable);
                                }
                            }
                        }
                    }
                }
            }
            // Clearing after the insert keeps this file's rows from being written again with the
            // next file.
            lock (DBConnection) InsertIntoAuditTrailTable();
            AuditDataParserValues.Clear();
        }

        /// <summary>
        /// Matches only the exact pattern of a two-digit day, an English three-letter month and a
        /// four-digit year separated by slashes, followed by a 24-hour time with seconds; any other
        /// text returns false.
        /// </summary>
        private bool IsValidDateTime(string dateTime, out DateTime parsedDateTime)
        {
            string format = "dd/MMM/yyyy HH:mm:ss";
            return DateTime.TryParseExact(dateTime, format, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out parsedDateTime);
        }

        /// <summary>
        /// All rows go in one transaction, committed after the last insert. On an exception the
        /// error is logged, IsErrorInFile is set, and disposing the uncommitted transaction rolls
        /// back the whole file.
        /// </summary>
        private void InsertIntoAuditTrailTable()
        {
            var transaction = DBConnection.BeginTransaction();
            try
            { 
                using (SQLiteCommand cmd = new SQLiteCommand("INSERT INTO AuditTrail (DateTime, Address, Name, OldValue, NewValue, Unit, Host, TimeZone, Tag, Status)" +
                        "VALUES (@DateTime, @Address, @Name, @OldValue, @NewValue, @Unit, @Host, @TimeZone, @Tag, @Status)", DBConnection))
                foreach (var row in AuditDataParserValues)
                {
                    cmd.Parameters.AddWithValue("@DateTime", row.DataTime);
                    cmd.Parameters.AddWithValue("@Address", row.Address);
                    cmd.Parameters.AddWithValue("@Name", row.Name);
                    cmd.Parameters.AddWithValue("@OldValue", row.OldValue);
                    cmd.Parameters.AddWithValue("@NewValue", row.NewValue);
                    cmd.Parameters.AddWithValue("@Unit", row.Unit);
                    cmd.Parameters.AddWithValue("@Host", row.Host);
                    cmd.Parameters.AddWithValue("@TimeZone", row.TimeZone);
                    cmd.Parameters.AddWithValue("@Tag", row.Tag);
                    cmd.Parameters.AddWithValue("@Status", row.Status);
                    cmd.ExecuteNonQuery();

                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                log.Error("AuditTrailDataParser : InsertIntoAuditTrailTable " + ex.Message);
                IsErrorInFile = true;
            }
            finally
            {
                if (transaction != null)
                    transaction.Dispose();
            }
        }

        /// <summary>
        /// Unlike the alarm parser, this method does not turn NULs into spaces before slicing. Only
        /// the old and new values are cleaned afterwards.
        /// </summary>
        private AuditTrailTable ProcessData(string data)
        {
            var itemValues = new string[7];

            int i = 0;
            try
            {
              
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

                var auditTrailTable = new AuditTrailTable();

                // For the old and new values only the first matching cleanup applies. A value
                // containing NULs loses them but keeps any apostrophes; otherwise apostrophes are
                // removed, so '12' becomes 12.
                auditTrailTable.Address = itemValues[0];
                auditTrailTable.Name = itemValues[1];
                //OldValue
                if (itemValues.Length > 2 && itemValues[2].Contains("\0"))
                    auditTrailTable.OldValue = itemValues[2].Replace("\0", string.Empty);
                else if (itemValues.Length > 2 && itemValues[2].Contains("'"))
                    auditTrailTable.OldValue = itemValues[2].Replace("'", string.Empty);
                else if (itemValues.Length > 2)
                    auditTrailTable.OldValue = itemValues[2];
                //NewValue
                if (itemValues[3].Contains("\0"))
                    auditTrailTable.NewValue = itemValues[3].Replace("\0", string.Empty);
                else if (itemValues[3].Contains("'"))
                    auditTrailTable.NewValue = itemValues[3].Replace("'", string.Empty);
                else if (itemValues.Length > 3)
                    auditTrailTable.NewValue = itemValues[3];
                //Unit
                if (itemValues.Length > 4)
                    auditTrailTable.Unit = itemValues[4];
                //DateTime
                try
                {
                    // A blank or unparseable date column lands in this catch: DataTime becomes 0
                    // and the row is still kept, whereas the alarm parser drops such a row.
                    double dateTimeSecs = 0;
                    if (itemValues.Length > 5)
                        dateTimeSecs = ConvertToDateTime(itemValues[5]).Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                    long longDateSecs = 0;
                    // The seconds pass through a string into long.TryParse. A whole number
                    // survives, while a fractional value fails to parse and leaves 0.
                    long.TryParse(dateTimeSecs.ToString(), out longDateSecs);
                    auditTrailTable.DataTime = longDateSecs;
                }
                catch (Exception ex)
                {
                    auditTrailTable.DataTime = 0;
                    log.Debug("AuditTrailDataParser : ProcessData " + ex.Message);
                }
                //Host
                auditTrailTable.Host = itemValues[6];

                return auditTrailTable;
            }
            catch (Exception ex)
            {
                // A line too short for the column layout ends up here, and the method returns
                // null.
                log.Debug("AuditTrailDataParser : ProcessData invalid data " + ex.Message + data);
            }

            return null;
        }

        /// <summary>
        /// Reads on until a line starting with = or the end of the file. Each line may update
        /// _DeviceID (only while it is empty), _Tag and _TimeZone. When a line parses as a date,
        /// the next line has already been read as its status; one more line is skipped and the
        /// method returns at once. Otherwise the result has no Status and the caller adds no row.
        /// </summary>
        private AuditTrailTable ProcessHeader(StreamReader reader)
        {
            var decoderHeaderInfo = new AuditTrailTable();
                string line;
                do
                {
                    line = reader.ReadLine();
                    // At end of file the loop exits here, before the loop condition would call
                    // Trim on a null line.
                    if (line == null)
                        break;
                    string uid = "";
                    string tag = "";
                    string timezone = "";
                    string status = "";
                    DateTime dateTime;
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

                    if (HasStatus(line, reader, out status, out dateTime))
                    {
                        long longDateSecs = 0;
                        // The value counts seconds from 1970 by wall-clock value, because the 1970
                        // DateTime has unspecified kind and the subtraction applies no zone shift.
                        double dateTimeSecs = dateTime.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                        long.TryParse(dateTimeSecs.ToString(), out longDateSecs);
                        decoderHeaderInfo.DataTime = longDateSecs;
                        decoderHeaderInfo.Status = status;
                        //To move to next line to avoid skip the data upto at least charecters in the line
                        reader.ReadLine();
                        // Returning here ends the header block early, without waiting for a line
                        // that starts with =.
                        return decoderHeaderInfo;
                    }
                }
                while (!line.Trim().StartsWith("="));

            return decoderHeaderInfo;
        }

        /// <summary>
        /// Stops at the first line longer than 12 characters that contains UID in any letter case.
        /// Device UID is tested first because those lines also contain UID, and Substring(12) then
        /// drops the 12-character label.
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
                        break;
                    }
                    else if (line.Length > 12 && Regex.IsMatch(line, "UID", RegexOptions.IgnoreCase))
                    {
                        _Is4200device = true;
                        // The split also returns the captured groups. For UID:AB12 Tag:T1 Drev:3
                        // the result is empty text, AB12, T1, 3 and empty text, so [1] holds the
                        // UID and [2] the tag, provided the line fits the pattern.
                        var itemValue = Regex.Split(line.Trim(), @"UID:(.+)\s+Tag:(.+)\s+Drev:(.+)\s*");
                        _DeviceID = itemValue[1].Trim();
                        _Tag = itemValue[2].Trim();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// When the trimmed line matches IsValidDateTime, this method reads one more line from the
        /// reader as the status, which is null at end of file. When it does not match, nothing is
        /// read and false is returned.
        /// </summary>
        private bool HasStatus(string line, StreamReader reader, out string status, out DateTime dateTime)
        {
            status = "";
            if (IsValidDateTime(line.Trim(),out dateTime))
            {
                status = reader.ReadLine()?.Trim();
                return true;
            }
            return false;
        }

        /// <summary>
        /// With Time Zone, the second piece of a split on Time Zone: and " Host" is returned
        /// untrimmed. Otherwise the value runs from five characters past Zone up to DST:
        /// Zone:+01:00 DST:0 trims Substring(5, 7) to +01:00. It returns true even when the value
        /// is empty.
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
        /// The other form reads from four characters past Tag up to Drev: in UID:AB12 Tag:T1 Drev:3
        /// the start is 13 and Drev is at 16, which gives T1. Math.Min keeps Substring in range
        /// when Tag ends the line.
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

        /// <summary>
        /// The plain UID form assumes UID: fills the first four characters and reads up to Tag:
        /// UID:AB12 Tag:T1 gives Substring(4, 5), trimmed to AB12. That form also switches the file
        /// to the alternate layout.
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
        /// Convert dateTime
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        DateTime ConvertToDateTime(string value)
        {
            // Accepts any invariant-culture date and treats a value without a zone as local.
            // Failure throws FormatException, which ProcessData catches to set DataTime to 0.
            DateTime outValue;
            if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out outValue))
                throw new FormatException("Invalid date value: " + value);

            return outValue;
        }

    }
}
