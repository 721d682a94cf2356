/*
 * Loading-side members of the launch screen view model copy sensor metadata into the shared
 * document, report file-parse progress, choose which CSV files to load when several devices are
 * present, order files by their last timestamp, reset state on cancel or error, and watch free
 * disk space during a load. Device filtering runs GetRecentDeviceIdFiles, which scans each
 * candidate file through ProcessStringRead into _FilesWithTagNameDateRanges;
 * DoSomethingWithUIAsync then picks the tag with the newest timestamp and lists files of other
 * tags in _AllowableFiles. _FileStrings, _FilesWithTagNameDateRanges, _MaxDateTimeForEachDeviceID,
 * _AllowableFiles and LastModifiedRecords are instance fields shared between these methods and are
 * replaced or cleared at set points, so call order matters. Changes to UI-bound collections made
 * from background tasks are posted to the dispatcher.
 */
namespace ProcessViz.Desktop
{
    using System;
    using System.Data;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Text.RegularExpressions;
    using System.Reflection;
    using System.Diagnostics;
    using System.Text;

    using Microsoft.VisualBasic.FileIO;

    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Unity;
    using SOLRELIO.Localization;
    using Microsoft.Practices.Prism.Commands;
    using System.Threading;
    using System.Windows.Documents;
    using System.IO.Compression;
    using NLog;
    using SciChart.Charting.Model.ChartSeries;
    using SciChart.Charting.Visuals.RenderableSeries;
    using SciChart.Charting.Model.DataSeries;
    using SciChart.Charting.Visuals.Annotations;
    using SciChart.Charting.Visuals.Axes;
    using SciChart.Charting.Visuals;
    using SciChart.Charting.Visuals.Axes.LabelProviders;
    using SciChart.Charting.Visuals.PointMarkers;
    using DVT;

    public partial class LaunchScreenVM : BaseViewModel
    {
        #region Processing

        /// <summary>
        /// ASSIGNING METADATA INFORMATION TO DOCUMENT
        /// </summary>
        /// <param name="dataInfoBulkInsert"></param>
        public void AssignMetaDataInfoToDocument(SQLiteBulkInsert dataInfoBulkInsert)
        {
            // Each string field is copied only when it is non-empty, so an insert that lacks a
            // value leaves the document's earlier value in place and metadata can build up over
            // several inserts.
            if (!string.IsNullOrEmpty(dataInfoBulkInsert.DeviceID))
            {
                this._Document.DeviceID = dataInfoBulkInsert.DeviceID;
            }
            if (!string.IsNullOrEmpty(dataInfoBulkInsert.SensorModel))
            {
                this._Document.SensorModel = dataInfoBulkInsert.SensorModel;
            }
            if (!string.IsNullOrEmpty(dataInfoBulkInsert.SensorSerialNumber))
            {
                this._Document.SensorSerialNumber = dataInfoBulkInsert.SensorSerialNumber;
            }
            if (!string.IsNullOrEmpty(dataInfoBulkInsert.DeviceModel))
            {
                this._Document.DeviceModel = dataInfoBulkInsert.DeviceModel;
            }
            // Time zones are merged as a set of trimmed strings: " UTC" and "UTC" count as one
            // entry, and a zone already present is not added again.
            foreach (string timeZone in dataInfoBulkInsert.TimeZones)
            {
                if (!this._Document.TimeZones.Contains(timeZone.Trim()))
                {
                    this._Document.TimeZones.Add(timeZone.Trim());
                }
            }
        }

        /// <summary>
        /// NEW FILE PARSERING IMPLIMENTATION
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileParsingCompletedEvent(object sender, FileParseCompletEventArgs e)
        {
            //Triggers when new File Passing event is completed
            bool isProcessingLoaded = _Document != null;
            // Progress is tracked only when a document exists and is flagged Is5700File; with no
            // document or another kind, the indeterminate progress bar is switched off.
            if (isProcessingLoaded && _Document.Is5700File)
            {
                // The first completed file after a reset (IsProcessingCancelDispose sets
                // _StartingCount to true) starts the countdown at _MaxCount without decrementing;
                // each later file takes one off. With _MaxCount 4, successive events show 4, 3, 2
                // and 1 remaining.
                if (_StartingCount)
                {
                    _RemaningCount = _MaxCount;
                    _Progress = 0;
                    _StartingCount = false;
                }
                else
                {
                    _RemaningCount--;
                }

                // The post-increment divides the value before it is bumped: with _MaxCount 4,
                // successive events give 0, 25, 50 and 75 percent.
                ProgressValue = (_Progress++ / _MaxCount) * 100;
                ProgressString = ProgressValue.ToString("F0");
                FilesName = e.FileName;
                int counter = _RemaningCount;
                // Math.Abs keeps the shown count non-negative if more completion events arrive
                // than _MaxCount.
                FilesRemaining = string.Format("{0} ({1} Files)", Math.Abs(counter).ToString(), _MaxCount);
                // Elapsed time runs from _ProcessingStartTime to the time carried in the event; if
                // that time is earlier than the start, the span is negative and the current clock
                // is used instead.
                TimeSpan span = e.TimeTakenToParse.Subtract(_ProcessingStartTime);
                double seconds = Math.Ceiling(span.TotalSeconds);
                if (seconds < 0)
                {
                    span = DateTime.Now.Subtract(_ProcessingStartTime);
                    seconds = Math.Ceiling(span.TotalSeconds);
                }
                // Seconds are rounded up and split into whole minutes and remainder: 124.3 s
                // becomes 125 s, shown as "2 Minutes 5 Seconds"; 44.2 s becomes "45 Seconds"
                // because the minute part is zero.
                double totalMinutes = Math.Truncate(seconds / 60);
                double totalSeconds = seconds % 60;
               
                EllapsedTime = totalMinutes > 0 ?
                string.Format("{0} Minutes {1} Seconds", totalMinutes, totalSeconds) : string.Format("{0} Seconds", totalSeconds);
            }
            else
            {
                IsIndeterminateProgressBar = false;
            }
        }

