/*
 * Holds the state shared by every chart: its ID, name, chart type and source file, the trend and
 * status variables it plots, the selected device IDs, user notes, and flags for whether an alarm
 * log or audit trail is present. The class is abstract, so instances come from subclasses such as
 * LineSeries and ScatterSeries, which the Json.NET creation converters build when IChart data is
 * deserialized.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DVT;

namespace DBConverter
{
    public abstract class Chart:IChart
    {

        private Guid _ChartID;
        private List<VariableTableMap> _StatusVariables;
        private List<string> _SelectedDevices;
        private ObservableCollection<UserNote> _UserNotes;
        private bool _HasAuditTrail;
        private bool _HasAlarmLog;
        private string _SourceFile;
        private KnownChartTypes _ChartType;
        public string ChartName { get; set; }

        public bool HasAlarmLog
        {
            get => _HasAlarmLog;
            set => _HasAlarmLog = value;
        }

        public bool HasAuditTrail
        {
            get => _HasAuditTrail;
            set => _HasAuditTrail = value;
        }
        public Guid ChartID
        {
            get => _ChartID;
            set => _ChartID = value;
        }
        /// <summary>
        /// Unlike StatusVariables, this list is created once with the object, so assigning null
        /// later leaves it null.
        /// </summary>
        public List<VariableTableMap> TrendVariables { get; set; } = new List<VariableTableMap>();

        public string SourceFile
        {
            get => _SourceFile;
            set => _SourceFile = value;
        }

        public KnownChartTypes ChartType
        {
            get => _ChartType;
            set => _ChartType = value;
        }

        /// <summary>
        /// Creates an empty list on first read, so a getter never returns null; setting null is
        /// allowed, and the next get puts a new empty list in its place. UserNotes and
        /// SelectedDevices follow the same lazy pattern.
        /// </summary>
        public List<VariableTableMap> StatusVariables
        {
            get
            {
                if (_StatusVariables == null)
                {
                    _StatusVariables = new List<VariableTableMap>();
                }

                return _StatusVariables;
            }
            set
            {
                _StatusVariables = value;
            }
        }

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
