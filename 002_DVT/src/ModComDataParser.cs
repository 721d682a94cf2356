/*
 * Parses delimited data log files into rows for a SQLite bulk insert, on a worker thread that
 * Start creates. Run takes each Meta from MetaQueue under a lock and passes its path to
 * ProcessFile. ProcessFile finds the header row, maps header names to database columns in
 * ProcessHeadders, turns each data row into a column-to-value dictionary in ProcessPVRow, and
 * collects note text from over-long rows in ProcessUserNoteRow. These methods share per-file state
 * (headers, column index, values, notes and the current row time), which ProcessFile resets for
 * each file, so the header row must be read before the data rows. For Excel-sourced files, rows
 * with recalculated timestamps are also buffered and can be written out as a _recalc.csv file.
 */
using SOLRELIO.Common;
using SOLRELIO.Configuration;
using NLog;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using System.Linq;
using System.Threading;
using System.Globalization;
using System.Text.RegularExpressions;

namespace DVT
{

    public class ModComDataParser : IParser
    {
        /// <summary>
        /// Raised on the worker thread once per processed file, after its rows have been bulk
        /// inserted.
        /// </summary>
        public event EventHandler<FileParseCompletEventArgs> RaiseFileParingCompleted;


        private readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Pairs of Unix seconds and note text for the current file; cleared at the start of each
        /// ProcessFile and written out by InsertIntoUserNoteList.
        /// </summary>
        private readonly List<Tuple<long?, string>> _UserNoteList = new List<Tuple<long?, string>>();

        /// <summary>
        /// The last note built; it is reused when a note row's first column index is not TimeStamp.
        /// </summary>
        private Tuple<long?, string> prolinkNote;

        /// <summary>
        /// Accumulates the quoted, tab-separated rows that make up the recalc file; cleared after
        /// each file.
        /// </summary>
        private readonly StringBuilder logDataBuilder = new StringBuilder();

        /// <summary>
        /// Timestamp of the data row being processed, set in ProcessFile and read by ProcessPVRow
        /// to produce the DateTime column.
        /// </summary>
        private DateTime _DateTime;

        /// <summary>
        /// For recalc file
        /// </summary>
        public string RecalcFilePath = string.Empty;

        protected virtual void OnFileProcessingCompleted(FileParseCompletEventArgs e)
        {
            // Make a temporary copy of the event to avoid possibility of
            // a race condition if the last subscriber unsubscribes
            // immediately after the null check and before the event is raised.

            EventHandler<FileParseCompletEventArgs> handler = RaiseFileParingCompleted;

            // Event will be null if there are no subscribers
            if (handler != null)
            {
                // The completion time is appended to the message only when someone is subscribed.
                e.Message += string.Format(" at {0}", DateTime.Now.ToString());
                // Call to raise the event.
                handler(this, e);
            }
        }
        protected FDADeviceConfiguration _DeviceConfiguration;
        public IConfiguration DeviceConfiguration
        {
            set
            {
                // The `as` cast leaves the field null when the value is not an
                // FDADeviceConfiguration.
                _DeviceConfiguration = value as FDADeviceConfiguration;
            }
            get
            {
                return _DeviceConfiguration;
            }
        }
        public Queue<Meta> MetaQueue { get; set; }
        private readonly object _Lock = new object();
        /// <summary>
        /// Returns null when the queue is empty or dequeuing throws, and a null ends the Run loop.
        /// The lock lets several callers share one queue.
        /// </summary>
        public Meta getNext()
        {
            lock (_Lock)
            {
                try
                {                
                    if (MetaQueue.Count > 0)
                    {
                        return MetaQueue.Dequeue();
                    }
                }
                catch (Exception ex)
                {
                    log.Error("ModComDataParser : getNext() : Exception Occured " + ex);
                }
            }
            return null;
        }
        public bool IsCompleted { get; set; }
        public SQLiteConnection DBConnection { get; set; }
        public SQLiteBulkInsert BulkInsert { get; set; }


        public Thread _Thread { get; set; }
        public void Start()
        {
            // MetaQueue and the other dependencies must already be set, because Run starts using
            // them immediately.
            _Thread = new Thread(Run);
            _Thread.Start();
        }
        protected void Run()
        {   
            MetaQueue = this.MetaQueue;
            Meta meta = null;
            for (; ; )
            {
                meta = getNext();
                if (meta == null)
                {
                    break;
                }                
                meta.StartTime = DateTime.Now;
                // Each file's recalc path comes from its Meta, but ProcessFile may overwrite it
                // when the file has not been renamed.
                RecalcFilePath = meta.RecalcFilePath;
                ProcessFile(meta.FilePath);
                meta.EndTime = DateTime.Now;
                OnFileProcessingCompleted(new FileParseCompletEventArgs(meta.FileName));
            }
            // Set only after the queue has been drained, so callers can poll this flag to learn
            // that the thread is done.
            IsCompleted = true;
        }

