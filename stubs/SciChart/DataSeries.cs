// Stand-in for the SciChart chart renderer (not served here): the X/Y data series that hold the
// points the view-models append, and report their count, extents and values.
using System;
using System.Collections;
using System.Collections.Generic;
using SciChart.Core.Extensions;
using SciChart.Data.Model;

namespace SciChart.Charting.Model.DataSeries
{
    public interface IDataSeries
    {
        string SeriesName { get; set; }

        /// <summary>False (the default): a point whose X is below the last X is refused.</summary>
        bool AcceptsUnsortedData { get; set; }

        int Count { get; }

        IList XValues { get; }

        IList YValues { get; }

        IComparable XMin { get; }

        IComparable XMax { get; }

        IComparable YMin { get; }

        IComparable YMax { get; }

        /// <summary>YMin..YMax (NaN values left out); null when there is no Y value.</summary>
        IRange YRange { get; }
    }

    public interface IDataSeries<TX, TY> : IDataSeries
        where TX : IComparable
        where TY : IComparable
    {
        new IList<TX> XValues { get; }

        new IList<TY> YValues { get; }

        void Append(TX x, TY y);
    }

    public class XyDataSeries<TX, TY> : IDataSeries<TX, TY>
        where TX : IComparable
        where TY : IComparable
    {
        private readonly List<TX> _XValues;
        private readonly List<TY> _YValues;
        private TX _XMin, _XMax;
        private TY _YMin, _YMax;
        private bool _HasX, _HasY;

        public XyDataSeries() : this(0)
        {
        }

        /// <param name="capacity">Initial room for this many points.</param>
        public XyDataSeries(int capacity)
        {
            _XValues = new List<TX>(capacity);
            _YValues = new List<TY>(capacity);
        }

        public string SeriesName { get; set; }

        public bool AcceptsUnsortedData { get; set; }

        public int Count
        {
            get { return _XValues.Count; }
        }

        public IList<TX> XValues
        {
            get { return _XValues; }
        }

        public IList<TY> YValues
        {
            get { return _YValues; }
        }

        IList IDataSeries.XValues
        {
            get { return _XValues; }
        }

        IList IDataSeries.YValues
        {
            get { return _YValues; }
        }

        public IComparable XMin
        {
            get { return _XMin; }
        }

        public IComparable XMax
        {
            get { return _XMax; }
        }

        public IComparable YMin
        {
            get { return _YMin; }
        }

        public IComparable YMax
        {
            get { return _YMax; }
        }

        public IRange YRange
        {
            get { return _HasY ? new DoubleRange(_YMin.ToDouble(), _YMax.ToDouble()) : null; }
        }

        /// <summary>
        /// Append only stores the point and widens the extents. SciChart's data series, unlike this
        /// stub, take a lock on their SyncRoot while appending and then raise DataSeriesChanged so
        /// that an attached surface redraws; here there is no lock and no event.
        /// </summary>
        public void Append(TX x, TY y)
        {
            if (!AcceptsUnsortedData && _XValues.Count > 0 && Comparer<TX>.Default.Compare(x, _XValues[_XValues.Count - 1]) < 0)
            {
                throw new InvalidOperationException(string.Format("Data series '{0}' does not accept unsorted data: X {1} comes after {2}.", SeriesName, x, _XValues[_XValues.Count - 1]));
            }
            _XValues.Add(x);
            _YValues.Add(y);
            Extend(x, ref _XMin, ref _XMax, ref _HasX);
            Extend(y, ref _YMin, ref _YMax, ref _HasY);
        }

        private static void Extend<T>(T value, ref T min, ref T max, ref bool hasAny) where T : IComparable
        {
            if (value == null || value.IsNaN())
            {
                return;
            }
            if (!hasAny || Comparer<T>.Default.Compare(value, min) < 0) min = value;
            if (!hasAny || Comparer<T>.Default.Compare(value, max) > 0) max = value;
            hasAny = true;
        }
    }
}
