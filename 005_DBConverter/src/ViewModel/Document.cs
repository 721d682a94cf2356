/*
 * This module is the default for Document object, when user opens
 * or create a new project documents are created
 * 
 * When user save the project document object is deflated and serialized
 * to the destination
 * properties of document object has been commented to give down view of the
 * information this object can carry
 * 
 * All Document object properties should be set from view model
 * 
 * when user open document to create new visualization file on the document
 * only that time all original valus should be fetched from database
 * 
 * 
 * See worksheet object for default view for graph constructor
 */

using System;
using System.ComponentModel;
using System.Data;
using Newtonsoft.Json;
using System.Linq;

namespace DBConverter.ViewModel
{
    /// <summary>
    /// This class represents all document elements that are part of 
    /// solution explorer.
    /// </summary>
    public class Document : INotifyPropertyChanged, IDisposable
    {
        #region Fields

        /// <summary>
        /// Represent the temporary folder path created where all converted files will be stored
        /// under that region.
        /// </summary>
        [JsonIgnore]
        private string _TemporaryFolderPath;

        /// <summary>
        /// Starts false; neither SetDateTimeRange nor Dispose touches it, so only the view model
        /// changes it through IsVerticleSliceBarEnableDisable.
        /// </summary>
        private bool _IsVerticleSliceBarEnableDisable;

        /// <summary>
        /// Represent bool value to identify is 5700 or 5000 converter
        /// </summary>
        private bool _Is5700File;

        /// <summary>
        /// Starts false, but Dispose sets it to true together with the other checked flags.
        /// </summary>
        private bool _IsFlowRangeChecked;

        /// <summary>
        /// Starts false like IsFlowRangeChecked, and Dispose likewise sets it to true.
        /// </summary>
        private bool _IsMultiphaseChecked;

        /// <summary>
        /// The alert and change-log flags start true, while the flow-range and multiphase flags
        /// start false.
        /// </summary>
        private bool _IsAlertChecked = true;

        private bool _IsAlertLogEnableDisable = true;

        private bool _IsChangeLogChecked = true;

        private bool _IsChangeLogEnableDisable = true;

        /// <summary>
        /// This bool value will come from viewmodel class and based on this value
        /// intialize worksheet datatable onproject open
        /// 
        /// if this value is false means there will be no aggregated data
        /// so no need to intialize worksheet datatable as it will take
        /// reference of slowdatatable
        /// 
        /// If this value is true that means there will be additional datatable
        /// called aggregated datatable so you need logic onproject open
        /// to intialize aggregates datatable
        /// </summary>
        private bool _IsAggregateDataFile;

        /// <summary>
        /// This property represents the visisble range to user in seconds.
        /// </summary>
        DateTime _VisibleRangeMin;

        /// <summary>
        ///  This property represents the minimum visisble range to user range in seconds.
        /// </summary>
        DateTime _FixedMinZoomRange;

        /// <summary>
        ///  This property represents the maximum visisble range for the chart.
        /// </summary>
        DateTime _FixedMaxZoomRange;

        /// <summary>
        /// This property represents the visisble range from the max date to remove the padding for the chart. 
        /// </summary>
        DateTime _VisibleRangeMax;

        /// <summary>
        /// This property represents the minimum date from the analog data 
        /// </summary>
        DateTime _DateTimeMin;

        /// <summary>
        /// This property represents the maximum date from the analog data
        /// </summary>
        DateTime _DateTimeMax;

        /// <summary>
        /// This property represents the summary grpah summary to limit the padding on the top of the chart.
        /// </summary>
        private double _SummaryGraphGap = 0;

        /// <summary>
        /// This Property used to bind from the MasterPane to the Document View Model
        /// </summary>
        DateTime _VerticalLineCursorAxisRange;

        /// <summary>
        /// Represents the dataset for that documet which contains all the
        /// datatable information
        /// </summary>
        [JsonIgnore]
        private DataSet _DataSet;

        /// <summary>
        /// Starts true and is not reset by Dispose.
        /// </summary>
        private bool _IsDefaultLoadCursor = true;