        /// <summary>
        /// These names are dropped from the header list in ProcessHeadders. TimeStamp is then put
        /// back at position 0, so the elapsed-time columns never become database columns.
        /// </summary>
        public ModComDataParser()
        {
            _FilterColumn.Add("TimeStamp");
            _FilterColumn.Add("Elapsed Time (sec)");
            _FilterColumn.Add("Elapsed Time");
        }


        /// <summary>
        /// One dictionary per accepted data row, keyed by database column name.
        /// </summary>
        List<Dictionary<string, string>> _ValuesList = new List<Dictionary<string, string>>();

        /// <summary>
        /// Maps a field position (after ProcessPVRow removes the third field) to a database column
        /// name.
        /// </summary>
        Dictionary<int, string> _ColumnIndex = new Dictionary<int, string>();
        readonly List<string> _FilterColumn = new List<string>();

        public Mapping ProlinkVariableMapping { get; set; }

        private void ProcessFile(string filePath)
        {
            String delimiter = String.Empty;

            FileStream fileStream = null;
            // All per-file state is rebuilt here because the previous file's ProcessFile set the
            // lists to null at its end.
            _ColumnHeadders = new List<string>();
            _ColumnIndex = new Dictionary<int, string>();
            _ValuesList = new List<Dictionary<string, string>>();
            _UserNoteList.Clear();

            try
            {
                fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch (Exception Ex)
            {
                log.Debug("ModComDataParser : ProcessFile " + Ex.Message);
                return;
            }

            if (fileStream == null)
            {
                log.Debug("ModComDataParser : ProcessFile File stream is null cannot be processed further for parsing");
                return;
            }

            // HasValidFileContent disposes its StreamReader, which also closes fileStream, so the
            // parser below opens a second stream on the same path.
            if (HasValidFileContent(filePath, fileStream, out delimiter))
            {
                using (var parser = new TextFieldParser(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.UTF8)
                {
                    Delimiters = new[] { delimiter, "," }
                })
                {
                    while (!parser.EndOfData)
                    {
                        //Processing row
                        List<string> rows = new List<string>();
                        try
                        {
                            rows = parser.ReadFields().ToList();
                        }
                        catch (Exception Ex)
                        {
                            log.Debug(Ex);
                            continue;
                        }

                        // The header is recognised by a field exactly equal to TimeStamp. It sets
                        // up the column map and creates any missing table columns before the data
                        // rows that follow.
                        if (rows.Contains("TimeStamp"))
                        {
                            _ColumnHeadders = rows;
                            WritetoCSVFile(rows); // Recalc From excel file 
                            ProcessHeadders();
                            BulkInsert.CreateColumnsIfNotExits(this._ColumnIndex);
                            continue;
                        }

                            // If the invariant parse fails, _DateTime stays at its default value,
                            // and each installed culture is then tried until one parses the text.
                            DateTime.TryParse(rows[0],
                                 CultureInfo.InvariantCulture,
                                 DateTimeStyles.AssumeLocal,
                                 out _DateTime);
                            if (_DateTime == default(DateTime))
                            {
                                foreach (CultureInfo info in CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures))
                                {
                                    if (DateTime.TryParse(rows[0], info, DateTimeStyles.None, out _DateTime))
                                    { break; }

                                }

                            }

                        // Data rows read DocumentModel, so it must be set before processing.
                        if (String.IsNullOrEmpty(this.DocumentModel.FileTextFormat)) //if its from text file, text file format will not be set
                        {
                            DocumentModel.FileTextFormat = "dd/MM/yyyy hh:mm:ss tt";
                        }
                        // A row with more fields than the header carries a user note in its extra
                        // fields.
                        if (_ColumnHeadders.Count < rows.Count)
                        {
                            try
                            {
                                ProcessUserNoteRow(rows);
                            }
                            catch
                            {
                                log.Error("ModComDataParser , processfiles , processUserNoteRow");
                            }
                        }
                        try
                        {
                                //Have to recalc because in sybeNia1.8.195 text file time stamp format is not matching with
                                //excel file time stamp format
                                if (DocumentModel.IsFileFromExcel)
                                {   
                                    // The third field is read as seconds. For example, 12.5
                                    // becomes "12.5", splitting on non-digits gives "12" and "5",
                                    // and only the whole 12 seconds are added to the row time.
                                    var Time = Regex.Split(double.Parse(rows[2], CultureInfo.CurrentCulture).ToString(), @"[\D]");
                                    _DateTime = _DateTime.AddSeconds(double.Parse(Time[0]));
                                    // A format ending in "tt" is rendered with en-US so that the
                                    // AM/PM designator is in English whatever the current culture
                                    // is.
                                    rows[0] = !DocumentModel.FileTextFormat.EndsWith("tt") ? _DateTime.ToString(DocumentModel.FileTextFormat) : _DateTime.ToString(DocumentModel.FileTextFormat, new CultureInfo("en-US"));
                                    WritetoCSVFile(rows);
                                }
                            ProcessPVRow(rows);
                        }
                        catch
                        {
                            // Any failure in the recalculation or the row conversion flags the
                            // whole file but does not stop the loop.
                            IsErrorInFile = true;
                            log.Error("ModComDataParser processFile ProcessPVRow");
                        }
                    }
                    parser.Close();
                    parser.Dispose();
                }

                if (DocumentModel.IsCalcMissingSecModCom && DocumentModel.IsFileFromExcel)
                {
                    if (DocumentModel.CalcMissingSecFile)
                    {
                        if (!DocumentModel.IsFileRenamed)
                        {
                            // The default recalc path is the save directory plus the source file
                            // name with _recalc.csv appended.
                            RecalcFilePath = DocumentModel.SaveDirPath + @"\" + Path.GetFileNameWithoutExtension(filePath) + "_recalc.csv";
                        }
                        // The file is overwritten, not appended, and written as UTF-16
                        // (Encoding.Unicode).
                        using (StreamWriter writer = new StreamWriter(RecalcFilePath, false, Encoding.Unicode))
                        {
                            writer.WriteLine(logDataBuilder);
                        }
                    }
                }

                // The insert runs even when no data row was accepted; BulkInsert receives the
                // column map and the row list as built.
                BulkInsert.Insert(_ColumnIndex, _ValuesList, Path.GetFileName(filePath));
                if (_UserNoteList.Count > 0)
                {
                    InsertIntoUserNoteList();
                }
                // The next ProcessFile call creates new lists, so releasing them here does not
                // affect later files.
                _ValuesList = null; //to free the memory
                _ColumnIndex = null;
                logDataBuilder.Clear();
            }
        }

