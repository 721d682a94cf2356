/*
 * Average time step of each data table of a document (FastData, SlowData, TotalizerData,
 * ProLinkData), in seconds: the span from the first to the last time divided by the number of
 * steps between distinct times. A table with fewer than two times, or none, has 0, and the callers
 * then look for no gaps in it. A step longer than twice the table's average, times the multiplier
 * of the kind of file that filled the table (read from the program's config file), is a gap in the
 * series, which the charts draw as missing values.
 */
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Data.SQLite;
using System.Globalization;
using System.Threading.Tasks;
using DVT;
using SOLRELIO.Localization;

namespace ProcessViz.Desktop
{
    public class AverageGapInFile
    {
        public IResourceProvider ResourceProvider { get; set; }

        public double AverageGapInFastData { get; private set; }

        public double AverageGapinSlowData { get; private set; }

        public double AverageGapInTotalizerData { get; private set; }

        public double AverageGapInProLinkData { get; private set; }

        private readonly ConcurrentDictionary<string, double> _Multipliers = new ConcurrentDictionary<string, double>();

        /// <summary>
        /// Computes the average time step of each data table of the document's database.
        /// </summary>
        public Task GetAverageGapInData(Document document)
        {
            return Task.Run(() =>
            {
                AverageGapInFastData = AverageGap(document, "FastData");
                AverageGapinSlowData = AverageGap(document, "SlowData");
                AverageGapInTotalizerData = AverageGap(document, "TotalizerData");
                AverageGapInProLinkData = AverageGap(document, "ProLinkData");
                _Multipliers["fastdata"] = Multiplier(document.Is5700File ? "5700FileMultiplier" : document.IsModComFile ? "MODComMultiplier" : "ProlinkMultiplier");
                _Multipliers["slowdata"] = Multiplier("5700FileMultiplier");
                _Multipliers["totalizerdata"] = Multiplier("TotalizerMultiplier");
                _Multipliers["prolinkdata"] = Multiplier("HistorianDataFileMultiplier");
            });
        }

        /// <summary>
        /// True when the step from the previous time to the current one is no gap in the series of
        /// the table: at most twice the average step times the table's multiplier, or there is no
        /// previous time yet.
        /// </summary>
        public bool CheckValueContainsGapInSeries(DateTime current, string tableName, DateTime previous, double averageGap)
        {
            if (previous == default(DateTime))
            {
                return true;
            }
            double multiplier;
            return (current - previous).TotalSeconds <= 2 * (_Multipliers.TryGetValue(tableName.ToLower(), out multiplier) ? multiplier : 1) * averageGap;
        }

        /// <summary>
        /// The multiplier under the key in the config file's appSettings; 1 when it is missing.
        /// </summary>
        private static double Multiplier(string key)
        {
            double multiplier;
            return double.TryParse(ConfigurationManager.AppSettings[key], NumberStyles.Float, CultureInfo.InvariantCulture, out multiplier) ? multiplier : 1;
        }

        private static double AverageGap(Document document, string table)
        {
            try
            {
                using (var command = new SQLiteCommand("SELECT (MAX(DateTime) - MIN(DateTime)) * 1.0 / (COUNT(DISTINCT DateTime) - 1) FROM " + table, document.dbConnection))
                {
                    object gap = command.ExecuteScalar();
                    return gap == null || gap is DBNull ? 0 : Convert.ToDouble(gap);
                }
            }
            catch (SQLiteException)
            {
                return 0;
            }
        }
    }
}
