/*
 * Abstract base for a chart definition. It holds an id, a name, the source file and chart type,
 * flags for alarm-log and audit-trail data, and the lists of trend variables, status variables,
 * user notes and selected devices. Apart from TrendVariables, which is created when the object is
 * built, each list property creates an empty collection on first read, so its getter never returns
 * null. None of the setters raise change notifications.
 */
using DVT;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DBConverter.ConvertDocument
{
    public abstract class Chart : IChart
    {
        /// <summary>
        /// Remains Guid.Empty until ChartID is assigned, because nothing in this class generates an
        /// id.
        /// </summary>
        private Guid _ChartID;
        private List<PlottableData> _StatusVariables;
        private ObservableCollection<UserNote> _UserNotes;

        /// <summary>
        /// Both log flags start false and are plain stored values.
        /// </summary>
        private bool _HasAuditTrail;

        private bool _HasAlarmLog;

        /// <summary>
        /// Initializes a new instance of the Chart class.
        /// </summary>
        protected Chart()
        {
        }

        public string ChartName { get; set; }

        public bool HasAlarmLog
        {
            get
            {
                return _HasAlarmLog;
            }
            set
            {
                _HasAlarmLog = value;
            }
        }

        public bool HasAuditTrail
        {
            get
            {
                return _HasAuditTrail;
            }
            set
            {
                _HasAuditTrail = value;
            }
        }

        /// <summary>
        /// Gets or Sets the Chart ID
        /// </summary>
        public Guid ChartID
        {
            get
            {
                return _ChartID;
            }
            set
            {
                _ChartID = value;
            }
        }

        /// <summary>
        /// Gets or sets the list of data series which are to be plotted
        /// on the chart.
        /// </summary>
        public List<PlottableData> TrendVariables { get; set; } = new List<PlottableData>();

        private string _SourceFile;

        /// <summary>
        /// Gets or sets the source file where the collection series are from.
        /// </summary>
        public string SourceFile
        {
            get
            {
                return _SourceFile;
            }
            set
            {
                _SourceFile = value;
            }
        }

        private KnownChartTypes _ChartType;

        /// <summary>
        /// Gets or sets the Source File type.
        /// </summary>
        public KnownChartTypes ChartType
        {
            get
            {
                return _ChartType;
            }
            set
            {
                _ChartType = value;
            }
        }

        /// <summary>
        /// Creates the list on first read. Assigning null only makes the next read start a fresh
        /// empty list.
        /// </summary>
        public List<PlottableData> StatusVariables
        {
            get
            {
                if (_StatusVariables == null)
                {
                    _StatusVariables = new List<PlottableData>();
                }

                return _StatusVariables;
            }
            set
            {
                _StatusVariables = value;
            }
        }

        /// <summary>
        /// Being observable, the collection lets bound views see notes added or removed; like
        /// StatusVariables, it is created lazily.
        /// </summary>
        public ObservableCollection<UserNote> UserNotes
        {
            get
            {
                if (_UserNotes == null)
                {
                    _UserNotes = new ObservableCollection<UserNote>();
                }

                return _UserNotes;
            }
            set
            {
                _UserNotes = value;
            }
        }

        /// <summary>
        /// Backing list for SelectedDevices, created on first read.
        /// </summary>
        private List<string> _SelectedDevices;

        /// <summary>
        /// Gets or sets the list of selected devices for pie chart
        /// </summary>
        public List<string> SelectedDevices
        {
            get
            {
                if (_SelectedDevices == null)
                {
                    _SelectedDevices = new List<string>();
                }
                return _SelectedDevices;
            }
            set
            {
                _SelectedDevices = value;
            }
        }
    }
}
