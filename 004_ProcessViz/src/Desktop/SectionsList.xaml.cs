/*
 * Lists the open document's named time sections and, for the picked one, does one of three things:
 * brings a running process to the front, narrows the current document to the section's time range,
 * or starts another ProcessViz instance on a trimmed copy of the data. That launch copies
 * ProcessViz.dvp to a file named after the section, deletes rows outside the range, stores the
 * section's document as JSON in it and sends its path through PipeClient. CloseWindowButton,
 * DVTSettings.SectionsCount and the document's LaunchButtonClick flag report how the window ended.
 * A chart-range date converter and a file-tree node follow.
 */
namespace ProcessViz.Desktop
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Data.SQLite;
    using SOLRELIO.Localization;
    using Newtonsoft.Json;
    using System.IO;
    using DPI.Util;
    using ProcessViz.Infrastructure;
    using System.Threading;
    using NLog;
    using System.Reflection;
    using System.Diagnostics;
    using SciChart.Data.Model;

    /// <summary>
    /// Interaction logic for SectionsList.xaml.
    /// </summary>
    public partial class SectionsList : Window
    {
        /// <summary>
        /// Document the window was opened for: its section collection fills the list, its temporary
        /// folder holds the databases, and the in-place path writes the chosen section straight
        /// into it.
        /// </summary>
        private DVT.Document _DocumentModel;

        /// <summary>
        /// Set only by the second constructor; LaunchSectionOkClick uses ?. on it, so when it is
        /// null the launch-screen flags are left alone.
        /// </summary>
        private LaunchScreenVM _LaunchScreenVM;

        /// <summary>
        /// True when the user dismissed the window without launching; Loaded resets it to false and
        /// a launch leaves it false.
        /// </summary>
        public bool CloseWindowButton { get; set; }

        private IResourceProvider _IResourceProvider;

        /// <summary>
        /// Set only by the first constructor; DocumentModelAssign reads its _UnitChange list.
        /// </summary>
        private DataAnalysisVM _DataAnalysisVM;

        /// <summary>
        /// Receive the chosen section's bounds in LaunchSectionOkClick, in the same chained
        /// assignments that set the document's range fields.
        /// </summary>
        public DateTime DateTimeMin;
        public DateTime DateTimeMax;

        /// <summary>
        /// Holds the last connection TrimDBFunction opened so its catch block can dispose it; after
        /// a normal return it refers to an already disposed connection.
        /// </summary>
        public SQLiteConnection sqlConn;

        private readonly NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Opens the list for a document under analysis; the launch-screen field stays null.
        /// </summary>
        public SectionsList(DataAnalysisVM dataAnalysisVM, DVT.Document document, IResourceProvider resourceProvider)
        {
            _IResourceProvider = resourceProvider;
            _DataAnalysisVM = dataAnalysisVM;
            this._DocumentModel = document;
            this.InitializeComponent();
            this.Loaded += this.SectionsListControl_Loaded;
        } 

        /// <summary>
        /// Opens the list from the launch screen; _DataAnalysisVM stays null here.
        /// </summary>
        public SectionsList(LaunchScreenVM launchscreen, DVT.Document document, IResourceProvider resourceProvider)
        {
            _IResourceProvider = resourceProvider;
            this._DocumentModel = document;
            _LaunchScreenVM = launchscreen;
            this.InitializeComponent();
            this.Loaded += this.SectionsListControl_Loaded;
        }

        /// <summary>
        /// Adds one MyItem per section entry, key as the name and tuple as start and end, in the
        /// collection's enumeration order.
        /// </summary>
        private void SectionsListControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Reset so a later close counts as a dismissal only if Close_Click or Window_Closed
            // sets it again.
            this.CloseWindowButton = false;
            this.SectionNoteLabelTextBlock.Text = _IResourceProvider.GetString("SectionsNote");
            string Filename;
            foreach (KeyValuePair<string, Tuple<DateTime, DateTime>> item in _DocumentModel.SectionNameAndDateTimeTuple)
            {
                Filename = item.Key;
                Tuple<DateTime, DateTime> SectionDate = item.Value;
                this.SectionsListBox.Items.Add(new MyItem() { FileAndSection = Filename, DateTimeMinAndMax = SectionDate });
            }
            // Unsubscribing keeps any later Loaded event from adding every section a second time.
            this.Loaded -= this.SectionsListControl_Loaded;
        }

        /// <summary>
        /// Closing by this button reports a dismissal and zero sections to the shared settings.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindowButton = true;
            DVTSettings.SectionsCount = "0";
            this.Close();
        }

        /// <summary>
        /// Works on the section copy made by Readfiles, so ProcessViz.dvp keeps every row. The
        /// bounds are text of the form yyyy-MM-dd HH:mm:ss, compared against the text of SQLite's
        /// datetime(), which orders like time because its fields are fixed-width and largest first.
        /// Any exception, including a JSON serialisation error from UpdateDocumentToDB, is logged
        /// and swallowed; each DELETE commits on its own, so the file may be left partly trimmed.
        /// </summary>
        public void TrimDBFunction(string startTime, string endTime, DVT.Document newUpdatedDocument)
        {
            try
            {
                // Opens {TemporaryFolderPath}\{section name}.dvp and also stores the connection in
                // the sqlConn field, which this local name hides inside the block.
                using (SQLiteConnection sqlConn = this.sqlConn = new SQLiteConnection(string.Format("Data Source={0}\\{1}.dvp;Version=3;", this._DocumentModel.TemporaryFolderPath, newUpdatedDocument.SelectedSectionsName)))
                {
                    using (SQLiteCommand command = sqlConn.CreateCommand())
                    {
                        // The two parameters are bound once and reused by all six statements,
                        // since only CommandText changes between them.
                        sqlConn.Open();

                        command.Parameters.AddWithValue("@startTime", startTime);
                        command.Parameters.AddWithValue("@endTime", endTime);

                        // Each statement removes rows whose Unix-seconds time falls outside the
                        // inclusive range. With bounds ending 10:00:00 and 12:00:00 on the same
                        // day, a row at 12:00:00 stays and one at 12:00:01 goes. The inner select
                        // collects the out-of-range time texts, and the outer delete drops every
                        // row carrying one of them.
                        command.CommandText = "DELETE FROM FastData WHERE datetime(DateTime, 'unixepoch') In (Select datetime(DateTime, 'unixepoch') from FastData where DateTime(DateTime, 'unixepoch') NOT BETWEEN @startTime AND @endTime)";
                        command.ExecuteNonQuery();

                        command.CommandText = "DELETE FROM SlowData WHERE datetime(DateTime, 'unixepoch') In (Select datetime(DateTime, 'unixepoch') from SlowData where DateTime(DateTime, 'unixepoch') NOT BETWEEN @startTime AND @endTime)";
                        command.ExecuteNonQuery();

                        command.CommandText = "DELETE FROM ALarmLog WHERE datetime(DateTime, 'unixepoch') In (Select datetime(DateTime, 'unixepoch') from ALarmLog where DateTime(DateTime, 'unixepoch') NOT BETWEEN @startTime AND @endTime)";
                        command.ExecuteNonQuery();

                        command.CommandText = "DELETE FROM UserNoteTable WHERE datetime(DateTime, 'unixepoch') In (Select datetime(DateTime, 'unixepoch') from UserNoteTable where DateTime(DateTime, 'unixepoch') NOT BETWEEN @startTime AND @endTime)";
                        command.ExecuteNonQuery();

                        command.CommandText = "DELETE FROM TotalizerData WHERE datetime(DateTime, 'unixepoch') In (Select datetime(DateTime, 'unixepoch') from TotalizerData where DateTime(DateTime, 'unixepoch') NOT BETWEEN @startTime AND @endTime)";
                        command.ExecuteNonQuery();

                        command.CommandText = "DELETE FROM ProLinkData WHERE datetime(DateTime, 'unixepoch') In (Select datetime(DateTime, 'unixepoch') from ProLinkData where DateTime(DateTime, 'unixepoch') NOT BETWEEN @startTime AND @endTime)";
                        command.ExecuteNonQuery();
                    }
                    // Called inside the using block so the same still-open connection writes the
                    // document; the command above is already disposed by now.
                    this.UpdateDocumentToDB(newUpdatedDocument, sqlConn);
                }
            }
            catch (Exception ex)
            {
                log.Error("SectionsList.xaml.cs : TrimDBFunction " + ex.Message);
                // The field holds the connection the using block opened, so this releases it if
                // the failure came after the assignment.
                sqlConn?.Dispose();
            }
        }
        /// <summary>
        /// Writes newUpdatedDocument as JSON into every row of the Document table, since the update
        /// has no WHERE clause, and stamps LastModified. Only SQLiteException is caught here; a
        /// serialisation error from the first line reaches TrimDBFunction's handler.
        /// </summary>
        private void UpdateDocumentToDB(DVT.Document newUpdatedDocument, SQLiteConnection sqlConn)
        {
            string json = JsonConvert.SerializeObject(newUpdatedDocument);
            try
            {
                using (var command = new SQLiteCommand(sqlConn))
                {
                    command.CommandText = "update Document set DocumentModel = :data,LastModified =:lastModified";
                    command.Parameters.Add("data", System.Data.DbType.String).Value = json;
                    // Seconds since the Unix epoch measured on the local clock rather than UTC.
                    // Convert.ToInt64 rounds the result to the nearest whole number, so 90.6
                    // seconds becomes 91, and the value is bound as a string.
                    command.Parameters.Add("lastModified", System.Data.DbType.String).Value = Convert.ToInt64((DateTime.Now.Subtract(new DateTime(1970, 1, 1))).TotalSeconds);
                    command.ExecuteNonQuery();
                }
            }
            catch (SQLiteException ex)
            {
                log.Error("SectionsList.xaml.cs : UpdateDocumentToDB " + ex.Message);
            }
        }

        /// <summary>
        /// Copy dvp file to Cache and read the same file
        /// </summary>
        /// <param name="newUpdatedDocument">Selected section document model</param>
        public void Readfiles(DVT.Document newUpdatedDocument)
        {
            // Pairs each full path in the temporary folder with its bare file name; only the name
            // is compared below.
            var files = from filename in Directory.GetFiles($@"{_DocumentModel.TemporaryFolderPath}")
                        select new
                        {
                            filename,
                            newfileName = Path.GetFileName(filename)
                        };
            foreach (var file in files)
            {
                string copyfile = file.filename;
                // Exact, case-sensitive match, so only ProcessViz.dvp is copied. If neither it nor
                // the section file exists, TrimDBFunction later opens a new empty database, fails
                // on its first DELETE and only logs the error.
                if (file.newfileName == "ProcessViz.dvp")
                {
                    string copy = copyfile.ToString();
                    string past = _DocumentModel.TemporaryFolderPath + @"\" + newUpdatedDocument.SelectedSectionsName.ToString() + ".dvp";
                    // An existing section file is reused as it is, so a section opened before is
                    // trimmed again from its earlier copy rather than from a fresh copy of
                    // ProcessViz.dvp.
                    if (!System.IO.File.Exists(past))
                    {
                        System.IO.File.Copy(copy, past, true);
                    }
                }
            }
        }

        /// <summary>
        /// Launch new instance and send updated document model to send via pipe client.
        /// </summary>
        /// <param name="date1">Start DateTime for Section</param>
        /// <param name="date2">End DateTime for Section</param>
        /// <param name="newUpdatedDocument">Edited Section document Model</param>
        public void PipeClientMethod(string date1, string date2, DVT.Document newUpdatedDocument)
        {
            DateRange dr = new DateRange();
            dr.Min = newUpdatedDocument.DateTimeMin;
            dr.Max = newUpdatedDocument.DateTimeMax;
            // The launch goes ahead only while at least one process named ProcessViz is running;
            // otherwise nothing is started, copied or trimmed.
            Process[] pname = Process.GetProcessesByName("ProcessViz");
            const string targetFile = "ProcessViz.exe";
            int count = pname.Length;
            string dreply = string.Empty;
            if (count >= 1)
            {
                // The same path TrimDBFunction opens, and the text PipeClient.Send passes on
                // below.
                string dbpath = _DocumentModel.TemporaryFolderPath + @"\" + newUpdatedDocument.SelectedSectionsName + ".dvp";
                using (var process = new Process())
                {
                    // Starts ProcessViz.exe, maximised, from the directory of the running
                    // assembly. Disposing the Process object at the end of the block only releases
                    // the handle, so the started instance keeps running.
                    process.StartInfo.FileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + targetFile;
                    process.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
                    process.Start();
                    // A fixed one-second pause; the send loop below retries if the new instance
                    // still has not answered.
                    Thread.Sleep(1_000);
                    newUpdatedDocument.SectionTabClick = true;
                    DVTSettings.SectionByTab = "true";
                    // Counts are read through the current document before the section file is
                    // copied or trimmed.
                    newUpdatedDocument.FastDataRowCount = _DocumentModel.GetRowCount("SELECT COUNT (*) FROM FastData");
                    newUpdatedDocument.SlowDataRowCount = _DocumentModel.GetRowCount("SELECT COUNT (*) FROM SlowData");
                    newUpdatedDocument.ProLinkDataRowCount = _DocumentModel.GetRowCount("SELECT COUNT (*) FROM ProLinkData");
                    newUpdatedDocument.TotalizerDataRowCount = _DocumentModel.GetRowCount("SELECT COUNT (*) FROM TotalizerData");
                    newUpdatedDocument.GetColumnName();
                    // Copies the current document's settings onto the new one before
                    // TrimDBFunction serialises it, so the stored JSON includes them.
                    this.DocumentModelAssign(newUpdatedDocument);
                    // Copy, then trim: the section file must exist before TrimDBFunction opens it,
                    // and trimming the copy leaves ProcessViz.dvp whole.
                    this.Readfiles(newUpdatedDocument);
                    this.TrimDBFunction(date1, date2, newUpdatedDocument);
                    // When InstanceRestriction returns true, the instance is started and the file
                    // prepared, but no path is sent.
                    if (!PackUtil.InstanceRestriction("Section"))
                    {                       
                        // Retries the send until it yields a non-empty reply or the started
                        // process has exited.
                        while ((dreply == "" || dreply == null) && !process.HasExited)
                        {
                            PipeClient.Send(dbpath, "LaunchDataVizFromProLinkPipe", 10_000, out dreply, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Launch New instance and open particular section in new instance
        /// </summary>
        /// <param name="sender">The object</param>
        /// <param name="e">The event arguments</param>
        private void LaunchSectionOkClick(object sender, RoutedEventArgs e)
        {
            // Set before either Close call so Window_Closed sees a launch and leaves
            // CloseWindowButton and SectionsCount alone.
            this._DocumentModel.LaunchButtonClick = true;
            string date1 = string.Empty;
            string date2 = string.Empty;
            int pid = 0;
            this.Close();
            // The Launch button is enabled only while an item is selected, which is why no null
            // check comes before item is used.
            var item = SectionsListBox.SelectedItem as MyItem;
            ForegroundSetting.BringInForeground(item.FileAndSection, out pid);
   
            // A non-zero pid whose process still exists is brought to the front instead of
            // launching anything. A non-zero pid for a process that has gone ends the method with
            // nothing done.
            if (pid != 0)
            {
                if (ForegroundSetting.ProcessExists(pid))
                {
                    ForegroundSetting.BringApplicationFront("ProcessViz", pid);
                    // Resets the launch screen's busy flags; when no launch screen was given,
                    // these ?. assignments are skipped.
                    _LaunchScreenVM?.IsAllowProcessing = false;
                    _LaunchScreenVM?.IsProcessing = false;
                    _LaunchScreenVM?.IsPasteFileLoadingComplete = true;
                    return;
                }
            }
            else
            {
                // This block and the one under SectionTabClick below are exclusive. With the flag
                // false, the current document itself takes the section's range, name and dates.
                // With it true, a new document is built and handed to PipeClientMethod.
                if (!this._DocumentModel.SectionTabClick)
                {
                    this._DocumentModel.SectionTabClick = false;
                    this.Close();                  
                    // The chained assignment gives the zoom limits, visible range, section bounds,
                    // this window's DateTimeMin and the document range the same start; the next
                    // line does the same for the end.
                    this._DocumentModel.FixedMinZoomRange = this._DocumentModel.VisibleRangeMin = this._DocumentModel.SectionDateTimeMin = DateTimeMin = this._DocumentModel.DateTimeMin = item.DateTimeMinAndMax.Item1;
                    this._DocumentModel.FixedMaxZoomRange = this._DocumentModel.VisibleRangeMax = this._DocumentModel.SectionDateTimeMax = DateTimeMax = this._DocumentModel.DateTimeMax = item.DateTimeMinAndMax.Item2;
                    this._DocumentModel.SelectedSectionsName = item.FileAndSection;
                    this._DocumentModel.DocumentName = this._DocumentModel.SelectedSectionsName;
                    this._DocumentModel.SectionDateTimeMin = item.DateTimeMinAndMax.Item1;
                    this._DocumentModel.SectionDateTimeMax = item.DateTimeMinAndMax.Item2;
                }
                // Reports how many sections the document has to the shared settings.
                DVTSettings.SectionsCount = Convert.ToString(this._DocumentModel.SectionNameAndDateTimeTuple.Count);
                #region 
                // The pattern mirrors the text SQLite's datetime() returns, which TrimDBFunction
                // compares these bounds against.
                date1 = item.DateTimeMinAndMax.Item1.ToString("yyyy-MM-dd HH:mm:ss");
                date2 = item.DateTimeMinAndMax.Item2.ToString("yyyy-MM-dd HH:mm:ss");
                if (_DocumentModel.SectionTabClick)
                {
                    // The fresh document carries only the section's range and names here;
                    // PipeClientMethod fills in the rest from the current document.
                    var document = new DVT.Document();
                    document.FixedMinZoomRange = document.VisibleRangeMin = document.SectionDateTimeMin = DateTimeMin = document.DateTimeMin = item.DateTimeMinAndMax.Item1;
                    document.FixedMaxZoomRange = document.VisibleRangeMax = document.SectionDateTimeMax = DateTimeMax = document.DateTimeMax = item.DateTimeMinAndMax.Item2;
                    document.SelectedSectionsName = item.FileAndSection;
                    document.DocumentName = document.SelectedSectionsName;
                    document.SectionDateTimeMin = item.DateTimeMinAndMax.Item1;
                    document.SectionDateTimeMax = item.DateTimeMinAndMax.Item2;
                    this.PipeClientMethod(date1, date2, document);
                }
                #endregion
            }
        }

        /// <summary>
        /// Copies display flags, device metadata, time lists, tables and data-format settings from
        /// the current document onto the section's document. The section's range fields and
        /// SelectedSectionsName are not touched.
        /// </summary>
        private void DocumentModelAssign(DVT.Document newUpdatedDocument)
        {
            newUpdatedDocument.DocumentName = _DocumentModel.DocumentName;
            newUpdatedDocument.DocumentPhysicalPath = _DocumentModel.DocumentPhysicalPath;
            newUpdatedDocument.Is5700File = _DocumentModel.Is5700File;
            newUpdatedDocument.IsAggregateDataFile = _DocumentModel.IsAggregateDataFile;
            newUpdatedDocument.IsAlertChecked = _DocumentModel.IsAlertChecked;
            newUpdatedDocument.IsAlertLogEnableDisable = _DocumentModel.IsAlertLogEnableDisable;
            newUpdatedDocument.IsChangeLogChecked = _DocumentModel.IsChangeLogChecked;
            newUpdatedDocument.IsChangeLogEnableDisable = _DocumentModel.IsChangeLogEnableDisable;
            newUpdatedDocument.IsDefaultLoadCursor = _DocumentModel.IsDefaultLoadCursor;
            newUpdatedDocument.IsFastDataChecked = _DocumentModel.IsFastDataChecked;
            newUpdatedDocument.IsFastDataEnableDisable = _DocumentModel.IsFastDataEnableDisable;
            newUpdatedDocument.IsTotHistDataChecked = _DocumentModel.IsTotHistDataChecked;
            newUpdatedDocument.IsTotHistDataEnableDisable = _DocumentModel.IsTotHistDataEnableDisable;
            newUpdatedDocument.IsMaxRangeSetManually = _DocumentModel.IsMaxRangeSetManually;
            newUpdatedDocument.IsMinRangeSetManually = _DocumentModel.IsMinRangeSetManually;
            newUpdatedDocument.IsSlowDataChecked = _DocumentModel.IsSlowDataChecked;
            newUpdatedDocument.IsSlowDataEnableDisable = _DocumentModel.IsSlowDataEnableDisable;
            newUpdatedDocument.IsVerticleSliceBarEnableDisable = _DocumentModel.IsVerticleSliceBarEnableDisable;
            newUpdatedDocument.TemporaryFolderPath = _DocumentModel.TemporaryFolderPath;
            newUpdatedDocument.SectionTabClick = _DocumentModel.SectionTabClick;
            newUpdatedDocument.SectionNameAndDateTimeTuple = _DocumentModel.SectionNameAndDateTimeTuple;
            newUpdatedDocument.MeasurementVariable = _DocumentModel.MeasurementVariable;
            newUpdatedDocument.VariableNames = _DocumentModel.VariableNames;
            newUpdatedDocument.UnitLabels = _DocumentModel.UnitLabels;
            newUpdatedDocument.TimeZones = _DocumentModel.TimeZones;
            newUpdatedDocument.DeviceTags = _DocumentModel.DeviceTags;
            newUpdatedDocument.DeviceTag = _DocumentModel.DeviceTag;
            newUpdatedDocument.DeviceID = _DocumentModel.DeviceID;
            newUpdatedDocument.SensorModel = _DocumentModel.SensorModel;
            newUpdatedDocument.DeviceModel = _DocumentModel.DeviceModel;
            newUpdatedDocument.SensorSerialNumber = _DocumentModel.SensorSerialNumber;
            newUpdatedDocument.SlowDataTimeList = _DocumentModel.SlowDataTimeList;
            newUpdatedDocument.FastDataTimeList = _DocumentModel.FastDataTimeList;
            newUpdatedDocument.TotalizerDataTimeList = _DocumentModel.TotalizerDataTimeList;
            newUpdatedDocument.FlowHistoryDataTimeList = _DocumentModel.FlowHistoryDataTimeList;
            newUpdatedDocument.AlaramLogTable = _DocumentModel.AlaramLogTable;
            newUpdatedDocument.AuditTrailTable = _DocumentModel.AuditTrailTable;
            newUpdatedDocument.IsFlowRangeChecked = _DocumentModel.IsFlowRangeChecked;
            newUpdatedDocument.IsFlowRangeDataChecked = _DocumentModel.IsFlowRangeDataChecked;
            newUpdatedDocument.IsFlowRangeEnableDisable = _DocumentModel.IsFlowRangeEnableDisable;
            newUpdatedDocument.IsMultiphaseChecked = _DocumentModel.IsMultiphaseChecked;
            newUpdatedDocument.IsMultiPhaseDataChecked = _DocumentModel.IsMultiPhaseDataChecked;
            newUpdatedDocument.IsMultiphaseEnableDisable = _DocumentModel.IsMultiphaseEnableDisable;
            newUpdatedDocument.ProLinkDataRowCount = _DocumentModel.ProLinkDataRowCount;
            newUpdatedDocument.FileTimeFormat = _DocumentModel.FileTimeFormat;
            newUpdatedDocument.IsHistorianDataLogFile = _DocumentModel.IsHistorianDataLogFile;
            // Takes a new list built from the analysis view model's unit changes, so later edits
            // to that list do not reach the section document.
            newUpdatedDocument._UnitChangeForSections = new List<string>(_DataAnalysisVM._UnitChange);
            newUpdatedDocument.MissingData = _DocumentModel.MissingData;
            newUpdatedDocument.NanData = _DocumentModel.NanData;
            newUpdatedDocument.FileTextFormat = _DocumentModel.FileTextFormat;
        }
        /// <summary>
        /// ListBox Selection Chnaged and enable/disable Launch Button
        /// </summary>
        /// <param name="sender">The object</param>
        /// <param name="e">The event arguments</param>
        private void SectionsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeping Launch disabled with no selection lets LaunchSectionOkClick read
            // SelectedItem without a null check.
            if (SectionsListBox.SelectedItem != null)
            {
                this.LaunchInstanceButton.IsEnabled = true;
            }
            else
            {
                this.LaunchInstanceButton.IsEnabled = false;
            }
        }

        private void ListViewItem_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // The tooltip is the tuple's own string form, (start, end), with both times in the
            // current culture's default format.
            var item = ((ListViewItem)sender).Content as MyItem;
            string toolTip = Convert.ToString(item.DateTimeMinAndMax);
            ((ListViewItem)sender).ToolTip = toolTip;
        }

        /// <summary>
        /// Runs after every close, including Close_Click and the launch path. LaunchButtonClick on
        /// the shared document tells a launch from a dismissal, and nothing here resets that flag.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (!_DocumentModel.LaunchButtonClick)
            {
                CloseWindowButton = true;
                DVTSettings.SectionsCount = "0";
                this.Close();
            }
        }
    }

    /// <summary>
    /// One list row: FileAndSection holds the section key, and DateTimeMinAndMax holds its start as
    /// Item1 and its end as Item2.
    /// </summary>
    public class MyItem
    {
        public string FileAndSection { get; set; }
        public Tuple<DateTime, DateTime> DateTimeMinAndMax { get; set; }
    }
}
namespace ProcessViz.Desktop.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Windows.Data;
    using SciChart.Charting.Model.DataSeries;
    using SciChart.Data.Model;
    using System.Windows;
    using SciChart.Charting.Visuals.Annotations;

    /// <summary>
    /// Converter for the date range of the chart
    /// </summary>
    public class DateTimeRangeConverter : IValueConverter
    {
        /// <summary>
        /// Convert the visible range of the chart to a short date text
        /// </summary>
        /// <param name="value">The IRange</param>
        /// <param name="targetType">The target</param>
        /// <param name="parameter">The parameters</param>
        /// <param name="culture">The culture</param>
        /// <returns>The range as an object</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // value must be an IRange with DateTime bounds and parameter must be non-null, or the
            // casts and ToString throw.
            IRange range = (IRange)value;
            string result = string.Empty;
            // Only the Min label gets text, and only when the range spans more than 24 hours. A
            // 30-hour range yields Min's date; exactly 24 hours, or any parameter other than Min,
            // yields an empty string.
            if (parameter.ToString() == "Min")
            {
                if (((DateTime)range.Max - (DateTime)range.Min).TotalHours > 24)
                {
                    // The pattern and the formatting come from the thread's current culture, not
                    // from the culture argument.
                    string pattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                    result = string.Format("{0:" + pattern + @"}", (DateTime)range.Min);
                }
            }
            return result;
        }

        /// <summary>
        /// The convert back
        /// </summary>
        /// <param name="value">Null</param>
        /// <param name="targetType">The target</param>
        /// <param name="parameter">The parameter</param>
        /// <param name="culture">The culture</param>
        /// <exception cref="NotImplementedException">Not implemented</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is unsupported, so bindings using this converter must not push
            // values to the source.
            throw new NotImplementedException();
        }
    }
}
namespace ProcessViz.Desktop.FileorFolderBrowse
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Node of a browsable file tree whose setters call OnPropertyChanged with the property name.
    /// Childs starts empty, and the constructor does not add the node to its parent's Childs.
    /// </summary>
    public class TreeItem: BaseViewModel
    {
        private string name;
        private string type;
        private TreeItem parent;
        private ObservableCollection<TreeItem> childs;

        private bool _ExpandItem;
        public bool ExpandItem
        {
            get { return _ExpandItem; }
            set { _ExpandItem = value; OnPropertyChanged("ExpandItem"); }
        }

        private bool _ItemSelected;
        public bool ItemSelected
        {
            get { return _ItemSelected; }
            set { _ItemSelected = value; OnPropertyChanged("ItemSelected"); }
        }


        public bool IsFullyLoaded { get; set; }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public TreeItem Parent
        {
            get
            {
                return parent;
            }

            set
            {
                parent = value;
                OnPropertyChanged("Parent");
            }
        }

        public string Type
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
                OnPropertyChanged("Type");
            }
        }

        public ObservableCollection<TreeItem> Childs
        {
            get
            {
                return childs;
            }

            set
            {
                childs = value;
                OnPropertyChanged("Childs");
            }
        }
        public int OrderId { get; set;}

        public TreeItem(string name, TreeItem parent)
        {
            this.Name = name;
            this.IsFullyLoaded = false;
            this.Parent = parent;
            this.Childs = new ObservableCollection<TreeItem>();
            this.ExpandItem = false;
        }

        /// <summary>
        /// Builds the path from the names below the top node; the parentless root's own name is
        /// left out. For root &gt; C:\ &gt; Data &gt; Logs, calling on Logs pushes Logs, Data and
        /// C:\, then pops them back as C:\Data\Logs. Called on the root itself, the stack is empty
        /// and Pop throws InvalidOperationException.
        /// </summary>
        public string GetFullPath()
        {
            Stack<string> data = new Stack<string>();
            for (TreeItem item = this; item.Parent != null; item = item.Parent)
                data.Push(item.Name);

            string result = data.Pop();
            while (data.Count > 0)
                result = Path.Combine(result, data.Pop());

            return result;
        }

    }
}