        /// <summary>
        /// Process the five seven hundred files either by selecting files directly or multiple files
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="isFromBrowser"></param>
        private async void Process5700DataFiles(string filePath, bool isFromBrowser)
        {
            // The data table is created once per load; IsProcessingCancelDispose clears
            // IsDataSetInitialized so the next load creates it again.
            if (!IsDataSetInitialized)
            {
                InitalizeDataTable();
            }

            // For Unzipfiles Check _recalc folder exists
            if (isFromBrowser)
            {
                // When the browsed folder has a sibling named with a "_recalc" suffix, that folder
                // is loaded instead, e.g. "C:\data\run1" becomes "C:\data\run1_recalc" if it
                // exists.
                var recalcFolder = filePath + "_recalc";
                if (Directory.Exists(recalcFolder))
                {
                    filePath = recalcFolder;
                }
            }

            var folder = new DirectoryInfo(filePath);
            // The document name is a dash plus the loaded folder's name, so in the recalc case it
            // ends in "_recalc".
            _Document.DocumentName = "-" + folder.Name;

            // The folder path is passed to CheckForValidFilesAndLoad as a one-element array and
            // its result goes to ProcessFiles.
            var files = CheckForValidFilesAndLoad(new[] { filePath });
            // Because the method is async void, the caller resumes at this await and cannot await
            // completion or catch exceptions from ProcessFiles.
            await ProcessFiles(files, false);
        }

