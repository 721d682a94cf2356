/*
 * Describes one variable that can be plotted: its label, device, name, table and unit, and whether
 * it came from a template. Children lets entries form a tree, and the class raises property-change
 * notifications for bindings that call OnPropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DVT
{
    public class PlottableData : INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        /// Initialised here so Children is an empty list rather than null until replaced.
        /// </summary>
        private List<PlottableData> _Children = new List<PlottableData>();

        public string VariableLabel { get; set; }

        public string DeviceID { get; set; }

        public string VariableName { get; set; }

        public string TableName { get; set; }

        public string VariableUnit { get; set; }

        private bool _IsFromTemplate;

        public bool IsFromTemplate
        {
            get
            {
                return _IsFromTemplate;
            }
            set
            {
                _IsFromTemplate = value;
            }
        }

        public List<PlottableData> Children
        {
            get
            {
                return _Children;
            }
            set
            {
                _Children = value;
            }
        }

        #endregion

        #region Constructor
        public PlottableData()
        {
            _IsFromTemplate = false;
        }

        /// <summary>
        /// Overloads set increasing subsets of label, device and name; only the last one also sets
        /// IsFromTemplate, which otherwise stays false.
        /// </summary>
        public PlottableData(string fdaName)
        {
            VariableName = fdaName;
        }

        public PlottableData(string label, string fdaName)
        {
            VariableLabel = label;
            VariableName = fdaName;
        }

        public PlottableData(string label, string deviceID, string fdaName)
        {
            VariableLabel = label;
            DeviceID = deviceID;
            VariableName = fdaName;
        }

        public PlottableData(string label, string deviceID, string fdaName, bool isFromTemplate)
        {
            VariableLabel = label;
            DeviceID = deviceID;
            VariableName = fdaName;
            IsFromTemplate = isFromTemplate;
        }

        #endregion

        #region Inpc implementation

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// The handler is copied to a local first so a subscriber removed between the check and the
        /// call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        #endregion

    }
}
