/*
 * Turns the trend tables of an open SQLite document into chart data series, and sets the chart's
 * time ranges from what was loaded. The slow, fast, totalizer and flow-history loaders each read
 * one row per timestamp. Each loader skips rows outside the selected section, records timestamps
 * in the document's time lists, and appends parsed values to the shared DataVizDataSet series.
 * Where a gap is detected, a loader inserts NaN points first. Unit changes come from the
 * AuditTrail table: UnitConversion fills _ChangeLogTable, then CheckUnitConversionForVariable
 * reads it and fills UnitChange, which the loaders consult when appending values.
 * InitializeChartVisibleRange reads the time lists the loaders fill. Each loader publishes
 * UpdateProgressOfTrendLoading when it finishes normally, and the fast loader also publishes it
 * from a timer while it runs.
 */
#region Namespace

using SOLRELIO.Localization;
using DVT;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using Newtonsoft.Json.Linq;
using NLog;
using ProcessViz.Infrastructure;
using SciChart.Charting.Model.DataSeries;
using SciChart.Data.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Controls;
using Timer = System.Timers.Timer;

#endregion Namespace

namespace ProcessViz.Desktop
{
    /// <summary>
    /// View model for LaunchScreenView
    /// </summary>
    public partial class LaunchScreenVM : BaseViewModel
    {
        #region Assign New Unit

        /// <summary>
        /// Only variables that _VariableUnitMapping maps to an address are checked. If AuditTrail
        /// has rows for that address, both the variable and its "Avg" twin get the latest unit, and
        /// only the base name goes into UnitChange. _ChangeLogTable must already be filled by
        /// UnitConversion, since Select is called on it directly.
        /// </summary>
        private void CheckUnitConversionForVariable()
        {
            foreach (var variable in _Document.VariableNames)
            {
                if (_VariableUnitMapping != null && _VariableUnitMapping.MappingDictonary != null && _VariableUnitMapping.MappingDictonary.Keys.Contains(variable))
                {
                    _FoundRows = new DataRow[1000];
                    // _FoundRows is shared state that AssignNewUnits reads for both calls below.
                    // AssignNewUnits treats element 0 as the newest change, which relies on the
                    // DESC ordering of the AuditTrail query.
                    _FoundRows = _ChangeLogTable.Select($"Address = '{_VariableUnitMapping.MappingDictonary[variable]}'");

                    if (_FoundRows.Any())
                    {
                        AssignNewUnits(variable);
                        // The Avg name reuses the same _FoundRows, so it gets the same unit as the
                        // base variable.
                        AssignNewUnits(variable + "Avg");
                        UnitChange.Add(variable);
                    }

                }
            }
            // Clearing the flag means that later AssignNewUnits calls leave _Document.UnitLabels
            // alone until the flag is set true again.
            _IsNewUnitAssigned = false;
        }

        /// <summary>
        /// Runs the AuditTrail query on a thread-pool thread and stores the result in
        /// _ChangeLogTable. SQLite's datetime(...,'unixepoch') turns the stored seconds into text,
        /// and rows come newest first. If _Document is null, _ChangeLogTable keeps whatever it held
        /// before.
        /// </summary>
        private async Task UnitConversion()
        {
            await Task.Run(() =>
            {
                if (_Document != null)
                {
                    _ChangeLogTable = _Document.GetDataTable("SELECT datetime(DateTime,'unixepoch') as DateTime,Address,name,OldValue,Newvalue,unit,host FROM AuditTrail order by datetime DESC");
                }
            });
        }

        /// <summary>
        /// Works out the current unit for one variable from _FoundRows, in three steps. First it
        /// takes the NewValue of the latest change. Then it maps that unit code to a label through
        /// _UnitCodeMapping, and the label to a unit string through _UnitStringMapping. Both
        /// lookups go by value, taking the first matching key. If a mapping is null, the matching
        /// field keeps its value from the previous call.
        /// </summary>
        private void AssignNewUnits(string variableName)
        {
            if (!_FoundRows.Any()) return;

            // new unit can be assigned more than one time in 5700 history data
            // this code is specific to 5700 codes
            // this code gives the latest assign unit
            var unixTimeStamp = _FoundRows[0].ItemArray[0].ToString();
            // When several changes exist, the rows that share the newest timestamp are gathered,
            // and the last one among them wins. Example: rows (t2,A), (t2,B), (t1,C) give the list
            // [A,B], so the unit value is B.
            if (_FoundRows.Count() >= 2)
            {
                var myDataRowList = new List<DataRow>();
                var count = 0;
                foreach (var item in _FoundRows)
                {
                    if (item.ItemArray[0].ToString() == unixTimeStamp)
                    {
                        myDataRowList.Add(item);
                    }
                }
                count = myDataRowList.Count - 1;
                // The first row always matches its own timestamp, so myDataRowList holds at least
                // one row at this point.
                _UnitValue = myDataRowList.Count >= 1 ? myDataRowList[count]["NewValue"].ToString() : _FoundRows[0]["NewValue"].ToString();
            }
            else
            {
                _UnitValue = _FoundRows[0]["NewValue"].ToString();
            }

            if (_UnitCodeMapping != null && _UnitCodeMapping.MappingDictonary != null)
            {
                // A reverse lookup: it finds the first key whose value equals the NewValue text.
                // If none matches, FirstOrDefault gives a default pair, and its Key is the default
                // of the key type.
                _VariableUnitLabel = _UnitCodeMapping.MappingDictonary.FirstOrDefault(item => item.Value == _UnitValue).Key;
            }

            if (_UnitStringMapping != null && _UnitStringMapping.MappingDictonary != null)
            {
                _VariableUnit = _UnitStringMapping.MappingDictonary.FirstOrDefault(item => item.Value == _VariableUnitLabel).Key;
            }

            // UnitLabels is written only while _IsNewUnitAssigned is true, and only for names that
            // are already keys. An Avg name without its own entry is therefore left unchanged.
            if (_IsNewUnitAssigned && _Document != null && _Document.UnitLabels != null && _Document.UnitLabels.Keys.Contains(variableName))
            {
                _Document.UnitLabels[variableName] = _VariableUnit;
            }
        }