        /// <summary>
        /// The Slow, Fast and TotHist checked flags all start true, but Dispose resets only the
        /// slow and fast ones and leaves IsTotHistDataChecked as it was.
        /// </summary>
        private bool _IsSlowDataChecked = true;

        private bool _IsFastDataChecked = true;

        private bool _IsTotHistDataChecked = true;

        /// <summary>
        /// The EnableDisable flags for the three data sources start true, and nothing in this class
        /// ever resets them.
        /// </summary>
        private bool _IsSlowDataEnableDisable = true;

        private bool _IsFastDataEnableDisable = true;

        private bool _IsTotHistDataEnableDisable = true;

        /// <summary>
        /// The saved zoom bounds are only stored and announced here; neither SetDateTimeRange nor
        /// Dispose writes them.
        /// </summary>
        private DateTime _SaveChartZoomMin;

        private DateTime _SaveChartZoomMax;

        /// <summary>
        /// Stays null until a caller assigns it, because the constructor creates no Worksheet.
        /// </summary>
        private Worksheet _Worksheet;

        #endregion

        #region Constructor
        /// <summary>
        /// A new document has a null DataSet, null table properties, a null Worksheet and
        /// default(DateTime) for every date. The view model must assign DataSet and then call
        /// InitializeDataSetOnProjectOpen before the tables or ranges hold anything.
        /// </summary>
        public Document()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// This property will flag true or false based on user has changed min/max ranges from chart
        /// </summary>
        public bool IsMaxRangeSetManually { get; set; } = false;

        /// <summary>
        /// This property will flag true or false based on user has changed min/max ranges from chart
        /// </summary>
        public bool IsMinRangeSetManually { get; set; } = false;

        /// <summary>
        /// Like most setters in this class, it stores the value and raises PropertyChanged without
        /// comparing with the old value, so assigning the same value still notifies bound views.
        /// </summary>
        public bool IsVerticleSliceBarEnableDisable
        {
            get { return _IsVerticleSliceBarEnableDisable; }
            set
            {
                _IsVerticleSliceBarEnableDisable = value;
                OnPropertyChanged("IsVerticleSliceBarEnableDisable");
            }
        }

        public bool IsDefaultLoadCursor
        {
            get
            {
                return _IsDefaultLoadCursor;
            }
            set
            {
                _IsDefaultLoadCursor = value;
                OnPropertyChanged("IsDefaultLoadCursor");
            }
        }

        /// <summary>
        /// Represents the temporary folder path created for each document and 
        /// store related files
        /// </summary>
        [JsonIgnore]
        public string TemporaryFolderPath
        {
            get { return _TemporaryFolderPath; }
            // Stores the path without raising PropertyChanged. Because the property is JsonIgnore,
            // it is never written to JSON and a deserialized document has it null until it is
            // assigned again.
            set
            {
                _TemporaryFolderPath = value;
            }
        }

        /// <summary>
        /// This property says whether document is a 5700 or not
        /// 
        /// if value is false then file is 5000 
        /// if value is true then file is 5700
        /// 5700 has priority values and behaves differently plus
        ///colums are different in masterpane
        /// </summary>
        public bool Is5700File
        {
            get { return _Is5700File; }
            // This setter raises no PropertyChanged, so bindings are not told when the 5700/5000
            // choice changes, although the value is still serialized.
            set
            {
                _Is5700File = value;
            }
        }

        public bool IsFlowRangeChecked
        {
            get { return _IsFlowRangeChecked; }
            set
            {
                _IsFlowRangeChecked = value;
                OnPropertyChanged("IsFlowRangeChecked");
            }
        }

        public bool IsMultiphaseChecked
        {
            get { return _IsMultiphaseChecked; }
            set
            {
                _IsMultiphaseChecked = value;
                OnPropertyChanged("IsMultiphaseChecked");
            }
        }

        public bool IsAlertChecked
        {
            get
            {
                return _IsAlertChecked;
            }
            set
            {
                _IsAlertChecked = value;
                OnPropertyChanged("IsAlertChecked");
            }
        }