        /// <summary>
        /// Get the Most Recent Device ID file
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        private async Task<string[]> GetRecentDeviceIdFiles(string[] files)
        {
            // Check for Older Devices while Loading A file
            Task taskExecutor = Task.Run(() =>
            {
                // First pass, on a thread-pool thread: each CSV that is not a "smvlast20data" or
                // "smvlongtermdata" file and whose bare name ends in F, S or TotHist, or passes
                // IsVaildTotalizerFile, is scanned by ProcessStringRead to record its device tag
                // and timestamps.
                foreach (var file in files)
                {
                    if (!file.ToLower().Contains("smvlast20data") && !file.ToLower().Contains("smvlongtermdata") && file.ToLower().EndsWith(".csv"))
                    {
                        string fileNameWithoutExt = Path.GetFileNameWithoutExtension(file);
                        string fileNameWithExt = Path.GetFileName(file);
                        if ((fileNameWithoutExt.EndsWith("_F") || fileNameWithoutExt.EndsWith("TotHist") ||
                             fileNameWithoutExt.EndsWith("F") || fileNameWithoutExt.EndsWith("_S") ||
                             fileNameWithoutExt.EndsWith("S") || IsVaildTotalizerFile(file)))
                        {
                            try
                            {
                                FileStream fstreamFiles = null;
                                try
                                {
                                    if (file.ToLower().EndsWith(".csv"))
                                    {
                                        // FileShare.ReadWrite lets the file be read while another
                                        // process still holds it open for writing.
                                        fstreamFiles = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failed open is logged and the file skipped; a failure
                                    // inside ProcessStringRead is caught by the outer handler, so
                                    // one bad file does not stop the loop.
                                    log.Error(ex);
                                }

                                if (fstreamFiles != null)
                                {
                                    ProcessStringRead(fileNameWithExt, fstreamFiles);
                                    fstreamFiles.Close();
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error("LaunchScreenVm : GetRecentDeviceFiles {0}", ex.Message);
                            }
                        }
                    }
                }
            });

            await taskExecutor;

            if (taskExecutor.IsCompleted)
            {
                // With every file scanned, GetOlderDeviceFiles compares the tags and puts the
                // names of files from every tag but the newest into _AllowableFiles.
                await GetOlderDeviceFiles();
            }

            // Second pass keeps only files whose names are not in _AllowableFiles, drops duplicate
            // paths, and appends TotHist files after all others. Example: [a_F.csv, bTotHist.csv,
            // c_S.csv] with nothing excluded returns [a_F.csv, c_S.csv, bTotHist.csv].
            List<string> lstTestFiles = new List<string>();
            List<string> lstTotFiles = new List<string>();
            foreach (var file in files.ToList())
            {
                // Only the file name is compared, so files with the same name in different folders
                // are excluded or kept together.
                if (!_AllowableFiles.Contains(Path.GetFileName(file)))
                {
                    if (!lstTotFiles.Contains(file) && Path.GetFileNameWithoutExtension(file).EndsWith("TotHist"))
                    {
                        lstTotFiles.Add(file);
                    }
                    else
                    {
                        if (!lstTestFiles.Contains(file))
                        {
                            lstTestFiles.Add(file);
                        }
                    }
                }
            }
            lstTestFiles.AddRange(lstTotFiles);

            // The shared scan state is cleared so the next call starts empty; the returned array
            // is the only result kept.
            _MaxDateTimeForEachDeviceID.Clear();
            _FilesWithTagNameDateRanges.Clear();
            _AllowableFiles.Clear();
            _FileStrings.Clear();

            return lstTestFiles.ToArray();
        }

        private async Task<int> DoSomethingWithUIAsync()
        {
            // On a worker thread, the timestamps of each tag's files are reduced to the newest per
            // tag, the tag with the newest overall becomes MostRecentDeviceTag, and every file
            // under any other tag is marked as ignored. Both the task and the method return 1 in
            // every completed case.
            await Task<int>.Run(() =>
            {
                foreach (KeyValuePair<string, Dictionary<string, List<DateTime>>> outer in _FilesWithTagNameDateRanges)
                {
                    foreach (KeyValuePair<string, List<DateTime>> inner in outer.Value)
                    {
                        // Example: tag "A" with files whose latest times are 10:00 and 12:00 maps
                        // to 12:00.
                        var mostRecentDTOfEachFile = inner.Value.Max();
                        if (_MaxDateTimeForEachDeviceID.ContainsKey(outer.Key))
                        {
                            if (mostRecentDTOfEachFile > _MaxDateTimeForEachDeviceID[outer.Key])
                                _MaxDateTimeForEachDeviceID[outer.Key] = mostRecentDTOfEachFile;
                        }
                        else
                        {
                            _MaxDateTimeForEachDeviceID.Add(outer.Key, mostRecentDTOfEachFile);
                        }
                    }
                }

                if (_MaxDateTimeForEachDeviceID.Count > 0)
                {
                    // Aggregate keeps the left pair unless the right is strictly newer, so among
                    // tags with equal newest times the one enumerated first wins. With A at 12:00
                    // and B at 09:00, A is chosen.
                    MostRecentDeviceTag = _MaxDateTimeForEachDeviceID.Aggregate((l, r) => l.Value > r.Value ? l : r).Key;
                    foreach (KeyValuePair<string, Dictionary<string, List<DateTime>>> outer in _FilesWithTagNameDateRanges)
                    {
                        if (MostRecentDeviceTag != outer.Key)
                        {
                            foreach (KeyValuePair<string, List<DateTime>> inner in outer.Value)
                            {
                                // For each file of a non-chosen tag, every timestamp is wrapped as
                                // an "Ignore" tuple in InvalidDateTimes, copied onto that file's
                                // entry in InvalidTimeForFiles, and then InvalidDateTimes is
                                // cleared, so it serves only as a scratch buffer here.
                                if (!_Document.InvalidTimeForFiles.Keys.Contains(inner.Key))
                                {
                                    _Document.InvalidTimeForFiles.Add(inner.Key, new List<Tuple<string, DateTime>>());
                                }
                                foreach (DateTime dt in inner.Value)
                                {
                                    _Document.InvalidDateTimes.Add(new Tuple<string, DateTime>("Ignore", dt));
                                }

                                _Document.InvalidTimeForFiles[inner.Key].AddRange(_Document.InvalidDateTimes);
                                _Document.InvalidDateTimes.Clear();
                                // The name added here is what GetRecentDeviceIdFiles uses to leave
                                // the file out of the returned list.
                                _AllowableFiles.Add(inner.Key);
                                IsFileFromDifferntDevices = true;
                                // ExtraValidFiles is changed on the UI thread through the
                                // dispatcher; BeginInvoke does not wait, so the warnings may
                                // appear after this method has returned.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    ExtraValidFiles.Add(new ExtraFileWarning(inner.Key));
                                }));
                            }
                        }
                    }
                }
                return 1;
            });

            return 1;
        }

        private async Task<int> GetOlderDeviceFiles()
        {
            return await DoSomethingWithUIAsync();
        }

