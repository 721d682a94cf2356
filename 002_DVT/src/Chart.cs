/*
 * Defines the chart model: an abstract Chart that holds a chart's ID, name, source file, type,
 * alarm-log and audit-trail flags, and lists of trend variables, status variables, selected
 * devices and user notes. AreaSeries and BarSeries are the concrete kinds and add nothing of their
 * own. Callers fill a chart through plain properties. Every collection except the trend list is
 * built on first read, so reading those never returns null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ProcessViz.Infrastructure;
using Newtonsoft.Json;

namespace DVT
{
    /// <summary>
    /// Concrete subclass with no members of its own, so all of its state comes from Chart.
    /// </summary>
    public class AreaSeries : Chart
    {
        public AreaSeries()
        {
        }

    }


    /// <summary>
    /// Concrete subclass with no members, like AreaSeries; it only inherits Chart's state.
    /// </summary>
    public class BarSeries : Chart
    {

        public BarSeries()
        {
        }


    }

    
   public abstract class Chart : IChart
    {


        private Guid _ChartID;
        /// <summary>
        /// Unlike the other lists, this one is created with the object. Assigning null through
        /// TrendVariables leaves it null, because its getter does not recreate it.
        /// </summary>
        private List<PlottableData> _TrendVariables = new List<PlottableData>();
        private List<PlottableData> _StatusVariables;
        private List<string> _SelectedDevices;
        private ObservableCollection<UserNote> _UserNotes;
        private bool _HasAuditTrail;
        private bool _HasAlarmLog;
        private string _ChartName;
        private string _SourceFile;
        private KnownChartTypes _ChartType;

        #region Domain Logic

        /// <summary>
        /// Protected, so only subclasses can construct a chart. Every field keeps its default until
        /// set; for example, ChartID stays Guid.Empty.
        /// </summary>
        protected Chart()
        {
            
        }


        public string ChartName
        {
            get
            {
                return _ChartName;
            }

            set
            {
                _ChartName = value;
            }
        }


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
        public List<PlottableData> TrendVariables
        {
            get
            {
                return _TrendVariables;
            }
            set
            {
                _TrendVariables = value;
            }
        }

        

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
        #endregion

        public List<PlottableData> StatusVariables
        {
            get
            {
                // The first read, or a read after null was assigned, stores a fresh empty list, so
                // callers can add to the result directly.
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
       



        public ObservableCollection<UserNote> UserNotes
        {
            get
            {
                // Uses the same lazy creation; being an ObservableCollection, it raises change
                // notifications when notes are added or removed.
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
