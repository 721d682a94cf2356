/*
 * Holds a converted project's data tables together with its chart and time-range settings, in a
 * form Newtonsoft.Json can save. The DataSet, its tables and the temporary folder are JsonIgnore,
 * so only the flags, dates, names, gap and Worksheet are written. A caller sets DataSet and then
 * calls InitializeDataSetOnProjectOpen to look up the five named tables; until then every table
 * property is null. Nothing here derives the ranges from data except SummaryGraphGap, which is
 * computed from DateTimeMin and DateTimeMax on first read. Dispose empties the DataSet, disposes
 * the tables and resets names, flags and dates.
 */
using System;
using System.ComponentModel;
using System.Data;
using Newtonsoft.Json;
using System.Linq;

namespace DBConverter.ConvertDocument
{
    /// <summary>
    /// This class represents all document elements that are part of this converter
    /// that would be compressed into zip file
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
        /// Starts false and is not reset by Dispose.
        /// </summary>
        private bool _IsVerticleSliceBarEnableDisable;

        /// <summary>
        /// The constructor fills this, so a new document always has a Worksheet unless something
        /// later assigns another one or null.
        /// </summary>
        private Worksheet _Worksheet;

        /// <summary>
        /// Represent bool value to identify is 5700 or 5000 converter
        /// </summary>
        private bool _Is5700File;

        /// <summary>
        /// The alert and change-log flags start false, unlike the data-source flags further down,
        /// which start true.
        /// </summary>
        private bool _IsAlertChecked;

        private bool _IsAlertLogEnableDisable;

        private bool _IsChangeLogChecked;

        private bool _IsChangeLogEnableDisable;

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
        /// Starts true and is left unchanged by Dispose.
        /// </summary>
        private bool _IsDefaultLoadCursor = true;

        /// <summary>
        /// The Slow, TotHist and Fast checked flags start true, and Dispose sets all three back to
        /// true.
        /// </summary>
        private bool _IsSlowDataChecked = true;

        private bool _IsTotHistDataChecked = true;

        private bool _IsFastDataChecked = true;

        /// <summary>
        /// The EnableDisable flags start true and nothing in this class resets them.
        /// </summary>
        private bool _IsSlowDataEnableDisable = true;

        private bool _IsFastDataEnableDisable = true;

        private bool _IsTotHistDataEnableDisable = true;

        /// <summary>
        /// The saved zoom bounds are only stored and announced; Dispose does not reset them.
        /// </summary>
        private DateTime _SaveChartZoomMin;

        private DateTime _SaveChartZoomMax;
        #endregion

        #region Constructor
        /// <summary>
        /// Creating the Worksheet here means the serializer writes a worksheet even for a document
        /// that never assigned one.
        /// </summary>
        public Document()
        {
            _Worksheet = new Worksheet();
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
        /// Each setter stores the value and raises PropertyChanged without comparing with the old
        /// value, so assigning the same value still notifies.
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
        public Worksheet Worksheet
        {
            get
            {
                return _Worksheet;
            }
            // Replacing the worksheet raises PropertyChanged, so bound views can switch to the new
            // instance.
            set
            {
                _Worksheet = value;
                OnPropertyChanged("Worksheet");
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
            // Stores the path without notification. Being JsonIgnore, it is null after
            // deserialization until it is assigned again.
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
            // Raises PropertyChanged, so views bound to the 5700/5000 choice update when it
            // changes.
            set
            {
                _Is5700File = value;
                OnPropertyChanged("Is5700File");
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
            // Raises PropertyChanged, so views are told when the aggregated-data choice changes.
            set
            {
                _IsAggregateDataFile = value;
                OnPropertyChanged("IsAggregateDataFile");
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
            // Nothing in this class derives the visible range from the data; the value comes from
            // callers or from deserialization, and Dispose resets it to default(DateTime).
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
            // The fixed zoom bounds are plain stored values that Dispose resets to
            // default(DateTime).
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
            // One end of the span that SummaryGraphGap is computed from when its cached value is
            // 0.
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
            // Computed lazily as 0.008 of the span from DateTimeMin to DateTimeMax in ticks, then
            // cached, with 0 marking a gap that has not been computed yet. A one-day span is
            // 864,000,000,000 ticks, which gives 6,912,000,000 ticks (691.2 seconds). If both
            // dates are equal, the result stays 0 and is recomputed on every read.
            get
            {
                if (_SummaryGraphGap == 0)
                {
                    _SummaryGraphGap = (DateTimeMax.Ticks - DateTimeMin.Ticks) * 0.008;
                }

                return _SummaryGraphGap;
            }
            // Because the setter is public, the serializer can restore a saved gap. Assigning 0
            // makes the next read recompute the gap from the current dates, while any nonzero
            // value is returned as it is until DateTimeMin or DateTimeMax is set.
            set
            {
                _SummaryGraphGap = value;
            }
        }

        /// <summary>
        /// This property is used to store the VerticalLineCursorAxisRange value
        /// </summary>
        public DateTime VerticalLineCursorAxisRange
        {
            // Dispose resets this to default(DateTime); nothing else in this class reads it.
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
        /// Only written by callers; no method in this class sets it.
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

        #endregion

        #region Public methods

        /// <summary>
        /// This method gets called when project opens and intialized all datatable
        /// </summary>
        public void InitializeDataSetOnProjectOpen()
        {
            // Only looks the tables up by name and computes no ranges, so the dates keep whatever
            // values were assigned or deserialized. Each property shares the DataSet's own table
            // instance, or is null when that table is absent.
            FastDataTable = GetDataTable("FastData");
            SlowDataTable = GetDataTable("SlowData");
            AuditTrailTable = GetDataTable("AuditTrail");
            AlarmLogTable = GetDataTable("AlarmLog");
            UserNoteTable = GetDataTable("UserNoteTable");
        }

        /// <summary>
        /// This method returns datatable for passed tablename
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private DataTable GetDataTable(string tableName)
        {
            // Returns null when DataSet is unset, has no tables, or has no table with this name;
            // Dispose checks each table property for null.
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

        public void OnPropertyChanged(string propertyName)
        {
            // Copies the handler to a local first, so a subscriber removed between the null check
            // and the call cannot cause a NullReferenceException.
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
            // Every reset goes through a property setter, so bound listeners receive
            // PropertyChanged events during teardown.
            if (disposing)
            {
                VerticalLineCursorAxisRange = default(DateTime);
                if (_DataSet != null)
                {
                    // Clear removes the rows from every table in the DataSet but keeps the tables.
                    // The table properties refer to those same tables and are disposed below.
                    _DataSet.Clear();
                }
                _DataSet = null;
                DocumentName = string.Empty;
                // The chained assignment sets the slow, fast, alert, change-log and TotHist
                // checked flags to true. The alert and change-log flags start false in a new
                // document, so after Dispose they differ from their initial values.
                IsSlowDataChecked = IsFastDataChecked = IsAlertChecked = IsChangeLogChecked = IsTotHistDataChecked = true;
                // The dates return to default(DateTime), and setting them clears the cached
                // SummaryGraphGap, so it is recomputed on the next read.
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
                    // instead of a disposed table. A table that is already null is skipped.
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