        /// <summary>
        /// Reads the whole file as text, takes the device tag from the header and collects the
        /// first data timestamp and the last line's timestamp, then files that list under the tag
        /// in _FilesWithTagNameDateRanges, keyed by file name.
        /// </summary>
        private void ProcessStringRead(string fileNameWithExt, FileStream fileStream)
        {
            var data = new StreamReader(fileStream, Encoding.Default).ReadToEnd();
            using (StringReader reader = new StringReader(data))
            {
                // A fresh list is needed for each file because the list object itself is stored in
                // the dictionary.
                _FileStrings = new List<DateTime>();
                string tagPattern = string.Empty;
                bool isFirstrun = true;
                bool validTag = true;
                string[] splitLineTags = null;
                while (reader.Peek() != -1)
                {
                    splitLineTags = reader.ReadLine().Split(',');
                    if (validTag)
                    {
                        // The first line whose first field starts with F or S is read as a header
                        // such as "F1 TAG:PUMP A UID:12 SW:3". Regex.Split with capture groups
                        // returns the text around the match plus each capture, here ["", "F1",
                        // "PUMP A", "12", "3", ""], so index 2 is the tag.
                        bool startIndex = splitLineTags[0].Trim().StartsWith("F") || splitLineTags[0].Trim().StartsWith("S");
                        if (startIndex)
                        {
                            string[] getpvTag = Regex.Split(splitLineTags[0].Trim(),
                                @"(\w+)\s+TAG:(.+)\s+UID:([\w]+)\s+SW:([\w]+)\s*.*");
                            // A one-element result means the first pattern did not match; the
                            // variant with a DTYPE field between UID and SW is tried next.
                            if (getpvTag.Count() == 1)
                            {
                                getpvTag = Regex.Split(splitLineTags[0].Trim(),
                                    @"(\w+)\s+TAG:(.+)\s+UID:([\w]+)\s+DTYPE:([\w]+)\s+SW:([\w]+)\s*.*");
                            }
                            // If neither pattern matches, the array still has one element, this
                            // index throws, and GetRecentDeviceIdFiles logs the error and skips
                            // the file.
                            tagPattern = getpvTag[2];
                            validTag = false;
                            // The header line is consumed here and not looked at as data.
                            continue;
                        }
                    }

                    // A header that starts with "TAG" has no leading word group, so the tag is
                    // capture index 1.
                    if (validTag && splitLineTags[0].Trim().StartsWith("TAG"))
                    {
                        tagPattern = Regex.Split(splitLineTags[0].Trim(),
                            @"TAG:(.+)\s+UID:([\w]+)\s+SW:([\w]+)\s*.*")[1];
                        validTag = false;
                    }
                    else
                    {
                        // The first line without "tag" in its first field (any case) is skipped
                        // and the line after it is read ahead; that line's first field is parsed
                        // with Convert.ToDateTime under the current culture as the file's first
                        // timestamp.
                        if (!splitLineTags[0].ToLower().Contains("tag") && isFirstrun)
                        {
                            string[] line = reader.ReadLine().Split(',');
                            if (!_FileStrings.Contains(Convert.ToDateTime(line[0])))
                                _FileStrings.Add(Convert.ToDateTime(line[0]));
                            isFirstrun = false;
                        }
                    }
                }
                // The loop ends only when Peek returns -1, so this block runs for every fully read
                // file; splitLineTags then holds the last line, whose first field is the last
                // timestamp.
                if (reader.Peek() == -1)
                {
                    if (splitLineTags != null)
                    {
                        if (!_FileStrings.Contains(Convert.ToDateTime(splitLineTags[0])))
                        {
                            _FileStrings.Add(Convert.ToDateTime(splitLineTags[0]));
                        }
                    }

                    // Files are grouped by tag; adding the same file name twice under one tag
                    // makes Dictionary.Add throw, and the caller logs it.
                    if (!_FilesWithTagNameDateRanges.ContainsKey(tagPattern))
                    {
                        _FilesWithTagNameDateRanges.Add(tagPattern, new Dictionary<string, List<DateTime>> { { fileNameWithExt, _FileStrings } });
                    }
                    else
                    {
                        _FilesWithTagNameDateRanges[tagPattern].Add(fileNameWithExt, _FileStrings);
                    }
                }

                reader.Dispose();
                reader.Close();
            }
        }

        /// <summary>
        /// Clear invalid/Extra valid files from previous file
        /// </summary>
        /// <returns></returns>
        private async Task ClearInvalidFiles()
        {
            // The null checks run on the worker thread, but each clear is queued to the
            // dispatcher; the returned task completes once the work is queued, not once the clears
            // have run.
            await Task.Run(() =>
            {
                if (InvalidFormatFiles != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        InvalidFormatFiles.Clear();
                        InvalidDateDetails.Clear();
                    }));
                }