        #endregion

        #region Initialize chart


        /// <summary>
        /// Chooses the visible time window from the first non-empty time list, in the order fast,
        /// slow, totalizer, then flow history. When more than one section exists, the section's own
        /// min and max are used for fast and slow instead. If the chosen window has equal ends,
        /// processing is switched off and cancelled. Otherwise the window is also stored as the
        /// fixed zoom range. Afterwards the overall DateTimeMin/Max are widened from all four
        /// lists.
        /// </summary>
        private void InitializeChartVisibleRange()
        {
            if (_Document == null) return;

                if (_Document.FastDataTimeList != null && _Document.FastDataTimeList.Count > 0)
                {
                    // Getting Variable timestamp for specific section
                    if (_Document.SectionNameAndDateTimeTuple.Count > 1)
                    {
                        _Document.VisibleRangeMin = _Document.SectionDateTimeMin;
                        _Document.VisibleRangeMax = _Document.SectionDateTimeMax;
                    }
                    else
                    {
                        _Document.VisibleRangeMin = _Document.FastDataTimeList[0];
                        _Document.VisibleRangeMax = _Document.FastDataTimeList[_Document.FastDataTimeList.Count - 1];
                    }

                    // If min and max data time is same the set allow processing to false and cancell processing
                    if(_Document.VisibleRangeMax == _Document.VisibleRangeMin)
                    {
                        // Setting IsAllowProcessing to false also makes any running loader loop
                        // stop at its next row.
                        IsAllowProcessing = false;
                        CancelProcessing();
                        return;
                    }

                    // The fixed zoom range keeps the initial window, separate from
                    // VisibleRangeMin/Max.
                    _Document.FixedMinZoomRange = _Document.VisibleRangeMin;
                    _Document.FixedMaxZoomRange = _Document.VisibleRangeMax;
                }

                // Slow data is considered only when the fast list is null or empty, so fast data
                // takes precedence.
                if (_Document.FastDataTimeList == null || _Document.FastDataTimeList.Count == 0)
                {
                    if (_Document.SlowDataTimeList != null && _Document.SlowDataTimeList.Count > 0)
                    {
                        // Getting Variable timestamp for specific section
                        if (_Document.SectionNameAndDateTimeTuple.Count > 1)
                        {
                            _Document.VisibleRangeMin = _Document.SectionDateTimeMin;
                            _Document.VisibleRangeMax = _Document.SectionDateTimeMax;
                        }
                        else
                        {
                            _Document.VisibleRangeMin = _Document.SlowDataTimeList[0];
                            _Document.VisibleRangeMax = _Document.SlowDataTimeList[_Document.SlowDataTimeList.Count - 1];
                        }
                        
                        // If min and max data time is same the set allow processing to false and cancell processing
                        if (_Document.VisibleRangeMax == _Document.VisibleRangeMin)
                        {
                            IsAllowProcessing = false;
                            CancelProcessing();
                            return;
                        }

                        _Document.FixedMinZoomRange = _Document.VisibleRangeMin;
                        _Document.FixedMaxZoomRange = _Document.VisibleRangeMax;
                    }
                 }

                // Totalizer times are used only when both the fast and slow lists are null or
                // empty. Section bounds are not applied for this table.
                if (_Document.FastDataTimeList == null || _Document.FastDataTimeList.Count == 0)
                {
                    if (_Document.SlowDataTimeList == null || _Document.SlowDataTimeList.Count == 0)
                    {
                        if (_Document.TotalizerDataTimeList != null && _Document.TotalizerDataTimeList.Count > 0)
                        {

                            _Document.VisibleRangeMin = _Document.TotalizerDataTimeList[0];
                            _Document.VisibleRangeMax = _Document.TotalizerDataTimeList[_Document.TotalizerDataTimeList.Count - 1];
                     
                            // If min and max data time is same the set allow processing to false and cancell processing
                            if (_Document.VisibleRangeMax == _Document.VisibleRangeMin)
                            {
                                IsAllowProcessing = false;
                                CancelProcessing();
                                return;
                            }

                            _Document.FixedMinZoomRange = _Document.VisibleRangeMin;
                            _Document.FixedMaxZoomRange = _Document.VisibleRangeMax;
                        }
                    }

                 }


                if (_Document.FastDataTimeList == null || _Document.FastDataTimeList.Count == 0)
                {
                    if (_Document.SlowDataTimeList == null || _Document.SlowDataTimeList.Count == 0)
                    {
                        // This condition requires the totalizer list to be non-null and empty. A
                        // null totalizer list therefore leaves the flow-history branch unused
                        // here.
                        if (_Document.TotalizerDataTimeList != null && _Document.TotalizerDataTimeList.Count == 0)
                        {
                            if (_Document.FlowHistoryDataTimeList != null && _Document.FlowHistoryDataTimeList.Count > 0)
                            {
                            _Document.VisibleRangeMin = _Document.FlowHistoryDataTimeList[0];
                            _Document.VisibleRangeMax = _Document.FlowHistoryDataTimeList[_Document.FlowHistoryDataTimeList.Count - 1];

                                // If min and max data time is same the set allow processing to false and cancell processing
                                if (_Document.VisibleRangeMax == _Document.VisibleRangeMin)
                                {
                                    IsAllowProcessing = false;
                                    CancelProcessing();
                                    return;
                                }

                                _Document.FixedMinZoomRange = _Document.VisibleRangeMin;
                                _Document.FixedMaxZoomRange = _Document.VisibleRangeMax;
                            }
                        }
                    }
                }


                var listDateTime = new List<DateTime>();
                // All four lists are dereferenced without null checks, so each must be non-null by
                // this point. The loaders assign a new list to each before filling it. The overall
                // range is recomputed only if some list has at least two timestamps.
                if (_Document.SlowDataTimeList.Count > 1 || _Document.FastDataTimeList.Count > 1 || _Document.TotalizerDataTimeList.Count > 1 || _Document.FlowHistoryDataTimeList.Count > 1)
                {
                    // Merging and sorting all timestamps gives the earliest and latest time across
                    // every table. Example: slow [10:00, 10:05] and fast [09:58] sort to [09:58,
                    // 10:00, 10:05], so the overall range is 09:58 to 10:05.
                    listDateTime = _Document.SlowDataTimeList.Concat(_Document.FastDataTimeList).Concat(_Document.TotalizerDataTimeList).Concat(_Document.FlowHistoryDataTimeList).ToList();

                    try
                    {
                        listDateTime.Sort((a, b) => a.CompareTo(b));
                    }
                    catch (Exception ex)
                    {
                       log.Debug( ex.Message);
                    }

                    // Getting Variable timestamp for specific section
                    if (_Document.SectionNameAndDateTimeTuple.Count > 1)
                    {
                        _Document.DateTimeMin = _Document.SectionDateTimeMin;
                        _Document.DateTimeMax = _Document.SectionDateTimeMax;
                    }
                    else
                    {

                        _Document.DateTimeMin = Convert.ToDateTime(listDateTime[0]);
                        _Document.DateTimeMax = Convert.ToDateTime(listDateTime[listDateTime.Count - 1]);
                    }
                   
                    // Widening DateTimeMax, and DateTimeMin below, keeps the visible window inside
                    // the overall range.
                    if (_Document.VisibleRangeMax > _Document.DateTimeMax)
                    {
                        _Document.DateTimeMax = _Document.VisibleRangeMax;
                    }
                }

                // This check runs even when the merge above was skipped. In that case it compares
                // against the DateTimeMin left from earlier.
                if (_Document.VisibleRangeMin < _Document.DateTimeMin)
                {
                    _Document.DateTimeMin = _Document.VisibleRangeMin;
                }
            

            // Releases spare list capacity once the lists have been filled.
            _Document.SlowDataTimeList?.TrimExcess();
            _Document.FastDataTimeList?.TrimExcess();
            _Document.TotalizerDataTimeList?.TrimExcess();

            listDateTime?.Clear();
            listDateTime = null;
        }

