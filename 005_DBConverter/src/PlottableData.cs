/*
 * Describes one plottable variable by label, device ID, variable name and table name, with a flag
 * for whether it came from a template. Each item can hold child items, which forms a tree. It
 * implements INotifyPropertyChanged, but no setter raises the event; PropertyChanged fires only
 * when OnPropertyChanged is called, for example from a subclass.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DBConverter
{
    public class PlottableData : INotifyPropertyChanged
    {

        private bool _IsFromTemplate;

        public string VariableLabel { get; set; }
        public string DeviceID { get; set; }
        public string VariableName { get; set; }

        public string TableName { get; set; }

        public bool IsFromTemplate
        {
            get => _IsFromTemplate;
            set => _IsFromTemplate = value;
        }

        public List<PlottableData> Children
        {
            get => _Children;
            set => _Children = value;
        }

        /// <summary>
        /// The initializer runs for every constructor, so Children always starts as an empty list.
        /// </summary>
        private List<PlottableData> _Children = new List<PlottableData>();

        public PlottableData()
        {
            _IsFromTemplate = false;
        }

        /// <summary>
        /// Only the four-argument constructor sets IsFromTemplate; the others leave it false, and
        /// none of them sets TableName.
        /// </summary>
        public PlottableData(string fdaName)
        {
            VariableName = fdaName;
        }
        public PlottableData(string label,string fdaName)
        {
            VariableLabel = label;
            VariableName = fdaName;
        }

        public PlottableData(string label,string deviceID,string fdaName)
        {
            VariableLabel = label;
            DeviceID = deviceID;
            VariableName = fdaName;
        }

        public PlottableData(string label, string deviceID, string fdaName,bool isFromTemplate)
        {
            VariableLabel = label;
            DeviceID = deviceID;
            VariableName = fdaName;
            IsFromTemplate = isFromTemplate;

        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber removed between the null check and the
            // call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
    }
}
