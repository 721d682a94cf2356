/*
 * Runs the launch screen: it takes data files or projects from a paste, the clipboard's file-group
 * format, a browse dialog or a named pipe, and sends each to project opening, zip handling, folder
 * processing or file processing. It also exposes the progress, busy-text and enable or visibility
 * flags the view binds to. The constructor resolves the resource provider, the recent-file
 * persister and the mappings from the Unity container, and subscribes to aggregator events that
 * rewrite BusyText. It then resets progress and rebuilds the recent list, and starts the pipe
 * listener. The paste and browse paths share IsPasteFileLoadingComplete as a gate: it is cleared
 * when a load starts and set back on several of the rejection paths shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using SOLRELIO.Configuration;
using SOLRELIO.Localization;
using DVT;
using MahApps.Metro;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Newtonsoft.Json;
using NLog;
using ProcessViz.Infrastructure;
using RecentFileList;
using Brush = System.Windows.Media.Brush;
using BrushConverter = System.Windows.Media.BrushConverter;
using Clipboard = System.Windows.Clipboard;
using ColorConverter = System.Windows.Media.ColorConverter;
using ComboBox = System.Windows.Controls.ComboBox;
using CheckBox = System.Windows.Controls.CheckBox;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Controls;
using Application = System.Windows.Application;
using VB = Microsoft.VisualBasic.FileIO;
using SciChart.Data.Model;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Rectangle = System.Drawing.Rectangle;
using Rectanglex = System.Windows.Shapes.Rectangle;
using SciChart.Core.Extensions;
using System.IO.Compression;
using System.Windows.Controls.Primitives;
namespace ProcessViz.Desktop
{
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member...
    public partial class LaunchScreenVM : BaseViewModel
    {

        #region Private Fields

        private readonly Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Public backing field of ElapsedTextVisibility, starting true; writing it directly skips
        /// the change notification that the property raises.
        /// </summary>
        public bool _ElapsedTextVisibility = true;

        #endregion Private Fields

        #region Public Properties
        public List<LastModifiedRecord> LastModifiedRecords = new List<LastModifiedRecord>();
        /// <summary>
        /// Pipe server owned by this view model; CreatePipe attaches PipesMessageHandler to it and
        /// starts it listening.
        /// </summary>
        private readonly PipeServer _PipeServer = new PipeServer();
        private readonly IRange _FastDataRange = new DateRange();
        private readonly int THREAD_COUNT = 1;
        private bool _IsValidProlinkFile=true;
        /// <summary>
        /// Set to true only while a clipboard file-group is being handled, and cleared on that
        /// method's project path; it raises no change notification.
        /// </summary>
        public bool IsFileFromOutLook
        {
            get { return _IsFileFromOutLook; }
            set
            {
                _IsFileFromOutLook = value;
            }
        }

        public bool IsProcessing
        {
            get { return _isProcessing; }
            set
            {
                _isProcessing = value;
                OnPropertyChanged("IsProcessing");
            }
        }

        public string BusyText
        {
            get { return _BusyText; }
            set
            {
                _BusyText = value;
                OnPropertyChanged("BusyText");
            }
        }


        /// <summary>
        /// Reset to false at the start of every paste that gets past the gate.
        /// </summary>
        public bool IsCancelString
        {
            get { return _IsCancelString; }
            set
            {
                _IsCancelString = value;
                OnPropertyChanged("IsCancelString");
            }
        }

        public double ProgressValue
        {
            get { return _ProgressValue; }
            set
            {
                _ProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }

        public string ProgressString
        {
            get { return _ProgressString; }
            set
            {
                _ProgressString = value;
                OnPropertyChanged("ProgressString");
            }
        }

        /// <summary>
        /// Item1 is the display name, cut to 100 characters plus "..." when longer, and Item2 is
        /// the full path used to open or remove the entry; RecentOpenProjectList rebuilds it on the
        /// dispatcher.
        /// </summary>
        public ObservableCollection<Tuple<string, string>> RecentOpenProjects
        {
            get { return _RecentOpenProjects; }
            set
            {
                _RecentOpenProjects = value;
                OnPropertyChanged("RecentOpenProjects");
            }
        }

        public bool IsEnableDisableLaunchControl
        {
            get { return _IsEnableDisableLaunchControl; }
            set
            {
                _IsEnableDisableLaunchControl = value;
                OnPropertyChanged("IsEnableDisableLaunchControl");
            }
        }
        public bool IsEnableDisableListItem
        {
            get { return _IsEnableDisableListItem; }
            set
            {
                _IsEnableDisableListItem = value;
                OnPropertyChanged("IsEnableDisableListItem");
            }
        }

        /// <summary>
        /// Read right after CheckForValidFile runs: when true, the paths go to ProcessDroppedFiles,
        /// and when false the paste ends in the failure branch.
        /// </summary>
        public bool IsAllowProcesFileFromPaste
        {
            get { return _IsAllowProcesFileFromPaste; }
            set
            {
                _IsAllowProcesFileFromPaste = value;
                OnPropertyChanged("IsAllowProcesFileFromPaste");
            }
        }
        /// <summary>
        /// Cleared while the browse dialog is open and set back to true once it closes, whether or
        /// not a path was chosen.
        /// </summary>
        public bool IsAllowDrop
        {
            get { return _IsAllowDrop; }
            set
            {
                _IsAllowDrop = value;
                OnPropertyChanged("IsAllowDrop");
            }
        }

        /// <summary>
        /// Only settable inside the class; the constructor calls IntializeAboutInfoToolTip before
        /// anything reads it.
        /// </summary>
        public string AboutInfoToolTip { get; private set; }


        public string FilesName
        {
            get { return _FilesName; }
            set
            {
                _FilesName = value;
                OnPropertyChanged("FilesName");
            }
        }

        /// <summary>
        /// Starts as "Calculating..." from the field initializer; ProcessSavedFiles later replaces
        /// it with the localized "Calculating" text.
        /// </summary>
        public string FilesRemaining
        {
            get { return _FilesRemaining; }
            set
            {
                _FilesRemaining = value;
                OnPropertyChanged("FilesRemaining");
            }
        }

        public string EllapsedTime
        {
            get { return _EllapsedTime; }
            set
            {
                _EllapsedTime = value;
                OnPropertyChanged("EllapsedTime");
                
            }
        }

        /// <summary>
        /// ProcessSavedFiles sets this back to false so the next load starts with a determinate bar
        /// at zero.
        /// </summary>
        public bool IsIndeterminateProgressBar
        {
            get { return _IsIndeterminateProgressBar; }
            set
            {
                _IsIndeterminateProgressBar = value;
                OnPropertyChanged("IsIndeterminateProgressBar");
            }
        }

        /// <summary>
        /// Hidden by ProcessSavedFiles when progress is reset.
        /// </summary>
        public bool BusyTextVisibility
        {
            get { return _BusyTextVisibility; }
            set
            {
                _BusyTextVisibility = value;
                OnPropertyChanged("BusyTextVisibility");
            }
        }

        public bool ElapsedTextVisibility
        {
            get { return _ElapsedTextVisibility; }
            set
            {
                _ElapsedTextVisibility = value;
                OnPropertyChanged("ElapsedTextVisibility");
            }
        }

        /// <summary>
        /// Usually assigned in one chained statement together with ElapsedTextVisibility, so both
        /// flags change as a pair.
        /// </summary>
        public bool FileVisibility
        {
            get { return _FileVisibility; }
            set
            {
                _FileVisibility = value;
                OnPropertyChanged("FileVisibility");
            }
        }

        /// <summary>
        /// Built once in the constructor from the resolved resource provider.
        /// </summary>
        public LaunchScreenViewLocalization LaunchScreenViewLocalize
        {
            get { return _LaunchScreenViewLocalize; }
            set
            {
                _LaunchScreenViewLocalize = value;
                OnPropertyChanged("LaunchScreenViewLocalize");
            }
        }

        /// <summary>
        /// Set to true after every browse dialog closes, before the result is examined.
        /// </summary>
        public bool StopLoadingButtonVisibility
        {
            get { return _StopLoadingButtonVisibility; }
            set
            {
                _StopLoadingButtonVisibility = value;
                OnPropertyChanged("StopLoadingButtonVisibility");
            }
        }

        public InValidFormatFile InvalidFileName
        {
            get { return _InvalidFileName; }
            set
            {
                _InvalidFileName = value;
                OnPropertyChanged("InvalidFileName");
            }
        }

        /// <summary>
        /// Handling InvalidDate Selection Change from LaunchScreenViewModel
        /// </summary>
        public InvalidDate InvalidDateSelectedItem
        {
            get { return _InvalidDateSelectedItem; }
            set
            {
                _InvalidDateSelectedItem = value;
                OnPropertyChanged("InvalidDateSelectedItem");
            }
        }

        /// <summary>
        /// Handling Paste Command from LaunchScreenView
        /// </summary>
        public DelegateCommand<object> PasteItem
        {
            // The command is created on first read and reused after that; its parameter reaches
            // PasteFileOrFolder as the object value.
            get
            {
                if (_PasteItem == null)
                {
                    _PasteItem = new DelegateCommand<object>(PasteFileOrFolder);
                }
                return _PasteItem;
            }
        }
        public RelayCommand BrowseDataVizFiles
        {
            get
            {
                // The command parameter is ignored; BrowseFilesorFolder is async void, so Execute
                // returns as soon as that method reaches its first await.
                if (_BrowseDataVizFiles == null)
                {
                    _BrowseDataVizFiles = new RelayCommand((obj) =>
                    {
                        BrowseFilesorFolder();
                    });
                }
                return _BrowseDataVizFiles;
            }
        }

        /// <summary>
        /// Assigned in the constructor to a command that asks for confirmation before removing a
        /// recent-project entry.
        /// </summary>
        public RelayCommand DeleteSavedFile { get; private set; }

        /// <summary>
        /// Set to false by the constructor and by each browse before the dialog opens.
        /// </summary>
        public bool IsDataSetInitialized { get; set; }

        /// <summary>
        /// Plain property with no change notification; the constructor and each browse set it to
        /// true.
        /// </summary>
        public bool IsAllowProcessing
        {
            get { return _IsAllowProcessing; }
            set { _IsAllowProcessing = value; }
        }

        /// <summary>
        /// Acts as the load gate: PasteFileOrFolder returns at once while this is false. It has no
        /// change notification, so bindings do not follow it.
        /// </summary>
        public bool IsPasteFileLoadingComplete
        {
            get { return _IsPasteFileLoadingComplete; }
            set { _IsPasteFileLoadingComplete = value; }
        }

        /// <summary>
        /// 5700 Variable Mapping File
        /// </summary>
        private Mapping _5700VariableMapping { get; set; }
        /// <summary>
        /// Unit Code Mapping File
        /// </summary>
        private Mapping _UnitCodeMapping { get; set; }

        /// <summary>
        /// Unit String Mapping File
        /// </summary>
        private Mapping _UnitStringMapping { get; set; }

        /// <summary>
        /// DVT Units
        /// </summary>
        private DVTUnits _DVTUnits { get; set; }
        /// <summary>
        /// Source Configuration
        /// </summary>
        private IConfiguration _Configuration { get; set; }

        /// <summary>
        /// Variable Unit Mapping
        /// </summary>
        private Mapping _VariableUnitMapping { get; set; }
        /// <summary>
        /// Variable Section
        /// </summary>
        private Section _VariableSection { get; set; }
        /// <summary>
        /// Saved-Document Title which contains path with File or Folder Name
        /// </summary>
        public string SaveDocumentName { get; set; }

        public bool IsValidProLinkLogOldLegacyFile
        {
            get { return _IsValidProLinkLogOldLegacyFile; }
            set
            {
                _IsValidProLinkLogOldLegacyFile = value;
                OnPropertyChanged("IsValidProLinkLogOldLegacyFile");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the selected files are from differnet devices or not.
        /// </summary>
        public bool IsFileFromDifferntDevices
        {
            get { return _IsFileFromDifferntDevices; }
            set
            {
                _IsFileFromDifferntDevices = value;
                OnPropertyChanged("IsFileFromDifferntDevices");
            }
        }

        public bool IsShowInvalidFile
        {
            get { return _IsShowInvalidFile; }
            set
            {
                _IsShowInvalidFile = value;
                OnPropertyChanged("IsShowInvalidFile");
            }
        }
        public bool IsShowExtraFilePresent
        {
            get { return _IsShowExtraFilePresent; }
            set
            {
                _IsShowExtraFilePresent = value;
                OnPropertyChanged("IsShowExtraFilePresent");
            }
        }

        public ObservableCollection<ExtraFileWarning> ExtraValidFiles
        {
            get { return _ExtraValidFiles; }
            set
            {
                _ExtraValidFiles = value;
                OnPropertyChanged("ExtraValidFiles");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether drive gain is added in runvariable file.
        /// </summary>
        public bool IsDriveGainAdded
        {
            get { return _IsDriveGainAdded; }
            set
            {
                _IsDriveGainAdded = value;
                OnPropertyChanged("IsDriveGainAdded");
            }
        }

        /// <summary>
        /// Bound property with change notification; nothing shown here writes it.
        /// </summary>
        public string MostRecentDeviceTag
        {
            get { return _MostRecentDeviceTag; }
            set
            {
                _MostRecentDeviceTag = value;
                OnPropertyChanged("MostRecentDeviceTag");
            }
        }

        /// <summary>
        /// These three labels are filled from resources once, at the end of the constructor. They
        /// raise no change notification, so the view shows whatever they hold when it binds.
        /// </summary>
        public string FileNameLabel
        {
            get;
            set;
        }

        public string FileRemainingLabel
        {
            get;
            set;
        }

        public string ElapsedTimeLabel
        {
            get;
            set;
        }

        #endregion Public Properties

        #region Private Fields

        private List<string> DefaultTemplates = new List<string>();
        bool _IsFileFromOutLook;
        private string _MassFlowVariable = string.Empty;
        private string _DenistyVariable = string.Empty;
        private string _TemparatureVariable = string.Empty;
        private string _DriveGainVariable = string.Empty;
        private string MassFlowTemparatureTemplate = string.Empty;
        private string DensityTemplate = string.Empty;
        private string FlowRangeMultiphaseTemplate = string.Empty;
        private bool _IsCancelString;
        private System.Globalization.CultureInfo _AssignFormatter;
        private bool _IsAllowProcesFileFromPaste;
        private bool _StartingCount = true;
        private string _FilesName = string.Empty;
        /// <summary>
        /// Initial texts shown before progress has been calculated.
        /// </summary>
        private string _FilesRemaining = "Calculating...";
        private string _EllapsedTime = "Calculating...";
        /// <summary>
        /// Set back to true by each browse before the dialog opens.
        /// </summary>
        private bool _IsNotDisplayErrorMessage = true;
        /// <summary>
        /// Set to true at the start of each paste; PasteFileOrFolder only shows the generic failure
        /// message and reopens the gate while this is still true.
        /// </summary>
        private bool _IsNotValidModcomFile = true;
        /// <summary>
        /// Starts true so that the first paste passes the gate.
        /// </summary>
        private bool _IsPasteFileLoadingComplete = true;
        private bool _IsMassFlowAdded = true;
        private bool _IsDensityAdded = true;
        private bool _IsTemparatureAdded = true;
        private bool _IsDriveGainAdded = true;
        private bool _IsFlowRangeValueAdded = true;
        private string _FlowRangeVariable = string.Empty;
        private string _MultiphaseFlowVariable = string.Empty;
        private bool _IsMultiphaseFlowAdded = true;
        private DelegateCommand<object> _PasteItem;
        private bool _StopLoadingButtonVisibility = true;
        private CancellationTokenSource cancellationTokenSource;
        private bool _IsEnableDisableListItem = true;
        private bool _IsEnableDisableLaunchControl = true;
        private bool _FileVisibility = true;
        private InValidFormatFile _InvalidFileName;
        private InvalidDate _InvalidDateSelectedItem;
        private bool isMemoryConsumptionCheck;
        bool taskReachedExecution = false;
        private bool _IsTitleNameSetInitialy = true;
        private string folder_name = string.Empty;
        /// <summary>
        /// Emptied at the start of each paste and each accepted browse.
        /// </summary>
        private readonly List<string> UnitChange = new List<string>();
        private DataRow[] _FoundRows = new DataRow[1000];
        private bool _IsNewUnitAssigned = true;
        private readonly IUnityContainer _Container;
        private readonly IRegionManager _RegionManager;
        private readonly IEventAggregator _EventAggregator;
        private readonly RegistryPersister _RegistryPersister;
        private Document _Document;
        private readonly IResourceProvider _ResourceProvider;
        private bool _isProcessing;
        /// <summary>
        /// Disposed by ProcessSavedFiles when present.
        /// </summary>
        private IUnityContainer _ChildContainer;
        private string _BusyText;
        private double _ProgressValue;
        private bool _IsAllowDrop;
        /// <summary>
        /// Created in the constructor and then changed in place by Clear, Add and Remove, so the
        /// bound view sees every change.
        /// </summary>
        private ObservableCollection<Tuple<string, string>> _RecentOpenProjects;
        private LaunchScreenViewLocalization _LaunchScreenViewLocalize;
        private Queue<Meta> _FastMetaQueue;
        private Queue<Meta> _SlowMetaQueue;
        private Queue<Meta> _AlaramMeteQueue;
        private Queue<Meta> _AuditMetaQueue;
        private Queue<Meta> _ProLinkMetaQueue;
        private Queue<Meta> _ProLinkLogMetaQueue;
        private Queue<Meta> _TrendMetaQueue;
        private Queue<Meta> _ModComMetaQueue;
        private Queue<Meta> _TotalizerMetaQueue;
        private double _Progress;
        /// <summary>
        /// ProcessSavedFiles sets both counters back to zero before each new load.
        /// </summary>
        private int _MaxCount;
        private int _RemaningCount;
        private DateTime _ProcessingStartTime;
        private bool _IsLoadedFromCommandline;
        private bool _IsModcomFile;
        private bool _IsTotalizerFile;
        private bool _IsFastDataFile;
        private bool _IsSlowDataFile;
        private bool _IsValidProLinkFlowHistoryFile;
        private bool _IsValidProLinkLogOldLegacyFile;
        private bool _IsHistorianDataLogFile;
        private bool _IsValidTrendFile;
        private bool _IsAllowProcessing;
        private RelayCommand _BrowseDataVizFiles;
        private bool _BusyTextVisibility;
        private bool _IsIndeterminateProgressBar;
        private string _ProgressString;
        /// <summary>
        /// Replaced with new empty lists at the start of each paste and each browse, rather than
        /// cleared.
        /// </summary>
        private List<string> DeviceFilesList = new List<string>();
        private List<string> ProlinkLogFilesList = new List<string>();
        private int TotalNumberOfFiles;
        private List<string> MetaDateTimeList = new List<string>();
        private DataTable _ChangeLogTable;
        private string _VariableUnitLabel;
        private string _VariableUnit;
        private string _UnitValue;
        private DVT.UnitBasedValueConversion _UnitBasedConversion;
        /// <summary>
        /// A new window is created for each browse; its SelectedPath is read only after ShowDialog
        /// returns.
        /// </summary>
        private BrowseFileorFolderWindow _BrowseFileorFolder;
        private DateTime _PreviousFastDateTime;
        private DateTime _PreviusSlowDateTime;
        private DateTime _PreviousTotalizerDateTime;
        private AverageGapInFile _AverageGapInFile;
        private bool _IsFileFromDifferntDevices;
        private readonly bool IsSecondsDataMissing;
        public System.Timers.Timer _Timer;
        private DateTime ProcessStaringTime;
        private DateTime ProcessEndingTime;
        private bool _IsShowExtraFilePresent;
        int SaveCount = 0;
        bool UserCancelled = false;
        List<string> missedFiles = new List<string>();
        public bool IsCorruptedData = false;
        public List<InvalidDate> _MultiSelectionInvalidDates = new List<InvalidDate>();
       
        public List<InValidFormatFile> _MultiSelectionInvalidFiles = new List<InValidFormatFile>();
        private bool _IsShowInvalidFile = true;
        private List<DateTime> _FileStrings = new List<DateTime>();
        private readonly Dictionary<string, Dictionary<string, List<DateTime>>> _FilesWithTagNameDateRanges = new Dictionary<string, Dictionary<string, List<DateTime>>>();
        private readonly List<string> _AllowableFiles = new List<string>();
        private bool _EnteredFastMetaQueue;
        /// <summary>
        /// Once true, later single-path pastes keep the existing SaveDocumentName instead of taking
        /// a title from the new path.
        /// </summary>
        public bool IsTitleSet;
        private readonly Dictionary<string, DateTime> _MaxDateTimeForEachDeviceID = new Dictionary<string, DateTime>();
        
        private string _MostRecentDeviceTag = string.Empty;
        /// <summary>
        /// Starts as an empty collection, so bindings never see null until something assigns null.
        /// </summary>
        private ObservableCollection<ExtraFileWarning> _ExtraValidFiles = new ObservableCollection<ExtraFileWarning>();
        private readonly System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();
        public string MissingSecRecalc = string.Empty;
        public string ExistingRecalcName = string.Empty;
        private string ZIPFolderName = string.Empty;
        private string newFileName = string.Empty;

        #endregion Private Fields
        #region Public Constructors
        /// <summary>
        /// Launch Screen View Model Constructor.
        /// </summary>
        /// <param name="container">Unity's Interface type</param>
        /// <param name="regionManager">Unity's Interface type</param>
        /// <param name="eventAggregator">Unity's Interface type</param>
        public LaunchScreenVM(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            // Dependencies are stored first because the calls further down need them:
            // ProcessSavedFiles reads _ResourceProvider, and the recent list it rebuilds uses
            // _RegistryPersister and the collection created here.
            _Container = container;
            _RegionManager = regionManager;
            _EventAggregator = eventAggregator;
            // Resolves the concrete ResourceProvider type; every localized message and label in
            // this class goes through it.
            _ResourceProvider = _Container.Resolve<ResourceProvider>();
            _RecentOpenProjects = new ObservableCollection<Tuple<string, string>>();
            // Named registrations: these names must match the container setup, or the resolve
            // fails and the view model is never built.
            _RegistryPersister = _Container.Resolve<RegistryPersister>("RecentFileList");
            _VariableUnitMapping = _Container.Resolve<Mapping>("variableUnitMapping");
            _UnitCodeMapping = _Container.Resolve<Mapping>("UnitCodeMapping");
            _5700VariableMapping = _Container.Resolve<Mapping>("Gen5VariableMapping");
            _UnitStringMapping = _Container.Resolve<Mapping>("UnitStringMapping");
            _Configuration = _Container.Resolve<IConfiguration>();
            // Looks up the variable section from the resolved configuration by its name.
            _VariableSection = _Configuration.GetSection("variableSection");
            // All three subscriptions only rewrite BusyText or hand the update to
            // UpdateProgressBarOfTrendData; they do not start a load themselves.
            _EventAggregator.GetEvent<UpdatePlottedString>().Subscribe((progress) => { UpdatePlottedStringVariable(progress); });
            _EventAggregator.GetEvent<DbConvertString>().Subscribe((value) => { UdateConvertedString(); });
            _EventAggregator.GetEvent<UpdateProgressOfTrendLoading>().Subscribe((update) => { UpdateProgressBarOfTrendData(); });
            IntializeAboutInfoToolTip();
            this.IsAllowProcessing = true;
            this.IsDataSetInitialized = false;
            // Resets the counters and progress fields and queues a rebuild of the recent-project
            // list before the view first shows.
            this.ProcessSavedFiles();
            _DVTUnits = new DVT.DVTUnits();
            this.DeleteSavedFile = new RelayCommand((value) => OnDeleteSavedFile(value));
            this.LaunchScreenViewLocalize = new LaunchScreenViewLocalization(this._ResourceProvider);
            // Counts the running processes whose name matches the entry assembly's file name. This
            // process is one of them, so for example two running copies give a count of 2 and make
            // this true.
            bool isInstanceRunning = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location)).Count() > 1;
            // The pipe is set up whatever the instance check finds.
            CreatePipe();
            // A second running copy still gets its launch controls, list items and drop target
            // enabled.
            if (isInstanceRunning)
            {
                IsEnableDisableLaunchControl = true;
                IsEnableDisableListItem = true;
                this.IsAllowDrop = true;
            }
            ApplyLabelsForLoading();
        }
#endregion Public Constructors

#region Public Methods / private methods

        /// <summary>
        /// Reads the three loading labels from resources by key; the constructor calls this last.
        /// </summary>
        private void ApplyLabelsForLoading()
        {
            FileNameLabel = _ResourceProvider.GetString("FileNameLabel");
            FileRemainingLabel = _ResourceProvider.GetString("FilesRemainingLabel");
            ElapsedTimeLabel = _ResourceProvider.GetString("ElapsedTimeLabel");
        }
        /// <summary>
        /// Handles the Drop Event from DataViz View.
        /// </summary>
        /// <param name="value">Dropped File or Folder Path</param>
        public void PasteFileOrFolder(object value)
        {
            // Each paste starts from fresh device and log file lists.
            ProlinkLogFilesList = new List<string>();
            DeviceFilesList = new List<string>();
            // Returns without any message while an earlier load still holds the gate.
            if (!this.IsPasteFileLoadingComplete) { return; }
            UnitChange?.Clear();
            this._IsNotValidModcomFile = true;
            IsCancelString = false;
            this.FileVisibility = this.ElapsedTextVisibility = true;
            // Claims the gate for this paste; the rejection branches below release it, and the
            // processing path leaves it to the code that follows.
            this.IsPasteFileLoadingComplete = false;
            this.InvalidFormatFiles.Clear();
            string[] filePaths;
            // Convert.ToString gives an empty string for null; this value is only used in the
            // section-by-tab branch.
            string pathvalue = Convert.ToString(value);
            // A clipboard carrying the file-group descriptor format is handled by
            // ProcessFilefromOutLook instead of the file-drop list, and this method ends.
            if (Clipboard.GetDataObject().GetFormats().Contains("FileGroupDescriptor"))
            {
                ProcessFilefromOutLook();
                return;
            }

            // Both settings are strings. For example, with SectionsCount "3" and SectionByTab
            // "true", only the command parameter path is loaded, and the settings are reset to "0"
            // and "false" so the next paste reads the clipboard again.
            if (Convert.ToInt32(DVTSettings.SectionsCount) > 1 && Convert.ToBoolean(DVTSettings.SectionByTab))
            {
                filePaths = new string[] { pathvalue };
                DVTSettings.SectionsCount = "0";
                DVTSettings.SectionByTab = "false";
            }
            else
            {
                // Otherwise every path on the clipboard's file-drop list is taken.
                filePaths = Clipboard.GetFileDropList().Cast<string>().ToArray();
            }

            // An empty list reopens the gate, logs the failure and shows the NotPasted error.
            if (!filePaths.Any())
            {
                this.IsPasteFileLoadingComplete = true;
                log.Info("LaunchScreenVM: PasteFileOrFolder : Error occurred pasting the file");
                DVTMessageBox.Show(_ResourceProvider.GetString("NotPasted"), _ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Error);
                return;
            }
            // Only a single path, pasted before any title exists, names the document.
            if (filePaths.Count() == 1 && !IsTitleSet)
            {
                // A path with no extension is treated as a folder. If a sibling folder with
                // "_recalc" appended exists, that folder is loaded instead: for example, pasting
                // "...\run1" while "...\run1_recalc" exists loads run1_recalc, and the title
                // becomes "-run1_recalc".
                if ((Path.HasExtension(filePaths[0]) == false))
                {
                    string recalculationRecordFolderPath = filePaths[0] + "_recalc";
                    if (Directory.Exists(recalculationRecordFolderPath))
                        filePaths[0] = recalculationRecordFolderPath;
                }

                // The title is a leading "-" followed by the file or folder name without its
                // extension.
                this.SaveDocumentName = "-" + Path.GetFileNameWithoutExtension(filePaths[0]);
                IsTitleSet = true;
            }
            // CheckForValidFile first runs on the full list; CheckForValidFilesAndLoad then
            // returns the list that goes forward to processing.
            this.CheckForValidFile(filePaths);
            filePaths = CheckForValidFilesAndLoad(filePaths);
            // When processing is allowed, ProcessDroppedFiles takes the paths and the gate stays
            // closed here.
            if (this.IsAllowProcesFileFromPaste)
            {
                this.ProcessDroppedFiles(filePaths);
                return;
            }
            // If _IsNotValidModcomFile has been cleared, this branch is skipped, so no message is
            // shown and the gate is not reopened in this method.
            if (!this.IsAllowProcesFileFromPaste && this._IsNotValidModcomFile)
            {
                this.IsPasteFileLoadingComplete = true;
                this.DisplayMessage(false);
                log.Info("LaunchScreenVM: PasteFileOrFolder : Error occurred while loading the file or folder");
            }

        }
        /// <summary>
        /// Process Files from OutLook Application
        /// </summary>
        public void ProcessFilefromOutLook()
        {
            // Hands the current clipboard contents to the overload below.
            ProcessFileFromOutLook(Clipboard.GetDataObject());
        }

        /// <summary>
        /// Copies one file from clipboard file-group data into the temp folder and then opens it as
        /// a project or runs it through the usual validation and processing path.
        /// </summary>
        private void ProcessFileFromOutLook(System.Windows.IDataObject data)
        {
            // Does nothing when the data lacks the file-group descriptor format.
            if (data.GetFormats().Contains("FileGroupDescriptor"))
            {
                IsFileFromOutLook = true;
                Stream stream = (Stream)data.GetData("FileGroupDescriptor");
                byte[] fileGroupDescriptor = new byte[512];
                // Only the first 512 bytes of the descriptor are read into the buffer.
                stream.Read(fileGroupDescriptor, 0, 512);
                StringBuilder filename = new StringBuilder("");
                // The name is taken from offset 76 up to the first zero byte or the end of the
                // buffer, one byte per character, so only single-byte characters come through as
                // written.
                for (int i = 76; i < fileGroupDescriptor.Length && fileGroupDescriptor[i] != 0; i++)
                    filename.Append(Convert.ToChar(fileGroupDescriptor[i]));
                stream.Close();

                // Path.GetFileName keeps only the last part of that name; FileMode.Create below
                // overwrites any temp file with the same name.
                string path = Path.Combine(Path.GetTempPath(), Path.GetFileName(filename.ToString()));
                // The whole contents stream is copied from position 0 into a byte array and
                // written out in one call.
                MemoryStream ansiStream = (MemoryStream)data.GetData("FileContents");
                byte[] fileBytes = new byte[ansiStream.Length];
                ansiStream.Position = 0;
                ansiStream.Read(fileBytes, 0, (int)ansiStream.Length);
                FileStream outstream = new FileStream(path, FileMode.Create);
                outstream.Write(fileBytes, 0, fileBytes.Length);
                outstream.Close();
                FileInfo fileInfo = new FileInfo(path);
                // The extension check is case-sensitive, so a file ending in ".DVP" goes down the
                // validation branch instead of being opened as a project.
                if (fileInfo.Extension == ".dvp")
                {
                    this.OpenProject(path);
                    // the project's workspace is made on the dispatcher after this: the flag follows it there
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => this._EventAggregator.GetEvent<FileFromOutlok>().Publish(true)));
                    // Cleared right away, before the queued publish above runs.
                    IsFileFromOutLook = false;
                    return;
                }
                else
                {
                    // A single temp path goes through the same check used for pastes; a rejection
                    // shows the message and reopens the gate.
                    this.CheckForValidFile(new string[] { path });
                    if (IsAllowProcesFileFromPaste)
                    {
                        ProcessDroppedFiles(new string[] { path });
                        return;
                    }
                    this.DisplayMessage(false);
                    this.IsPasteFileLoadingComplete = true;
                }
            }
        }
        /// <summary>
        /// To Update the Recent Open Files Name
        /// </summary>
        public void ProcessSavedFiles()
        {
            // Disposes any child container left from an earlier load, then puts every progress
            // field back to zero or its starting text before rebuilding the recent list.
            if (_ChildContainer != null)
            {
                ((IDisposable)_ChildContainer).Dispose();
            }
            this._MaxCount = 0;
            this._RemaningCount = 0;
            ProgressString = "0";
            this.ProgressValue = 0;
            this.IsIndeterminateProgressBar = false;
            this._Progress = 0.0;
            FilesRemaining = _ResourceProvider.GetString("Calculating");
            this.FileVisibility = this.ElapsedTextVisibility = true;
            this.BusyTextVisibility = false;
            RecentOpenProjectList();
        }
        /// <summary>
        /// To Create the Pipe Instance to call it from Pro-Link Application
        /// </summary>
        public void CreatePipe()
        {
            // Both steps are guarded by the server's own flags, so a repeated call does not add
            // the handler twice or start a second listen.
            if (!_PipeServer.HandlingEvents)
            {
                _PipeServer.PipeMessage += new DelegateMessage(PipesMessageHandler);
            }
            if (!_PipeServer._IsPipeListening)
            {
                log.Debug("MainWindow:Initialize- Initializing the LaunchDataVizFromProLinkPipe!!");
                _PipeServer.Listen("LaunchDataVizFromProLinkPipe");
            }
        }

#endregion Public Methods / private methods

#region Private Methods

        /// <summary>Saved-Recent Files to delete</summary>
        private void OnDeleteSavedFile(object value)
        {
            // Asks for confirmation, with Item1 formatted into the DeleteFile text. On Yes, an
            // entry found in the list is removed from the persister by its path (along with the
            // current count) and then from the bound collection.
            if ((DVTMessageBox.Show((string.Format(this._ResourceProvider.GetString("DeleteFile"), ((Tuple<string, string>)value).Item1)), this._ResourceProvider.GetString("Title"), DVTMessageBoxButtons.YesNo, MessageBoxImage.Question) == DVTMessageBoxResults.Yes))
                if (value != null)
                {
                    try
                    {

                        if (this._RecentOpenProjects.Contains((Tuple<string, string>)value))
                        {
                            this._RegistryPersister.RemoveFile(((Tuple<string, string>)value).Item2, this._RecentOpenProjects.Count);
                            this._RecentOpenProjects.Remove((Tuple<string, string>)value);
                        }
                    }
                    catch (IOException ex)
                    {
                        // An IOException while removing is logged and shown as a warning; the list
                        // is left as it was.
                        log.Error("LaunchScreenVM : OnDeleteSavedFile " + ex.GetBaseException());
                        DVTMessageBox.Show(ex.Message, this._ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Warning);
                    }
                }
        }
        /// <summary>
        /// Rebuilds the bound list on the dispatcher. Paths containing "ProcessVizTemp" and entries
        /// already in the list are skipped, and a 120-character file name, for example, is shown as
        /// its first 100 characters plus "..." (103 in all).
        /// </summary>
        private void RecentOpenProjectList()
        {
            Application.Current.Dispatcher.BeginInvoke(
            new Action(() =>
            {
                this.RecentOpenProjects.Clear();
                this._RegistryPersister.RecentFiles(9).ForEach(
                  path =>
                  {
                      if (!this.RecentOpenProjects.Contains(new Tuple<string, string>(Path.GetFileName(path), path)) && !path.Contains("ProcessVizTemp"))
                      {
                          this.RecentOpenProjects.Add(new Tuple<string, string>(Path.GetFileName(path).Length <= 100 ? Path.GetFileName(path) : Path.GetFileName(path).Substring(0, 100) + "...", path));
                      }
                  });
            }), null);
        }

        private void UdateConvertedString()
        {
            // Replaces BusyText with the localized conversion message each time the
            // DbConvertString event arrives.
            BusyText = _ResourceProvider.GetString("ConversionOldToNew");
        }

        private void UpdatePlottedStringVariable(string progress)
        {
            // Joins the localized "Plotting" text, the progress value and the "OntoTheGraph" text
            // with single spaces; for example, progress "3/10" gives "<Plotting> 3/10
            // <OntoTheGraph>".
            BusyText = string.Format("{0} {1} {2}", _ResourceProvider.GetString("Plotting"), progress, _ResourceProvider.GetString("OntoTheGraph"));
        }

        /// <summary>
        /// Resets the per-load lists and flags, disables dropping and closes the paste gate, then
        /// shows a modal picker whose owner is set through the SetWindowOwnerEvent publish.
        /// </summary>
        private async void BrowseFilesorFolder()
        {
            DeviceFilesList = new List<string>();
            ProlinkLogFilesList = new List<string>();
            this.IsAllowDrop = false;
            this.IsPasteFileLoadingComplete = false;
            this._IsTitleNameSetInitialy = true;
            this.IsDataSetInitialized = false;
            this._IsNotDisplayErrorMessage = true;
            this.IsAllowProcessing = true;
            this._BrowseFileorFolder = new BrowseFileorFolderWindow(_ResourceProvider);
            _EventAggregator.GetEvent<SetWindowOwnerEvent>().Publish(this._BrowseFileorFolder);
            bool? dialogResult = this._BrowseFileorFolder.ShowDialog();
            this.StopLoadingButtonVisibility = true;
            // An accepted dialog with a non-empty path re-enables dropping, sets the title, and
            // branches on the lower-cased extension. Because the extension is checked first, a
            // folder named like "x.zip" goes to ProcessZipFile.
            if (dialogResult == true && !string.IsNullOrEmpty(this._BrowseFileorFolder.SelectedPath))
            {
                this.IsAllowDrop = true;
                this.SaveDocumentName = "-" + Path.GetFileNameWithoutExtension(this._BrowseFileorFolder.SelectedPath);
                string driveFiles = Path.GetExtension(this._BrowseFileorFolder.SelectedPath).ToLower();
                if (UnitChange != null)
                {
                    this.UnitChange.Clear();
                }

                if (driveFiles == ".zip")
                {
                    this.ProcessZipFile(this._BrowseFileorFolder.SelectedPath, true);
                }
                else if (driveFiles == ".dvp")
                {
                    this.OpenProject(this._BrowseFileorFolder.SelectedPath);
                }
                else if (Directory.Exists(this._BrowseFileorFolder.SelectedPath))
                {
                    try
                    {
                        // Only a folder with no subfolders is processed as 5700 data. Otherwise
                        // NotValidFolder is shown and, once it is confirmed with OK, the browse
                        // dialog opens again through a call that is not awaited.
                        if ((Directory.GetDirectories(this._BrowseFileorFolder.SelectedPath).ToList()).Count == 0)
                        {
                            this.Process5700DataFiles(this._BrowseFileorFolder.SelectedPath, true);
                        }
                        else
                        {
                            if (DVTMessageBoxResults.OK == DVTMessageBox.Show(this._ResourceProvider.GetString("NotValidFolder"), this._ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Error))
                            {
                                this.BrowseFilesorFolder();
                            }
                        }
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        // An access-denied folder is logged, UpdateIsprocessing is published with
                        // false, and the message is shown under the LocationNotAvailable title.
                        log.Error("LaunchScreenVM : BrowseFilesorFolder " + ex.Message);
                        _EventAggregator.GetEvent<UpdateIsprocessing>().Publish(false);
                        DVTMessageBox.Show(ex.Message, this._ResourceProvider.GetString("LocationNotAvailable"), DVTMessageBoxButtons.OK, MessageBoxImage.Error);
                    }

                }
                else
                {
                    // A chosen file is routed by extension: ".csv" is awaited through
                    // ProcessFiles, ".txt" gets DisplayErrorMessage(false), and any other
                    // extension gets DisplayErrorMessage(true).
                    string fileExtension = this._BrowseFileorFolder.SelectedPath;
                    if (Path.GetExtension(fileExtension).ToLower() == ".csv")
                    {
                        await this.ProcessFiles(new string[] { fileExtension }, false);
                    }
                    else if (Path.GetExtension(fileExtension).ToLower() == ".txt")
                    {
                        this.DisplayErrorMessage(false);
                    }
                    else
                    {
                        this.DisplayErrorMessage(true);
                    }
                }
            }
            else
            {
                // A cancelled dialog or an empty path re-enables dropping and reopens the paste
                // gate, so a later paste can run.
                this.IsAllowDrop = true;
                this.IsPasteFileLoadingComplete = true;
            }
        }

        #endregion Private Methods
    }
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member...
}