        /// <summary>
        /// Each non-null field is wrapped in double quotes and followed by a tab, including the
        /// last one. A null field adds only the tab. For example, ["a", null] gives "a" in quotes,
        /// then two tabs, then a newline.
        /// </summary>
        public void WritetoCSVFile(List<string> FilePartsList)
        {
            FilePartsList.ForEach(item =>
            {
                if (!System.Object.ReferenceEquals(null, item))
                {
                    logDataBuilder.Append(String.Format("\"{0}\"", item));
                }
                logDataBuilder.Append("\t");
            });
            logDataBuilder.Append(Environment.NewLine);
        }

        List<string> _ColumnHeadders;
        /// <summary>
        /// Builds _ColumnIndex from the header. The filtered names are removed (Except also drops
        /// duplicate names) and TimeStamp is inserted at index 0. Each other header maps to its
        /// ProlinkVariableMapping value, or else to the header with every character outside
        /// letters, digits and underscore removed, so "Temp (C)" becomes "TempC". A name that ends
        /// up empty gets no index entry.
        /// </summary>
        private void ProcessHeadders()
        {
            this._ColumnIndex.Clear();

            List<string> column = _ColumnHeadders.Except(_FilterColumn).ToList();
            column.Insert(0, "TimeStamp");

            for (int j = 0; j < column.Count; j++)
            {
                try
                {
                    if (column[j] == "TimeStamp")
                    {
                        this._ColumnIndex[j] = column[j];
                        continue;
                    }

                    string _Srk = column[j];
                    string columnVal = String.Empty;

                    if (ProlinkVariableMapping.MappingDictonary.ContainsKey(_Srk))
                    {
                        columnVal = ProlinkVariableMapping.MappingDictonary[_Srk];
                    }
                    else
                    {
                        log.Debug("ModComDataParser : ProcessHeadders : {0} Mapping not found", column[j]);
                        columnVal = Regex.Replace(column[j], "[^a-zA-Z0-9_]+", string.Empty, RegexOptions.Compiled);
                    }

                    if (!String.IsNullOrEmpty(columnVal))
                    {
                        this._ColumnIndex[j] = columnVal;
                        if (!BulkInsert.UnitLabelMapping.ContainsKey(columnVal))
                        {
                            // New columns get an empty unit label only when no label is registered
                            // yet.
                            BulkInsert.UnitLabelMapping[columnVal] = String.Empty; //We will NOT have Unit label in Prolink File
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.IsErrorInFile = true;
                    log.Debug("ModComDataParser : ProcessHeadders " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Rows with fewer than two fields are ignored.
        /// </summary>
        private void ProcessPVRow(List<string> parts)
        {
            if (parts.Count < 2)
            {
                return;
            }

            // The third field is removed so that field positions line up with the header list.
            // That list has lost the filtered columns and has TimeStamp at 0, which matches when
            // the one dropped column sits at position 2.
            parts.RemoveRange(2, 1);
            Dictionary<string, string> keys_Values = new Dictionary<string, string>();

            for (int index = 0; index < this._ColumnIndex.Count; index++)
            {
                try
                {
                    if (this._ColumnIndex[index] == "TimeStamp")
                    {
                        // A timestamp field of 17 characters or fewer rejects the whole row, and
                        // nothing is added to _ValuesList. A longer one is stored as whole seconds
                        // since 1970-01-01 taken from _DateTime, not from the text; for example,
                        // one hour after that base gives 3600.
                        if (parts[index].Length > 17)
                        {
                            long unixTime; 
                            long.TryParse(Convert.ToString((long)_DateTime.Subtract(new DateTime(1970, 1, 1)).TotalSeconds), out unixTime);
                            keys_Values["DateTime"] = unixTime.ToString();

                        }
                        else return;
                    }
                    else
                    {
                        // Per-column failures flag the file, but the row is still kept with the
                        // columns that succeeded.
                        keys_Values[this._ColumnIndex[index]] = parts[index];
                    }


                }
                catch (Exception ex)
                {
                    this.IsErrorInFile = true;
                    log.Error("ModComDataParser : ProcessPVRow " + ex.Message);
                }
            }

            this._ValuesList.Add(keys_Values);
        }

        /// <summary>
        /// Extracts the note text from a row that ProcessFile found longer than the header, plus
        /// the row's timestamp in Unix seconds.
        /// </summary>
        private void ProcessUserNoteRow(List<string> parts)
        {
            if (parts.Count == 0)
            {
                return;
            }

            string noteDesc = string.Empty;
            // Coming from ProcessFile, parts.Count exceeds the header count, so this test holds
            // and the note is the second-to-last field when it is non-empty.
            if (_ColumnHeadders.Count < parts.Count + 2 && !string.IsNullOrEmpty(parts[(parts.Count) - 2]))
            {
                noteDesc = parts[parts.Count - 2];
            }
            else if (_ColumnHeadders.Count == parts.Count + 2 && !string.IsNullOrEmpty(parts[(parts.Count) - 1]))
            {
                noteDesc = parts[parts.Count - 1];
            }

            if (!string.IsNullOrEmpty(noteDesc))
            {
                if (_ColumnIndex[0] == "TimeStamp")
                {
                    DateTime dateTime;
                    // A failed parse leaves the default DateTime, whose offset from 1970 is
                    // negative.
                    DateTime.TryParse(parts[0], CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);

                    long dateTimeInSec;
                    long.TryParse(Convert.ToString((long)dateTime.Subtract(new DateTime(1970, 1, 1)).TotalSeconds), out dateTimeInSec);
                    prolinkNote = new Tuple<long?, string>(dateTimeInSec, noteDesc);
                }
                _UserNoteList.Add(prolinkNote);
            }
        }

        public bool IsErrorInFile { get; set; }
        public bool IsInvalidDate { get; set; }
        /// <summary>
        /// Scans lines until one longer than four characters contains both "TimeStamp" and "mS".
        /// For .csv files the delimiter is a tab; otherwise it is that line's fifth character.
        /// Returns false, with an empty delimiter, when no such line exists.
        /// </summary>
        private bool HasValidFileContent(string file_path, Stream stream, out string delimiter)
        {
            bool contentFound = false;

            delimiter = string.Empty;
            using (StreamReader sr = new StreamReader(stream))
            {
                while (sr.Peek() != (-1))
                {
                    String k = sr.ReadLine();

                    if (string.IsNullOrEmpty(k) || !(k.Length > 0) || k.Length <= 4 || !k.Contains("TimeStamp") || !k.Contains("mS")) 
                        continue;
                    contentFound = true;

                    FileInfo fl = new FileInfo(file_path);
                    delimiter = fl.Extension == ".csv" ? "\t" : k.Substring(4, 1);
                    break;
                }
                sr.Close();
            }
            return contentFound;
        }

        /// <summary>
        /// Inserts all collected notes in one transaction. The commit is the last step, so an
        /// exception from any insert disposes the transaction uncommitted.
        /// </summary>
        private void InsertIntoUserNoteList()
        {
            using (SQLiteTransaction tr = this.DBConnection.BeginTransaction())
            {
                using (SQLiteCommand cmd = new SQLiteCommand("INSERT INTO UserNoteTable (DateTime,NoteDescription) VALUES (@DateTime, @NoteDescription)", this.DBConnection))
                foreach (var item in _UserNoteList)
                {
                    cmd.Parameters.AddWithValue("@DateTime", (object)item.Item1);
                    cmd.Parameters.AddWithValue("@NoteDescription", (object)item.Item2);
                    cmd.ExecuteNonQuery();
                }
                tr.Commit();
            }
        }

        public Document DocumentModel { get; set; }
    }
}
