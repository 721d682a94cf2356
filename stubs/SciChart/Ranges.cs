// Stand-in for the SciChart chart renderer (not served here): the data ranges (IRange, DateRange,
// DoubleRange) that axes, data series and the views' events carry.
using System;
using System.Collections.Generic;
using System.Globalization;
using SciChart.Core.Extensions;

namespace SciChart.Data.Model
{
    public interface IRange
    {
        IComparable Min { get; set; }
        IComparable Max { get; set; }
    }

    public abstract class Range<T> : IRange where T : IComparable
    {
        protected Range()
        {
        }

        protected Range(T min, T max)
        {
            Min = min;
            Max = max;
        }

        public T Min { get; set; }

        public T Max { get; set; }

        IComparable IRange.Min
        {
            get { return Min; }
            set { Min = FromComparable(value); }
        }

        IComparable IRange.Max
        {
            get { return Max; }
            set { Max = FromComparable(value); }
        }

        /// <summary>True when Min &lt;= value &lt;= Max.</summary>
        public bool IsValueWithinRange(IComparable value)
        {
            if (value == null) return false;
            T v = FromComparable(value);
            return Comparer<T>.Default.Compare(Min, v) <= 0 && Comparer<T>.Default.Compare(v, Max) <= 0;
        }

        protected abstract T FromComparable(IComparable value);
    }

    public class DateRange : Range<DateTime>
    {
        public DateRange()
        {
        }

        public DateRange(DateTime min, DateTime max) : base(min, max)
        {
        }

        protected override DateTime FromComparable(IComparable value)
        {
            return value is DateTime dateTime ? dateTime : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }
    }

    public class DoubleRange : Range<double>
    {
        /// <summary>
        /// The only constructor takes min and max. SciChart's DoubleRange also has a parameterless
        /// one.
        /// </summary>
        public DoubleRange(double min, double max) : base(min, max)
        {
        }

        protected override double FromComparable(IComparable value)
        {
            return value.ToDouble();
        }
    }
}