        #endregion

        #region Plot Graphs

        #region Slow Data

        /// <summary>
        /// Creating slow dataset from the document
        /// </summary>
        private void CreateSlowDataSet()
        {
            // Starts a fresh SlowDataTimeList and queries only the four average columns the table
            // actually has, so the SQL never names a missing column.
            _Document.CreateColumnNames("SlowData");
            _Document.SlowDataTimeList = new List<DateTime>();

            var queryVariable = new List<string>();
            var slowDataVariables = new String[] { "MassFlowRateAvg", "TemperatureAvg", "DensityAvg", "DriveGainAvg" };
            foreach (var variables in slowDataVariables.Where(variables => _Document.IsColumnExisits(variables)))
            {
                queryVariable.Add(variables);
            }

            SlowQueryDataSet(queryVariable);
        }


        /// <summary>
        /// Query slow data table and create dataset
        /// </summary>
        /// <param name="queryVariable"> string containing variable</param>
        private void SlowQueryDataSet(List<string> queryVariable)
        {
            // Fetches one row per distinct timestamp, ordered by time. For a timestamp that
            // repeats, SQLite takes the other columns from one row of its group. With no matching
            // columns, only the timestamps are read.
            using (var cmd = new SQLiteCommand(queryVariable.Count > 0 ? $"SELECT DISTINCT datetime(DateTime,'unixepoch') as DateTime,{string.Join(",", queryVariable)} FROM slowdata GROUP BY datetime order by datetime" : "SELECT distinct datetime(DateTime,'unixepoch') as DateTime FROM SlowData ORDER BY DateTime", _Document.dbConnection))
            {
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A return here exits the whole method. The progress event at the end is
                        // then not published for this table.
                        if (!IsAllowProcessing) return;

                        //Busy Content
                        BusyText = _ResourceProvider.GetString("PlotSlowData");

                        // A failed parse leaves currentDate at default(DateTime), and that row is
                        // dropped a few lines below.
                        DateTime.TryParse(reader["DateTime"].ToString(), out DateTime currentDate);

                        // With more than one section and no section-tab click, a row is kept only
                        // if it lies between DateTimeMin and DateTimeMax. If SlowData has an entry
                        // in _KeyValuePairs, the row's timestamp must also be listed there.
                        if (_Document.SectionNameAndDateTimeTuple.Count > 1 && !_Document.SectionTabClick && (currentDate < _Document.DateTimeMin || currentDate > _Document.DateTimeMax || (_Document._KeyValuePairs.ContainsKey("SlowData") && !_Document._KeyValuePairs["SlowData"].Contains(currentDate))))
                        {
                            continue;
                        }

                        if (currentDate == default(DateTime) || currentDate == DateTime.MaxValue) continue;

                        // The timestamp is recorded before its values are checked, so rows whose
                        // values are all empty still count in the time list.
                        _Document.SlowDataTimeList.Add(currentDate);
                        var currentValue = 0.0;

                        // The loop below always walks all four average names, even ones missing
                        // from the query. A missing column reads as null, which adds no point, but
                        // it can still get gap markers. So DataSetCollection must hold a series
                        // for each of the four names.
                        var derivedVariables = new[] { "MassFlowRateAvg", "TemperatureAvg", "DensityAvg", "DriveGainAvg" };

                        var nameValues = reader.GetValues();
                        if (nameValues.Count <= 0)
                        {
                            _PreviusSlowDateTime = currentDate;
                            continue;
                        }

                        foreach (var variable in derivedVariables)
                        {
                            var value = nameValues.Get(variable);
                            CheckValueISStringOrNan(value, variable);

                            // A gap is assumed when an average gap is known (nonzero) and
                            // CheckValueContainsGapInSeries returns false for the interval since
                            // the previous row. The variable is then flagged as missing data, and
                            // nine NaN points are spread evenly between the two times to break the
                            // plotted line. Example: previous 10:00:00, current 10:01:40 gives 100
                            // s / 10 = 10 s steps, so NaNs go at 10:00:10 through 10:01:30.
                            if (_AverageGapInFile.AverageGapinSlowData != 0 && !_AverageGapInFile.CheckValueContainsGapInSeries(currentDate, "slowdata", _PreviusSlowDateTime, _AverageGapInFile.AverageGapinSlowData))
                            {
                                if (!_Document.MissingData.Contains(variable))
                                {
                                    _Document.MissingData.Add(variable);
                                }
                                var ticks = (currentDate - _PreviusSlowDateTime).TotalSeconds/10;
                                for (int l = 0; l < 9; l++)
                                {
                                    var dt = _PreviusSlowDateTime.AddSeconds(ticks * (l + 1));
                                    DataVizDataSet.Instance.DataSetCollection[variable].Append(dt, double.Parse("NaN", CultureInfo.InvariantCulture));
                                }
                            }
                            // the row's own value, after the gap markers if there was a gap
                            {
                                if (!string.IsNullOrEmpty(value))
                                {
                                    // Splitting on "Avg" gives the base name, for example
                                    // "MassFlowRateAvg" becomes "MassFlowRate". UnitChange stores
                                    // base names, so both forms are checked below.
                                    var strArray = variable.Split(new[]
                                    {
                                        "Avg"
                                    }, StringSplitOptions.RemoveEmptyEntries);
                                    if (value.ToLower() == "nan")
                                    {
                                        // Any letter case of "nan" becomes a NaN point.
                                        currentValue = double.Parse("NaN", CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        // Text containing a comma is parsed with the formatter
                                        // from AssignFormatterForChangedLocale. If TryParse fails,
                                        // currVal is 0, so unparsable text is plotted as 0.
                                        double.TryParse(value, NumberStyles.Any, value.Contains(",") ? AssignFormatter.AssignFormatterForChangedLocale() : _AssignFormatter, out var currVal);
                                        currentValue = currVal;
                                    }

                                    if (UnitChange.Contains(strArray[0]) || UnitChange.Contains(variable))
                                    {
                                        DataVizDataSet.Instance.DataSetCollection[variable].Append(currentDate, _UnitBasedConversion.ConvertOlderToNewerUnitValue(variable, currentValue));
                                    }
                                    else
                                    {
                                        DataVizDataSet.Instance.DataSetCollection[variable].Append(currentDate, currentValue);
                                    }

                                }
                            }
                        }
                        // The previous-time marker is advanced for every kept row, so the next gap
                        // check measures from this timestamp.
                        _PreviusSlowDateTime = currentDate;
                    }
                }

                //llLoad has been excuted on execution of this command,update progress of the load
                _EventAggregator.GetEvent<UpdateProgressOfTrendLoading>().Publish(true);
            }
        }

