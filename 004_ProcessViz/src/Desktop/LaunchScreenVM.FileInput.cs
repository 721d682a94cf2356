namespace ProcessViz.Desktop
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using DVT;
    using Microsoft.Practices.Prism.Regions;
    using ProcessViz.Infrastructure;

    public partial class LaunchScreenVM : BaseViewModel
    {
        #region Loading

        /// <summary>
        /// Extensions of the files and packages the launch screen loads
        /// </summary>
        private static readonly string[] LoadableExtensions = { ".csv", ".txt", ".zip", ".dvp" };

        /// <summary>
        /// Checks whether the dropped, pasted or sent paths hold anything to load
        /// </summary>
        /// <param name="filePaths">File or Folder Paths</param>
        public void CheckForValidFile(string[] filePaths)
        {
            IsAllowProcesFileFromPaste = filePaths != null && filePaths.Any(path => Directory.Exists(path) || LoadableExtensions.Contains(Path.GetExtension(path).ToLower()));
        }

        /// <summary>
        /// Expands the folders into their files and keeps the data files (.csv, .txt); a single project or zip passes as it is
        /// </summary>
        /// <param name="filePaths">File or Folder Paths</param>
        /// <returns>the files to load</returns>
        public string[] CheckForValidFilesAndLoad(string[] filePaths)
        {
            if (filePaths.Length == 1 && File.Exists(filePaths[0]) && (Path.GetExtension(filePaths[0]).ToLower() == ".zip" || Path.GetExtension(filePaths[0]).ToLower() == ".dvp"))
            {
                return filePaths;
            }
            var files = new List<string>();
            foreach (var path in filePaths)
            {
                if (Directory.Exists(path))
                {
                    files.AddRange(Directory.GetFiles(path, "*", SearchOption.AllDirectories));
                }
                else if (File.Exists(path))
                {
                    files.Add(path);
                }
            }
            return files.Where(file => Path.GetExtension(file).ToLower() == ".csv" || Path.GetExtension(file).ToLower() == ".txt").Distinct().ToArray();
        }

        /// <summary>
        /// Loads dropped or pasted paths: a project is opened, a zip or a folder is unpacked or read, files are processed
        /// </summary>
        /// <param name="filePaths">File or Folder Paths</param>
        public async void ProcessDroppedFiles(string[] filePaths)
        {
            CheckForValidFile(filePaths);
            if (!IsAllowProcesFileFromPaste)
            {
                DisplayMessage(false);
                return;
            }
            string path = filePaths[0];
            string extension = Path.GetExtension(path).ToLower();
            if (!IsTitleSet)
            {
                SaveDocumentName = "-" + Path.GetFileNameWithoutExtension(path);
            }
            if (filePaths.Length == 1 && extension == ".dvp")
            {
                OpenProject(path);
            }
            else if (filePaths.Length == 1 && extension == ".zip")
            {
                ProcessZipFile(path, false);
            }
            else if (filePaths.Length == 1 && Directory.Exists(path))
            {
                Process5700DataFiles(path, false);
            }
            else
            {
                await ProcessFiles(CheckForValidFilesAndLoad(filePaths), false);
            }
        }

        /// <summary>
        /// Unpacks a zip of device files into a temporary folder and loads that folder
        /// </summary>
        /// <param name="zipFilePath">Zip File Path</param>
        /// <param name="isFromBrowser">true when chosen in the browse window</param>
        public void ProcessZipFile(string zipFilePath, bool isFromBrowser)
        {
            if (!IsDataSetInitialized)
            {
                InitalizeDataTable();
            }
            try
            {
                string folder = Path.Combine(SpecialDirectory.CreatTempFolder(), Path.GetFileNameWithoutExtension(zipFilePath));
                ZipFile.ExtractToDirectory(zipFilePath, folder);
                _Document.IsServiceFilesLoad = true;
                ZIPFolderName = zipFilePath;
                Process5700DataFiles(folder, isFromBrowser);
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException)
            {
                log.Error("LaunchScreenVM : ProcessZipFile " + ex.Message);
                DisplayErrorMessage(isFromBrowser);
            }
        }

        /// <summary>
        /// Sorts the files by their kind, parses them into the document and opens the analysis workspace
        /// </summary>
        /// <param name="filePaths">Data File Paths</param>
        /// <param name="isFromBrowser">true when chosen in the browse window</param>
        public async Task ProcessFiles(string[] filePaths, bool isFromBrowser)
        {
            if (!IsDataSetInitialized)
            {
                InitalizeDataTable();
            }
            ProcessStaringTime = DateTime.Now;
            IsAllowProcessing = true;
            IsPasteFileLoadingComplete = false;
            IsProcessing = true;
            _EventAggregator.GetEvent<UpdateIsprocessing>().Publish(true);
            StopLoadingButtonVisibility = true;
            await ClearInvalidFiles();
            if (string.IsNullOrEmpty(_Document.DocumentName))
            {
                _Document.DocumentName = !string.IsNullOrEmpty(SaveDocumentName) ? SaveDocumentName : "-" + Path.GetFileNameWithoutExtension(filePaths.FirstOrDefault() ?? string.Empty);
            }
            filePaths = await GetRecentDeviceIdFiles(filePaths);
            if (!SortFilesIntoQueues(filePaths))
            {
                return;
            }
            _MaxCount = _FastMetaQueue.Count + _SlowMetaQueue.Count + _AlaramMeteQueue.Count + _AuditMetaQueue.Count + _ProLinkMetaQueue.Count
                + _ProLinkLogMetaQueue.Count + _TrendMetaQueue.Count + _ModComMetaQueue.Count + _TotalizerMetaQueue.Count;
            if (_MaxCount == 0)
            {
                IsDataSetInitialized = false;
                DisplayMessage(isFromBrowser);
                return;
            }
            // the parsers record the last section of a file by these counts (SlowDataFileCount is counted while the files are sorted)
            _Document.CountOfFilesLoaded = _MaxCount;
            _Document.FastDataFileCount = _FastMetaQueue.Count;
            if (_Document.Is5700File)
            {
                _EnteredFastMetaQueue = true;
                _FastMetaQueue = await GetFilesLastDateTime(_FastMetaQueue);
                _SlowMetaQueue = await GetFilesLastDateTime(_SlowMetaQueue);
            }

            var storageCheck = new TaskCompletionSource<bool>();
            taskReachedExecution = false;
            Start(storageCheck);
            await Task.Run(() =>
            {
                ParseModComFiles();
                ParseTrendFiles();
                ParseProLinkFiles();
                if (_Document.IsValidProLinkFlowHistoryFile)
                {
                    ParserProLinkFlowFile();
                }
                Parse5700Files();
            });
            taskReachedExecution = true;
            if (!await storageCheck.Task)
            {
                CancelProcessing();
                return;
            }
            if (!IsAllowProcessing)
            {
                return;
            }

            ShowInvalidDateTime();
            if (IsFileFromDifferntDevices)
            {
                // the files of older devices, set aside with status Ignore, are listed apart from the invalid dates
                var ignoredFiles = InvalidDateDetails.Where(row => row.Status == "Ignore").ToList();
                ignoredFiles.ForEach(row => InvalidDateDetails.Remove(row));
                var differentDevices = new FileFromDifferntDevices(this, _ResourceProvider);
                differentDevices.listView.ItemsSource = ignoredFiles;
                ShowDialog(differentDevices);
            }
            if (ExtraValidFiles.Count > 0)
            {
                var extraFiles = new ExtraFileErrorMessage(_ResourceProvider);
                extraFiles.listbox.ItemsSource = ExtraValidFiles;
                extraFiles.listbox.DisplayMemberPath = "FileName";
                ShowDialog(extraFiles);
            }
            if (InvalidDateDetails.Count > 0)
            {
                ShowDialog(new InValidDateTime(this) { DataContext = this });
            }
            if (InvalidFormatFiles.Count > 0)
            {
                ShowDialog(new InvalidFileFormat(this, _ResourceProvider) { DataContext = this });
            }
            if (!IsValidDataSetAvailable())
            {
                IsDataSetInitialized = false;
                return;
            }
            if (_Document.SectionNameAndDateTimeTuple.Count > 1)
            {
                // the user picks the section to show; closing the list cancels the load
                var sections = new SectionsList(this, _Document, _ResourceProvider);
                ShowDialog(sections);
                if (sections.CloseWindowButton || !IsAllowProcessing)
                {
                    CancelProcessing();
                    return;
                }
                _Document.GetSectionDateTimes();
            }
            await InitializeDataSeries();
        }

        /// <summary>
        /// Puts each file into the queue of its parser by the IsValid*File checks; a file no check accepts is listed as invalid
        /// </summary>
        /// <returns>false when the user cancelled the loading</returns>
        private bool SortFilesIntoQueues(string[] filePaths)
        {
            _FastMetaQueue = new Queue<Meta>();
            _SlowMetaQueue = new Queue<Meta>();
            _AlaramMeteQueue = new Queue<Meta>();
            _AuditMetaQueue = new Queue<Meta>();
            _ProLinkMetaQueue = new Queue<Meta>();
            _ProLinkLogMetaQueue = new Queue<Meta>();
            _TrendMetaQueue = new Queue<Meta>();
            _ModComMetaQueue = new Queue<Meta>();
            _TotalizerMetaQueue = new Queue<Meta>();
            UserCancelled = false;
            SaveCount = 0;
            var queuedFiles = new List<string>();
            foreach (var filePath in filePaths)
            {
                string name = Path.GetFileNameWithoutExtension(filePath).ToLower();
                Queue<Meta> queue;
                if (IsValidTrendFile(filePath))
                    queue = _TrendMetaQueue;
                else if (IsValidModcomFile(filePath))
                    queue = _ModComMetaQueue;
                else if (IsValidHistorianDataLogFile(filePath))
                    queue = _ProLinkMetaQueue;
                else if (IsValidProLinkFile(filePath))
                    queue = _ProLinkLogMetaQueue;
                else if (IsValidProLinkFlowHistoryFile(filePath))
                    queue = _FastMetaQueue;
                else if (!IsValid5700File(filePath))
                    queue = null;
                else if (name.EndsWith("alarm_log") || name.EndsWith("alertlog"))
                    queue = _AlaramMeteQueue;
                else if (name.EndsWith("audit_trail") || name.EndsWith("confgauditlog"))
                    queue = _AuditMetaQueue;
                else if (IsFastOrSlowDataFile(filePath, out bool isAggregateData) && (_IsTotalizerFile || name.EndsWith("tothist")))
                    queue = _TotalizerMetaQueue;
                else if (_IsSlowDataFile)
                    queue = _SlowMetaQueue;
                else
                    queue = _IsFastDataFile ? _FastMetaQueue : null;

                if (queue == null)
                {
                    AddInvalidFiles(Path.GetFileName(filePath));
                    continue;
                }
                var meta = new Meta { FileName = Path.GetFileName(filePath), FilePath = filePath };
                if (queue == _FastMetaQueue || queue == _TrendMetaQueue || queue == _ProLinkMetaQueue || queue == _ProLinkLogMetaQueue || (queue == _ModComMetaQueue && _Document.IsCalcMissingSecModCom))
                {
                    if (CheckForMissingSeconds(filePath, out List<string> addedSeconds, out string recalcFilePath))
                    {
                        meta.EstimatedSecondsList = addedSeconds;
                    }
                    else if (UserCancelled)
                    {
                        return false;
                    }
                    else if (!string.IsNullOrEmpty(recalcFilePath))
                    {
                        // a corrected copy of the file exists already: it is loaded instead
                        meta.FilePath = recalcFilePath;
                    }
                    meta.RecalcFilePath = recalcFilePath;
                }
                if (!queuedFiles.Contains(meta.FilePath))
                {
                    queuedFiles.Add(meta.FilePath);
                    queue.Enqueue(meta);
                }
            }
            return true;
        }

        /// <summary>
        /// Lists a file of no known format in the invalid files dialog
        /// </summary>
        /// <param name="fileName">File Name</param>
        private void AddInvalidFiles(string fileName)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!InvalidFormatFiles.Any(file => file.InValidFileName == fileName))
                {
                    InvalidFormatFiles.Add(new InValidFormatFile(fileName));
                }
            });
        }

        private void ShowDialog(Window window)
        {
            _EventAggregator.GetEvent<SetWindowOwnerEvent>().Publish(window);
            window.ShowDialog();
        }

        /// <summary>
        /// Opens the analysis workspace on the document built from the files
        /// </summary>
        private void InitializeWorkspace()
        {
            try
            {
                IRegion contentRegion = _RegionManager.Regions[RegionNames.ContentRegion];
                if (contentRegion.Views.FirstOrDefault(view => view is DataAnalysisView) is DataAnalysisView oldView)
                {
                    oldView.Dispose();
                    ((DataAnalysisVM)oldView.DataContext).Dispose();
                    contentRegion.Remove(oldView);
                }
                DataAnalysisView dataAnalysis = new DataAnalysisView(_ChildContainer, _EventAggregator);
                _RegionManager.RegisterViewWithRegion(RegionNames.ContentRegion, () => dataAnalysis);
                ((DataAnalysisVM)dataAnalysis.DataContext).DefaultTemplates = new DVTProjectOpenVM(_Container, _RegionManager, _EventAggregator).LoadDefaultTemplates();
                dataAnalysis.Initialize(ProjectMode.NEWPROJECT, string.Empty);
                // the workspace now exists to take the flag; the next load starts without it
                _EventAggregator.GetEvent<FileFromOutlok>().Publish(IsFileFromOutLook);
                IsFileFromOutLook = false;
                contentRegion.Activate(dataAnalysis);
                // the document now belongs to the workspace: the next load starts a new one
                IsDataSetInitialized = false;
                IsTitleSet = false;
            }
            catch (Exception ex)
            {
                log.Error("LaunchScreenVM : InitializeWorkspace Error occurred while initializing Analysis view " + ex);
            }
        }

        /// <summary>
        /// Opens a saved project (.dvp) in the analysis workspace; any other file is loaded as data
        /// </summary>
        /// <param name="filePath">Project Path</param>
        public void OpenProject(string filePath)
        {
            if (!File.Exists(filePath))
            {
                log.Info(string.Format("{0} file doesn't exists or moved to different location.", filePath));
                DisplayErrorMessage(false);
                _RegistryPersister.RemoveFile(filePath, 10);
                RecentOpenProjectList();
                return;
            }
            if (Path.GetExtension(filePath).ToLower() != ".dvp")
            {
                ProcessDroppedFiles(new[] { filePath });
                return;
            }
            new DVTProjectOpenVM(_Container, _RegionManager, _EventAggregator).DeserializeDocument(filePath);
            IsPasteFileLoadingComplete = true;
        }

        /// <summary>
        /// Process a file dragged from OutLook Application
        /// </summary>
        public void ProcessFileFromOutLook(DragEventArgs e)
        {
            ProcessFileFromOutLook(e.Data);
        }

        #endregion
    }
}