        public bool IsAlertLogEnableDisable
        {
            get
            {
                return _IsAlertLogEnableDisable;
            }
            set
            {
                _IsAlertLogEnableDisable = value;
                OnPropertyChanged("IsAlertLogEnableDisable");
            }
        }

        public bool IsChangeLogChecked
        {
            get
            {
                return _IsChangeLogChecked;
            }
            set
            {
                _IsChangeLogChecked = value;
                OnPropertyChanged("IsChangeLogChecked");
            }
        }

        public bool IsChangeLogEnableDisable
        {
            get
            {
                return _IsChangeLogEnableDisable;
            }
            set
            {
                _IsChangeLogEnableDisable = value;
                OnPropertyChanged("IsChangeLogEnableDisable");
            }
        }

        public bool IsSlowDataChecked
        {
            get
            {
                return _IsSlowDataChecked;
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
                return _IsFastDataChecked;
            }
            set
            {
                _IsFastDataChecked = value;
                OnPropertyChanged("IsFastDataChecked");
            }
        }

        public bool IsTotHistDataChecked
        {
            get
            {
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
                return _IsTotHistDataEnableDisable;
            }
            set
            {
                _IsTotHistDataEnableDisable = value;
                OnPropertyChanged("IsTotHistDataEnableDisable");
            }
        }

        /// <summary>
        /// This bool parameter indicates whether document has aggregated data or not
        /// </summary>
        public bool IsAggregateDataFile
        {
            get { return _IsAggregateDataFile; }
            // This setter does not notify either, so bound views only see a new value when they
            // read the property again.
            set
            {
                _IsAggregateDataFile = value;
            }
        }

        /// <summary>
        /// This property is used to set the Visible range of the chart
        /// </summary>
        public DateTime VisibleRangeMin
        {
            get
            {
                return _VisibleRangeMin;
            }
            // SetDateTimeRange writes this together with VisibleRangeMax and both fixed zoom
            // bounds. Each write raises its own event, so a listener may see the new minimum while
            // the old maximum is still in place.
            set
            {
                _VisibleRangeMin = value;
                OnPropertyChanged("VisibleRangeMin");
            }
        }

        /// <summary>
        /// This property is used to store Fixedminzoom value
        /// </summary>
        public DateTime FixedMinZoomRange
        {
            get
            {
                return _FixedMinZoomRange;
            }
            // SetDateTimeRange always sets the fixed zoom bounds equal to the visible range it has
            // just found.
            set
            {
                _FixedMinZoomRange = value;
                OnPropertyChanged("FixedMinZoomRange");
            }
        }

        /// <summary>
        /// This property is used to store fixedmaxzoom value
        /// </summary>
        public DateTime FixedMaxZoomRange
        {
            get
            {
                return _FixedMaxZoomRange;
            }
            set
            {
                _FixedMaxZoomRange = value;
                OnPropertyChanged("FixedMaxZoomRange");
            }
        }

        /// <summary>
        /// This property is used to store visiblemaxrange to view the charts without any padding between the top of the chart
        /// </summary>
        public DateTime VisibleRangeMax
        {
            get
            {
                return _VisibleRangeMax;
            }
            set
            {
                _VisibleRangeMax = value;
                OnPropertyChanged("VisibleRangeMax");
            }
        }

        /// <summary>
        /// This property is used to store  the minimum date from the analog data.
        /// </summary>
        public DateTime DateTimeMin
        {
            get
            {
                return _DateTimeMin;
            }
            // SetDateTimeRange sets this to the earliest non-default timestamp over slow and fast
            // data combined. It is also one end of the span that SummaryGraphGap is computed from.
            set
            {
                _DateTimeMin = value;
                _SummaryGraphGap = 0;
                OnPropertyChanged("DateTimeMin");
            }
        }

        /// <summary>
        /// This property the maximum date from the analog data.
        /// </summary>
        public DateTime DateTimeMax
        {
            get
            {
                return _DateTimeMax;
            }
            set
            {
                _DateTimeMax = value;
                _SummaryGraphGap = 0;
                OnPropertyChanged("DateTimeMax");
            }
        }