        /// <summary>
        /// Adds one to the progress value, and wraps from 75 back to 66, so repeated calls cycle
        /// between 66 and 74. Elapsed time is rounded up to whole seconds. Example: 125.3 s becomes
        /// 126, shown as "2 Minutes 6 Seconds".
        /// </summary>
        public void UpdateProgressBarOfTrendData()
        {
            ProcessEndingTime = DateTime.Now;
            ProgressValue = ProgressValue + 1;
            if (ProgressValue > 74)
            {
                ProgressValue = 66;
            }
            ProgressString = $"{ProgressValue:F0}";
            var totalTime = Math.Ceiling((ProcessEndingTime - ProcessStaringTime).TotalSeconds);
            var minutes = Math.Truncate(totalTime / 60);
            EllapsedTime = minutes > 0 ? $"{minutes} Minutes {totalTime % 60} Seconds" : $"{totalTime % 60} Seconds";
        }
        /// <summary>
        /// Creating process history dataset from the document
        /// </summary>
        private void CreateProcessHistoryDataSet()
        {
            // Adds a DateTime index so the grouped, ordered query runs faster. Because of "if not
            // exists", later loads skip the index creation.
            _Document.CreateColumnNames("ProLinkData");

            using (var cmd = new SQLiteCommand(_Document.dbConnection))
            {
                cmd.CommandText = "CREATE INDEX if not exists prolink_index ON ProLinkData(DateTime)";
                cmd.ExecuteNonQuery();
            }

            // 5700 files get a fixed busy text. Other documents show their name, cut to 25
            // characters plus ". ." when longer than 30, with leading and trailing dashes and
            // spaces trimmed.
            BusyText = _Document.Is5700File ?
                _ResourceProvider.GetString("PlotFlowHistoryData") :
                $"{_ResourceProvider.GetString("Plotting")} {(_Document.DocumentName.Length <= 30 ? _Document.DocumentName : _Document.DocumentName.Substring(0, 25) + ". .")?.Trim(new[] { '-', ' ' })} {_ResourceProvider.GetString("VariablesOnGraph")}";

            _Document.FlowHistoryDataTimeList = new List<DateTime>();
            // Only existing columns are passed on, so the query never names a missing column.
            var processHistoryVariable = new List<string>() { "FlowRangeValue", "MultiphaseflowValue" }.Where(item => _Document.IsColumnExisits(item)).ToList();

            FlowHistoryQueryDataSet(processHistoryVariable);
        }