                if (_Document != null && _Document.InvalidDateTimes != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _Document.InvalidDateTimes.Clear();
                        InvalidDateDetails.Clear();
                    }));
                }

                if (ExtraValidFiles != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ExtraValidFiles.Clear();
                    }));
                }
            });
        }

        #endregion
        #region Utilities

        ///<summary>
        /// Intialize all neccessary flags while start loading the data
        /// </summary>
        private void IsProcessingCancelDispose()
        {
            // Returns the view model and document to an idle state after a load ends or is
            // cancelled: other modules are told processing stopped, the shell title is emptied,
            // and data tables, time lists and date ranges are dropped.
            this._EventAggregator.GetEvent<UpdateIsprocessing>().Publish(false);
            this._EventAggregator.GetEvent<ShellTitleChangeEvent>().Publish(string.Format("{0}", string.Empty));

            if (DataVizDataSet.Instance != null && DataVizDataSet.Instance.DataSetCollection != null)
            {
                DataVizDataSet.Instance.DataSetCollection.Clear();
            }

            if (this._Document != null && this._Document.AlaramLogTable != null)
            {
                this._Document.AlaramLogTable.Clear();
                this._Document.AlaramLogTable = null;
            }

            if (this._Document != null && this._Document.AuditTrailTable != null)
            {
                this._Document.AuditTrailTable.Clear();
                this._Document.AuditTrailTable = null;
            }

            if (this._Document != null)
            {
                // default(DateTime), which is DateTime.MinValue, marks each range as unset.
                this._Document.VisibleRangeMin = default(DateTime);
                this._Document.VisibleRangeMax = default(DateTime);
                this._Document.FixedMinZoomRange = default(DateTime);
                this._Document.FixedMaxZoomRange = default(DateTime);
                this._Document.DateTimeMax = default(DateTime);
                this._Document.DateTimeMin = default(DateTime);
            }

            this._FastDataRange.Min = default(DateTime);
            this._FastDataRange.Max = default(DateTime);

            if (this._Document != null && this._Document.SlowDataTimeList != null)
            {
                this._Document.SlowDataTimeList.Clear();
                this._Document.SlowDataTimeList = null;
            }

            if (this._Document != null && this._Document.FastDataTimeList != null)
            {
                this._Document.FastDataTimeList.Clear();
                this._Document.FastDataTimeList = null;
            }

            // Counters go back to their starting values, and _StartingCount set to true makes
            // FileParsingCompletedEvent restart its countdown on the next load.
            this._IsTitleNameSetInitialy = true;
            this.BusyText = string.Empty;
            this.ProgressString = string.Empty;
            this.FileVisibility = this.ElapsedTextVisibility = true;
            this.BusyTextVisibility = false;
            this.IsIndeterminateProgressBar = false;
            this.StopLoadingButtonVisibility = false;
            this.FilesRemaining = _ResourceProvider.GetString("Calculating") + "...";
            // The "Calculating..." placeholder is built from the localized resource and written to
            // the backing field.
            this._EllapsedTime = _ResourceProvider.GetString("Calculating") + "...";
            this.FilesName = string.Empty;
            this.IsDataSetInitialized = false;
            this._Progress = 0d;
            this._MaxCount = 0;
            this._StartingCount = true;
            this._RemaningCount = 0;
            this.ProgressValue = 0d;
            this._IsFileFromDifferntDevices = false;
            this.IsFileFromOutLook = false;
            this._IsShowInvalidFile = true;
            this.IsPasteFileLoadingComplete = true;
            this.IsCancelString = true;

            // The folder is removed after deleting its first file; an IOException from either
            // step, such as a folder that still holds files, is logged and the reset goes on.
            if (_Document != null && Directory.Exists(_Document.TemporaryFolderPath))
            {
                var fileEntries = Directory.GetFiles(_Document.TemporaryFolderPath);
                try
                {
                    File.Delete(fileEntries[0]);
                    Directory.Delete(_Document.TemporaryFolderPath);
                }
                catch (IOException ex)
                {
                    log.Debug("LaunchScreenVM : IsProcessingCancelDispose " + ex.Message);
                }
            }
            // IsProcessing is cleared last, after all other state has been reset.
            this.IsProcessing = false;
        }

        /// <summary>
        /// open project from commandline
        /// </summary>
        public void CheckAndOpenViewFromCommandLine()
        {
            // The command-line project is opened at most once per view model; the flag is set only
            // after a successful OpenProject call.
            if (_IsLoadedFromCommandline)
            {
                return;
            }

            // The path is resolved from the Unity container under the name "CommandLineArg"; an
            // empty value means no path was given.
            var filePath = this._Container.Resolve<string>("CommandLineArg");
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            if (File.Exists(filePath))
            {
                OpenProject(filePath);
                _IsLoadedFromCommandline = true;
            }
            else
            {
                // A missing file is logged, reported through DisplayErrorMessage, and removed from
                // the registry-backed recent list with the argument 10.
                log.Info(string.Format("{0} file doesn't exists or moved to different location.", filePath));
                this.DisplayErrorMessage(false);
                this._RegistryPersister.RemoveFile(filePath, 10);
            }
        }     

        /// <summary>
        /// Display error mesaage whille loading the files
        /// </summary>
        /// <param name="isfrombrowser"></param>
        public void DisplayMessage(bool isfrombrowser)
        {
            // Processing flags are reset before the modal box so the shell is idle while it is
            // shown. The browser case and the default case show the same NotValidFolder text;
            // IsCorruptedData selects the CorruptedData text only when not loading from the
            // browser.
            IsProcessing = false;
            IsTitleSet = false;
            this._EventAggregator.GetEvent<UpdateIsprocessing>().Publish(false);
            this._EventAggregator.GetEvent<ShellTitleChangeEvent>().Publish(string.Empty);
            if (isfrombrowser)
            {
                log.Info("LaunchScreenVM: DisplayMessage : Error occurred while loading file from browser");
                DVTMessageBox.Show(_ResourceProvider.GetString("NotValidFolder"), _ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Error);
            }
            else if (IsCorruptedData)
            {
                DVTMessageBox.Show(_ResourceProvider.GetString("CorruptedData"), _ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Error);
            }
            else
            {
                log.Info("LaunchScreenVM: DisplayMessage : Error occurred while loading file");
                DVTMessageBox.Show(_ResourceProvider.GetString("NotValidFolder"), _ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Error);
            }
            IsPasteFileLoadingComplete = true;
            IsFileFromOutLook = false;
        }

        /// <summary>
        /// Display the error message while loading the invalid files
        /// </summary>
        /// <param name="isfrombrowser"></param>
        private void DisplayErrorMessage(bool isfrombrowser)
        {
            // Unlike DisplayMessage, this also clears the document name, reopens the browse dialog
            // for browser loads, and calls CreatePipe at the end.
            IsProcessing = false;
            IsTitleSet = false;
            this._EventAggregator.GetEvent<UpdateIsprocessing>().Publish(false);
            this._EventAggregator.GetEvent<ShellTitleChangeEvent>().Publish(string.Empty);
            if (_Document != null && _Document.DocumentName != null)
            {
                _Document.DocumentName = string.Empty;
            }
            if (isfrombrowser)
            {
                log.Info("LaunchScreenVM: DisplayErrorMessage : Error occurred while loading file from browser");
                DVTMessageBox.Show(_ResourceProvider.GetString("NotValidFolder"), _ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Error);
                // BrowseFilesorFolder runs only after the modal message box is closed.
                BrowseFilesorFolder();
            }
            else
            {
                log.Info("LaunchScreenVM: DisplayErrorMessage : Error occurred while loading file");
                DVTMessageBox.Show(_ResourceProvider.GetString("NotValidFolder"), _ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Error);
            }
            IsPasteFileLoadingComplete = true;
            IsFileFromOutLook = false;
            CreatePipe();
        }

        /// <summary>
        /// Cancel Processing Data
        /// </summary>
        public void CancelProcessing()
        {
            try
            {
                // Steps run in order: the stop flag first, then the queues and change log are
                // emptied, the recent list is refreshed, the index is dropped, extracted files are
                // deleted, and state is reset. An exception in any step skips the remaining ones,
                // including IsProcessingCancelDispose, and is only logged.
                IsAllowProcessing = false;

                if (_SlowMetaQueue != null)
                {
                    _SlowMetaQueue.Clear();
                }

                if (_FastMetaQueue != null)
                {
                    _FastMetaQueue.Clear();
                }
                if (_AlaramMeteQueue != null)
                {
                    _AlaramMeteQueue.Clear();
                }
                if (_AuditMetaQueue != null)
                {
                    _AuditMetaQueue.Clear();
                }
                if (_ChangeLogTable != null)
                {
                    _ChangeLogTable.Clear();
                    _ChangeLogTable = null;
                }
                
                RecentOpenProjectList();
                using (SQLiteCommand sqlLiteCommand = new SQLiteCommand(_Document.dbConnection))
                {
                    // "if exists" makes the drop do nothing when fast_index is absent; the command
                    // needs _Document.dbConnection to be usable.
                    sqlLiteCommand.CommandText = @"DROP INDEX if exists fast_index";
                    sqlLiteCommand.ExecuteNonQuery();
                }
                DeleteOldFiles();
                IsProcessingCancelDispose();
            }
            catch (Exception ex)
            {
                log.Error("Cancelling process terminated" + ex.Message);
            }
        }

        /// <summary>
        /// Delete the old unzip files
        /// </summary>
        public void DeleteOldFiles()
        {
            try
            {
                // Runs only for service-file loads with a NewRecalcDirectory; each file is deleted
                // and then the directory, so an empty directory is left in place because the count
                // must be above zero. Errors are logged.
                if (_Document != null && _Document.IsServiceFilesLoad && !string.IsNullOrEmpty(_Document.NewRecalcDirectory))
                {
                    var files = Directory.GetFiles(_Document.NewRecalcDirectory).ToList();
                    if (files.Count > 0)
                    {
                        files.ForEach(file => { File.Delete(file); });
                        Directory.Delete(_Document.NewRecalcDirectory);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Directory cannot be deleted." + ex.Message);
            }
        }
        
        public void AlreadyDeleted(Tuple<string,string> projectName)
        {
            // Item1 and Item2 fill the message; on Yes the entry keyed by Item2 is removed from
            // the registry, passing the current list count, and the tuple is removed from the
            // in-memory list.
            if (DVTMessageBox.Show(string.Format(_ResourceProvider.GetString("RecentFileNotFound"), projectName.Item1, projectName.Item2)
                , _ResourceProvider.GetString("Title"), DVTMessageBoxButtons.YesNo, MessageBoxImage.Question)
                == DVTMessageBoxResults.Yes)
            {
                _RegistryPersister.RemoveFile(projectName.Item2, _RecentOpenProjects.Count);
                _RecentOpenProjects.Remove(projectName);
            }
        }

        /// <summary>
        /// FileStreamOpen, Gets DataTime From Files
        /// </summary>
        /// <param name="Item"></param>
        /// <param name="DateTime"></param>
        private void FilesSorting(Meta Item, out DateTime DateTime)
        {
           
            // The out value starts as default(DateTime), so it stays default when the file cannot
            // be read or no row parses.
            DateTime = new DateTime();
            FileStream fstreamFiles = null;
            try
            {
                if (File.Exists(Item.FilePath))
                {
                    fstreamFiles = File.Open(Item.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }

                using (TextFieldParser textReader = new TextFieldParser(fstreamFiles, Encoding.Default))
                {
                    char delimiter;
                    _Document.CheckDelimiterInCSVFile(Item.FilePath, out delimiter);

                    // A tab-delimited file uses only tab; any other detected delimiter is used
                    // together with tab, e.g. ',' gives {"\t", ","}.
                    if (delimiter.ToString() == "\t")
                    {
                        textReader.Delimiters = new string[] { "\t" };
                    }
                    else
                    {
                        textReader.Delimiters = new string[] { "\t", delimiter.ToString() };
                    }


                    // Every row's first field is converted and each non-default result overwrites
                    // the out value, so the result is the timestamp of the last row that parses.
                    do
                    {
                        //Just get the last line
                        var currentRow = textReader.ReadFields();
                        // When no pattern is known yet, the first row read sets it.
                        if (string.IsNullOrEmpty(_Document.DateTimePattern))
                            _Document.GetOrUpdatePattern(currentRow[0]);
                        var date = _Document.ConvertToDateTime(currentRow[0]);
                        if (date != default(DateTime))
                        {
                            DateTime = date;
                        }
                    } while (!textReader.EndOfData);
                }
            }
            catch (Exception ex)
            {
                log.Error("LaunchScreenVM : FilesSorting : Exception Occured " + ex);
            }
        }

        private async Task<Queue<Meta>> GetFilesLastDateTime(Queue<Meta> files)
        {
            DateTime dateTime;
            // The files are first sorted by name, then each gets a timestamp from the first comma
            // field of its third line, and the returned queue is ordered by those timestamps,
            // earliest first; equal times keep name order because OrderBy is stable.
            Queue<Meta> metaFiles = new Queue<Meta>();
            List<string> _FileNameList = new List<string>();
            LastModifiedRecords = new List<LastModifiedRecord>();
            dateTime = new DateTime();
            var orderFiles = files.OrderBy(it => it.FileName);
            log.Debug("GetFilesLastDateTime GetFilesLastDateTime");
            await Task.Run(() =>
            {
                foreach (Meta item in orderFiles.ToList())
                {
                    try
                    {
                        if (string.IsNullOrEmpty(_Document.DateTimePattern))
                            _Document.GetOrUpdatePattern(File.ReadLines(item.FilePath).Skip(2).Take(1).FirstOrDefault()?.Split(new[] { ',' })[0]);
                        dateTime = _Document.ConvertToDateTime(File.ReadLines(item.FilePath).Skip(2).Take(1).FirstOrDefault()?.Split(new[] { ',' })[0]);

                        // The full-file scan in FilesSorting is used only when the fast queue
                        // holds more than one file, _EnteredFastMetaQueue is set, and the quick
                        // read gave default(DateTime).
                        if (_FastMetaQueue.Count > 1)
                        {
                            if (_EnteredFastMetaQueue)
                            {
                                if (dateTime == default(DateTime))
                                {
                                    FilesSorting(item, out dateTime);
                                }
                            }
                        }

                        LastModifiedRecords.Add(new LastModifiedRecord { _FileName = item.FileName, _dateTime = dateTime });
                    }
                    catch (Exception ex)
                    {
                        //Using GetLastValueWhenFilesAreOpened function when file is used by other programms.
                        GetLastValueWhenFilesAreOpened(item);
                        log.Debug("LaunchScreenVm GetFilesLastDateTime " + ex.Message);
                    }
                }

                // Clearing the flag limits the FilesSorting fallback to this one call.
                _EnteredFastMetaQueue = false;

                // Example: a at 10:00 and b at 08:00 give the queue b, a. A name is queued once,
                // at its earliest time, and files with no record are left out.
                foreach (string fileName in LastModifiedRecords.OrderBy(c => c._dateTime).AsEnumerable().Select(g => g._FileName))
                {
                    if (!_FileNameList.Contains(fileName))
                    {
                        _FileNameList.Add(fileName);
                        // The item is looked up by FileName in the name-ordered list, so when two
                        // entries share a name only the first is queued.
                        var item = orderFiles.FirstOrDefault(metaFile => fileName == metaFile.FileName);
                        if (item != null)
                        {
                            metaFiles.Enqueue(item);
                        }
                    }
                }
            });

            return metaFiles;
        }
        
        /// <summary>
        /// if your file is not accessible other programms then reading data using streamreader but you miss the last value.
        /// </summary>
        /// <param name="meta"></param>
        private void GetLastValueWhenFilesAreOpened(Meta meta)
        {
            // The whole file is read through a shared stream, and only the last line is kept; its
            // first comma field is parsed with Convert.ToDateTime under the current culture and
            // added to LastModifiedRecords.
            FileStream fstreamFiles = File.Open(meta.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var data = new StreamReader(fstreamFiles, Encoding.Default).ReadToEnd();
            using (StringReader reader = new StringReader(data))
            {
                string lastLine = string.Empty;
                while (reader.Peek() != -1)
                {
                    lastLine = reader.ReadLine();
                }

                if (reader.Peek() == -1)
                {
                    var splitLine = lastLine.Split(',');
                    LastModifiedRecords.Add(new LastModifiedRecord { _FileName = meta.FileName, _dateTime = Convert.ToDateTime(splitLine[0])     });
                }
            }
            fstreamFiles.Close();
            fstreamFiles.Dispose();
        }

        public void Start(TaskCompletionSource<bool> tcs)
        {
            // Polls once a second on a worker thread until cancelled. When taskReachedExecution is
            // set, the flag is cleared and tcs completes with true. When free space on the temp
            // drive drops below 500 MiB, a warning is shown once (isMemoryConsumptionCheck is not
            // cleared here); Cancel stops processing and completes tcs with false, OK completes it
            // with true. Each of these outcomes cancels the loop.
            cancellationTokenSource = new CancellationTokenSource();
            Task.Run(() =>
            {
                while (!cancellationTokenSource.IsCancellationRequested)
                {
                    // The level is free space in MiB from GetStorageInformation.
                    long level = GetStorageInformation();
                    if (taskReachedExecution)
                    {
                        this.IsPasteFileLoadingComplete = true;
                        taskReachedExecution = false;
                        this.Stop();
                        tcs.SetResult(true);
                        return;
                    }
                    if (level < 500 && !this.isMemoryConsumptionCheck)
                    {
                        this.isMemoryConsumptionCheck = true;
                        if (MessageBox.Show(string.Format(_ResourceProvider.GetString("MemoryLimitExceed"), level), _ResourceProvider.GetString("Title"), MessageBoxButton.OKCancel, MessageBoxImage.Error) == MessageBoxResult.Cancel)
                        {
                            this.IsProcessing = false;
                            this.IsAllowProcessing = false;
                            this.IsPasteFileLoadingComplete = true;
                            this.Stop();
                            tcs.SetResult(false);
                            return;
                        }
                        else
                        {
                            this.IsPasteFileLoadingComplete = true;
                            this.Stop();
                            tcs.SetResult(true);
                            return;
                        }
                    }
                    System.Threading.Thread.Sleep(1000);
                }
            });
        }

        public void Stop()
        {
            // Cancelling ends the loop in Start at its next check, within about one second; Start
            // creates a new token source on each call.
            if (cancellationTokenSource != null) { cancellationTokenSource.Cancel(); }
        }

        public long GetStorageInformation()
        {
            // Checks the drive holding the temp folder; a drive that is not ready returns 0, which
            // is below the threshold in Start. Dividing by 1048576 (1024 × 1024) gives MiB, e.g.
            // 2147483648 bytes becomes 2048.
            DriveInfo driveinfo = new DriveInfo(System.IO.Path.GetPathRoot(System.IO.Path.GetTempPath()));
            if (!driveinfo.IsReady)
            {
                return 0;
            }
            return driveinfo.TotalFreeSpace / 1048576;
        }
        #endregion
    }
}
