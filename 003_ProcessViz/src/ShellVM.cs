/*
 * View model for the main window. The constructor subscribes to events from other modules, loads
 * the mapping repositories into the Unity container as single shared instances, and writes the
 * window title with the process id into DVTSettings.Header. Later events drive the title, the
 * dirty state, the owner of dialogs, close-time flags, process exit and the return to the launch
 * screen. The public methods publish close-related events. Both the container and DVTSettings are
 * shared state written here.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using NLog;
using ProcessViz.Desktop;
using ProcessViz.Infrastructure;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace ProcessViz
{
    public class ShellVM : BaseViewModel
    {

        #region Properties

        /// <summary>
        /// Instance variable holding the cancel flag.
        /// </summary>
        private bool _IsCancel = true;

        /// <summary>
        /// Gets or sets the cancel flag.
        /// </summary>
        /// <value>The cancel flag.</value>
        public bool IsCancel
        {
            // Plain flag, true until set, with no change notification.
            get { return _IsCancel; }
            set { _IsCancel = value; }
        }

        /// <summary>
        /// Instance variable to check whether app save completed or not valid
        /// </summary>
        private bool _IsSaveCompleted;
        /// <summary>
        /// Gets or sets a value indicating whether app save completed or not.
        /// </summary>
        public bool IsSaveCompleted
        {
            get
            {
                return _IsSaveCompleted;
            }
            set
            {
                _IsSaveCompleted = value;
                // Raised so bound views see the value that arrives through the CancelClose event.
                OnPropertyChanged("IsSaveCompleted");
            }
        }

        /// <summary>
        /// Set through the UpdateIsprocessing event and cleared when the launch screen is
        /// reactivated; it raises no notification.
        /// </summary>
        public bool IsProcessing;

        /// <summary>
        /// Instance variable to store the title of the form
        /// </summary>
        private string _WindowTitle = "ProcessViz";

        /// <summary>
        /// Gets or sets the Title of the window.
        /// </summary>
        /// <value>The title name of the form.</value>
        public string WindowTitle
        {
            get
            {
                // Only the returned text is shortened. A 120-character title reads as its first
                // 100 characters plus ". .", 103 in all, while the field and the settings header
                // keep all 120.
                if (_WindowTitle.Length > 100)
                {
                    return _WindowTitle.Substring(0, 100) + ". .";
                }
                else
                    return _WindowTitle;
            }
            set
            {
                _WindowTitle = value;

                // Written before the notification, so settings hold the new title by the time
                // bindings refresh.
                WriteTitleToSettings();

                OnPropertyChanged("WindowTitle");
            }
        }

        #endregion

        #region Private Members

        private readonly IUnityContainer _Container;
        
        private readonly IEventAggregator _EventAggregator;

        private readonly IRegionManager _RegionManager;

        readonly Logger log = LogManager.GetCurrentClassLogger();

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ShellVM"/> class.
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="regionManager">The region manager.</param>
        public ShellVM(IUnityContainer unityContainer, IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            _Container = unityContainer;
            _EventAggregator = eventAggregator;
            _RegionManager = regionManager;

            // Events are hooked up first and the header is written last, so settings carry the
            // default title "ProcessViz" even before any title change arrives.
            InitializeEvents();

            LoadCommonVariables();

            WriteTitleToSettings();
        }

        private void WriteTitleToSettings()
        {
            int currentProcessId = Process.GetCurrentProcess().Id;
            // Stored as the title and the process id joined by a comma, for example "ProcessViz
            // Run1.log,4312".
            DVTSettings.Header = _WindowTitle + "," + currentProcessId;
        }

        #endregion

        #region Event Cvars

        /// <summary>
        /// Initializes the events.
        /// </summary>
        private void InitializeEvents()
        {
            // All subscriptions are made once, in the constructor; each handler only hands its
            // payload on to a method of this class.
            _EventAggregator.GetEvent<ShellTitleChangeEvent>().Subscribe((param) =>
            {
                OnWindowTitleChanged(param);
            });

            _EventAggregator.GetEvent<ActivateShellWindowEvent>().Subscribe((param) =>
            {
                OnActivateShell();
            });

            _EventAggregator.GetEvent<ApplicationModifiedEvent>().Subscribe((value) =>
            {
                // Convert.ToBoolean turns the payload into the flag that selects MarkDirty or
                // MarkClean.
                MarkAsDirty(Convert.ToBoolean(value));
            });

            _EventAggregator.GetEvent<SetWindowOwnerEvent>().Subscribe(value =>
            {
                SetWindowOwner(value);
            });

            _EventAggregator.GetEvent<CancelClose>().Subscribe((obj) =>
            {
                // The payload is taken as a bool and becomes IsSaveCompleted.
                CancelCloseWindow(obj);
            });

            _EventAggregator.GetEvent<OnSaveCompleted>().Subscribe((isSaved) =>
            {
                // The payload is ignored, so any publish ends the process.
                SaveCompleted();
            });

            _EventAggregator.GetEvent<UpdateIsprocessing>().Subscribe((isProcess) =>
            {
                UpdateIsprocessingWhileClose(isProcess);
            });

        }

        /// <summary>
        /// Handling when save completed before closing
        /// </summary>
        private void SaveCompleted()
        {
            // Environment.Exit ends the whole process at once with exit code 0.
            Environment.Exit(0);
        }

        /// <summary>
        /// On opening window set this window as owner.
        /// </summary>
        /// <param name="newWindow"></param>
        private void SetWindowOwner(object newWindow)
        {
            // Each listed dialog type gets the Shell resolved from the container as its Owner.
            // This keeps the dialog above the main window and lets CenterOwner place it. Any other
            // object is ignored.
            if(newWindow is BrowseFileorFolderWindow)
            {
                (newWindow as BrowseFileorFolderWindow).Owner = _Container.Resolve<Shell>();
            }
            else if(newWindow is AboutDataWiz)
            {
                (newWindow as AboutDataWiz).Owner = _Container.Resolve<Shell>();
            }
            else if (newWindow is DateTimeControl)
            {
                (newWindow as DateTimeControl).Owner = _Container.Resolve<Shell>();
            }
            else if (newWindow is DVTMessageBoxWindow)
            {
                (newWindow as DVTMessageBoxWindow).Owner = _Container.Resolve<Shell>();
            }
            else if (newWindow is AlertChangeLogDetails)
            {
                (newWindow as AlertChangeLogDetails).Owner = _Container.Resolve<Shell>();
            }
            else if (newWindow is ChangeLogDetails)
            {
                (newWindow as ChangeLogDetails).Owner = _Container.Resolve<Shell>();
            }
            else if (newWindow is InvalidFileFormat)
            {
                (newWindow as InvalidFileFormat).Owner = _Container.Resolve<Shell>();
            }
            else if (newWindow is InValidDateTime)
            {
                (newWindow as InValidDateTime).Owner = _Container.Resolve<Shell>();
            }
            else if(newWindow is ExtraFileErrorMessage)
            {
                (newWindow as ExtraFileErrorMessage).Owner = _Container.Resolve<Shell>();
            }
            else if (newWindow is SectionsList)
            {
                (newWindow as SectionsList).Owner = _Container.Resolve<Shell>();
            }
        }

        /// <summary>
        /// Marks as dirty.
        /// </summary>
        /// <param name="isDirty">if set to <c>true</c> [is dirty].</param>
        private void MarkAsDirty(bool isDirty)
        {
            if (isDirty)
            {
                MarkDirty();
            }
            else
            {
                MarkClean();
            }
        }

        /// <summary>
        /// Called when the shell needs to be activate.
        /// </summary>
        private void OnActivateShell()
        {
            // Walks the content region's views. A launch screen is marked clean, activated and
            // reset. The first data-analysis view found is disposed and removed, and that ends the
            // walk.
            var region = _RegionManager.Regions[RegionNames.ContentRegion];

            foreach (var view in region.Views)
            {
                if (view is LaunchScreenView)
                {
                    MarkClean();
                    LaunchScreenView launchScreen = view as LaunchScreenView;
                    region.Activate(launchScreen);
                    (launchScreen.DataContext as LaunchScreenVM).IsDataSetInitialized = false;
                    (launchScreen.DataContext as LaunchScreenVM).ProcessSavedFiles();
                    (launchScreen.DataContext as LaunchScreenVM).CreatePipe();
                    // Cleared after the launch screen's view model has reprocessed saved files and
                    // created its pipe.
                    IsProcessing = false;
                }
                if (view is DataAnalysisView)
                {
                    DataAnalysisView dataAnalysisView = (view as DataAnalysisView);
                    // Disposed before removal, while the view is still in the region.
                    dataAnalysisView.Dispose();
                    region.Remove(dataAnalysisView);
                    // Returning right after the removal keeps the loop from continuing over the
                    // changed view collection. A launch screen that comes after this view is
                    // therefore not reached in this call.
                    return;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads the common variables.
        /// </summary>
        private void LoadCommonVariables()
        {
            SOLRELIO.Configuration.IConfiguration dataVizMappingConfig = new SOLRELIO.Common.FDADeviceConfiguration();
            SOLRELIO.Configuration.IConfiguration logDataIdMappingConfig = new SOLRELIO.Common.FDADeviceConfiguration();

            // One try covers every file, so the first failure skips all later loads and
            // registrations and is only logged. The shell still finishes construction.
            try
            {
                dataVizMappingConfig.Load(DVTAppPath.GetAbsoultePath(@"Repositories\DataVizDataItemMapping.xml"));
                // ContainerControlledLifetimeManager makes the container hold this single loaded
                // instance for its lifetime. Named, so that the one unnamed IConfiguration is the unit
                // configuration below, whose variableSection UnitBasedValueConversion reads.
                _Container.RegisterInstance<SOLRELIO.Configuration.IConfiguration>("DataVizDataItemMapping", dataVizMappingConfig, new ContainerControlledLifetimeManager());

                DVT.Mapping mapData = new DVT.Mapping(DVTAppPath.GetAbsoultePath(@"Repositories\ProLinkVariableMapping.xml"));
                // Mappings are registered by name, and Unity names are case-sensitive, so
                // consumers have to resolve with these exact strings, including the lower-case
                // "variableUnitMapping".
                _Container.RegisterInstance<DVT.Mapping>("ProLinkVariableMapping", mapData, new ContainerControlledLifetimeManager());

                DVT.Mapping mapUnitCodes = new DVT.Mapping(DVTAppPath.GetAbsoultePath(@"Repositories\UnitCodeMapping.xml"));
                _Container.RegisterInstance<DVT.Mapping>("UnitCodeMapping", mapUnitCodes, new ContainerControlledLifetimeManager());

                DVT.Mapping mapUnitStrings = new DVT.Mapping(DVTAppPath.GetAbsoultePath(@"Repositories\UnitStringMapping.xml"));
                _Container.RegisterInstance<DVT.Mapping>("UnitStringMapping", mapUnitStrings, new ContainerControlledLifetimeManager());

                DVT.Mapping mapLabels = new DVT.Mapping(DVTAppPath.GetAbsoultePath(@"Repositories\5700LabelMapping.xml"));
                _Container.RegisterInstance<DVT.Mapping>("Gen5VariableMapping", mapLabels, new ContainerControlledLifetimeManager());

                DVT.Mapping mapAlaram = new DVT.Mapping(DVTAppPath.GetAbsoultePath(@"Repositories\5700AlaramMapping.xml"));
                _Container.RegisterInstance<DVT.Mapping>("Gen5AlaramLogMapping", mapAlaram, new ContainerControlledLifetimeManager());

                DVT.Mapping mapVariableUnitMapping = new DVT.Mapping(DVTAppPath.GetAbsoultePath(@"Repositories\VariableUnitMapping.xml"));
                _Container.RegisterInstance<DVT.Mapping>("variableUnitMapping", mapVariableUnitMapping, new ContainerControlledLifetimeManager());

                logDataIdMappingConfig.Load(DVTAppPath.GetAbsoultePath(@"Repositories\UnitVariableMapping.xml"));
                _Container.RegisterInstance<SOLRELIO.Configuration.IConfiguration>(logDataIdMappingConfig, new ContainerControlledLifetimeManager());
            }
            catch (Exception e)
            {
                log.Error("Error occurred while loading common variables: {0}", e.Message);
            }
        }

        /// <summary>
        /// Called when the window title changes.
        /// </summary>
        /// <param name="title">The title.</param>
        private void OnWindowTitleChanged(object title)
        {
            if (title != null)
            {
                // Null titles are ignored. "Run1.log" becomes "ProcessViz Run1.log", and the
                // setter passes it on to the settings header.
                WindowTitle = string.Format("{0} {1}", "ProcessViz", title.ToString());
            }
        }

        /// <summary>
        /// Stores whether saving has completed when the window is being closed.
        /// </summary>
        /// <param name="isSaveCompleted">Whether saving has completed.</param>
        private void CancelCloseWindow(bool isSaveCompleted)
        {
            IsSaveCompleted = isSaveCompleted;
        }

        /// <summary>
        /// Publishes the request to delete the saved databases on closing the application.
        /// </summary>
        public void DeleteSavedDbInTemp()
        {
            // These three public methods each publish true and leave the closing work to that
            // event's subscribers.
            _EventAggregator.GetEvent<DeleteSavedDB>().Publish(true);
        }

        /// <summary>
        /// Publishes the request to save in the registry when closing without changes.
        /// </summary>
        public void NotDirty()
        {
            _EventAggregator.GetEvent<SaveInRegistry>().Publish(true);
        }

        /// <summary>
        /// on closing the window, check whether its saved or not.
        /// </summary>
        public void SaveBeforeClose()
        {
            _EventAggregator.GetEvent<BeforeClosingWindow>().Publish(true);
        }

        /// <summary>
        /// Handling if processing while close
        /// </summary>
        public void UpdateIsprocessingWhileClose(bool isProcess)
        {
            // Stored without notification; OnActivateShell resets it to false.
            IsProcessing = isProcess;
        }

        #endregion
    }
}