        /// <summary>
        /// This property is used to get the summary graph gap, computed from the date range when not set
        /// </summary>
        public double SummaryGraphGap
        {
            // Computed lazily as 0.008 of the span from DateTimeMin to DateTimeMax in ticks, with
            // 0 marking a gap that has not been computed yet. A one-hour span is 36,000,000,000
            // ticks, which gives 288,000,000 ticks (28.8 seconds). Once the gap is nonzero it is
            // kept until DateTimeMin or DateTimeMax is set. A zero span leaves it at 0, so it is
            // recomputed on every read.
            get
            {
                if (_SummaryGraphGap == 0)
                {
                    _SummaryGraphGap = (DateTimeMax.Ticks - DateTimeMin.Ticks) * 0.008;
                }

                return _SummaryGraphGap;
            }
            private set
            {
                _SummaryGraphGap = value;
            }
        }

        /// <summary>
        /// This property is used to store the VerticalLineCursorAxisRange value
        /// </summary>
        public DateTime VerticalLineCursorAxisRange
        {
            // InitializeDataSetOnProjectOpen treats default(DateTime) here as the sign that the
            // ranges still have to be derived, and Dispose puts it back to that value.
            get { return _VerticalLineCursorAxisRange; }
            set
            {
                _VerticalLineCursorAxisRange = value;
                OnPropertyChanged("VerticalLineCursorAxisRange");
            }
        }

        /// <summary>
        /// This property is used to store dataset
        /// </summary>
        [JsonIgnore]
        public DataSet DataSet
        {
            get { return _DataSet; }
            // Replacing the DataSet does not update the table properties, so call
            // InitializeDataSetOnProjectOpen afterwards to point them at the new tables.
            set { _DataSet = value; }
        }

        /// <summary>
        /// This property is used to get FastData DataTable
        /// </summary>
        [JsonIgnore]
        public DataTable FastDataTable { get; private set; }

        /// <summary>
        /// This property is used to get SlowDataTable
        /// </summary>
        [JsonIgnore]
        public DataTable SlowDataTable { get; private set; }

        /// <summary>
        /// This property is used to get AlarmLogTable
        /// </summary>
        [JsonIgnore]
        public DataTable AlarmLogTable { get; private set; }

        /// <summary>
        /// This property is used to get AuditTrailTable
        /// </summary>
        [JsonIgnore]
        public DataTable AuditTrailTable { get; private set; }

        /// <summary>
        /// This property is used to get UserNote Table
        /// </summary>
        [JsonIgnore]
        public DataTable UserNoteTable { get; private set; }

        /// <summary>
        /// Unlike the visible and fixed ranges, this value is only ever written by callers.
        /// </summary>
        public DateTime SaveChartZoomMin
        {
            get
            {
                return _SaveChartZoomMin;
            }
            set
            {
                _SaveChartZoomMin = value;
                OnPropertyChanged("SaveChartZoomMin");
            }
        }

        public DateTime SaveChartZoomMax
        {
            get
            {
                return _SaveChartZoomMax;
            }
            set
            {
                _SaveChartZoomMax = value;
                OnPropertyChanged("SaveChartZoomMax");
            }
        }

