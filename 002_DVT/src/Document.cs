/*
 * Keeps everything the viewer knows about one opened log document: detected file kind, row counts
 * and time lists per data table, chart range, zoom and cursor values, device details, panel
 * heights and date/time formats, most of them raising PropertyChanged so bound views refresh.
 * Loaded data lives in a SQLite file named ProcessViz.dvp inside TemporaryFolderPath.
 * EstablishDBConnection opens that file and creates the base tables, after which the row counts
 * decide which tables GetColumnName reads and which data checkboxes report as on. Date strings
 * pass through GetOrUpdatePattern or ConvertToDateTime, which record the matched pattern in
 * DateTimePattern and FileTextFormat, and the FileTextFormat setter derives the time formats used
 * to print the cursor time. Dispose closes the connection before deleting the temporary files,
 * then resets ranges and drops the lists, so the instance is not meant to be reused afterwards.
 */
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace DVT
{
    /// <summary>
    /// Document class will hold the total information about the workbook
    /// </summary>
    public class Document : INotifyPropertyChanged, IDisposable
    {
        #region Global Variable Declaration

        /// <summary>
        /// Row counts for the four data tables. A zero count forces the matching Checked and
        /// EnableDisable getters to false and makes GetColumnName skip that table.
        /// </summary>
        private int _FastDataRowCount;
        private int _SlowDataRowCount;
        private int _TotalizerDataRowCount;
        private int _ProLinkDataRowCount;
        private bool _IsVerticleSliceBarEnableDisable;
        private bool _Is5700File;
        private bool _IsValidProLinkFlowHistoryFile;
        private bool _IsValidProlinkFile;
        public bool _IsHARTFile;
        private bool _IsValidProLinkLogOldLegacyFile;
        private bool _IsFlowRangeChecked;
        private bool _IsMultiphaseChecked;
        private bool _IsValidTrendFile;
        private bool _IsAlertChecked;
        private bool _IsAlertLogEnableDisable;
        private bool _IsFlowRangeEnableDisable;
        private bool _IsMultiphaseEnableDisable;
        private bool _IsChangeLogChecked;
        private bool _IsChangeLogEnableDisable;
        private bool _IsTotHistDataChecked;
        private bool _IsTotalizerOldDVPFile;
        private bool _IsAggregateDataFile;
        /// <summary>
        /// Set first thing in Dispose(bool). While it is true, the VerticalLineCursorAxisRange
        /// setter accepts any value, so the reset to DateTime.MinValue is not rejected by the
        /// zoom-window check.
        /// </summary>
        private bool IsDispose;
        /// <summary>
        /// Cached gap for the summary chart; zero means not yet computed, see SummaryGraphGap.
        /// </summary>
        private double _SummaryGraphGap;
        private Worksheet _Worksheet;
        private DateTime _VisibleRangeMax;
        private DateTime _DateTimeMin;
        private DateTime _DateTimeMax;
        /// <summary>
        /// Last value passed to the VerticalLineCursorAxisRange setter, stored even when that
        /// setter rejects the value.
        /// </summary>
        public DateTime _InitalVerticalLineAxis;
        private DateTime _VerticalLineCursorAxisRange;
        private DateTime _VisibleRangeMin;
        private DateTime _FixedMinZoomRange;
        private DateTime _FixedMaxZoomRange;
        private DateTime _SaveChartZoomMin;
        private DateTime _SaveChartZoomMax;
        private DateTime _LoadedChartMin;
        private DateTime _LoadedChartMax;
        private bool _IsModComFile;
        private bool _IsHistorianDataLogFile;
        private bool isTotalizerHistoryFile;
        private string _DataLogSummaryChartVariable;
        private bool _IsFileFromExcel;
        private bool _CalcMissingSecFile;
        public bool IsServiceFilesLoad;
        private bool _IsCalcMissingSecModCom;
        private int _ParserLoadedFileCount;
        private DateTime _SectionDateTimeMin;
        private DateTime _SectionDateTimeMax;
        private string _DatabaseTempFolderName;
        private string _SelectedSectionsName;
        private string _ParserSectionName;
        private bool _FastDataParserAccess;
        private bool _SlowDataParserAccess;
        private int _LoadedCount;
        private int _LoadedCountSlowData;
        /// <summary>
        /// Candidate patterns read from the ProLinkDateTimeFormat app setting by
        /// GetTheDateTimeFormats and tried in order by GetOrUpdatePattern; stays null until that
        /// setting has been read successfully.
        /// </summary>
        public string[] _DateTimeFormats;
        private int _FastDataFileCount;
        private int _SlowDataFileCount;
        private int _CountOfFilesLoaded;
        private bool _SectionTabClick;
        private bool _LaunchButtonClick;
        private bool _IsFileRenamed;

        [JsonIgnore]
        private bool _IsBoolean;

        /// <summary>
        /// Supplies the localized NotAvailable text that the device detail getters fall back to;
        /// while it is null those getters return the stored empty strings unchanged.
        /// </summary>
        [JsonIgnore]
        public SOLRELIO.Localization.IResourceProvider ResourseProvider;

        [JsonIgnore]
        private bool _IsdvpFile;

        /// <summary>
        /// Connection to the temporary SQLite file. DBConnectionOpen replaces it and
        /// DBConnectionClose sets it to null, and every query method in this class runs on it.
        /// </summary>
        [JsonIgnore]
        public SQLiteConnection dbConnection;

        private readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        private List<UpdatedUserNote> _UserListYPositionChange = new List<UpdatedUserNote>();

        private Dictionary<string, string> _UnitLabels = new Dictionary<string, string>();

        private List<string> _TimeZones = new List<string>();

        private List<string> _DeviceTags = new List<string>();

        #region Device Details Variable Declaration

        /// <summary>
        /// Device detail fields start empty; their getters swap an empty value for the localized
        /// NotAvailable text and keep that text in the field.
        /// </summary>
        private string _DeviceTag = string.Empty;

        private string _DeviceID = string.Empty;

        private string _SensorModel = string.Empty;

        private string _SensorSerialNumber = string.Empty;

        private string _DeviceModel = string.Empty;

        #endregion Device Details Variable Declaration

        /// <summary>
        /// Column names of the table read by CreateColumnNames, without the DateTime column;
        /// IsColumnExisits searches this list. Dispose sets it to null.
        /// </summary>
        public List<string> MeasurementVariable = new List<string>();

        /// <summary>
        /// Variable names chosen by GetColumnName across all loaded tables. The list only grows
        /// between calls, and Dispose sets it to null.
        /// </summary>
        public List<string> VariableNames = new List<string>();

        /// <summary>
        /// True until the first non-default cursor value is taken, which lets that first value
        /// bypass the zoom-window check in VerticalLineCursorAxisRange.
        /// </summary>
        private bool _IsDefaultLoadCursor = true;

        /// <summary>
        /// Stored user choices for the data checkboxes; the getters report false whenever the
        /// related row count is zero, whatever is stored here.
        /// </summary>
        private bool _IsSlowDataChecked = true;

        private bool _IsFastDataChecked = true, _IsSlowDataEnableDisable = true,
            _IsFastDataEnableDisable = true, _IsTotHistDataEnableDisable = true;

        private string _VerticalLineCursorAxisRangeTime = string.Empty;

        private List<DateTime> _SlowDataTimeList = new List<DateTime>();

        private List<DateTime> _FastDataTimeList = new List<DateTime>();

        private List<DateTime> _TotalizerDataTimeList = new List<DateTime>();

        private List<DateTime> _FlowHistoryDataTimeList = new List<DateTime>();

        private DataTable _AlaramLogTable = new DataTable();

        private DataTable _AuditTrailTable = new DataTable();

        private bool _IsSummaryChartLimit = true;
        private bool _IsAlertDataPresent;
        private bool _IsChangeLogDataPresent;
        /// <summary>
        /// Panel heights used until the views assign their own values.
        /// </summary>
        private double _ValuePanelHeight = 50, _AlertPanelHeight = 65, _ConfigurationPanelHeight = 65;

        private bool _IsFlowRangeDataChecked, _IsMultiPhaseDataChecked;

        /// <summary>
        /// FileTextFormat holds the full matched date/time pattern, FileTimeFormat its time part,
        /// and FileDateTimeFormat that time part with milliseconds added; the FileTextFormat and
        /// FileTimeFormat setters keep the three in step.
        /// </summary>
        private string _FileTextFormat = string.Empty;
        private string _FileTimeFormat = string.Empty;
        private string _FileDateTimeFormat = string.Empty;
        private string _SaveDirPath = string.Empty;
        private string _NewRecalcDirectory = string.Empty;
        private string _SectionFileName = string.Empty;
        private int _OldTagCount = 2;

        private Dictionary<string, Tuple<DateTime, DateTime>> _SectionNameAndDateTimeTuple =
            new Dictionary<string, Tuple<DateTime, DateTime>>();

        private List<string> _AllSectionList = new List<string>();
        private string _PreviousParserFileName = string.Empty;
        public List<string> _UnitChangeForSections = new List<string>();
        public Dictionary<string, List<DateTime>> _KeyValuePairs = new Dictionary<string, List<DateTime>>();
        /// <summary>
        /// Last pattern that parsed a date string exactly; ConvertToDateTime tries it before any
        /// other pattern.
        /// </summary>
        private string _DateTimePattern = string.Empty;

        [JsonIgnore]
        private List<string> _MissingData = new List<string>();

        [JsonIgnore]
        private List<string> _NanData = new List<string>();
        [JsonIgnore]
        private string _TemporaryFolderPath = string.Empty;
        [JsonIgnore]
        private List<Tuple<string, DateTime>> _InvalidDateTimes = new List<Tuple<string, DateTime>>();
        [JsonIgnore]
        private List<string> _InvalidFileNames = new List<string>();
        [JsonIgnore]
        private Dictionary<string, List<Tuple<string, DateTime>>> _InvalidTimeForFiles =
            new Dictionary<string, List<Tuple<string, DateTime>>>();
        #endregion Global Variable Declaration

        #region Default Methods

        private string _DocumentName = string.Empty;

        public Document()
        {
        }

        #endregion Default Methods

        #region Properties
        public List<UpdatedUserNote> UserListYPositionChange
        {
            get => _UserListYPositionChange;
            set
            {
                _UserListYPositionChange = value;
                OnPropertyChanged("UserListYPositionChange");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The time lists and tables below raise no PropertyChanged, so replacing them does not
        /// refresh bound views.
        /// </summary>
        public List<DateTime> SlowDataTimeList
        {
            get => _SlowDataTimeList;
            set => _SlowDataTimeList = value;
        }

        public List<DateTime> FastDataTimeList
        {
            get => _FastDataTimeList;
            set => _FastDataTimeList = value;
        }

        public List<DateTime> TotalizerDataTimeList
        {
            get => _TotalizerDataTimeList;
            set => _TotalizerDataTimeList = value;
        }

        public List<DateTime> FlowHistoryDataTimeList
        {
            get => _FlowHistoryDataTimeList;
            set => _FlowHistoryDataTimeList = value;
        }

        public DataTable AlaramLogTable
        {
            get => _AlaramLogTable;
            set => _AlaramLogTable = value;
        }

        public DataTable AuditTrailTable
        {
            get => _AuditTrailTable;
            set => _AuditTrailTable = value;
        }

        /// <summary>
        /// These plain wrappers raise no PropertyChanged either; views bound to them do not see
        /// later changes.
        /// </summary>
        public bool IsTotalizerHistoryFile { get => isTotalizerHistoryFile; set => isTotalizerHistoryFile = value; }
        public string DataLogSummaryChartVariable { get => _DataLogSummaryChartVariable; set => _DataLogSummaryChartVariable = value; }
        public bool IsFileFromExcel { get => _IsFileFromExcel; set => _IsFileFromExcel = value; }
        public bool CalcMissingSecFile { get => _CalcMissingSecFile; set => _CalcMissingSecFile = value; }
        public string SaveDirPath { get => _SaveDirPath; set => _SaveDirPath = value; }
        public string NewRecalcDirectory { get => _NewRecalcDirectory; set => _NewRecalcDirectory = value; }
        public bool IsCalcMissingSecModCom { get => _IsCalcMissingSecModCom; set => _IsCalcMissingSecModCom = value; }

        public int ParserLoadedFileCount { get => _ParserLoadedFileCount; set => _ParserLoadedFileCount = value; }

        public string SectionFileName { get => _SectionFileName; set => _SectionFileName = value; }
        public int OldTagCount { get => _OldTagCount; set => _OldTagCount = value; }
        public Dictionary<string, Tuple<DateTime, DateTime>> SectionNameAndDateTimeTuple
        {
            get => _SectionNameAndDateTimeTuple;
            set => _SectionNameAndDateTimeTuple = value;
        }

        public List<string> AllSectionList { get => _AllSectionList; set => _AllSectionList = value; }

        public DateTime SectionDateTimeMin
        {
            get => _SectionDateTimeMin;
            set => _SectionDateTimeMin = value;
        }

        public DateTime SectionDateTimeMax
        {
            get => _SectionDateTimeMax;
            set => _SectionDateTimeMax = value;
        }

        public string DatabaseTempFolderName
        {
            get => _DatabaseTempFolderName;
            set => _DatabaseTempFolderName = value;
        }

        public string SelectedSectionsName
        {
            get => _SelectedSectionsName;
            set => _SelectedSectionsName = value;
        }

        public string ParserSectionName
        {
            get => _ParserSectionName;
            set => _ParserSectionName = value;
        }

        public bool FastDataParserAccess
        {
            get => _FastDataParserAccess;
            set => _FastDataParserAccess = value;
        }

        public bool SlowDataParserAccess { get => _SlowDataParserAccess; set => _SlowDataParserAccess = value; }

        public string PreviousParserFileName { get => _PreviousParserFileName; set => _PreviousParserFileName = value; }
        public int LoadedCount
        {
            get => _LoadedCount;
            set => _LoadedCount = value;
        }

        public int LoadedCountSlowData
        {
            get => _LoadedCountSlowData;
            set => _LoadedCountSlowData = value;
        }

        public string DateTimePattern
        {
            get => _DateTimePattern;
            set => _DateTimePattern = value;
        }
        public int FastDataFileCount { get => _FastDataFileCount; set => _FastDataFileCount = value; }

        public int SlowDataFileCount { get => _SlowDataFileCount; set => _SlowDataFileCount = value; }
        public int CountOfFilesLoaded { get => _CountOfFilesLoaded; set => _CountOfFilesLoaded = value; }
        public bool SectionTabClick { get => _SectionTabClick; set => _SectionTabClick = value; }
        public bool LaunchButtonClick { get => _LaunchButtonClick; set => _LaunchButtonClick = value; }
        public bool IsFileRenamed { get => _IsFileRenamed; set => _IsFileRenamed = value; }

        public bool IsBoolean
        {
            get { return _IsBoolean; }
            set { _IsBoolean = value; }
        }
        #region FileInformation

        [JsonIgnore]
        public List<string> MissingData
        {
            get => _MissingData;
            set
            {
                _MissingData = value;
                OnPropertyChanged("MissingData");
            }
        }

        [JsonIgnore]
        public List<string> NanData
        {
            get => _NanData;
            set
            {
                _NanData = value;
                OnPropertyChanged("NanData");
            }
        }

        public string FileTextFormat
        {
            get => _FileTextFormat;
            set
            {
                _FileTextFormat = value;
                // Splits on single spaces and treats the first part as the date. For "dd/MM/yyyy
                // hh:mm:ss tt" the three parts give FileTimeFormat "hh:mm:ss tt", while
                // "yyyy-MM-dd HH:mm:ss" gives "HH:mm:ss". With four or more parts only the second
                // part is kept, and a value without a space leaves FileTimeFormat unchanged.
                if (!string.IsNullOrEmpty(_FileTextFormat) && _FileTextFormat.Contains(" "))
                {
                    var result = Regex.Split(_FileTextFormat, " ");
                    if (result.Length == 3)
                    {
                        // Assigning through the FileTimeFormat property, not its field, also
                        // rebuilds FileDateTimeFormat.
                        FileTimeFormat = result[1] + " " + result[2];
                    }
                    else { FileTimeFormat = result[1]; }
                }
                OnPropertyChanged("FileTextFormat");
            }
        }

        public string FileTimeFormat
        {
            get => _FileTimeFormat;
            set
            {
                // The derived FileDateTimeFormat is written to its field directly, so no
                // FileDateTimeFormat change notification is raised from here.
                _FileTimeFormat = value;
                if (!string.IsNullOrEmpty(_FileTimeFormat))
                {
                    // Milliseconds go before the AM/PM marker: "hh:mm:ss tt" becomes "hh:mm:ss.fff
                    // tt", while a 24-hour "HH:mm:ss" becomes "HH:mm:ss.fff".
                    if (_FileTimeFormat.EndsWith("tt"))
                    {
                        _FileDateTimeFormat = _FileTimeFormat.Replace(" tt", ".fff tt");
                    }
                    else
                    {
                        _FileDateTimeFormat = _FileTimeFormat+(".fff");
                    }
                }
                else
                {
                    // An empty time format falls back to a 24-hour time with milliseconds.
                    _FileDateTimeFormat = "HH:mm:ss.fff";
                }
                OnPropertyChanged("FileTimeFormat");
            }
        }

        public string FileDateTimeFormat
        {
            get => _FileDateTimeFormat;
            set
            {
                _FileDateTimeFormat = value;
                OnPropertyChanged("FileDateTimeFormat");
            }
        }

        public bool IsHARTFile
        {
            get => _IsHARTFile;
            set
            {
                _IsHARTFile = value;
                OnPropertyChanged("IsHARTFile");
            }
        }

        public double ConfigurationPanelHeight
        {
            get => _ConfigurationPanelHeight;
            set
            {
                _ConfigurationPanelHeight = value;
                OnPropertyChanged("ConfigurationPanelHeight");
            }
        }

        public bool IsValidProLinkLogOldLegacyFile
        {
            get => _IsValidProLinkLogOldLegacyFile;
            set
            {
                _IsValidProLinkLogOldLegacyFile = value;
                OnPropertyChanged("IsValidProLinkLogOldLegacyFile");
            }
        }

        public bool IsTotalizerOldDVPFile
        {
            get => _IsTotalizerOldDVPFile;
            set
            {
                _IsTotalizerOldDVPFile = value;
                OnPropertyChanged("IsTotalizerOldDVPFile");
            }
        }

        public double AlertPanelHeight
        {
            get => _AlertPanelHeight;
            set
            {
                _AlertPanelHeight = value;
                OnPropertyChanged("AlertPanelHeight");
            }
        }

        public double ValuePanelHeight
        {
            get => _ValuePanelHeight;
            set
            {
                _ValuePanelHeight = value;
                OnPropertyChanged("ValuePanelHeight");
            }
        }

        public bool IsSummaryChartLimit
        {
            get => _IsSummaryChartLimit;
            set
            {
                _IsSummaryChartLimit = value;
                OnPropertyChanged("IsSummaryChartLimit");
            }
        }

        public bool IsdvpFile
        {
            get => _IsdvpFile;
            set
            {
                _IsdvpFile = value;
            }
        }

        public Dictionary<string, string> UnitLabels
        {
            get => _UnitLabels;
            set
            {
                _UnitLabels = value;
                OnPropertyChanged("UnitLabels");
            }
        }

        [JsonIgnore]
        public List<Tuple<string, DateTime>> InvalidDateTimes
        {
            get => _InvalidDateTimes;
            set
            {
                _InvalidDateTimes = value;
                OnPropertyChanged("InvalidDateTimes");
            }
        }

        [JsonIgnore]
        public List<string> InvalidFileNames
        {
            get => _InvalidFileNames;
            set
            {
                _InvalidFileNames = value;
                OnPropertyChanged("InvalidFileNames");
            }
        }

        [JsonIgnore]
        public Dictionary<string, List<Tuple<string, DateTime>>> InvalidTimeForFiles
        {
            get => _InvalidTimeForFiles;
            set
            {
                _InvalidTimeForFiles = value;
                OnPropertyChanged("InvalidTimeForFiles");
            }
        }

        public List<string> TimeZones
        {
            get => _TimeZones;
            set
            {
                _TimeZones = value;
                OnPropertyChanged("TimeZones");
            }
        }

        public bool IsModComFile
        {
            get => _IsModComFile;
            set
            {
                _IsModComFile = value;
                OnPropertyChanged("IsModComFile");
            }
        }

        public bool IsHistorianDataLogFile
        {
            get => _IsHistorianDataLogFile;
            set
            {
                _IsHistorianDataLogFile = value;
                OnPropertyChanged("IsHistorianDataLogFile");
            }
        }

        public List<string> DeviceTags
        {
            get => _DeviceTags;
            set
            {
                _DeviceTags = value;
                OnPropertyChanged("DeviceTags");
            }
        }

        public string DeviceTag
        {
            get
            {
                // The localized text is stored into the field, so later reads return it without
                // calling the provider again and without raising a DeviceTag change; the other
                // device getters below follow the same rule.
                if (string.IsNullOrEmpty(_DeviceTag) && ResourseProvider!=null)
                {
                    return _DeviceTag = ResourseProvider.GetString("NotAvailable");
                }
                return _DeviceTag;
            }
            set
            {
                _DeviceTag = value;
                OnPropertyChanged("DeviceTag");
            }
        }

        public string DeviceID
        {
            get
            {
                if (string.IsNullOrEmpty(_DeviceID) && ResourseProvider != null)
                {
                    return _DeviceID = ResourseProvider.GetString("NotAvailable");
                }
                return _DeviceID;
            }
            set
            {
                _DeviceID = value;
                OnPropertyChanged("DeviceID");
            }
        }

        public string SensorModel
        {
            get
            {
                if (string.IsNullOrEmpty(_SensorModel) && ResourseProvider != null)
                {
                    return _SensorModel = ResourseProvider.GetString("NotAvailable");
                }
                return _SensorModel;
            }
            set
            {
                _SensorModel = value;
                OnPropertyChanged("SensorModel");
            }
        }

        public string DeviceModel
        {
            get
            {
                if (string.IsNullOrEmpty(_DeviceModel) && ResourseProvider != null)
                {
                    return _DeviceModel = ResourseProvider.GetString("NotAvailable");
                }
                return _DeviceModel;
            }
            set
            {
                _DeviceModel = value;
                OnPropertyChanged("DeviceModel");
            }
        }

        public string SensorSerialNumber
        {
            get
            {
                if (string.IsNullOrEmpty(_SensorSerialNumber) && ResourseProvider != null)
                {
                    return _SensorSerialNumber = ResourseProvider.GetString("NotAvailable");
                }
                return _SensorSerialNumber;
            }
            set
            {
                _SensorSerialNumber = value;
                OnPropertyChanged("SensorSerialNumber");
            }
        }

        public int FastDataRowCount
        {
            get => _FastDataRowCount; set => _FastDataRowCount = value;
        }

        public int ProLinkDataRowCount
        {
            get => _ProLinkDataRowCount; set => _ProLinkDataRowCount = value;
        }

        #endregion FileInformation
        public bool IsAlertDataPresent
        {
            get => _IsAlertDataPresent;
            set
            {
                _IsAlertDataPresent = value;
                OnPropertyChanged("IsAlertDataPresent");
            }
        }
        public bool IsChangeLogDataPresent
        {
            get => _IsChangeLogDataPresent;
            set
            {
                _IsChangeLogDataPresent = value;
                OnPropertyChanged("IsChangeLogDataPresent");
            }
        }

        public int SlowDataRowCount { get => _SlowDataRowCount; set => _SlowDataRowCount = value; }

        public int TotalizerDataRowCount
        {
            get => _TotalizerDataRowCount;
            set { _TotalizerDataRowCount = value; }
        }

        public void EstablishDBConnection()
        {
            // Must run before any query method here, since they all use dbConnection.
            // TemporaryFolderPath must already name an existing folder; SQLite opens
            // ProcessViz.dvp there, or creates it when absent.
            DBConnectionOpen(Path.Combine(_TemporaryFolderPath, "ProcessViz.dvp"));
            // Each data table starts with only a DateTime column, and variable columns are added
            // later with ALTER TABLE, as GetTotalizerHistoryRowCount does for TotalizerData. IF
            // NOT EXISTS keeps existing tables and their rows when the file is opened again.
            DbCommand command = new SQLiteCommand(dbConnection)
            {
                CommandText = @"CREATE TABLE IF NOT EXISTS FastData (DateTime DATETIME)"
            };
            command.ExecuteNonQuery();

            DbCommand commandd = new SQLiteCommand(dbConnection)
            {
                CommandText = "CREATE TABLE IF NOT EXISTS Document (DocumentModel NVarChar,LastModified NVarChar,FileVersion NVarChar)"
            };
            commandd.ExecuteNonQuery();

            DbCommand commandAlarmLog = new SQLiteCommand(dbConnection)
            {
                CommandText = "CREATE TABLE IF NOT EXISTS AlarmLog (DateTime NVarChar,Name NVarChar,Category NVarChar,Action NVarChar,TimeZone NVarChar,Tag NVarChar)"
            };
            commandAlarmLog.ExecuteNonQuery();

            DbCommand command1 = new SQLiteCommand(dbConnection)
            {
                CommandText = "CREATE TABLE IF NOT EXISTS SlowData (DateTime DATETIME)"
            };
            command1.ExecuteNonQuery();

            DbCommand commandTota = new SQLiteCommand(dbConnection)
            {
                CommandText = "CREATE TABLE IF NOT EXISTS TotalizerData (DateTime DATETIME)"
            };
            commandTota.ExecuteNonQuery();

            DbCommand commandProLink = new SQLiteCommand(dbConnection)
            {
                CommandText = "CREATE TABLE IF NOT EXISTS ProLinkData (DateTime DATETIME)"
            };
            commandProLink.ExecuteNonQuery();

            DbCommand commandAudit = new SQLiteCommand(dbConnection)
            {
                CommandText = "CREATE TABLE IF NOT EXISTS AuditTrail (DateTime NVarChar,Address NVarChar,Name NVarChar,OldValue NVarChar,NewValue NVarChar,Unit NVarChar,Host NVarChar,TimeZone NVarChar,Tag NVarChar,Status NVarChar)"
            };
            commandAudit.ExecuteNonQuery();

            DbCommand commandMODCOM = new SQLiteCommand(dbConnection)
            {
                CommandText = "CREATE TABLE IF NOT EXISTS MODCOMDATA (TIMESTAMP NVarChar)"
            };
            commandMODCOM.ExecuteNonQuery();

            DbCommand commandUserNote = new SQLiteCommand(dbConnection)
            {
                CommandText = "Create Table IF Not Exists UserNoteTable (DateTime DATETIME,NoteDescription NVarChar)"
            };
            commandUserNote.ExecuteNonQuery();

            // This insert runs on every call, so calling EstablishDBConnection again on the same
            // file adds another Document row with version 1.0.
            DbCommand commandDocumentInsert = new SQLiteCommand(dbConnection)
            {
                CommandText = "INSERT INTO Document (DocumentModel,LastModified,FileVersion) VALUES (' ',' ','1.0')"
            };
            commandDocumentInsert.ExecuteNonQuery();
        }

        [JsonIgnore]
        public string TemporaryFolderPath { get { return _TemporaryFolderPath; } set { _TemporaryFolderPath = value; } }

        public Worksheet Worksheet
        {
            get => _Worksheet;
            set
            {
                _Worksheet = value;
            }
        }

        public bool IsMaxRangeSetManually { get; set; }

        public bool IsMinRangeSetManually { get; set; }

        public bool IsVerticleSliceBarEnableDisable
        {
            get => _IsVerticleSliceBarEnableDisable;
            set
            {
                _IsVerticleSliceBarEnableDisable = value;
                OnPropertyChanged("IsVerticleSliceBarEnableDisable");
            }
        }

        public bool IsDefaultLoadCursor
        {
            get => _IsDefaultLoadCursor;
            set
            {
                _IsDefaultLoadCursor = value;
                OnPropertyChanged("IsDefaultLoadCursor");
            }
        }

        public bool IsValidProLinkFlowHistoryFile
        {
            get => _IsValidProLinkFlowHistoryFile;
            set
            {
                _IsValidProLinkFlowHistoryFile = value;
                OnPropertyChanged("IsValidProLinkFlowHistoryFile");
            }
        }

        public bool IsValidProlinkFile
        {
            get => _IsValidProlinkFile;
            set
            {
                _IsValidProlinkFile = value;
                OnPropertyChanged("IsValidProlinkFile");
            }
        }

        public bool IsValidTrendFile
        {
            get => _IsValidTrendFile;
            set
            {
                _IsValidTrendFile = value;
                OnPropertyChanged("IsValidTrendFile");
            }
        }

        public bool Is5700File
        {
            get => _Is5700File;
            set => _Is5700File = value;
        }

        public bool IsFlowRangeChecked
        {
            get => _IsFlowRangeChecked;
            set
            {
                _IsFlowRangeChecked = value;
                OnPropertyChanged("IsFlowRangeChecked");
            }
        }

        public bool IsFlowRangeEnableDisable
        {
            get => _IsFlowRangeEnableDisable;
            set
            {
                _IsFlowRangeEnableDisable = value; OnPropertyChanged("IsFlowRangeEnableDisable");
            }
        }

        public bool IsMultiphaseChecked
        {
            get => _IsMultiphaseChecked;
            set
            {
                _IsMultiphaseChecked = value;
                OnPropertyChanged("IsMultiphaseChecked");
            }
        }

        public bool IsMultiphaseEnableDisable
        {
            get => _IsMultiphaseEnableDisable;
            set
            {
                _IsMultiphaseEnableDisable = value; OnPropertyChanged("IsMultiphaseEnableDisable");
            }
        }

        public bool IsAlertChecked
        {
            get => _IsAlertChecked;
            set
            {
                _IsAlertChecked = value;
                OnPropertyChanged("IsAlertChecked");
            }
        }

        public bool IsAlertLogEnableDisable
        {
            get => _IsAlertLogEnableDisable;
            set { _IsAlertLogEnableDisable = value; OnPropertyChanged("IsAlertLogEnableDisable"); }
        }

        public bool IsChangeLogChecked
        {
            get { return _IsChangeLogChecked; }
            set
            {
                _IsChangeLogChecked = value; OnPropertyChanged("IsChangeLogChecked");
            }
        }

        public bool IsChangeLogEnableDisable
        {
            get { return _IsChangeLogEnableDisable; }
            set
            {
                _IsChangeLogEnableDisable = value; OnPropertyChanged("IsChangeLogEnableDisable");
            }
        }

        public bool IsSlowDataChecked
        {
            get
            {
                // With no slow rows loaded the box reads as unchecked even when true is stored, so
                // the true written by Dispose shows only once rows exist.
                if (SlowDataRowCount == 0)
                {
                    return false;
                }
                else
                {
                    return _IsSlowDataChecked;
                }
            }
            set
            {
                _IsSlowDataChecked = value;
                OnPropertyChanged("IsSlowDataChecked");
            }
        }

        public bool IsFastDataChecked
        {
            get
            {
                // Fast data counts as present if either the FastData or the ProLinkData table has
                // rows; the same rule gates IsFastDataEnableDisable.
                if (FastDataRowCount == 0 && ProLinkDataRowCount == 0)
                {
                    return false;
                }
                return _IsFastDataChecked;
            }
            set
            {
                _IsFastDataChecked = value;
                OnPropertyChanged("IsFastDataChecked");
            }
        }

        public bool IsFlowRangeDataChecked
        {
            get => _IsFlowRangeDataChecked; set { _IsFlowRangeDataChecked = value; OnPropertyChanged("IsFlowRangeDataChecked"); }
        }

        public bool IsMultiPhaseDataChecked
        {
            get => _IsMultiPhaseDataChecked; set { _IsMultiPhaseDataChecked = value; OnPropertyChanged("IsMultiPhaseDataChecked"); }
        }

        public bool IsTotHistDataChecked
        {
            get
            {
                // Totalizer history is gated on TotalizerDataRowCount alone, which
                // GetTotalizerHistoryRowCount can supply after it copies TotHist columns.
                if (TotalizerDataRowCount == 0)
                {
                    return false;
                }
                return _IsTotHistDataChecked;
            }
            set
            {
                _IsTotHistDataChecked = value;
                OnPropertyChanged("IsTotHistDataChecked");
            }
        }

        public bool IsSlowDataEnableDisable
        {
            get
            {
                if (SlowDataRowCount == 0)
                {
                    return false;
                }
                return _IsSlowDataEnableDisable;
            }
            set
            {
                _IsSlowDataEnableDisable = value;
                OnPropertyChanged("IsSlowDataEnableDisable");
            }
        }

        public bool IsFastDataEnableDisable
        {
            get
            {
                if (FastDataRowCount == 0 && ProLinkDataRowCount == 0)
                {
                    return false;
                }
                return _IsFastDataEnableDisable;
            }
            set
            {
                _IsFastDataEnableDisable = value;
                OnPropertyChanged("IsFastDataEnableDisable");
            }
        }

        public bool IsTotHistDataEnableDisable
        {
            get
            {
                if (TotalizerDataRowCount == 0)
                {
                    return false;
                }
                return _IsTotHistDataEnableDisable;
            }
            set
            {
                _IsTotHistDataEnableDisable = value;
                OnPropertyChanged("IsTotHistDataEnableDisable");
            }
        }

        public bool IsAggregateDataFile { get => _IsAggregateDataFile; set => _IsAggregateDataFile = value; }

        /// <summary>
        /// Apart from DateTimeMin and DateTimeMax, read by SummaryGraphGap, and SaveChartZoomMin
        /// and SaveChartZoomMax, read by the cursor setter, these range properties are only stored
        /// and notified in this class.
        /// </summary>
        public DateTime VisibleRangeMin
        {
            get => _VisibleRangeMin;
            set
            {
                _VisibleRangeMin = value;
                OnPropertyChanged("VisibleRangeMin");
            }
        }

        public DateTime FixedMinZoomRange
        {
            get => _FixedMinZoomRange;
            set
            {
                _FixedMinZoomRange = value;
                OnPropertyChanged("FixedMinZoomRange");
            }
        }

        public DateTime FixedMaxZoomRange
        {
            get => _FixedMaxZoomRange;
            set
            {
                _FixedMaxZoomRange = value;
                OnPropertyChanged("FixedMaxZoomRange");
            }
        }

        public DateTime VisibleRangeMax
        {
            get => _VisibleRangeMax;
            set
            {
                _VisibleRangeMax = value;
                OnPropertyChanged("VisibleRangeMax");
            }
        }

        public DateTime DateTimeMin
        {
            get => _DateTimeMin;
            set
            {
                _DateTimeMin = value;
                _SummaryGraphGap = 0;
                OnPropertyChanged("DateTimeMin");
            }
        }

        public DateTime DateTimeMax
        {
            get => _DateTimeMax;
            set
            {
                _DateTimeMax = value;
                _SummaryGraphGap = 0;
                OnPropertyChanged("DateTimeMax");
            }
        }

        public double SummaryGraphGap
        {
            get
            {
                // Computed once as 0.8% of the full time span in ticks and then cached. A one-hour
                // span of 36,000,000,000 ticks gives 288,000,000 ticks, which is 28.8 seconds.
                // Setting DateTimeMin or DateTimeMax clears the cache, and a zero result, as when
                // both are equal, is computed again on the next read.
                if (_SummaryGraphGap == 0)
                {
                    _SummaryGraphGap = (DateTimeMax.Ticks - DateTimeMin.Ticks) * 0.008;
                }
                return _SummaryGraphGap;
            }
            // Private setter, so nothing outside this class can clear the cached gap.
            private set => _SummaryGraphGap = value;
        }

        public DateTime SaveChartZoomMin
        {
            get => _SaveChartZoomMin;
            set
            {
                _SaveChartZoomMin = value;
                OnPropertyChanged("SaveChartZoomMin");
            }
        }

        public DateTime SaveChartZoomMax
        {
            get => _SaveChartZoomMax;
            set
            {
                _SaveChartZoomMax = value;
                OnPropertyChanged("SaveChartZoomMax");
            }
        }

        public DateTime LoadedChartMin
        {
            get => _LoadedChartMin;
            set
            {
                _LoadedChartMin = value;
                OnPropertyChanged("LoadedChartMin");
            }
        }

        public DateTime LoadedChartMax
        {
            get => _LoadedChartMax;
            set
            {
                _LoadedChartMax = value;
                OnPropertyChanged("LoadedChartMax");
            }
        }

        /// <summary>
        /// when the cursor is moving this property will take care of against time
        /// </summary>
        public DateTime VerticalLineCursorAxisRange
        {
            get
            {
                return _VerticalLineCursorAxisRange;
            }
            set
            {
                // The raw value is recorded before any check, so _InitalVerticalLineAxis can
                // differ from the accepted cursor value.
                _InitalVerticalLineAxis = value;
                // The first non-default value after load is accepted unconditionally and
                // IsDefaultLoadCursor is then cleared, so the cursor can start outside the saved
                // zoom window.
                if (IsDefaultLoadCursor)
                {
                    if (value != default(DateTime))
                    {
                        _VerticalLineCursorAxisRange = value;
                        // FileDateTimeFormat stays empty until a time format is detected, and
                        // DateTime.ToString with an empty format uses the general format; the
                        // VerticalLineCursorAxisRangeTime setter then discards this string and
                        // formats the time itself.
                        VerticalLineCursorAxisRangeTime =
                            _VerticalLineCursorAxisRange.ToString(FileDateTimeFormat);
                        OnPropertyChanged("VerticalLineCursorAxisRange");
                        IsDefaultLoadCursor = false;
                        return;
                    }
                }
                // Because && binds tighter than ||, IsDispose alone lets any value through.
                // Otherwise the value must differ from the current one and lie strictly inside the
                // saved zoom window: with SaveChartZoomMin 10:00 and SaveChartZoomMax 11:00, 10:30
                // is accepted, but 11:00 itself is rejected and the cursor keeps its old time.
                if (_VerticalLineCursorAxisRange != value && value < SaveChartZoomMax &&
                    value > SaveChartZoomMin || IsDispose)
                {
                    _VerticalLineCursorAxisRange = value;
                    VerticalLineCursorAxisRangeTime =
                        _VerticalLineCursorAxisRange.ToString(FileDateTimeFormat);
                    OnPropertyChanged("VerticalLineCursorAxisRange");
                }
            }
        }

        public string VerticalLineCursorAxisRangeTime
        {
            get => _VerticalLineCursorAxisRangeTime;

            set
            {
                // Without a detected format the passed text is ignored and the current cursor time
                // is printed as 24-hour time with milliseconds, for example 14:05:09.250.
                if (string.IsNullOrEmpty(FileDateTimeFormat))
                {
                    _VerticalLineCursorAxisRangeTime =
                        _VerticalLineCursorAxisRange.ToString("HH:mm:ss.fff");
                }
                else
                {
                    _VerticalLineCursorAxisRangeTime = value;
                }

                OnPropertyChanged("VerticalLineCursorAxisRangeTime");
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// open the new database connection
        /// </summary>
        /// <param name="path"></param>
        public void DBConnectionOpen(string path)
        {
            try
            {
                // Journal Mode=Memory keeps the rollback journal in memory and Synchronous=Off
                // skips disk syncs, which favours speed over durability for this temporary file.
                string connectionString = string.Format("Data Source={0};" +
                    "Page Size=4096;Cache Size=10000;Journal Mode=Memory;Synchronous=Off;", path);
                // Errors are logged and not rethrown, so this method does not tell its caller
                // whether the connection opened; dbConnection is left as the new object or as it
                // was before.
                dbConnection = new SQLiteConnection(connectionString, true);
                dbConnection.Open();
            }
            catch(Exception ex)
            {
                log.Error("Document :: DBConnectionOpen : Exception Occured" + ex);
            }
        }

        /// <summary>
        /// close the current database connection
        /// </summary>
        public void DBConnectionClose()
        {
            // A second call does nothing, because the field is set to null after the connection is
            // disposed.
            if (dbConnection != null)
            {
                dbConnection.Close();
                dbConnection.Dispose();
                dbConnection = null;
            }
        }

        /// <summary>
        /// create the column names for the given table name
        /// </summary>
        /// <param name="tableName"></param>
        public void CreateColumnNames(string tableName)
        {
            using (var dt = new DataTable())
            {
                using (SQLiteCommand cmd = new SQLiteCommand("PRAGMA table_info(" + QuoteIdentifier(tableName) + ");"))
                {
                    cmd.Connection = dbConnection;

                    try
                    {
                        SQLiteDataAdapter adaptor = new SQLiteDataAdapter(cmd);
                        adaptor.Fill(dt);

                        var columnNames = dt.AsEnumerable().Select(r => r["name"].ToString()).ToList();
                        // Every non-DateTime column is appended without a duplicate check, so
                        // running this twice for the same table lists each column twice.
                        foreach (var column in columnNames)
                        {
                            if (column != "DateTime")
                            {
                                MeasurementVariable.Add(column);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        log.Error("Document :: DBConnectionOpen : Exception Occured" + ex);
                    }
                }
            }
        }

        public List<string> GetColumnName()
        {
            DataTable dt = new DataTable();
            string commandTextForFastData = string.Empty;
            string commandTextForSlowData = string.Empty;
            string commandTextForTotalizer = string.Empty;
            string commandTextForProLink = string.Empty;
            // A table is queried only when its row count is non-zero; for the others the query
            // text stays empty.
            if (FastDataRowCount != 0)
            {
                commandTextForFastData = "PRAGMA table_info(FastData)";
            }
            if (SlowDataRowCount != 0)
            {
                commandTextForSlowData = "PRAGMA table_info(SlowData)";
            }
            if (TotalizerDataRowCount != 0)
            {
                commandTextForTotalizer = "PRAGMA table_info(TotalizerData)";
            }
            if (ProLinkDataRowCount != 0)
            {
                commandTextForProLink = "PRAGMA table_info(ProLinkData)";
            }
            foreach (var query in new string[] { commandTextForFastData, commandTextForSlowData, commandTextForTotalizer, commandTextForProLink })
            {
                using (SQLiteCommand cmd = new SQLiteCommand(query))
                {
                    cmd.Connection = dbConnection;
                    try
                    {
                        SQLiteDataAdapter adaptor = new SQLiteDataAdapter(cmd);
                        // The same DataTable is filled by every query, so rows from earlier tables
                        // are read again on later passes; the VariableNames.Contains check skips
                        // names already taken.
                        adaptor.Fill(dt);

                        var columnNames = dt.AsEnumerable().Select(r => r["name"].ToString()).ToList();
                        foreach (var column in columnNames)
                        {
                            // Which columns count as variables depends on what is loaded. Slow
                            // data alone gives only names ending in Avg. Fast data in a trend file
                            // gives every column. Other fast data gives names without the Avg,
                            // Min, Max, Std, Dev, TotHist or Value endings. Totalizer data gives
                            // names ending in TotHist. ProLink data gives names ending in Value,
                            // and only when no other table has rows. With only FastData loaded,
                            // columns Flow and FlowAvg yield just Flow.
                            if (column != "DateTime" && column != "TimeStamp" && !VariableNames.Contains(column))
                            {
                                if (SlowDataRowCount > 0 && FastDataRowCount == 0 && column.EndsWith("Avg"))
                                {
                                    VariableNames.Add(column);
                                }
                                if (FastDataRowCount > 0 && IsValidTrendFile)
                                {
                                    VariableNames.Add(column);
                                }
                                if (FastDataRowCount > 0 && !column.EndsWith("Avg") && !column.EndsWith("Min") && !column.EndsWith("Max") && !column.EndsWith("Std") && !column.EndsWith("Dev") && !column.EndsWith("TotHist") && !column.EndsWith("Value") && !IsValidTrendFile)
                                {
                                    VariableNames.Add(column);
                                }
                                if (TotalizerDataRowCount > 0 && column.EndsWith("TotHist"))
                                {
                                    VariableNames.Add(column);
                                }
                                if (ProLinkDataRowCount > 0 && column.EndsWith("Value") && FastDataRowCount == 0 && SlowDataRowCount == 0 && TotalizerDataRowCount == 0)
                                {
                                    VariableNames.Add(column);
                                }
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        log.Error("Document :: DBConnectionOpen : Exception Occured" + ex);
                    }
                }
            }
            // Returns the shared VariableNames list itself, which still holds names from earlier
            // calls.
            return VariableNames;
        }

        /// <summary>
        /// check for the given column name is exist or not
        /// </summary>
        /// <param name="columName"></param>
        /// <returns></returns>
        public bool IsColumnExisits(string columName)
        {
            // Depends on MeasurementVariable having been filled by CreateColumnNames; the match is
            // exact and case-sensitive, and a null or empty list gives false.
            if (MeasurementVariable != null && MeasurementVariable.Count > 0 && MeasurementVariable.Contains(columName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// get the document Name
        /// </summary>
        public string DocumentName
        {
            get => _DocumentName;
            set
            {
                _DocumentName = value;
                OnPropertyChanged("DocumentName");
            }
        }

        public string DocumentPhysicalPath
        {
            get;
            set;
        }

        /// <summary>
        /// Common event firing method
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // Raises the event only when a handler is attached; every notifying setter in this
            // class routes through here.
            if (PropertyChanged != null)
            {
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
                PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Return the DataTable based on SQL Query.
        /// function argument SQL Query.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DataTable GetDataTable(string sql)
        {
            // The bare name UserNoteTable yields null instead of a table, so callers must handle
            // null for that input; any other text is run as SQL.
            if(sql == "UserNoteTable")
            {
                return null;
            }
            // On a failed query the error is logged and the DataTable is still returned, so an
            // empty result can mean either no rows or a failed query.
            DataTable dt = new DataTable();
            try
            {
                SQLiteDataAdapter mDB = new SQLiteDataAdapter(new SQLiteCommand(dbConnection) { CommandText = sql });
                mDB.Fill(dt);
                mDB.Dispose();
                return dt;
            }
            catch(Exception ex) {
                log.Error("Document :: DBConnectionOpen : Exception Occured" + ex);
            }
            return dt;
        }

        public int GetRowCount(string query)
        {
            var count = 0;
            try
            {
                using (var command = new SQLiteCommand(query, dbConnection))
                {
                    // Expects a query that returns a single number, such as SELECT COUNT(*). Any
                    // error, including a missing table, is logged and reported as 0.
                    count = Convert.ToInt32(command.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                log.Error("DVT-Document :: GetRowCount() : Exception Occured" + ex);
            }
            return count;
        }

        /// <summary>
        /// Keeps in _KeyValuePairs, for each data table, the times of its rows within the chosen
        /// section (SectionDateTimeMin to SectionDateTimeMax); the rows of the other sections are
        /// left out when the data sets are made.
        /// </summary>
        public void GetSectionDateTimes()
        {
            _KeyValuePairs.Clear();
            foreach (var table in new[] { "FastData", "SlowData", "TotalizerData", "ProLinkData" })
            {
                var dateTimes = new List<DateTime>();
                using (var command = new SQLiteCommand("SELECT DISTINCT datetime(DateTime,'unixepoch') FROM " + table + " WHERE CAST(DateTime AS INTEGER) BETWEEN @min AND @max ORDER BY DateTime", dbConnection))
                {
                    command.Parameters.AddWithValue("@min", (long)(SectionDateTimeMin - new DateTime(1970, 1, 1)).TotalSeconds);
                    command.Parameters.AddWithValue("@max", (long)(SectionDateTimeMax - new DateTime(1970, 1, 1)).TotalSeconds);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            dateTimes.Add(DateTime.Parse(reader.GetString(0), CultureInfo.InvariantCulture));
                        }
                    }
                }
                _KeyValuePairs[table] = dateTimes;
            }
        }

        public int GetTotalizerHistoryRowCount()
        {
            var query = "SELECT COUNT (*) FROM TotalizerData";
            var count = GetRowCount(query);
            // Only an empty TotalizerData table is filled; rows already present are left alone and
            // their count is returned.
            if (count == 0)
            {
                var sb = new StringBuilder(255);
                sb.Append("DateTime");

                // Update the TotalizerData table with the columns and their values
                SQLiteCommand cmd = null;
                bool isFirstColumn = false;
                // The copy runs only when the first variable name ends in TotHist, as
                // GetColumnName produces for totalizer columns. If the first name has another
                // ending, TotHist names later in the list are not copied either.
                if (VariableNames != null && VariableNames.Count > 0 &&
                    VariableNames[0].EndsWith("TotHist"))
                {
                    foreach (var col in VariableNames)
                    {
                        if (col != null && col.EndsWith("TotHist"))
                        {
                            if (!isFirstColumn)
                            {
                                using (cmd = cmd = new SQLiteCommand(dbConnection))
                                {
                                    // The table is created again in case it is missing.
                                    // _IsTotalizerOldDVPFile is set through its field, so no
                                    // IsTotalizerOldDVPFile change is raised.
                                    cmd.CommandText = "CREATE TABLE IF NOT EXISTS TotalizerData (DateTime DATETIME)";
                                    cmd.ExecuteNonQuery();
                                    isFirstColumn = true;
                                    _IsTotalizerOldDVPFile = true;
                                }
                            }
                            // With AlphaTotHist and BetaTotHist the list becomes
                            // DateTime,"AlphaTotHist","BetaTotHist", used both as the insert
                            // target and as the FastData select list.
                            sb.Append(',');
                            sb.Append(QuoteIdentifier(col));
                            using (cmd = cmd = new SQLiteCommand(dbConnection))
                            {
                                // Each TotHist column is added as NVarChar. ADD COLUMN requires
                                // that TotalizerData does not have the column yet, and an error
                                // here reaches the caller, since this method has no catch.
                                var cond = $"ALTER TABLE TotalizerData ADD COLUMN {QuoteIdentifier(col)} NVarChar;";
                                cmd.CommandText = cond;
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    using (cmd = cmd = new SQLiteCommand(dbConnection))
                    {
                        // Copies the timestamps and totalizer values from FastData row for row,
                        // converting them into the new column types.
                        var cond = $"INSERT INTO TotalizerData ({sb}) SELECT {sb} from FastData";
                        cmd.CommandText = cond;
                        cmd.ExecuteNonQuery();
                    }
                    // Counts again after the copy so the caller gets the number of copied rows;
                    // when nothing qualifies, the original 0 is returned.
                    count = GetRowCount(query);
                }
            }
            return count;
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// release the database connection, temporary files and loaded data
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Set before anything else so the cursor reset below passes the
            // VerticalLineCursorAxisRange guard.
            IsDispose = true;
            IsSummaryChartLimit = true;
            IsModComFile = false;
            // The connection is closed before the files are deleted, since an open SQLite
            // connection keeps the database file in use.
            DBConnectionClose();

            if (Directory.Exists(TemporaryFolderPath))
            {
                // The file list is taken once. GetFiles does not include subfolders, and a
                // non-recursive Directory.Delete needs the folder to be empty.
                var files = Directory.GetFiles(TemporaryFolderPath);
                try
                {
                    foreach (var file in files)
                    {
                        // Each deletion waits one second first, so disposing a folder of N files
                        // takes at least N seconds. The first failure stops the loop, leaves the
                        // remaining files and the folder in place, and is only logged.
                        Thread.Sleep(1000);
                        File.Delete(file);
                    }
                    Directory.Delete(TemporaryFolderPath);
                }
                catch(Exception ex)
                {
                    log.Error("Document :: DBConnectionOpen : Exception Occured" + ex);
                }
            }

            // DocumentName becomes empty rather than null and raises its change notification.
            if (DocumentName != null)
            {
                DocumentName = string.Empty;
            }

            if (_Worksheet != null)
            {
                // Charts on the worksheet are cleared, but the worksheet reference itself is kept.
                _Worksheet.ChartCollection.Clear();
            }

            // These setters raise PropertyChanged, yet the data checkbox getters still report
            // false while their row counts are zero, since Dispose does not reset the counts.
            IsSlowDataChecked = IsFastDataChecked = IsAlertChecked = IsChangeLogChecked =
            IsTotHistDataChecked = IsFlowRangeChecked = IsMultiphaseChecked = true;

            // DateTime.MinValue equals default(DateTime), so the IsDefaultLoadCursor branch is
            // skipped and the IsDispose clause of the second check accepts the value.
            VerticalLineCursorAxisRange = DateTime.MinValue;
            DateTimeMax = DateTime.MinValue;
            DateTimeMin = DateTime.MinValue;
            VisibleRangeMin = DateTime.MinValue;
            VisibleRangeMax = DateTime.MinValue;
            FixedMaxZoomRange = DateTime.MinValue;
            FixedMinZoomRange = DateTime.MinValue;

            // Only non-empty lists are cleared and set to null; an empty list stays as it is. The
            // totalizer and flow history time lists are not touched.
            if (FastDataTimeList != null && FastDataTimeList.Count != 0)
            {
                FastDataTimeList.Clear();
                FastDataTimeList = null;
            }
            if (SlowDataTimeList != null && SlowDataTimeList.Count != 0)
            {
                SlowDataTimeList.Clear();
                SlowDataTimeList = null;
            }

            // Tables are emptied of rows and columns before their references are dropped.
            if (AuditTrailTable != null)
            {
                AuditTrailTable.Rows.Clear();
                AuditTrailTable.Columns.Clear();
                AuditTrailTable = null;
            }

            if (AlaramLogTable != null)
            {
                AlaramLogTable.Rows.Clear();
                AlaramLogTable.Columns.Clear();
                AlaramLogTable = null;
            }

            // After this, GetColumnName and CreateColumnNames cannot run on this instance because
            // their lists are null, while IsColumnExisits simply returns false.
            if (VariableNames != null)
            {
                VariableNames.Clear();
                VariableNames = null;
            }

            if (MeasurementVariable != null)
            {
                MeasurementVariable.Clear();
                MeasurementVariable = null;
            }
        }

        /// <summary>
        /// Method to get the delimiter for the files which having .csv extension
        /// </summary>
        /// <param name="file_path"></param>
        /// <param name="delimiter"></param>
        /// <returns></returns>
        public bool CheckDelimiterInCSVFile(string file_path, out char delimiter)
        {
            // These defaults, not a custom CSV and a tab delimiter, are returned when no line
            // qualifies.
            bool isCustomCSV = false;
            delimiter = '\t';
            using (StreamReader sr = new StreamReader(file_path))
            {
                // Reading stops at the first qualifying line of a .csv file or at the end of the
                // file.
                while (sr.Peek() != -1)
                {
                    var firstLineContent = sr.ReadLine();
                    // added the length check because some files are having only 1 texts in the first
                    // line
                    if (firstLineContent.Length > 4)
                    {
                        // A line counts as a header when it holds one of these markers, and only
                        // then is the extension checked. In a file whose extension is not .csv
                        // (compared case-insensitively) such lines are passed over and reading
                        // continues to the end.
                        if ((firstLineContent.Contains("Status Report") &&
                            firstLineContent.Contains("Notes")) ||
                            firstLineContent.Contains("Date") ||
                            firstLineContent.Contains("Flow Range Value") ||
                            firstLineContent.Contains("Multiphase flow Value") ||
                            firstLineContent.ToLower().StartsWith("f tag:"))
                        {
                            var extension = new FileInfo(file_path);
                            if (extension.Extension.ToLower() == ".csv")
                            {
                                isCustomCSV = true;
                                // The delimiter is the character right after the first field,
                                // found by splitting on tab, comma, semicolon, apostrophe and
                                // pipe. For "Date,Time,Flow" the first field is "Date" of length
                                // 4, so Substring(4, 1) gives ",". The matched line must contain
                                // one of those separators after its first field.
                                var length = firstLineContent.Split(new[] { '\t', ',', ';', '\'', '|' })[0].Length;
                                var colName = firstLineContent.Substring(length, 1);
                                delimiter = colName.ToCharArray().FirstOrDefault();
                                break;
                            }
                        }
                    }
                }
                sr.Close();
            }
            return isCustomCSV;
        }

        /// <summary>
        /// Method to fetch the Date Time Patterns from AppConfig
        /// </summary>
        public void GetTheDateTimeFormats()
        {
            // Patterns come from the ProLinkDateTimeFormat app setting as a comma-separated list,
            // so no single pattern can contain a comma. A missing or empty setting leaves
            // _DateTimeFormats as it was.
            string dateTimeFormats = ConfigurationManager.AppSettings["ProLinkDateTimeFormat"];
            if (!string.IsNullOrEmpty(dateTimeFormats))
            {
                // RemoveEmptyEntries drops blanks from doubled or trailing commas, but spaces
                // around a pattern are kept as part of that pattern.
                _DateTimeFormats = dateTimeFormats.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// Method to set the DateTimeformat and GetPattern format for the files having Date headers
        /// </summary>
        /// <param name="dateTime"></param>
        public void GetOrUpdatePattern(string dateTime)
        {
            // The app setting is read on the first call that finds no patterns loaded, and again
            // on later calls as long as none have been loaded.
            if (_DateTimeFormats == null)
            {
                GetTheDateTimeFormats();
            }
            DateTime val;
            foreach (var d in _DateTimeFormats ?? new string[0])
            {
                // Patterns are tried in configuration order and the first exact match wins. A date
                // whose day and month are both 12 or less parses under both dd/MM and MM/dd
                // patterns, so whichever is listed first is used.
                if (DateTime.TryParseExact(dateTime, d, CultureInfo.InvariantCulture,
                                DateTimeStyles.None, out val))
                {
                    DateTimePattern = d;
                    // DateTimePattern follows every successful call, but FileTextFormat is set
                    // only once, from the first pattern detected.
                    if (string.IsNullOrEmpty(FileTextFormat))
                    {
                        FileTextFormat = DateTimePattern;
                    }
                    // When no pattern matches, DateTimePattern and FileTextFormat keep their
                    // earlier values.
                    break;
                }
            }
        }

        public DateTime ConvertToDateTime(string dateTime)
        {
            DateTime result = default(DateTime);
            try
            {
                // Three attempts in order: the remembered DateTimePattern, then every pattern of
                // every culture, then a free-form parse.
                if (!string.IsNullOrEmpty(DateTimePattern))
                {
                    DateTime.TryParseExact(dateTime, DateTimePattern, CultureInfo.InvariantCulture,
                                    DateTimeStyles.None, out result);
                }
                // A text that genuinely parses to DateTime.MinValue cannot be told apart from a
                // failure and goes on to the next attempt; if every attempt fails,
                // DateTime.MinValue is returned.
                if (result == default(DateTime))
                {
                    GetDateTimePattersFromAllCulture(dateTime, ref result);
                    if (result == default(DateTime))
                    {
                        // AssumeLocal marks a result without zone information as local time.
                        // Unlike the earlier attempts, a match here records no pattern.
                        DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal,
                                              out result);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("FastDataParser :: ConvertToDateTime : Exception Occured " + ex);
            }
            return result;
        }
        /// <summary>
        /// Method to handle the DateTimes not falling in default format
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="result"></param>
        public void GetDateTimePattersFromAllCulture(string dateTime, ref DateTime result)
        {
            // The full pattern list of all cultures is built again on every call. Parsing still
            // uses the invariant culture, so only patterns whose names and separators fit
            // invariant text can match.
            var dateTimeFormats = CultureInfo.GetCultures(CultureTypes.AllCultures)
                       .Cast<CultureInfo>()
                       .Select(ct => ct.DateTimeFormat.GetAllDateTimePatterns())
                       .SelectMany(x => x)
                       .ToArray();

            foreach (var d in dateTimeFormats)
            {
                // A failed TryParseExact sets result to DateTime.MinValue, so the caller's
                // incoming value is lost when no pattern matches.
                if (DateTime.TryParseExact(dateTime, d, CultureInfo.InvariantCulture,
                               DateTimeStyles.None, out result))
                {
                    // Unlike GetOrUpdatePattern, a match here always overwrites FileTextFormat,
                    // which through its setter also rebuilds FileTimeFormat and
                    // FileDateTimeFormat.
                    FileTextFormat = DateTimePattern = d;
                    break;
                }
            }
        }

        /// <summary>
        /// quote a table or column name for use in a SQL statement
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        internal static string QuoteIdentifier(string name)
        {
            // Wraps the name in double quotes and doubles any embedded quote, so my"col becomes
            // "my""col"; null is treated as an empty name.
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
        #endregion Public Methods
    }
}
