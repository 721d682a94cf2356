/*
 * Detects when a delimited log file lacks seconds in its timestamps, asks where to save a
 * recalculated copy, and spreads each repeated minute-level stamp evenly across its minute. It
 * also starts the parser workers that load each kind of queued file into SQLite tables, then
 * merges what they gathered into the shared document. CheckForMissingSeconds calls
 * DisplaySaveDialog, which records the save folder and name on _Document and raises SaveCount, so
 * later detections skip the prompt while SaveCount stays above zero. Each Parse method builds
 * parsers that share one meta queue and one SQLiteBulkInsert, starts them, and blocks the calling
 * thread, polling every 50 ms until every parser reports IsCompleted. Afterwards the bulk insert's
 * unit labels, device data and invalid-date findings are copied onto _Document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Microsoft.Practices.Unity;
using NLog;
using SOLRELIO.Configuration;
using SOLRELIO.Localization;
using DVT;
using DVT.Parser;
using System.Windows.Forms;

namespace ProcessViz.Desktop
{
    public partial class LaunchScreenVM : BaseViewModel
    {
        /// <summary>
        /// Recalc Added 
        /// </summary>
        public bool CheckForMissingSeconds(string filePath, out List<string> AddedSecList, out string RecalcFilePath)
        {
            // previous holds the last distinct timestamp text seen and dummyData the time being
            // advanced; both carry state from one row to the next in the loop below.
            string previous = string.Empty;
            DateTime dummyData = DateTime.Now;
            List<string> dateTimelist = new List<string>();
            List<string> addedSecList = new List<string>();
            double seconds = 0;
            char delimiter = '\t';
            // Valid ProLink files start with five header lines, which are skipped before any
            // timestamp is read; other files are read from their first non-blank line.
            var skip = _Document.IsValidProlinkFile ? 5 : 0;
            // The delimiter found in the file replaces the tab default; the split below also
            // always splits on tab, so tab-separated columns are cut either way.
            _Document.CheckDelimiterInCSVFile(filePath, out delimiter);
            var lines = File.ReadLines(filePath).Where(line => !string.IsNullOrWhiteSpace(line)).Skip(skip)
                    .Select(line => line.Split(delimiter, '\t')).ToList();
            try
            {
                // Files of 50 rows or fewer are never checked, which also guarantees that indexes
                // 2 and 10 used below exist.
                if (lines.Count > 50)
                {
                    lines.ForEach(dt =>
                    {
                        // Only the first column is kept, with quote marks turned to spaces and
                        // trimmed, so quoted and unquoted stamps compare equal.
                        dateTimelist.Add(dt[0].Replace('"', ' ').Trim());
                    });
                    if (dateTimelist.Count > 0)
                    {
                        // Rows 2 and 10 are sampled: if either value occurs more than five times
                        // anywhere in the file, the timestamps are taken to lack seconds. For
                        // example, a minute-resolution log written every 10 seconds repeats each
                        // stamp six times, so the count is 6 and the file is flagged.
                        var secondCount = dateTimelist.FindAll(d => d.Equals(dateTimelist[2])).Count;
                        var minCount = dateTimelist.FindAll(d => d.Equals(dateTimelist[10])).Count;
                        if (secondCount > 5 || minCount > 5)
                        {
                            string newFilePath;
                            // Outside service-file loading, an existing "_recalc" sibling is
                            // reused: its path is handed back with false and the user is not
                            // prompted.
                            if (_Document.IsServiceFilesLoad == false && CheckIfModifiedCopyExist(filePath, out newFilePath))
                            {
                                AddedSecList = addedSecList;
                                RecalcFilePath = newFilePath;
                                return false;
                            }
                            DVTMessageBoxResults result = DVTMessageBoxResults.None;
                            // SaveCount is raised by DisplaySaveDialog, so once a save location
                            // has been chosen, later files skip this prompt and go straight to
                            // recalculation using the earlier choice.
                            if (SaveCount == 0)
                            {
                                result = DVTMessageBox.Show(string.Format(_ResourceProvider.GetString("SecondsOk") + "\n\n" + _ResourceProvider.GetString("SecondsCancel")),
                                   _ResourceProvider.GetString("SecondsMissingTitle"), DVTMessageBoxButtons.OKCancel, MessageBoxImage.Warning);
                            }

                            // result stays None when the prompt was skipped, so the SaveCount test
                            // is what lets later files through.
                            if (result == DVTMessageBoxResults.OK || SaveCount > 0)
                            {
                                _Document.IsFileFromExcel = true;
                                if (SaveCount == 0)
                                    DisplaySaveDialog(filePath, out newFileName);

                                // newFileName is filled by DisplaySaveDialog, or keeps the value
                                // from the earlier call when the dialog is skipped; it is returned
                                // only when the user changed the suggested file name.
                                RecalcFilePath = _Document.IsFileRenamed ? newFileName : string.Empty;

                                // For valid ProLink files no times are generated, and the method
                                // returns true with an empty list.
                                if (_Document.IsValidProlinkFile == false)
                                {
                                    dateTimelist.ForEach(date =>
                                    {
                                        // Header and marker rows, and cells that are blank after
                                        // trimming, are copied through unchanged, so the output
                                        // list keeps one entry per input row.
                                        if (date.Contains("Trend Export") || date.Contains("DateTime") || date.Contains("TAG:") || string.IsNullOrWhiteSpace(date)
                                        || date.ToLower().Contains("flowhistory export") || date.Contains("DST"))
                                        { addedSecList.Add(date); }
                                        else
                                        {
                                            // The first row of each new stamp sets the step: 60
                                            // seconds divided by how often that stamp occurs in
                                            // the whole file. Example: a stamp seen 4 times gives
                                            // a 15-second step, so its rows become :00, :15, :30
                                            // and :45 past that minute.
                                            if (date != previous)
                                            {
                                                var samevalue = dateTimelist.FindAll(d => d.Equals(date));
                                                seconds = 60.0 / samevalue.Count;
                                                previous = date;
                                                // The invariant-culture parse is tried first; on
                                                // failure TryParse leaves the default value, which
                                                // triggers a retry with the current culture. If both
                                                // fail, the default time becomes the base for that
                                                // group.
                                                DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out dummyData);
                                                if (dummyData == default(DateTime))
                                                    DateTime.TryParse(date, out dummyData);
                                            }
                                            else { dummyData = dummyData.AddSeconds(seconds); }
                                            // Generated times are written with the current
                                            // culture's default date and time format.
                                            addedSecList.Add(dummyData.ToString());
                                        }
                                    });
                                }
                                AddedSecList = addedSecList;
                                return true;
                            }
                            else
                            {
                                // On Cancel the whole load is cancelled and UserCancelled is set;
                                // this is the only path that returns a null list.
                                CancelProcessing();
                                AddedSecList = null;
                                RecalcFilePath = string.Empty;
                                UserCancelled = true;
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception while examining the rows is logged, and the method falls through to
                // return false with whatever times had been built.
                log.Error("Failed to calculated missing seconds : CheckForMissingSeconds() : LaunchScreenVM.cs" + ex);
            }
            // Reached when the file is too short or shows no repeated stamps: no recalculation and
            // an empty path.
            AddedSecList = addedSecList;
            RecalcFilePath = string.Empty;
            return false;
        }
        /// <summary>
        /// Builds the expected recalculated name by appending "_recalc" to the file's base name, so
        /// logs\run.csv becomes logs\run_recalc.csv, and looks for it among the files of the same
        /// folder. The match is an exact string comparison against the paths Directory.GetFiles
        /// returns, so the input path must be written in the same form. Returns false with an empty
        /// path when no such file exists.
        /// </summary>
        public bool CheckIfModifiedCopyExist(string filepath, out string newpath)
        {

            newpath = string.Empty;
            var files = Directory.GetFiles(Path.GetDirectoryName(filepath));
            var recalpath = filepath.Replace(Path.GetFileNameWithoutExtension(filepath), Path.GetFileNameWithoutExtension(filepath) + "_recalc");
            if (files.Contains(recalpath))
            {
                newpath = recalpath;
                return true;
            }

            return false;

        }
        /// <summary>
        /// To Select directory to save files
        /// </summary>
        public void DisplaySaveDialog(string filepath, out string NewFileName)
        {
            // initialDir is the folder proposed in service mode; OldPath keeps the source file
            // path once filepath is replaced by the chosen target.
            string initialDir = string.Empty;
            string OldPath = string.Empty;
            if (_Document.IsServiceFilesLoad)
            {
                // Service File processing changes
                _Document.NewRecalcDirectory = initialDir = Path.GetDirectoryName(filepath) + "_recalc";
                if (!string.IsNullOrEmpty(ZIPFolderName))
                {
                    _Document.NewRecalcDirectory = initialDir = ZIPFolderName.Replace(Path.GetFileName(ZIPFolderName), Path.GetFileNameWithoutExtension(ZIPFolderName) + "_recalc");
                    ZIPFolderName = string.Empty;
                }
                // The proposed folder is created before the dialog opens so the dialog can start
                // inside it.
                if (!Directory.Exists(initialDir))
                    Directory.CreateDirectory(initialDir);
                fileDialog.InitialDirectory = initialDir;
            }
            else
            {
                fileDialog.InitialDirectory = Path.GetDirectoryName(filepath);
            }

            fileDialog.Filter = "CSV(Comma delimited) (*.csv)|*.csv|All files (*.*)|*.*";
            fileDialog.RestoreDirectory = true;
            // The suggested name is the source base name plus "_recalc.csv"; comparing against it
            // after the dialog tells whether the user renamed the file.
            var defaultRecalcFileName = Path.GetFileNameWithoutExtension(filepath) + "_recalc" + ".csv";
            fileDialog.FileName = defaultRecalcFileName;
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                OldPath = filepath;
                filepath = fileDialog.FileName;
                // IsFileRenamed is true only when the chosen file name differs from the
                // suggestion; choosing a different folder alone does not count.
                _Document.IsFileRenamed = defaultRecalcFileName == Path.GetFileName(filepath) ? false : true;
            }
            else if (_Document.IsServiceFilesLoad)
            {
                // Service File processing changes
                OldPath = filepath;
                // Cancelling in service mode still saves, into the proposed recalc folder under
                // the source file name.
                filepath = filepath.Replace(Path.GetDirectoryName(filepath), initialDir);
            }
            else
                filepath = Path.GetDirectoryName(filepath) + "\\" + fileDialog.FileName;


            // SaveDirPath is the folder of the final target file in every branch. In non-service
            // mode, cancelling keeps the source folder with the dialog's current file name, and
            // IsFileRenamed keeps its previous value.
            _Document.SaveDirPath = Path.GetDirectoryName(filepath);

            if (_Document.IsServiceFilesLoad)
            {
                if (initialDir != _Document.SaveDirPath)
                {
                    if (Directory.Exists(_Document.NewRecalcDirectory) && !Directory.EnumerateFileSystemEntries(_Document.NewRecalcDirectory).Any())
                        Directory.Delete(_Document.NewRecalcDirectory);

                    if (Directory.Exists(_Document.SaveDirPath))
                    {
                        // OldPath is a file path, so its Parent is the source folder whose name is
                        // reused.
                        var oldrecalcDir = new DirectoryInfo(OldPath);
                        var newRecalcDir = oldrecalcDir.Parent.Name + "_recalc";
                        _Document.NewRecalcDirectory = initialDir = _Document.SaveDirPath + "\\" + newRecalcDir;
                        _Document.SaveDirPath = initialDir;
                        _Document.DocumentName = "-" + newRecalcDir;
                        Directory.CreateDirectory(initialDir);
                    }
                }
                else
                {
                    // When the file was saved in the proposed folder, the document name is a dash
                    // plus that folder's name.
                    _Document.DocumentName = "-" + Path.GetFileName(Path.GetDirectoryName(filepath));
                }

                // Every file from the source folder is copied into the recalc folder, overwriting
                // files of the same name, so the whole set sits beside the recalculated file.
                var allfiles = Directory.GetFiles(Path.GetDirectoryName(OldPath));
                if (Directory.Exists(initialDir))
                {
                    foreach (var path in allfiles)
                    {
                        var destPath = path.Replace(Path.GetDirectoryName(path), initialDir);
                        File.Copy(path, destPath, true);
                    }
                }

            }
            else
                _Document.DocumentName = "-" + Path.GetFileNameWithoutExtension(filepath);


            // The full target path goes back to the caller only when the file was renamed;
            // otherwise it is an empty string.
            NewFileName = _Document.IsFileRenamed ? filepath : string.Empty;


            // Raising SaveCount makes later CheckForMissingSeconds calls skip both the prompt and
            // this dialog.
            _Document.CalcMissingSecFile = true;
            SaveCount++;
        }

        /// <summary>
        /// To Parse ModCom files
        /// </summary>
        private bool ParseModComFiles()
        {
            // parsers collects the started workers so the wait loop can poll them; it stays empty
            // when the queue is empty.
            List<IParser> parsers = new List<IParser>();
            IConfiguration configuration = _Container.Resolve<IConfiguration>();
            Mapping mapping = _Container.Resolve<Mapping>("ProLinkVariableMapping");
            SQLiteBulkInsert fastDataBulkInsert = null;

            // Unlike the trend and ProLink log methods, this path does not check
            // IsAllowProcessing.
            if (_ModComMetaQueue != null && _ModComMetaQueue.Count > 0)
            {
                ProgressString = 50.ToString();

                fastDataBulkInsert = new SQLiteBulkInsert(_Document.dbConnection, "FastData");
                // Exactly one ModComDataParser is started; it reads _ModComMetaQueue and writes
                // into the FastData table.
                for (int threadCount = 0; threadCount < 1; threadCount++)
                {
                    ModComDataParser parser = new ModComDataParser
                    {
                        DBConnection = _Document.dbConnection,
                        BulkInsert = fastDataBulkInsert,
                        DeviceConfiguration = configuration,
                        ProlinkVariableMapping = mapping,
                        MetaQueue = _ModComMetaQueue,
                        DocumentModel = _Document
                    };
                    // The completion handler is attached before Start, so no completion event
                    // raised by the worker can be missed.
                    parser.RaiseFileParingCompleted += FileParsingCompletedEvent;
                    parsers.Add(parser);
                    parser.Start();
                }
            }

            // Every 50 ms the flag is reset and cleared again if any parser is unfinished; with no
            // parsers the loop exits after one sleep. It ends only once all parsers report
            // completion, so the method returns true in every case and blocks its caller until
            // then.
            bool IsCompleted = true;
            do
            {
                IsCompleted = true;
                Thread.Sleep(50);
                parsers.ForEach(thread =>
                {
                    if (thread.IsCompleted == false)
                        IsCompleted = false;
                });
            }
            while (IsCompleted == false);
            return IsCompleted;
        }

        private bool ParseTrendFiles()
        {
            List<IParser> parsers = new List<IParser>();
            IConfiguration configuration = _Container.Resolve<IConfiguration>();
            Mapping mapping = _Container.Resolve<Mapping>("ProLinkVariableMapping");
            SQLiteBulkInsert fastDataBulkInsert = null;

            // Work starts only when processing is allowed and the trend queue holds items.
            if (IsAllowProcessing && _TrendMetaQueue != null && _TrendMetaQueue.Count > 0)
            {
                ProgressString = 50.ToString();

                fastDataBulkInsert = new SQLiteBulkInsert(_Document.dbConnection, "FastData");
                // THREAD_COUNT parsers are started, each given the same trend queue and the same
                // FastData bulk insert.
                for (int threadCount = 0; threadCount < THREAD_COUNT; threadCount++)
                {
                    ProLinkDataLogTrendParser parser = new ProLinkDataLogTrendParser
                    {
                        DBConnection = _Document.dbConnection,
                        BulkInsert = fastDataBulkInsert,
                        DeviceConfiguration = configuration,
                        ProlinkVariableMapping = mapping,
                        MetaQueue = _TrendMetaQueue,
                        ResourceProvider = _ResourceProvider,
                        DocumentModel = _Document
                    };
                    parser.RaiseFileParingCompleted += FileParsingCompletedEvent;
                    parsers.Add(parser);
                    parser.Start();
                }
            }

            bool IsCompleted = true;
            do
            {
                IsCompleted = true;
                Thread.Sleep(50);
                // If processing is withdrawn while waiting, the method returns true at once and
                // skips copying unit labels and metadata onto the document.
                if (IsAllowProcessing == false)
                    return true;

                parsers.ForEach(thread =>
                {
                    if (thread.IsCompleted == false)
                        IsCompleted = false;
                });
            }
            while (IsCompleted == false);

            // The bulk insert exists only if parsers were started; its unit-label mapping replaces
            // the document's, and its metadata is assigned afterwards.
            if (fastDataBulkInsert != null)
            {
                _Document.UnitLabels = fastDataBulkInsert.UnitLabelMapping;
                AssignMetaDataInfoToDocument(fastDataBulkInsert);
            }
            return IsCompleted;
        }

        /// <summary>
        /// To Parse ProLinkDataFlilog files
        /// </summary>
        private bool ParseProLinkFiles()
        {
            List<IParser> parsers = new List<IParser>();
            IConfiguration configuration = _Container.Resolve<IConfiguration>();
            Mapping mapping = _Container.Resolve<Mapping>("ProLinkVariableMapping");
            SQLiteBulkInsert fastDataBulkInsert = null;

            // Same flow as the trend method, but with ProLinkParser workers on
            // _ProLinkLogMetaQueue; this method does not set ProgressString.
            if (IsAllowProcessing && _ProLinkLogMetaQueue != null && _ProLinkLogMetaQueue.Count > 0)
            {
                fastDataBulkInsert = new SQLiteBulkInsert(_Document.dbConnection, "FastData");
                for (int threadCount = 0; threadCount < THREAD_COUNT; threadCount++)
                {
                    ProLinkParser parser = new ProLinkParser
                    {
                        DBConnection = _Document.dbConnection,
                        BulkInsert = fastDataBulkInsert,
                        DeviceConfiguration = configuration,
                        ProlinkVariableMapping = mapping,
                        MetaQueue = _ProLinkLogMetaQueue,
                        ResourceProvider = _ResourceProvider,
                        DocumentModel = _Document
                    };
                    parser.RaiseFileParingCompleted += FileParsingCompletedEvent;
                    parsers.Add(parser);
                    parser.Start();
                }
            }

            bool IsCompleted = true;
            do
            {
                IsCompleted = true;
                Thread.Sleep(50);
                // Withdrawing processing ends the wait early with true and leaves the document's
                // unit labels and metadata untouched.
                if (IsAllowProcessing == false)
                    return true;

                parsers.ForEach(thread =>
                {
                    if (thread.IsCompleted == false)
                        IsCompleted = false;
                });
            }
            while (IsCompleted == false);

            if (fastDataBulkInsert != null)
            {
                _Document.UnitLabels = fastDataBulkInsert.UnitLabelMapping;
                AssignMetaDataInfoToDocument(fastDataBulkInsert);
            }
            return IsCompleted;
        }

        /// <summary>
        /// To Parse ProLinkFlowFile files
        /// </summary>
        private bool ParserProLinkFlowFile()
        {
            List<IParser> parsers = new List<IParser>();
            IConfiguration configuration = _Container.Resolve<IConfiguration>();
            Mapping mapping = _Container.Resolve<Mapping>("ProLinkVariableMapping");
            SQLiteBulkInsert fastDataBulkInsert = null;

            // There is no IsAllowProcessing check here, and a single worker is started.
            if (_FastMetaQueue != null && _FastMetaQueue.Count > 0)
            {
                ProgressString = 50.ToString();

                fastDataBulkInsert = new SQLiteBulkInsert(_Document.dbConnection, "FastData");
                for (int threadCount = 0; threadCount < 1; threadCount++)
                {
                    IParser parser;
                    // Old legacy ProLink log files get a ProLinkParser; all others get a
                    // FastDataParser, which receives the ProLink mapping in its
                    // Gen5VariableMapping property. Both read _FastMetaQueue and write into
                    // FastData.
                    if (_Document.IsValidProLinkLogOldLegacyFile)
                    {
                        parser = new ProLinkParser
                        {
                            DBConnection = _Document.dbConnection,
                            BulkInsert = fastDataBulkInsert,
                            DeviceConfiguration = configuration,
                            ProlinkVariableMapping = mapping,
                            MetaQueue = _FastMetaQueue,
                            ResourceProvider = _ResourceProvider,
                            DocumentModel = _Document
                        };
                    }
                    else
                    {
                        parser = new FastDataParser
                        {
                            DBConnection = _Document.dbConnection,
                            BulkInsert = fastDataBulkInsert,
                            DeviceConfiguration = configuration,
                            Gen5VariableMapping = mapping,
                            MetaQueue = _FastMetaQueue,
                            ResourceProvider = _ResourceProvider,
                            DocumentModel = _Document
                        };
                    }

                    parser.RaiseFileParingCompleted += FileParsingCompletedEvent;
                    parsers.Add(parser);
                    parser.Start();
                }
            }

            bool IsCompleted = true;
            do
            {
                IsCompleted = true;
                Thread.Sleep(50);
                parsers.ForEach(thread =>
                {
                    if (thread.IsCompleted == false)
                        IsCompleted = false;
                });
            }
            while (IsCompleted == false);

            if (fastDataBulkInsert != null)
            {
                _Document.UnitLabels = fastDataBulkInsert.UnitLabelMapping;
                AssignMetaDataInfoToDocument(fastDataBulkInsert);
            }
            return IsCompleted;
        }

        /// <summary>
        /// To Parse ProLink files
        /// </summary>
        private bool ParseLogFiles()
        {
            List<IParser> parsers = new List<IParser>();
            IConfiguration configuration = _Container.Resolve<IConfiguration>();
            Mapping mapping = _Container.Resolve<Mapping>("ProLinkVariableMapping");
            SQLiteBulkInsert proLinkBulkInsert = null;

            if (_ProLinkMetaQueue != null && _ProLinkMetaQueue.Count > 0)
            {
                ProgressString = 50.ToString();

                // These files go to the ProLinkData table rather than FastData, through one
                // HistLogFileParser.
                proLinkBulkInsert = new SQLiteBulkInsert(_Document.dbConnection, "ProLinkData");
                for (int threadCount = 0; threadCount < 1; threadCount++)
                {
                    HistLogFileParser parser = new HistLogFileParser
                    {
                        DBConnection = _Document.dbConnection,
                        BulkInsert = proLinkBulkInsert,
                        DeviceConfiguration = configuration,
                        ResourceProvider = _ResourceProvider,
                        ProlinkVariableMapping = mapping,
                        MetaQueue = _ProLinkMetaQueue,
                        DocumentModel = _Document
                    };
                    parser.RaiseFileParingCompleted += FileParsingCompletedEvent;
                    parsers.Add(parser);
                    parser.Start();
                }
            }

            bool IsCompleted = true;
            do
            {
                IsCompleted = true;
                Thread.Sleep(50);
                parsers.ForEach(thread =>
                {
                    if (thread.IsCompleted == false)
                        IsCompleted = false;
                });
            }
            while (IsCompleted == false);

            // Parse5700Files also calls this method, so the unit labels set here may later be
            // replaced by the slow-data merge.
            if (proLinkBulkInsert != null)
            {
                _Document.UnitLabels = proLinkBulkInsert.UnitLabelMapping;
                AssignMetaDataInfoToDocument(proLinkBulkInsert);
            }
            return IsCompleted;
        }


        /// <summary>
        /// To Parse Gen5 files
        /// </summary>
        private bool Parse5700Files()
        {
            // This method resolves the Gen5 mapping, unlike the other parse methods, which use the
            // ProLink mapping.
            IConfiguration configuration = _Container.Resolve<IConfiguration>();
            Mapping mapping = _Container.Resolve<Mapping>("Gen5VariableMapping");
            List<IParser> parsers = new List<IParser>();
            SQLiteBulkInsert fastDataBulkInsert = null;
            SQLiteBulkInsert slowDataBulkInsert = null;
            SQLiteBulkInsert totalizerHistDataBulkInsert = null;
            // Both access flags start false and are set only for the parser kinds actually started
            // below, so they record whether fast and slow data were loaded.
            _Document.FastDataParserAccess = false;
            _Document.SlowDataParserAccess = false;

            // Each queue is read without a null test, so all of them, including _ProLinkMetaQueue,
            // must exist before this runs.
            if (IsAllowProcessing && _AuditMetaQueue.Count > 0)
            {
                // The audit and alarm bulk inserts stay local to their helpers, so their results
                // are not merged into the document below.
                AuditDataBulkInsertStart(configuration, parsers);
            }

            if (IsAllowProcessing && _FastMetaQueue.Count > 0)
            {
                _Document.FastDataParserAccess = true;
                // The null passed in is not used; the helper creates the bulk insert and returns
                // it.
                fastDataBulkInsert = FastDataBulkInsertStart(configuration, mapping, parsers, fastDataBulkInsert);
            }

            if (IsAllowProcessing && _SlowMetaQueue.Count > 0)
            {
                _Document.SlowDataParserAccess = true;
                slowDataBulkInsert = SlowDataBulkInsertStart(configuration, mapping, parsers, slowDataBulkInsert);
            }

            if (IsAllowProcessing && _TotalizerMetaQueue.Count > 0)
            {
                totalizerHistDataBulkInsert = TotalizerHistDataBulkInsertStart(configuration, mapping, parsers, totalizerHistDataBulkInsert);
            }

            if (IsAllowProcessing && _AlaramMeteQueue.Count > 0)
            {
                AlaramDataBulkInsertStart(configuration, parsers);
            }

            // ParseLogFiles runs to completion here, blocking before the wait loop below starts;
            // the other parsers are already running meanwhile.
            if (IsAllowProcessing && _ProLinkMetaQueue.Count > 0)
            {
                ParseLogFiles();
            }

            // Waits for all started audit, fast, slow, totalizer and alarm parsers; an empty list
            // ends the loop after one sleep.
            bool IsCompleted = true;
            do
            {
                IsCompleted = true;
                Thread.Sleep(50);
                // Stopping processing returns true without merging any results into the document.
                if (IsAllowProcessing == false)
                    return true;

                parsers.ForEach(thread =>
                {
                    if (thread.IsCompleted == false)
                        IsCompleted = false;
                });
            }
            while (IsCompleted == false);

            // The merge order (slow, then fast, then totalizer) decides which values win.
            AssignBulkInsertValueToDocumentValue(fastDataBulkInsert, slowDataBulkInsert, totalizerHistDataBulkInsert);
            return IsCompleted;
        }

        /// <summary>
        /// Creates one FastData bulk insert and starts THREAD_COUNT FastDataParser workers that
        /// share it and _FastMetaQueue. Each worker is added to parsers for the caller's wait loop,
        /// and the bulk insert is returned; the incoming fastDataBulkInsert value is never read.
        /// </summary>
        private SQLiteBulkInsert FastDataBulkInsertStart(IConfiguration deviceConfiguration, Mapping gen5VariableMapping, List<IParser> parsers,
             SQLiteBulkInsert fastDataBulkInsert)
        {
            fastDataBulkInsert = new SQLiteBulkInsert(_Document.dbConnection, "FastData");
            for (int threadCount = 0; threadCount < THREAD_COUNT; threadCount++)
            {
                FastDataParser parser = new FastDataParser
                {
                    DBConnection = _Document.dbConnection,
                    BulkInsert = fastDataBulkInsert,
                    DeviceConfiguration = deviceConfiguration,
                    Gen5VariableMapping = gen5VariableMapping,
                    MetaQueue = _FastMetaQueue,
                    DocumentModel = _Document,
                    ResourceProvider = _ResourceProvider
                };
                parser.RaiseFileParingCompleted += FileParsingCompletedEvent;
                parsers.Add(parser);
                parser.Start();
            }

            return fastDataBulkInsert;
        }

        /// <summary>
        /// Slow-data counterpart of the fast helper: THREAD_COUNT SlowDataParser workers share one
        /// SlowData bulk insert and _SlowMetaQueue, and the incoming bulk insert value is replaced.
        /// </summary>
        private SQLiteBulkInsert SlowDataBulkInsertStart(IConfiguration deviceConfiguration, Mapping gen5VariableMapping,
             List<IParser> parsers, SQLiteBulkInsert slowDataBulkInsert)
        {
            slowDataBulkInsert = new SQLiteBulkInsert(_Document.dbConnection, "SlowData");

            for (int threadCount = 0; threadCount < THREAD_COUNT; threadCount++)
            {
                SlowDataParser parser = new SlowDataParser
                {
                    DBConnection = _Document.dbConnection,
                    BulkInsert = slowDataBulkInsert,
                    DeviceConfiguration = deviceConfiguration,
                    Gen5VariableMapping = gen5VariableMapping,
                    MetaQueue = _SlowMetaQueue,
                    DocumentModel = _Document,
                    ResourceProvider = _ResourceProvider
                };
                parser.RaiseFileParingCompleted += FileParsingCompletedEvent;
                parsers.Add(parser);
                parser.Start();
            }

            return slowDataBulkInsert;
        }

        /// <summary>
        /// Starts THREAD_COUNT TotalizerHistoryParser workers writing into TotalizerData; each is
        /// given a validity flag computed from the file at the head of the queue at its turn.
        /// </summary>
        private SQLiteBulkInsert TotalizerHistDataBulkInsertStart(IConfiguration deviceConfiguration, Mapping gen5VariableMapping,
             List<IParser> parsers, SQLiteBulkInsert totalizerHistDataBulkInsert)
        {
            totalizerHistDataBulkInsert = new SQLiteBulkInsert(_Document.dbConnection, "TotalizerData");

            for (int threadCount = 0; threadCount < THREAD_COUNT; threadCount++)
            {
                // Dequeue then Enqueue rotates the queue by one, so successive parsers check
                // different head files while the queue keeps all its items. Example: with [A, B]
                // and three parsers, the checks are A, B, A and the queue ends as [B, A]. The
                // queue must be non-empty, which the caller's count check ensures.
                var metaData = _TotalizerMetaQueue.Dequeue();
                _TotalizerMetaQueue.Enqueue(metaData);
                TotalizerHistoryParser parser = new TotalizerHistoryParser
                {
                    DBConnection = _Document.dbConnection,
                    IsVaildTotalizerData = IsVaildTotalizerFile(metaData.FilePath),
                    BulkInsert = totalizerHistDataBulkInsert,
                    DeviceConfiguration = deviceConfiguration,
                    Gen5VariableMapping = gen5VariableMapping,
                    MetaQueue = _TotalizerMetaQueue,
                    DocumentModel = _Document
                };
                parser.RaiseFileParingCompleted += FileParsingCompletedEvent;
                parsers.Add(parser);
                parser.Start();
            }

            return totalizerHistDataBulkInsert;
        }

        /// <summary>
        /// Starts one AuditTrailDataParser on _AuditMetaQueue writing into AuditTrail; unlike the
        /// data parsers it gets no document model or resource provider, and its bulk insert is not
        /// returned.
        /// </summary>
        private void AuditDataBulkInsertStart(IConfiguration deviceConfiguration,
             List<IParser> parsers)
        {
            SQLiteBulkInsert auditTrailDataBulkInsert =
               new SQLiteBulkInsert(_Document.dbConnection, "AuditTrail");

            AuditTrailDataParser parser = new AuditTrailDataParser
            {
                DBConnection = _Document.dbConnection,
                BulkInsert = auditTrailDataBulkInsert,
                DeviceConfiguration = deviceConfiguration,
                MetaQueue = _AuditMetaQueue
            };
            parser.RaiseFileParingCompleted += FileParsingCompletedEvent;
            parsers.Add(parser);
            parser.Start();
        }
        /// <summary>
        /// Alarm counterpart of the audit helper: one AlaramLogDataParser reads _AlaramMeteQueue
        /// and writes into AlarmLog.
        /// </summary>
        private void AlaramDataBulkInsertStart(IConfiguration deviceConfiguration,
            List<IParser> parsers)
        {
            SQLiteBulkInsert alaramLogDataBulkInsert =
                new SQLiteBulkInsert(_Document.dbConnection, "AlarmLog");
            AlaramLogDataParser parser = new AlaramLogDataParser
            {
                DBConnection = _Document.dbConnection,
                BulkInsert = alaramLogDataBulkInsert,
                DeviceConfiguration = deviceConfiguration,
                MetaQueue = _AlaramMeteQueue
            };
            parser.RaiseFileParingCompleted += FileParsingCompletedEvent;
            parsers.Add(parser);
            parser.Start();
        }

        /// <summary>
        /// Merges results into _Document in the order slow, fast, totalizer, skipping any null bulk
        /// insert. Slow data sets device ID, tags, sensor model, serial number and unit labels
        /// outright; fast and totalizer overwrite ID, model and serial only when non-empty, append
        /// tags, and merge unit labels key by key with later values winning. File names and trimmed
        /// time zones are added only if absent, and for per-file invalid dates the first key seen
        /// wins.
        /// </summary>
        private void AssignBulkInsertValueToDocumentValue(SQLiteBulkInsert fastDataBulkInsert,
            SQLiteBulkInsert slowDataBulkInsert, SQLiteBulkInsert totalizerHistDataBulkInsert)
        {

            if (slowDataBulkInsert != null)
            {
                _Document.DeviceID = slowDataBulkInsert.DeviceID;
                _Document.DeviceTags = slowDataBulkInsert.DeviceTags;
                foreach (var fileName in slowDataBulkInsert.FileNames)
                {
                    if (!_Document.InvalidFileNames.Contains(fileName))
                        _Document.InvalidFileNames.Add(fileName);
                }

                foreach (var timeZone in slowDataBulkInsert.TimeZones)
                {
                    if (!_Document.TimeZones.Contains(timeZone.Trim()))
                        _Document.TimeZones.Add(timeZone.Trim());
                }

                _Document.SensorModel = slowDataBulkInsert.SensorModel;
                _Document.SensorSerialNumber = slowDataBulkInsert.SensorSerialNumber;
                _Document.UnitLabels = slowDataBulkInsert.UnitLabelMapping;
                // Slow invalid date-times are appended without a duplicate check, unlike the fast
                // and totalizer ones below.
                _Document.InvalidDateTimes.AddRange(slowDataBulkInsert.InvalidDateTime);

                // When the document has no per-file invalid-time entries yet, it is assigned the
                // slow dictionary; otherwise only keys not already present are added.
                if (_Document.InvalidTimeForFiles.Count == 0)
                {
                    _Document.InvalidTimeForFiles = slowDataBulkInsert.InvalidDatesInFiles;
                }
                else
                {
                    foreach (var item in slowDataBulkInsert.InvalidDatesInFiles)
                    {
                        if (!_Document.InvalidTimeForFiles.Keys.Contains(item.Key))
                        {
                            _Document.InvalidTimeForFiles.Add(item.Key, item.Value);
                        }
                    }
                }
            }

            if (fastDataBulkInsert != null)
            {
                // An empty ID from the fast data leaves the slow value in place.
                if (fastDataBulkInsert.DeviceID != string.Empty)
                    _Document.DeviceID = fastDataBulkInsert.DeviceID;

                // Tags are appended without a duplicate check.
                fastDataBulkInsert.DeviceTags.ForEach(item =>
                {
                    _Document.DeviceTags.Add(item);
                });

                foreach (var fileName in fastDataBulkInsert.FileNames)
                {
                    if (!_Document.InvalidFileNames.Contains(fileName))
                    {
                        _Document.InvalidFileNames.Add(fileName);
                    }
                }

                foreach (var timeZone in fastDataBulkInsert.TimeZones)
                {
                    if (!_Document.TimeZones.Contains(timeZone.Trim()))
                        _Document.TimeZones.Add(timeZone.Trim());
                }


                if (fastDataBulkInsert.SensorModel != string.Empty)
                    _Document.SensorModel = fastDataBulkInsert.SensorModel;

                if (fastDataBulkInsert.SensorSerialNumber != string.Empty)
                    _Document.SensorSerialNumber = fastDataBulkInsert.SensorSerialNumber;

                foreach (var item in fastDataBulkInsert.InvalidDateTime)
                {
                    if (!_Document.InvalidDateTimes.Contains(item))
                        _Document.InvalidDateTimes.Add(item);
                }
                foreach (var item in fastDataBulkInsert.InvalidDatesInFiles)
                {
                    if (!_Document.InvalidTimeForFiles.Keys.Contains(item.Key))
                    {
                        _Document.InvalidTimeForFiles.Add(item.Key, item.Value);
                    }
                }

                // Example: if slow maps a label key to one unit and fast maps the same key to
                // another, the fast value is kept, and totalizer data can override it again.
                foreach (var item in fastDataBulkInsert.UnitLabelMapping)
                {
                    _Document.UnitLabels[item.Key] = item.Value;
                }
            }

            if (totalizerHistDataBulkInsert != null)
            {
                // The totalizer merge follows the fast rules, so a non-empty totalizer ID, model
                // or serial number replaces the earlier values.
                if (totalizerHistDataBulkInsert.DeviceID != string.Empty)
                    _Document.DeviceID = totalizerHistDataBulkInsert.DeviceID;

                totalizerHistDataBulkInsert.DeviceTags.ForEach(item =>
                {
                    _Document.DeviceTags.Add(item);
                });

                foreach (var fileName in totalizerHistDataBulkInsert.FileNames)
                {
                    if (!_Document.InvalidFileNames.Contains(fileName))
                        _Document.InvalidFileNames.Add(fileName);
                }

                foreach (var timeZone in totalizerHistDataBulkInsert.TimeZones)
                {
                    if (!_Document.TimeZones.Contains(timeZone.Trim()))
                        _Document.TimeZones.Add(timeZone.Trim());
                }


                if (totalizerHistDataBulkInsert.SensorModel != string.Empty)
                    _Document.SensorModel = totalizerHistDataBulkInsert.SensorModel;
                if (totalizerHistDataBulkInsert.SensorSerialNumber != string.Empty)
                    _Document.SensorSerialNumber = totalizerHistDataBulkInsert.SensorSerialNumber;
                foreach (var item in totalizerHistDataBulkInsert.InvalidDateTime)
                {
                    if (!_Document.InvalidDateTimes.Contains(item))
                        _Document.InvalidDateTimes.Add(item);
                }

                foreach (var item in totalizerHistDataBulkInsert.InvalidDatesInFiles)
                {
                    if (!_Document.InvalidTimeForFiles.Keys.Contains(item.Key))
                    {
                        _Document.InvalidTimeForFiles.Add(item.Key, item.Value);
                    }
                }

                foreach (var item in totalizerHistDataBulkInsert.UnitLabelMapping)
                {
                    _Document.UnitLabels[item.Key] = item.Value;
                }
            }
        }
    }
}