        public Worksheet Worksheet
        {
            get
            {
                return _Worksheet;
            }
            set
            {
                // Stores the worksheet without raising PropertyChanged.
                _Worksheet = value;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Derives the time ranges from the loaded tables. The visible and fixed zoom ranges come
        /// from fast data when it has rows, and from slow data otherwise. DateTimeMin and
        /// DateTimeMax span both sources. Rows whose DateTime is default(DateTime) are skipped, and
        /// the first and last rows after sorting give the bounds. For example, fast rows from 10:00
        /// to 10:05 and slow rows from 09:00 to 11:00 give a visible and fixed zoom range of 10:00
        /// to 10:05 and a DateTimeMin to DateTimeMax of 09:00 to 11:00. When both tables are null
        /// or empty, no property is changed.
        /// </summary>
        public void SetDateTimeRange()
        {
            // This scratch table gathers the rows of both sources, so the overall bounds are taken
            // over their union; it is disposed at the end.
            DataTable fastAndSlowDataTable = new DataTable();

            if ((SlowDataTable != null) && SlowDataTable.Rows.Count > 0)
            {
                // Merging into the empty table copies SlowDataTable's columns and rows. The fast
                // merge that follows adds any columns that only fast data has.
                fastAndSlowDataTable.Merge(SlowDataTable);
            }
            if ((FastDataTable != null) && FastDataTable.Rows.Count > 0)
            {
                fastAndSlowDataTable.Merge(FastDataTable);

                // Filters and sorts a copy of the fast rows, so FastDataTable itself keeps its
                // order and content.
                var fastRows = FastDataTable.AsEnumerable()
                                             .Where(i => i.Field<DateTime>("DateTime") != default(DateTime))
                                             .OrderBy(i => i.Field<DateTime>("DateTime"))
                                             .ToList();
                var fastdatatable = fastRows.Count > 0 ? fastRows.CopyToDataTable() : null;

                if (fastdatatable != null)
                {
                    // The bounds are read from the first column of the sorted copy, while the
                    // filter and sort use the DateTime column by name. The fast table is therefore
                    // expected to have DateTime as its first column.
                    VisibleRangeMin = (DateTime)fastdatatable.Rows[0].ItemArray[0];
                    VisibleRangeMax = (DateTime)fastdatatable.Rows[fastdatatable.Rows.Count - 1].ItemArray[0];
                    // The fixed zoom range starts out equal to the visible range.
                    FixedMinZoomRange = VisibleRangeMin;
                    FixedMaxZoomRange = VisibleRangeMax;
                }
            }

            // Slow data supplies the visible and fixed ranges only when fast data is null or
            // empty, so fast data takes precedence whenever it has rows.
            if (((FastDataTable == null) || FastDataTable.Rows.Count == 0))
            {
                if ((SlowDataTable != null) && SlowDataTable.Rows.Count > 0)
                {
                    var slowRows = SlowDataTable.AsEnumerable()
                 .Where(i => i.Field<DateTime>("DateTime") != default(DateTime))
                 .OrderBy(i => i.Field<DateTime>("DateTime"))
                 .ToList();
                    var slowdatatable = slowRows.Count > 0 ? slowRows.CopyToDataTable() : null;

                    if (slowdatatable != null)
                    {
                        // The same first-column rule applies here: SlowDataTable must have
                        // DateTime as its first column.
                        VisibleRangeMin = (DateTime)slowdatatable.Rows[0].ItemArray[0];
                        VisibleRangeMax = (DateTime)slowdatatable.Rows[slowdatatable.Rows.Count - 1].ItemArray[0];
                        FixedMinZoomRange = VisibleRangeMin;
                        FixedMaxZoomRange = VisibleRangeMax;
                    }
                }
            }
            // The overall bounds are set only when at least one source contributed rows; otherwise
            // DateTimeMin and DateTimeMax keep their earlier values.
            if (fastAndSlowDataTable.Rows.Count != 0)

            {
                var rows =
               fastAndSlowDataTable.AsEnumerable()
               .Where(i => i.Field<DateTime>("DateTime") != default(DateTime))
               .OrderBy(i => i.Field<DateTime>("DateTime"))
               .ToList();
                var dataTable = rows.Count > 0 ? rows.CopyToDataTable() : null;

                if (dataTable != null)
                {
                    // The merged table's first column comes from whichever table was merged in
                    // first (slow data when it has rows), and that column is read as the DateTime.
                    DateTimeMin = (DateTime)dataTable.Rows[0].ItemArray[0];
                    DateTimeMax = (DateTime)dataTable.Rows[dataTable.Rows.Count - 1].ItemArray[0];
                }
            }

            // Only the scratch table is disposed here; the source tables stay in use by the
            // document.
            fastAndSlowDataTable.Dispose();
        }

        /// <summary>
        /// This method gets called when project opens and intialized all datatable
        /// </summary>
        public void InitializeDataSetOnProjectOpen()
        {
            // Each lookup returns the DataSet's own table instance, or null when the DataSet is
            // missing or lacks that name. The table properties therefore share their rows with
            // DataSet rather than holding copies.
            FastDataTable = GetDataTable("FastData");
            SlowDataTable = GetDataTable("SlowData");
            AuditTrailTable = GetDataTable("AuditTrail");
            AlarmLogTable = GetDataTable("AlarmLog");
            UserNoteTable = GetDataTable("UserNoteTable");
            // Ranges are derived from the data only while the cursor position is still
            // default(DateTime); a document whose cursor is already set keeps the range values it
            // holds.
            if (VerticalLineCursorAxisRange == default(DateTime))
            {
                SetDateTimeRange();
            }
        }

        /// <summary>
        /// This method returns datatable for passed tablename
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private DataTable GetDataTable(string tableName)
        {
            // Returns null when DataSet is unset, has no tables, or has no table with this name.
            // SetDateTimeRange and Dispose both check the table properties for null.
            if (DataSet != null && DataSet.Tables.Count > 0)
            {
                if (DataSet.Tables.Contains(tableName))
                {
                    return DataSet.Tables[tableName];
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Dispose clears this to an empty string.
        /// </summary>
        public String DocumentName { get; set; }

        /// <summary>
        /// Not reset by Dispose.
        /// </summary>
        public string DocumentPhysicalPath { get; set; }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the handler to a local first, so a subscriber removed between the null check and
        /// the call cannot cause a NullReferenceException.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region IDisposable Support
        /// <summary>
        /// Runs the cleanup in Dispose(bool) with disposing set to true, then tells the garbage
        /// collector not to call a finalizer for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Every reset below goes through a property setter, so bound listeners receive
            // PropertyChanged events while the document is being torn down.
            if (disposing)
            {
                VerticalLineCursorAxisRange = default(DateTime);
                if (_DataSet != null)
                {
                    // Clear removes the rows from every table in the DataSet but keeps the tables.
                    // The table properties refer to those same tables and are disposed further
                    // down.
                    _DataSet.Clear();
                }
                _DataSet = null;
                DocumentName = string.Empty;
                // The chained assignment sets all six checked flags to true, including flow range
                // and multiphase, which start false in a new document. IsTotHistDataChecked and
                // the EnableDisable flags are left as they are.
                IsSlowDataChecked = IsFastDataChecked = IsAlertChecked = IsChangeLogChecked = IsFlowRangeChecked = IsMultiphaseChecked = true;
                // The dates go back to default(DateTime), and setting them clears the cached
                // SummaryGraphGap.
                DateTimeMax = default(DateTime);
                DateTimeMin = default(DateTime);
                VisibleRangeMin = default(DateTime);
                VisibleRangeMax = default(DateTime);
                FixedMaxZoomRange = default(DateTime);
                FixedMinZoomRange = default(DateTime);

                // dispose tables  as well
                if (AlarmLogTable != null)
                {
                    // Each table is emptied, disposed and set to null, so later code sees null
                    // instead of a disposed table. A table that is already null is skipped, so a
                    // second Dispose call does not touch it again.
                    AlarmLogTable.Clear();
                    AlarmLogTable.Dispose();
                    AlarmLogTable = null;
                }
                if (AuditTrailTable != null)
                {
                    AuditTrailTable.Clear();
                    AuditTrailTable.Dispose();
                    AuditTrailTable = null;
                }
                if (FastDataTable != null)
                {
                    FastDataTable.Clear();
                    FastDataTable.Dispose();
                    FastDataTable = null;
                }
                if (SlowDataTable != null)
                {
                    SlowDataTable.Clear();
                    SlowDataTable.Dispose();
                    SlowDataTable = null;
                }
                if (UserNoteTable != null)
                {
                    UserNoteTable.Clear();
                    UserNoteTable.Dispose();
                    UserNoteTable = null;
                }
            }
        }
        #endregion
    }
}
