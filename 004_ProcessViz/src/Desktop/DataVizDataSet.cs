using SciChart.Charting.Model.DataSeries;
using System;
using System.Collections.Concurrent;

namespace ProcessViz.Desktop
{
    /// <summary>
    /// Singleton implemenation which stores the datasets for entire application.
    /// </summary>
    public sealed class DataVizDataSet // Singleton
    {
        private static readonly object syncRoot = new Object();

        //Data set variable
        private ConcurrentDictionary<string, IDataSeries<DateTime, double>> _DataSetCollection;

        //Instance classes
        private static volatile DataVizDataSet _Instance;

        private DataVizDataSet() { }

        #region Public Properties

        public static DataVizDataSet Instance // Singleton
        {
            get
            {
                if (_Instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_Instance == null)
                            _Instance = new DataVizDataSet();
                    }
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Dictionary of datasets in the application. 
        /// Key : Parameter Name
        /// Value : DataSeries of type DateTime vs Double
        /// </summary>
        public ConcurrentDictionary<string, IDataSeries<DateTime, double>> DataSetCollection
        {
            get
            {
                if (_DataSetCollection == null)
                {
                    lock (syncRoot)
                    {
                        if (_DataSetCollection == null)
                            _DataSetCollection = new ConcurrentDictionary<string, IDataSeries<DateTime, double>>();
                    }
                }
                return _DataSetCollection;
            }
        }

        #endregion Public Properties

        /// <summary>  
        /// This method clears the dataset dictionary and replaces it with a new one.  
        /// </summary>  
        public void Reset()
        {
            if (DataSetCollection == null)
                return;

            //Reset all dictionaries
            DataSetCollection.Clear();
            _DataSetCollection = new ConcurrentDictionary<string, IDataSeries<DateTime, double>>();
        }
    }
}