        #endregion

        #region Totalizer

        /// <summary>
        /// Creating totalizer dataset from the document
        /// </summary>
        private void CreateTotalizerDataSet()
        {
            // Same preparation as for flow history: a column list, a DateTime index, a busy text
            // and a fresh time list.
            _Document.CreateColumnNames("TotalizerData");
            using (var cmd = new SQLiteCommand(_Document.dbConnection))
            {
                cmd.CommandText = "CREATE INDEX if not exists totalizer_index ON TotalizerData(DateTime)";
                cmd.ExecuteNonQuery();
            }

            BusyText = _Document.Is5700File ?
                _ResourceProvider.GetString("PlotTotalizerData") :
                $"{_ResourceProvider.GetString("Plotting")} {(_Document.DocumentName.Length <= 30 ? _Document.DocumentName : _Document.DocumentName.Substring(0, 25) + ". .")?.Trim(new[] { '-', ' ' })} {_ResourceProvider.GetString("VariablesOnGraph")}";

            _Document.TotalizerDataTimeList = new List<DateTime>();
            var queryVariable = new string[] { "MassFwdTotalTotHist", "VolFwdTotalTotHist" }.Where(item => _Document.IsColumnExisits(item)).ToList();

            TotalizerQueryDataSet(queryVariable);
        }


        /// <summary>
        /// Query totalizer table and create dataset
        /// </summary>
        /// <param name="queryVariable">string containing variable</param>
        private void TotalizerQueryDataSet(List<string> queryVariable)
        {
            if (_Document == null || _Document.dbConnection == null) return;
            // With no columns to query, the SQL has no ORDER BY clause, so row order is left to
            // SQLite.
            using (var cmd = new SQLiteCommand(queryVariable.Count > 0 ? $"SELECT DISTINCT datetime(DateTime,'unixepoch') as DateTime,{string.Join(",", queryVariable)}  FROM totalizerdata GROUP BY datetime order by datetime" : "SELECT DISTINCT datetime(DateTime,'unixepoch') as DateTime FROM totalizerdata  GROUP BY datetime", _Document.dbConnection))
            {
                try
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A return inside the reader loop skips the progress event published
                            // after the catch.
                            if (!IsAllowProcessing) return;

                            DateTime.TryParse(reader["DateTime"].ToString(), out DateTime currentDate);

                            // Unlike slow data, totalizer rows are filtered only by the
                            // TotalizerData timestamp set, not by DateTimeMin/Max.
                            if (_Document.SectionNameAndDateTimeTuple.Count > 1 && !_Document.SectionTabClick && _Document._KeyValuePairs.ContainsKey("TotalizerData") && !_Document._KeyValuePairs["TotalizerData"].Contains(currentDate))
                            {
                                continue;
                            }

                            if (currentDate == default(DateTime) || currentDate == DateTime.MaxValue) continue;

                            _Document.TotalizerDataTimeList.Add(currentDate);

                            var nameValues = reader.GetValues();
                            if (nameValues.Count <= 0)
                            {
                                _PreviousTotalizerDateTime = currentDate;
                                continue;
                            }
                            foreach (var variable in queryVariable)
                            {
                                var value = nameValues.Get(variable);

                                CheckValueISStringOrNan(value, variable);

                                // Gap marking here uses four NaN points at fifths of the interval.
                                // Example: previous 10:00:00, current 10:00:50 gives 10 s steps,
                                // so NaNs go at :10, :20, :30 and :40. The row's own value is then
                                // appended after them.
                                if (_AverageGapInFile.AverageGapInTotalizerData != 0 && !_AverageGapInFile.CheckValueContainsGapInSeries(currentDate, "totalizerdata", _PreviousTotalizerDateTime, _AverageGapInFile.AverageGapInTotalizerData))
                                {
                                    if (!_Document.MissingData.Contains(variable))
                                    {
                                        _Document.MissingData.Add(variable);
                                    }
                                    var ticks = (currentDate - _PreviousTotalizerDateTime).TotalSeconds / 5;
                                    for (int l = 0; l < 4; l++)
                                    {
                                        var dt = _PreviousTotalizerDateTime.AddSeconds(ticks * (l + 1));
                                        DataVizDataSet.Instance.DataSetCollection[variable].Append(dt, double.Parse("NaN", CultureInfo.InvariantCulture));
                                    }
                                    if (!string.IsNullOrEmpty(value))
                                        AddValueToDataseries(currentDate, variable, value);
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(value)) continue;
                                    AddValueToDataseries(currentDate, variable, value);
                                }
                            }

                            _PreviousTotalizerDateTime = currentDate;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A query or parse failure ends the loop; it is logged at debug level, and the
                    // progress event is still published.
                    log.Debug("LaunchScreenVM : IsValid5700File " + ex.Message);
                }
                //llLoad has been excuted on execution of this command,update progress of the load
                _EventAggregator.GetEvent<UpdateProgressOfTrendLoading>().Publish(true);
            }
        }

        #endregion

        #region Flow History


        /// <summary>
        /// Query flow history table and create dataset
        /// </summary>
        /// <param name="queryVariable">string containing variable</param>
        private void FlowHistoryQueryDataSet(List<string> queryVariable)
        {
            // The WHERE clause keeps only rows whose first queried column is non-null and not
            // blank after trimming. Rows that have only the second value are therefore never read.
            if (_Document == null || _Document.dbConnection == null) return;
            using (var cmd = new SQLiteCommand(queryVariable.Count > 0 ? $"SELECT DISTINCT datetime(DateTime,'unixepoch') as DateTime,{string.Join(",", queryVariable)}  FROM ProLinkData where {queryVariable[0]} IS NOT NULL and TRIM({queryVariable[0]}) <> ''  GROUP BY datetime order by datetime" : "SELECT DISTINCT datetime(DateTime,'unixepoch') as DateTime FROM ProLinkData  GROUP BY datetime", _Document.dbConnection))
            {
                try
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (!IsAllowProcessing) return;

                            DateTime.TryParse(reader["DateTime"].ToString(), out DateTime currentDate);

                            // This section filter does not look at SectionTabClick, unlike the
                            // other loaders.
                            if (_Document.SectionNameAndDateTimeTuple.Count > 1 && _Document._KeyValuePairs.ContainsKey("ProLinkData") && !_Document._KeyValuePairs["ProLinkData"].Contains(currentDate))
                            {
                                continue;
                            }

                            if (currentDate == default(DateTime) || currentDate == DateTime.MaxValue) continue;

                            _Document.FlowHistoryDataTimeList.Add(currentDate);

                            var nameValues = reader.GetValues();
                            // No gap markers are added for flow history, and no previous timestamp
                            // is tracked.
                            if (nameValues.Count <= 0) continue;
                            // Both names are always tried, whatever was queried. A column not in
                            // the query reads as null and is skipped.
                            foreach (var variable in new List<string>() { "FlowRangeValue", "MultiphaseflowValue" })
                            {
                                var value = nameValues.Get(variable);

                                CheckValueISStringOrNan(value, variable);

                                if (string.IsNullOrEmpty(value)) continue;
                                AddValueToDataseries(currentDate, variable, value);
                            }
                        }
                    }
                }

                catch (Exception ex)
                {
                    log.Debug("LaunchScreenVM : IsValid5700File " + ex.Message);
                }
                //llLoad has been excuted on execution of this command,update progress of the load
                _EventAggregator.GetEvent<UpdateProgressOfTrendLoading>().Publish(true);
            }
        }

        #endregion

        #region Fast Data


        /// <summary>
        /// Creating fast dataset from the document
        /// </summary>
        private void CreateFastDataSet()
        {
            // Prepares the FastData table and then loads it. For a valid trend file, every
            // document variable gets an empty series, and all of them are queried. Otherwise only
            // the four base process columns that exist are queried.
            _Document.CreateColumnNames("FastData");

            using (var cmd = new SQLiteCommand(_Document.dbConnection))
            {
                cmd.CommandText = "CREATE INDEX if not exists fast_index ON FastData(DateTime)";
                cmd.ExecuteNonQuery();
            }

            BusyText = _Document.Is5700File ?
                _ResourceProvider.GetString("PlotFastData") :
                $"{_ResourceProvider.GetString("Plotting")} {(_Document.DocumentName.Length <= 30 ? _Document.DocumentName : _Document.DocumentName.Substring(0, 25) + ". .")?.Trim(new[] { '-', ' ' })} {_ResourceProvider.GetString("VariablesOnGraph")}";

            _Document.FastDataTimeList = new List<DateTime>();
            if (_Document.IsValidTrendFile)
            {
                var queryVariable = _Document.VariableNames;
                for (int i = 0; i < queryVariable.Count; i++)
                {
                    //Add dataseries to document dictionary for further use
                    var dataset = DataVizDataSet.Instance;
                    var dataSeries = new XyDataSeries<DateTime, double>(0)
                    {
                        SeriesName = queryVariable[i]
                    };
                    IDataSeries<DateTime, double> ds = dataSeries;
                    // Unsorted data is accepted, so points appended out of time order are still
                    // taken.
                    ds.AcceptsUnsortedData = true;
                    // TryAdd leaves an existing series under the same name in place, so points
                    // from an earlier load stay in it.
                    dataset.DataSetCollection.TryAdd(queryVariable[i], ds);
                }

                FastQueryDataSet(queryVariable);
            }
            else
            {
                var queryVariable = new List<string>() { "MassFlowRate", "Temperature", "Density", "DriveGain" }.Where(item => _Document.IsColumnExisits(item)).ToList();
                FastQueryDataSet(queryVariable);
            }
        }

        /// <summary>
        /// Raised on a thread-pool thread every 10 s while the fast query runs, so progress keeps
        /// moving during long reads.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            //llLoad has been excuted on execution of this command,update progress of the load
            _EventAggregator.GetEvent<UpdateProgressOfTrendLoading>().Publish(true);
        }

        /// <summary>
        /// Query fast data table and create dataset
        /// </summary>
        /// <param name="queryVariable">string containing variables</param>
        private void FastQueryDataSet(List<string> queryVariable)
        {
            if (_Document == null || _Document.dbConnection == null) return;
            // The timer is created for each call and torn down at the end, and the _Timer field
            // holds it meanwhile.
            _Timer = new System.Timers.Timer(10000);
            _Timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
            _Timer.AutoReset = true;
            _Timer.Enabled = true;
            using (var cmd = new SQLiteCommand(queryVariable.Count > 0 ? $"SELECT DISTINCT datetime(DateTime,'unixepoch') as DateTime,{string.Join(",", queryVariable)}  FROM fastdata GROUP BY datetime order by datetime" : "SELECT DISTINCT datetime(DateTime,'unixepoch') as DateTime FROM fastdata  GROUP BY datetime", _Document.dbConnection))
            {
                try
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        
                        while (reader.Read())
                        {
                            // Here the loop uses break instead of return, so the timer cleanup and
                            // the final progress event still run.
                            if (!IsAllowProcessing) break;

                            DateTime.TryParse(reader["DateTime"].ToString(), out DateTime currentDate);
                            // With more than one section and no section-tab click, rows must
                            // appear in FastData's timestamp set. If FastData has no entry in
                            // _KeyValuePairs at all, loading stops, and no fast rows are added.
                            if (_Document.SectionNameAndDateTimeTuple.Count > 1 && !_Document.SectionTabClick)
                            {
                                if (_Document._KeyValuePairs.ContainsKey("FastData"))
                                {
                                    if (!_Document._KeyValuePairs["FastData"].Contains(currentDate))
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }

                            if (currentDate == default(DateTime) || currentDate == DateTime.MaxValue) continue;

                            _Document.FastDataTimeList.Add(currentDate);

                            var nameValues = reader.GetValues();
                            if (nameValues.Count <= 0)
                            {
                                _PreviousFastDateTime = currentDate;
                                continue;
                            }

                            //CGMS-70806, If the selected file is valid trend file, no matter it is FlowHistory or regular trend,
                            //we should plot all the properties whether or not they are exist.
                            if (_Document.IsValidTrendFile)
                            {
                                foreach (var variable in queryVariable)
                                {
                                    var value = nameValues.Get(variable);
                                    CheckValueISStringOrNan(value, variable);

                                    if (string.IsNullOrEmpty(value)) continue;
                                    AddValueToDataseries(currentDate, variable, value);
                                }
                                _PreviousFastDateTime = currentDate;
                                continue;
                            }
                            foreach (var variable in new string[] { "MassFlowRate", "Temperature", "Density", "DriveGain" })
                            {
                                var value = nameValues.Get(variable);
                                CheckValueISStringOrNan(value, variable);

                                // Gap markers are also left out for ProLink flow-history files.
                                // Otherwise it uses the same four-point NaN fill as totalizer
                                // data.
                                if (_AverageGapInFile.AverageGapInFastData != 0 && !_AverageGapInFile.CheckValueContainsGapInSeries(currentDate, "fastdata", _PreviousFastDateTime, _AverageGapInFile.AverageGapInFastData) && !_IsValidProLinkFlowHistoryFile)
                                {
                                    if (!_Document.MissingData.Contains(variable))
                                    {
                                        _Document.MissingData.Add(variable);
                                    }
                                    var ticks = (currentDate - _PreviousFastDateTime).TotalSeconds/5;
                                    for (int l = 0; l < 4; l++)
                                    {
                                        var dt = _PreviousFastDateTime.AddSeconds(ticks * (l + 1));
                                        DataVizDataSet.Instance.DataSetCollection[variable].Append(dt, double.Parse("NaN", CultureInfo.InvariantCulture));
                                    }
                                    if (!string.IsNullOrEmpty(value))
                                        AddValueToDataseries(currentDate, variable, value);
                                }
                                else
                                {
                                    //Workbench is adding ',' in "UD Data Test AQ#001.txt" (Bug CGMS-14079)
                                    if (string.IsNullOrEmpty(value)) continue;
                                    AddValueToDataseries(currentDate, variable, value);
                                }
                            }

                            _PreviousFastDateTime = currentDate;
                        }
                    }
                }
                            
                catch (Exception ex)
                { 
                    // Fast-data failures are logged at error level, with the full exception.
                    log.Error("LaunchScreenVM : IsValid5700File " + ex);
                }
            }
            //llLoad has been excuted on execution of this command,update progress of the load
            _Timer.Elapsed -= new ElapsedEventHandler(Timer_Elapsed);
            _Timer.Stop();
            _Timer.Dispose();
            _Timer = null;
            _EventAggregator.GetEvent<UpdateProgressOfTrendLoading>().Publish(true);
        }
        /// <summary>
        /// Add time and variable value to dataseries
        /// </summary>
        /// <param name="dateTime">timestamp</param>
        /// <param name="defaultVariable">variable</param>
        /// <param name="strValue">value</param>
        private void AddValueToDataseries(DateTime dateTime, string defaultVariable, string strValue)
        {
            // Turns one text value into a point on the named series. Null is ignored, and any
            // letter case of "nan" becomes NaN. Other text is parsed, and a failed parse gives 0.
            // The series for defaultVariable must already exist in DataSetCollection.
            double currentValue;

            if (strValue == null) return;
            
                if (strValue.ToLower() == "nan")
                {
                    currentValue = double.Parse("NaN", CultureInfo.InvariantCulture);
                }
                else
                {
                    double.TryParse(strValue, NumberStyles.Any, strValue.Contains(",") ? AssignFormatter.AssignFormatterForChangedLocale() : _AssignFormatter, out var currVal);
                    currentValue = currVal;
                }

                // Only the exact name is checked here, with no Avg stripping, so UnitChange must
                // contain that same name for the value to be converted.
                if (UnitChange.Contains(defaultVariable))
                {
                    DataVizDataSet.Instance.DataSetCollection[defaultVariable].Append(dateTime, _UnitBasedConversion.ConvertOlderToNewerUnitValue(defaultVariable, currentValue));
                }
                else
                {
                    DataVizDataSet.Instance.DataSetCollection[defaultVariable].Append(dateTime, currentValue);
                }
            
        }
        #endregion

        /// <summary>
        /// Records which variables have empty values (MissingData) and which have NaN values
        /// (NanData); each name is added to a list once. Null and other text leave both lists
        /// unchanged. Mixed spellings such as "nAN" are not recorded, but AddValueToDataseries
        /// still parses them as NaN.
        /// </summary>
        private void CheckValueISStringOrNan(string value,string variable)
        {

            switch (value)
            {
                case "":
                    if (!_Document.MissingData.Contains(variable))
                    {
                        _Document.MissingData.Add(variable);
                    }

                    break;
                case "NaN":
                case "NAN":
                case "nan":
                case "Nan":
                    if (!_Document.NanData.Contains(variable))
                    {
                        _Document.NanData.Add(variable);
                    }

                    break;
            }


        }

        #endregion
    }
}
