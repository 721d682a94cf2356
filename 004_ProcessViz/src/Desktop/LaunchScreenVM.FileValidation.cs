/*
 * Works out which kind of log export a file is by reading its name and its first non-empty line,
 * and records the answer as flags on the shared Document and on fields of this view model. It then
 * loads the Document's tables into chart data series. InitalizeDataTable has to run first, because
 * it creates the Document in a child container and opens its database connection; every check and
 * loader after it reads and writes that same instance. The format checks overlap and depend on
 * order: several set or clear the same Document flags (Is5700File, IsAggregateDataFile,
 * IsModComFile), and IsValid5700File calls the totalizer and historian checks as part of its
 * file-name test. Once IsValidDataSetAvailable finds rows, InitializeDataSeries builds the series
 * on a worker thread, fills the alarm and audit tables for the loaded time range and opens the
 * workspace.
 */
using DVT;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using NLog;
using ProcessViz.Infrastructure;
using Newtonsoft.Json;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Path = System.IO.Path;

namespace ProcessViz.Desktop
{
    public partial class LaunchScreenVM : BaseViewModel
    {
        /// <summary>
        /// Reads lines until the first non-empty one, classifies the file from that line alone,
        /// then stops. The out value and the return value are the same flag. It becomes true as
        /// soon as such a line is read, whatever the classification, and stays false for an empty
        /// file or when opening throws. FileShare.ReadWrite lets the file be read while another
        /// process still holds it open for writing.
        /// </summary>
        private bool IsFastOrSlowDataFile(string filePath, out bool isAggregateData)
        {
            isAggregateData = false;

            // The three type flags are cleared first so an earlier file's result cannot carry into
            // this one; _IsHistorianDataLogFile is not cleared here, and this method only ever
            // sets it.
            _IsSlowDataFile = false;
            _IsFastDataFile = false;
            _IsTotalizerFile = false;
            try
            {
                using (var reader = new StreamReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    while (reader.Peek() != -1)
                    {
                        var readLine = reader.ReadLine();
                        if (!string.IsNullOrEmpty(readLine) && readLine.Length != 0)
                        {
                            string[] columns;
                            // Tab-separated lines are treated as quoted fields joined by
                            // quote-tab-quote. Splitting on that separator leaves a leading quote
                            // on the first field and a trailing one on the last, so "S"<tab>"x"
                            // gives "S and x" before the first field is trimmed to S.
                            if (readLine.Contains("\t"))
                            {

                                columns = readLine.Split(new[] { "\"\t\"" }, StringSplitOptions.None);
                                if (columns.Length > 1)
                                {
                                    columns[0] = columns[0].TrimStart('"');
                                }
                            }
                            else
                            {
                                columns = readLine.Split(',');
                            }
                            // Split always returns at least one element, so this test holds for
                            // every line that reaches it.
                            if (columns.Any())
                            {
                                // A first field starting with S adds one to the document's
                                // slow-file tally on every call that sees it. A first field
                                // starting with F marks a fast file unless it is a FlowHistory
                                // export title: "FlowHistory Export" starts with F but is
                                // excluded.
                                if (columns[0].Trim().StartsWith("S"))
                                {
                                    _Document.SlowDataFileCount++;
                                    _IsSlowDataFile = true;
                                }
                                else
                                {
                                    if (columns[0].Trim().StartsWith("F") && !columns[0].ToLower().Contains("flowhistory export"))
                                        _IsFastDataFile = true;
                                }
                                // The tag: test ignores case, but the totalizer column names must
                                // match case exactly. A tag: header that names none of them leaves
                                // _IsTotalizerFile false, and the historian test is only tried on
                                // lines without tag:.
                                if (readLine.ToLower().Contains("tag:"))
                                {
                                    if (readLine.Contains("Fwd Inv") || readLine.Contains("Fwd Total") || readLine.Contains("Abs Tota") || readLine.Contains("Abs Total") || readLine.Contains("Bidir To") || readLine.Contains("Bidir Tota") || readLine.Contains("Bidir Total") || readLine.Contains("Bidir Tot") || readLine.Contains("Fwd Tot") || readLine.Contains("Abs Inv") || readLine.Contains("Bidir In") || readLine.Contains("Bidir Inv") || readLine.Contains("Rev Inv"))
                                        _IsTotalizerFile = true;
                                }
                                else if (readLine.ToLower().Contains("flowhistory export") || readLine.Contains("Flow Range Value") || readLine.Contains("Multiphase flow Value"))
                                {
                                    _IsHistorianDataLogFile = true;
                                    _Document.IsHistorianDataLogFile = true;
                                }

                            }
                            // Reached for the first non-empty line no matter which branch matched,
                            // so the loop never looks past it.
                            isAggregateData = true;
                            break;
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the method then returns whatever isAggregateData
                // held, which is false when the failure came before the first non-empty line was
                // classified.
                this.log.Debug("LaunchScreenVM : IsFastOrSlowDataFile " + ex.Message);
            }
            return isAggregateData;
        }


        /// <summary>
        /// Prepares a fresh working session. It refreshes the recent-project list, creates a child
        /// container holding a Document, gives the Document a temporary folder, opens its database
        /// connection and finally sets IsDataSetInitialized. The other members here read _Document
        /// and _AverageGapInFile, so they depend on this having run.
        /// </summary>
        public void InitalizeDataTable()
        {
            _ProcessingStartTime = DateTime.Now;
            RecentOpenProjects.Clear();
            // Recent paths whose file no longer exists are dropped. Tuple compares by value, so a
            // path listed twice is added only once; each entry pairs the bare file name with the
            // full path.
            this._RegistryPersister.RecentFiles(9).ForEach(delegate (string path)
            {
                if (File.Exists(path) && !RecentOpenProjects.Contains(new Tuple<string, string>(System.IO.Path.GetFileName(path), path)))
                {
                    RecentOpenProjects.Add(new Tuple<string, string>(System.IO.Path.GetFileName(path), path));
                }
            });
            // The Document is resolved from a new child container and then registered back into it
            // under the same name with a container-controlled lifetime, so later resolves of
            // "Document" from this child container return this same instance.
            _ChildContainer = _Container.CreateChildContainer();

            _Document = _ChildContainer.Resolve<Document>("Document");
            _Document.ResourseProvider = _ResourceProvider;
            _Document.DBConnectionClose();
            _ChildContainer.RegisterInstance("Document", _Document, new ContainerControlledLifetimeManager());
            // AverageGapInFile is resolved from the parent container rather than the new child
            // container, and receives the same resource provider as the Document.
            _AverageGapInFile = _Container.Resolve<AverageGapInFile>("AverageGapInFile");
            _AverageGapInFile.ResourceProvider = _ResourceProvider;
            _Document.TemporaryFolderPath = SpecialDirectory.CreatTempFolder();
            _Document.EstablishDBConnection();
            IsDataSetInitialized = true;
        }

        private void IntializeAboutInfoToolTip()
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            Version version = assembly.GetName().Version;
            var copyright = ((AssemblyCopyrightAttribute)assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true)[0]).Copyright;
            string versionTemp = string.Format("{0}: {1}.{2}", _ResourceProvider.GetString("Version"), version.Major, version.Minor);
            string buildTemp = string.Format(" {0} {1} {2} {3}", _ResourceProvider.GetString("BuildNo"), version.Build, _ResourceProvider.GetString("Revision"), version.Revision);
            AboutInfoToolTip = versionTemp + buildTemp + Environment.NewLine + copyright;
        }


        /// <summary>
        /// checks any data is available to display
        /// </summary>
        private bool IsValidDataSetAvailable()
        {
            // With no Document the method returns false and changes nothing.
            if (_Document != null)
            {
                _MaxCount = 0;
                _RemaningCount = 0;
                _StartingCount = true;

                FilesRemaining = _ResourceProvider.GetString("Calculating");
                _Progress = 0;
                // The four row counts are stored on the Document, and InitializeDataSeries later
                // uses them to decide which data sets to build. GetColumnName runs on every check,
                // so InitializeDataSeries only calls it again when VariableNames is still empty.
                _Document.FastDataRowCount = _Document.GetRowCount("SELECT COUNT (*) FROM FastData");
                _Document.SlowDataRowCount = _Document.GetRowCount("SELECT COUNT (*) FROM SlowData");
                _Document.TotalizerDataRowCount = _Document.GetRowCount("SELECT COUNT (*) FROM TotalizerData");
                _Document.ProLinkDataRowCount = _Document.GetRowCount("SELECT COUNT (*) FROM ProLinkData");

                _Document.GetColumnName();

                // When all four tables are empty, processing is disallowed, paste loading is
                // marked complete and DisplayMessage(false) is called before returning false.
                if (_Document.FastDataRowCount == 0 && _Document.SlowDataRowCount == 0 && _Document.TotalizerDataRowCount == 0 && _Document.ProLinkDataRowCount == 0)
                {
                    IsAllowProcessing = false;
                    IsPasteFileLoadingComplete = true;
                    IsProcessing = false;
                    DisplayMessage(false);
                    return false;
                }
                // One positive count is enough: 0 fast, 120 slow, 0 totalizer and 0 ProLink rows
                // returns true. The lines after this block run only when no count is positive and
                // yet not all of them are zero.
                if (_Document.FastDataRowCount > 0 || _Document.SlowDataRowCount > 0 || _Document.ProLinkDataRowCount > 0 || _Document.TotalizerDataRowCount > 0)
                {
                    return true;
                }
                IsProcessing = false;
            }
            return false;
        }

        /// <summary>
        /// Scans a .csv file until a non-empty line contains DataLog Export, Status Reports or
        /// Notes. Unlike the other checks here, it does not stop at the first non-empty line, so a
        /// match anywhere in the file qualifies. A match also clears Is5700File and
        /// IsAggregateDataFile on the Document. If the matching line also contains Date or Time,
        /// the legacy flag is set, and this method never clears that flag.
        /// </summary>
        private bool IsValidProLinkFile(string filePath)
        {
            // The current IsProcessing value is published before any file access, so subscribers
            // receive it even when the file is rejected.
            _EventAggregator.GetEvent<UpdateIsprocessing>().Publish(IsProcessing);
            bool isValidProLinkLog = false;
            FileStream fileStream = null;
            try
            {
                // Only a name ending in .csv, in any letter case, is opened; any other extension
                // leaves the stream null and the method returns false.
                if (filePath.ToLower().EndsWith(".csv"))
                {
                    fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
                if (fileStream == null)
                {
                    log.Debug("LaunchScreenVM : IsValidProLinkFile File stream is null cannot be processed further for parsing");
                    return false;
                }
                using (var reader = new StreamReader(fileStream))
                {
                    while (reader.Peek() != -1)
                    {
                        var readLine = reader.ReadLine();
                        if (!string.IsNullOrEmpty(readLine) && readLine.Length != 0)
                        {
                            // With no Document no line can match, so the whole file is read and
                            // the result stays false.
                            if (_Document != null && (readLine.Contains("DataLog Export") || readLine.Contains("Status Reports") || readLine.Contains("Notes")))
                            {
                                isValidProLinkLog = true;
                                _Document.IsValidProlinkFile = true;
                                _Document.Is5700File = false;
                                _Document.IsAggregateDataFile = false;
                                if (readLine.Contains("Date") || readLine.Contains("Time"))
                                {
                                    _IsValidProLinkLogOldLegacyFile = true;
                                }
                                break;
                            }
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                // Open or read failures are logged as errors and reported as not a ProLink file.
                log.Error("LaunchScreenVM : IsValidProLinkFile() : Exception Occured " + ex);
                return false;
            }
            fileStream.Close();
            // The result is also kept in _IsValidProlinkFile, replacing any earlier value.
            _IsValidProlinkFile = isValidProLinkLog;
            return isValidProLinkLog;
        }

        /// <summary>
        /// Decides from the first non-empty line of a .csv file whether it is a totalizer history
        /// export; the whole file is read with the system default encoding before that line is
        /// looked at. Only a line containing tag:, in any case, can qualify. It does so either by
        /// naming a totalizer column, which also sets the Document's IsTotalizerHistoryFile and
        /// _IsTotalizerFile, or by starting with F or S, which sets neither flag.
        /// </summary>
        private bool IsVaildTotalizerFile(string filePath)
        {
            bool isTotalizerFile = false;
            FileStream fileStream = null;
            try
            {
                if (filePath.ToLower().EndsWith(".csv"))
                {
                    fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
            }
            catch (Exception ex)
            {
                log.Error("LaunchScreenVM : IsVaildTotalizerFile " + ex.Message);
                return false;
            }

            if (fileStream == null)
            {
                log.Debug("LaunchScreenVM : IsVaildTotalizerFile File stream is null cannot be processed further for parsing");
                return false;
            }


            using (StringReader reader = new StringReader(new StreamReader(fileStream, Encoding.Default).ReadToEnd()))
            {
                while (reader.Peek() != -1)
                {
                    var readLine = reader.ReadLine();

                    if (readLine == null || readLine.Length == 0) continue;

                    try
                    {
                        // The column-name tests are case-sensitive: "Tag:1, Mass Fwd Total"
                        // qualifies through Fwd Total, while a header spelling it "fwd total" does
                        // not.
                        if (readLine.ToLower().Contains("tag:"))
                        {
                            //Chech whether the header has Totalizer string
                            if (readLine.Contains("Fwd Inv") || readLine.Contains("Fwd Total") || readLine.Contains("Abs Tota") || readLine.Contains("Abs Total") || readLine.Contains("Bidir To") || readLine.Contains("Bidir Tota") || readLine.Contains("Bidir Total") || readLine.Contains("Bidir Tot") || readLine.Contains("Fwd Tot") || readLine.Contains("Abs Inv") || readLine.Contains("Bidir In") || readLine.Contains("Bidir Inv") || readLine.Contains("Rev Inv"))
                            {
                                _Document.IsTotalizerHistoryFile = _IsTotalizerFile = true;
                                isTotalizerFile = true;
                            }
                        }

                        if (readLine.ToLower().Contains("tag:"))
                            if (readLine.StartsWith("F") || readLine.StartsWith("S"))
                                isTotalizerFile = true;
                        // When no exception occurs, only the first non-empty line is examined.
                        break;
                    }
                    catch (Exception ex)
                    {
                        //Mark the file as invalid
                        log.Debug("LaunchScreenVM : IsVaildTotalizerFile File stream is null cannot be processed further for parsing");
                        // After an exception the result is set back to false and the break is
                        // skipped, so the loop goes on to the next non-empty line and judges it
                        // the same way.
                        isTotalizerFile = false;
                    }

                }
                reader.Close();
            }
            fileStream.Close();
            return isTotalizerFile;
        }

        /// <summary>
        /// Recognises a ModCom export from its first non-empty line. That line must contain both mS
        /// and TimeStamp (case-sensitive), and a Document must exist; any other first line ends the
        /// scan with false. On a match the Document is switched to ModCom and its 5700 and
        /// aggregate flags are cleared. The following line is then read to decide whether missing
        /// seconds must be calculated.
        /// </summary>
        private bool IsValidModcomFile(string filePath)
        {
        // Set before the file is opened, so these values hold on every early return below; no path
        // in this method clears _IsNotValidModcomFile.
        _IsNotValidModcomFile = true;
        _IsModcomFile = false;
            _EventAggregator.GetEvent<UpdateIsprocessing>().Publish(IsProcessing);
            FileStream fileStream = null;
            try
            {
                if (filePath.ToLower().EndsWith(".csv"))
                {
                    fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
            }
            catch (Exception ex)
            {
                log.Error("LaunchScreenVM : IsValidModcomFile " + ex.Message);
                return false;
            }

            if (fileStream == null)
            {
                log.Debug("LaunchScreenVM : IsValidModcomFile File stream is null cannot be processed further for parsing");
                return false;
            }
            using (var reader = new StreamReader(fileStream))
            {
                while (reader.Peek() != -1)
                {
                    var readLine = reader.ReadLine();
                    if (!string.IsNullOrEmpty(readLine) && readLine.Length != 0)
                    {
                        if (readLine.Contains("mS") && readLine.Contains("TimeStamp") && _Document != null)
                        {
                            // Reading the second line advances the same reader. If the file has
                            // only one line, secondLine is null and the missing-seconds branch is
                            // skipped, but the file still counts as ModCom.
                            var secondLine = reader.ReadLine();
                            var columnsv = (secondLine ?? string.Empty).Split(',');
                            _IsModcomFile = true;
                            _Document.IsModComFile = true;
                            _Document.Is5700File = false;
                            _Document.IsAggregateDataFile = false;
                            // When the second line's first comma-separated field is shorter than
                            // 17 characters, the Document is marked for missing-second
                            // calculation. If CheckIfModifiedCopyExist also reports an existing
                            // copy, that copy's path goes into MissingSecRecalc.
                            if (secondLine != null && columnsv[0].Length < 17)
                            {
                                string temporaryFilePath = string.Empty;
                                if (CheckIfModifiedCopyExist(filePath, out temporaryFilePath))
                                {
                                    MissingSecRecalc = temporaryFilePath;
                                }
                                _Document.IsCalcMissingSecModCom = true;
                            }
                        }
                        // The break sits outside the match test, so the first non-empty line alone
                        // decides the result.
                        break;
                    }
                }
                reader.Close();
            }
            fileStream.Close();
            return _IsModcomFile;
        }

        /// <summary>
        /// Recognises a historian flow-history export from its first non-empty line and sets which
        /// of the Flow Range and Multiphase series are offered and pre-checked. A match clears the
        /// Document's 5700, aggregate, ModCom and totalizer flags and starts with both series
        /// enabled and checked; the line's content then narrows that choice.
        /// </summary>
        private bool IsValidHistorianDataLogFile(string filePath)
        {
            _IsHistorianDataLogFile = false;
            FileStream fileStream = null;
            try
            {
                if (filePath.ToLower().EndsWith(".csv"))
                {
                    fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
            }
            catch (Exception ex)
            {
                log.Error("LaunchScreenVM : IsValidHistorianDataLogFile " + ex.Message);
                return false;
            }

            if (fileStream == null)
            {
                log.Debug("LaunchScreenVM : IsValidHistorianDataLogFile File stream is null cannot be processed further for parsing");
                return false;
            }
            using (var reader = new StreamReader(fileStream))
            {
                while (reader.Peek() != -1)
                {
                    var readLine = reader.ReadLine();
                    try
                    {
                        // Empty lines are skipped; the first non-empty line ends the loop after
                        // one pass, matched or not.
                        if (readLine.Length == 0)
                        {
                            continue;
                        }
                        if (readLine.ToLower().Contains("flowhistory export") || readLine.Contains("Flow Range Value") || readLine.Contains("Multiphase flow Value"))
                        {
                            _IsHistorianDataLogFile = true;
                            _Document.Is5700File = false;
                            _Document.IsHistorianDataLogFile = true;
                            _Document.IsAggregateDataFile = false;
                            _Document.IsModComFile = false;
                            _Document.IsTotalizerHistoryFile = false;
                            _Document.IsFlowRangeEnableDisable = true;
                            _Document.IsMultiphaseEnableDisable = true;
                            _Document.IsFlowRangeChecked = true;
                            _Document.IsMultiphaseChecked = true;

                            // A line without Date, Time or tag: is treated as a title. A title
                            // only unchecks the other series and leaves it enabled: "FlowHistory
                            // Export_FlowRange" unchecks Multiphase, but Multiphase can still be
                            // turned on.
                            if (!readLine.Contains("Date") && !readLine.Contains("Time") && !readLine.ToLower().Contains("tag:"))
                            {

                                if (readLine.ToLower().Contains("flowhistory export_flowrange") || readLine.Contains("Flow Range Value"))
                                {
                                    _Document.IsMultiphaseChecked = false;
                                }
                                if (readLine.ToLower().Contains("flowhistory export_multiphase") || readLine.Contains("Multiphase flow Value"))
                                {
                                    _Document.IsFlowRangeChecked = false;
                                }
                            }
                            else if (readLine.ToLower().StartsWith("tag:"))
                            {
                                if (readLine.Contains("Flow Range Value") && !readLine.Contains("Multiphase flow Value"))
                                {
                                    _Document.IsMultiphaseChecked = false;
                                    _Document.IsMultiphaseEnableDisable = false;
                                }
                                if (readLine.Contains("Multiphase flow Value") && !readLine.Contains("Flow Range Value"))
                                {
                                    _Document.IsFlowRangeChecked = false;
                                    _Document.IsFlowRangeEnableDisable = false;
                                }
                            }
                        }
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Failures here are logged and reported as not a historian file. This
                        // includes a matching line read while there is no Document. Any flags set
                        // before the failure stay set, including _IsHistorianDataLogFile.
                        log.Debug("LaunchScreenVM : IsValid5700File : Exception occured" + ex);
                        return false;
                    }
                }
                reader.Close();
            }
            fileStream.Close();
            return _IsHistorianDataLogFile;
        }

        /// <summary>
        /// Recognises a ProLink flow-history export from the first non-empty line of a .csv file,
        /// split on both tab and comma. A first field naming Trend Export or DataLog Export is
        /// rejected at once. The file qualifies when the first two fields contain Date and Time, or
        /// when the first field is a tag: header containing uid:n/a.
        /// </summary>
        private bool IsValidProLinkFlowHistoryFile(string filePath)
        {
            _IsValidProLinkFlowHistoryFile = false;
            FileStream fileStream = null;
            try
            {
                if (filePath.ToLower().EndsWith(".csv"))
                {
                    fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
            }
            catch (Exception ex)
            {
                log.Error("LaunchScreenVM : IsValidProLinkFlowHistoryFile " + ex.Message);
                return false;
            }

            if (fileStream == null)
            {
                log.Debug("LaunchScreenVM : IsValidProLinkFlowHistoryFile File stream is null cannot be processed further for parsing");

                return false;
            }



            using (StringReader reader = new StringReader(new StreamReader(fileStream, Encoding.Default).ReadToEnd()))
            {
                while (reader.Peek() != -1)
                {

                    var readLine = reader.ReadLine();

                    if (readLine == null || readLine.Length == 0) continue;

                    var columns = readLine.Split(new char[] { '\t', ',' });

                    if (columns != null && columns.Any())
                    {
                        try
                        {

                            if (columns[0].Contains("Trend Export") || columns[0].Contains("DataLog Export"))
                            {
                                return false;
                            }
                            // columns[1] is read only when the first field contains Date, so a
                            // line with Date in its only field throws and the catch returns false.
                            // "Date,Time,Mass" passes and also sets the legacy flags, while "Tag:1
                            // UID:N/A" passes without them.
                            if ((columns[0].Contains("Date") && columns[1].Contains("Time")) || ((columns[0].Trim().ToLower().StartsWith("tag:") && columns[0].Trim().ToLower().Contains("uid:n/a"))))

                            {
                                _Document.Is5700File = false;
                                _Document.IsValidProLinkFlowHistoryFile = true;
                                _IsValidProLinkFlowHistoryFile = true;
                                if (columns[0].Contains("Date"))
                                {
                                    _Document.IsValidProLinkLogOldLegacyFile = true;
                                    _IsValidProLinkLogOldLegacyFile = true;
                                }
                            }

                            // The first non-empty line ends the scan whether or not it matched.
                            break;
                        }
                        catch (Exception ex)
                        {
                            log.Debug("LaunchScreenVM : IsValidProLinkFlowHistoryFile : Exception Occured" + ex);
                            return false;
                        }
                    }
                }
                reader.Close();
            }
            fileStream.Close();
            return _IsValidProLinkFlowHistoryFile;
        }

        /// <summary>
        /// Accepts a .csv file whose first non-empty line contains Trend Export (case-sensitive),
        /// marking the Document as a trend file and clearing Is5700File. All file access sits in
        /// one try, so any failure to open or read is logged as an error and returns false.
        /// </summary>
        private bool IsValidTrendFile(string filePath)
        {
            _IsValidTrendFile = false;
            FileStream fileStream = null;
            try
            {
                if (filePath.ToLower().EndsWith(".csv"))
                {
                    fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }

                if (fileStream == null)
                {
                    log.Error("LaunchScreenVM :: IsValidTrendFile() : File stream is null cannot be processed further for parsing");

                    return false;
                }



                using (StringReader reader = new StringReader(new StreamReader(fileStream, Encoding.Default).ReadToEnd()))
                {
                    while (reader.Peek() != -1)
                    {

                        var readLine = reader.ReadLine();

                        if (readLine == null || readLine.Length == 0) continue;

                        if (readLine.Contains("Trend Export"))
                        {

                            _Document.Is5700File = false;
                            _Document.IsValidTrendFile = true;
                            _IsValidTrendFile = true;

                        }

                        break;
                    }
                    reader.Close();
                }
                fileStream.Close();
                return _IsValidTrendFile;
            }
            catch (Exception exception)
            {
                log.Error("LaunchScreenVM :: IsValidTrendFile(). Exception occured : " + exception);
                return false;
            }
        }

        /// <summary>
        /// Decides whether a file belongs to the 5700 family, first by its name and then, for .csv
        /// files, by its first line. Four .txt log names are accepted from the name alone, without
        /// opening the file. For other files the name test also calls IsVaildTotalizerFile and
        /// IsValidHistorianDataLogFile, and the Document flags those calls set stay set even when
        /// the later content check rejects the file.
        /// </summary>
        private bool IsValid5700File(string filePath)
        {
            var isValidFile = false;
            var fileName = System.IO.Path.GetFileName(filePath);
            var fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(fileName);
            var file = System.IO.Path.GetFileName(fileName);
            // The alarm_log and audit_trail suffixes must match case exactly, while alertlog and
            // confgauditlog ignore case. "unit_AlertLog.txt" is accepted here;
            // "unit_Audit_Trail.txt" is not.
            if (filePath.ToLower().EndsWith(".txt"))
            {
                if (fileNameWithoutExtension.EndsWith("alarm_log"))
                {
                    return _Document.Is5700File = true;
                }
                if (fileNameWithoutExtension.ToLower().EndsWith("alertlog"))
                {
                    return _Document.Is5700File = true;
                }
                if (fileNameWithoutExtension.EndsWith("audit_trail"))
                {
                    return _Document.Is5700File = true;
                }
                if (fileNameWithoutExtension.ToLower().EndsWith("confgauditlog"))
                {
                    return _Document.Is5700File = true;
                }
            }
            if (filePath.ToLower().EndsWith(".csv") || filePath.ToLower().EndsWith(".txt"))
            {

                // The || chain stops at the first true term. IsVaildTotalizerFile runs only for
                // names not ending in _F, F, _S or TotHist, and IsValidHistorianDataLogFile runs
                // only when the totalizer check also fails. Both set flags as they run, so
                // reordering the terms changes which flags a file leaves behind. The F and S
                // suffixes are case-sensitive: "flow_F" passes by name, while "flow_f" falls
                // through to the content checks.
                if (fileNameWithoutExtension.EndsWith("_F") || fileNameWithoutExtension.EndsWith("F") || fileNameWithoutExtension.EndsWith("_S")
                         || fileNameWithoutExtension.EndsWith("TotHist") || IsVaildTotalizerFile(filePath) || IsValidHistorianDataLogFile(filePath)
                         || fileNameWithoutExtension.EndsWith("S") || fileNameWithoutExtension.EndsWith("alarm_log")
                         || fileNameWithoutExtension.ToLower().EndsWith("alertlog") || fileNameWithoutExtension.EndsWith("audit_trail") || fileNameWithoutExtension.EndsWith("ConfgAuditLog")
                         || fileNameWithoutExtension.EndsWith("F_recalc"))
                {
                    //These files are assumed as 5700
                    try
                    {
                        FileStream fileStream = null;
                        try
                        {
                            // Only .csv files are opened here, so a .txt file that passed the name
                            // test, such as "flow_S.txt", gets a null stream and is rejected
                            // below.
                            if (filePath.ToLower().EndsWith(".csv"))
                            {
                                fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error("LaunchScreenVM : IsValid5700File : Exception Occured" + ex);
                            // A file that cannot be opened is added to the invalid files by its
                            // name, and IsAllowDrop is cleared before returning false.
                            AddInvalidFiles(file);
                            IsAllowDrop = false;
                            return false;
                        }

                        if (fileStream == null)
                        {
                            log.Debug("LaunchScreenVM : IsValid5700File File stream is null cannot be processed further for parsing");
                            return false;
                        }
                        using (StringReader reader = new StringReader(new StreamReader(fileStream, Encoding.Default).ReadToEnd()))
                        {
                            // Only the very first line is read, even if it is empty, unlike the
                            // other checks, which skip empty lines. A null first line becomes a
                            // single empty field.
                            var readLine = reader.ReadLine();

                            var columns = (readLine ?? string.Empty).Split(',');
                            if (columns.Any() && !columns[0].ToLower().Contains("flowhistory export"))
                            {
                                // A first field starting with F or S after trimming counts as a
                                // 5700 header, and its first space-separated token decides
                                // IsAggregateDataFile. "S 12,…" gives true; "S12,…" and "F 3,…"
                                // give false.
                                if (columns[0].Trim().StartsWith("F") || columns[0].Trim().StartsWith("S"))
                                {
                                    if (_Document != null)
                                    {
                                        var headers = columns[0].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                        if (headers.Length != 0)
                                        {
                                            _Document.IsAggregateDataFile = headers[0] == "S";
                                        }

                                        isValidFile = true;
                                        _Document.Is5700File = true;
                                    }

                                }
                            }

                            // Fallback for first fields that do not start with F or S, or that
                            // name a flowhistory export: one containing tag:, uid: or flowhistory
                            // export, in any case, is accepted. With no Document neither path
                            // accepts the file.
                            if (!isValidFile && _Document != null && columns.Any())
                            {
                                if ((columns[0].ToLower().Contains("tag:") || columns[0].ToLower().Contains("uid:") || columns[0].ToLower().Contains("flowhistory export")))
                                {
                                    isValidFile = true;
                                    _Document.Is5700File = true;
                                }
                            }


                        }
                        fileStream.Close();
                    }
                    catch (Exception Ex)
                    {
                        // Read failures after opening are only logged, and the method returns
                        // whatever isValidFile held at that point.
                        log.Debug("LaunchScreenVM : IsValid5700File : Exception Occured" + Ex);
                    }
                }
            }
            return isValidFile;
        }

        /// <summary>
        /// Routes one incoming path after clearing the document name. On the UI thread, a folder is
        /// processed as 5700 data, a .dvp file (any case) is opened as a project, and anything else
        /// is processed as a single file.
        /// </summary>
        private void PipesMessageHandler(string filePath)
        {
            log.Debug($"LaunchScreenVM :: PipesMessageHandler - {filePath}");
            try
            {
                // Attributes are read before dispatching, so a missing path throws here and is
                // only logged. The try covers queuing the work, not the work itself, which runs
                // later on the dispatcher outside this catch.
                var attr = File.GetAttributes(filePath);
                if (_Document != null)
                {
                    _Document.DocumentName = SaveDocumentName = string.Empty;
                }
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (attr.HasFlag(FileAttributes.Directory))
                    {
                        Process5700DataFiles(filePath, false);
                    }
                    else if (filePath.EndsWith(".dvp", StringComparison.OrdinalIgnoreCase))
                    {
                        OpenProject(filePath);
                    }
                    else
                    {
                        ProcessFiles(new[] { filePath }, false);
                    }
                }));
            }
            catch (Exception ex)
            {
                log.Debug("Exception occurred in MainWindow:PipesMessageHandlerwhile opening AddTask window from MV", ex);
            }

        }

        #region

        /// <summary>
        /// Replacing the collection raises the change notification; ShowInvalidDateTime appends
        /// rows to the existing collection without clearing it.
        /// </summary>
        public ObservableCollection<InvalidDate> InvalidDateDetails
        {
            get { return _InvalidDateDetails; }
            set
            {
                _InvalidDateDetails = value;
                OnPropertyChanged("InvalidDateDetails");
            }
        }
        #endregion

        private ObservableCollection<InvalidDate> _InvalidDateDetails = new ObservableCollection<InvalidDate>();
        /// <summary>
        /// InitializeDataSeries clears this collection on the UI thread at the start of every load,
        /// and the setter notifies when the whole collection is replaced.
        /// </summary>
        public ObservableCollection<InValidFormatFile> InvalidFormatFiles
        {
            get { return _InvalidFormatFiles; }
            set
            {
                _InvalidFormatFiles = value;
                OnPropertyChanged("InvalidFormatFiles");
            }
        }


        #region

        private ObservableCollection<InValidFormatFile> _InvalidFormatFiles = new ObservableCollection<InValidFormatFile>();


        #endregion
        #region
        /// <summary>
        /// Turns the Document's loaded tables into chart series. It resets the UI state and the
        /// invalid-file lists, runs unit conversion and the average-gap calculation, builds the
        /// series on a worker thread, and initializes the workspace if processing is still allowed.
        /// Progress moves through fixed values: 10 here, then 25, 70, 85, 90 and 95 as each stage
        /// starts.
        /// </summary>
        private async Task InitializeDataSeries()
        {
            _AssignFormatter = AssignFormatter.AssignIFormatter();
            _IsFileFromDifferntDevices = false;
            IsShowInvalidFile = true;
            // Awaiting the dispatcher operation makes sure the lists are cleared on the UI thread
            // before loading continues.
            await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                InvalidFormatFiles.Clear();
                _Document.InvalidDateTimes.Clear();
                _Document.InvalidTimeForFiles.Clear();
            }));
            FileVisibility = false;
            BusyTextVisibility = ElapsedTextVisibility = true;
            IsCancelString = false;
            IsIndeterminateProgressBar = false;
            // Column names are loaded only when none are known yet.
            if (_Document.VariableNames.Count == 0)
            {
                _Document.GetColumnName();
            }
            IsProcessing = true;
            _EventAggregator.GetEvent<UpdateIsprocessing>().Publish(IsProcessing);
            BusyText = _ResourceProvider.GetString("GraphInitialize");
            ProgressString = "10";
            ProgressValue = Convert.ToInt32(ProgressString);
            await UnitConversion();
            await _AverageGapInFile.GetAverageGapInData(_Document);
            _UnitBasedConversion = new UnitBasedValueConversion(_Container, _Document);
            // Runs on a thread-pool thread via Task.Run. Every path returns true, so the caller's
            // block flag is always true and IsAllowProcessing alone decides whether the workspace
            // opens.
            var fun = new Func<bool>(() =>
            {
                IsProcessing = true;
                // Each of the twelve names first gets an empty series that accepts unsorted data,
                // so later lookups find a series even when its data is never computed. TryAdd
                // keeps any series already stored under that name.
                string[] dataSetName = { "MassFlowRateAvg", "TemperatureAvg", "DensityAvg", "DriveGainAvg", "MassFlowRate", "Temperature", "Density", "DriveGain", "FlowRangeValue", "MultiphaseflowValue", "MassFwdTotalTotHist", "VolFwdTotalTotHist" };
                //To Preset a empty Dataset if the value is not calculated

                foreach (var name in dataSetName)
                {
                    IDataSeries<DateTime, double> dataset = new XyDataSeries<DateTime, double>() { SeriesName = name };
                    dataset.AcceptsUnsortedData = true;
                    DataVizDataSet.Instance.DataSetCollection.TryAdd(name, dataset);
                }
                // Only 5700 files go through the unit check, and a failure there is logged without
                // stopping the load.
                if (_Document.Is5700File)
                {
                    _IsNewUnitAssigned = true;
                    try
                    {
                        CheckUnitConversionForVariable();
                    }
                    catch
                    {
                        log.Error("LaunchScreeVM : InitializeDataSeries CheckUnitConversionForVariable");
                    }
                }
                // Each stage needs IsAllowProcessing and rows in its table, so once processing
                // becomes disallowed all later stages are skipped. With only slow and totalizer
                // rows, progress goes 25 and then 85.
                if (IsAllowProcessing && _Document.SlowDataRowCount > 0)
                {
                    ProgressString = "25";
                    ProgressValue = Convert.ToInt32(ProgressString);
                    CreateSlowDataSet();
                }
                if (IsAllowProcessing && _Document.FastDataRowCount > 0)
                {
                    ProgressString = "70";
                    ProgressValue = Convert.ToInt32(ProgressString);
                    CreateFastDataSet();
                }
                if (IsAllowProcessing && _Document.TotalizerDataRowCount > 0)
                {
                    ProgressString = "85";
                    ProgressValue = Convert.ToInt32(ProgressString);
                    CreateTotalizerDataSet();
                }
                if (IsAllowProcessing && _Document.ProLinkDataRowCount > 0)
                {
                    ProgressString = "90";
                    ProgressValue = Convert.ToInt32(ProgressString);
                    CreateProcessHistoryDataSet();
                }
                if (IsAllowProcessing)
                {
                    InitializeChartVisibleRange();
                    // IsAllowProcessing is checked again after the visible range is set up. If it
                    // has turned false, IsSecondsDataMissing picks the SecondDataMissing or
                    // NotValidFolder message, which is shown synchronously through the dispatcher
                    // because this code runs off the UI thread.
                    if (!IsAllowProcessing)
                    {
                        var getMessageType = IsSecondsDataMissing ? _ResourceProvider.GetString("SecondDataMissing") : _ResourceProvider.GetString("NotValidFolder");
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            IsTitleSet = false;
                            log.Error("LaunchScreenVM: InitializeDataSeries : Error occurred while Initializing DataSeries");
                            DVTMessageBox.Show(getMessageType, _ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Hand);
                        });
                        return true;
                    }
                    ProgressString = "95";
                    ProgressValue = Convert.ToInt32(ProgressString);
                    // Alarm rows are limited to the loaded range by converting DateTimeMin and
                    // DateTimeMax to whole seconds since the 1970 epoch, with no time-zone
                    // adjustment; a DateTimeMin one day after the epoch becomes 86400.
                    _Document.AlaramLogTable = _Document.GetDataTable("SELECT datetime(DateTime,'unixepoch') as DateTime,name,action FROM AlarmLog where datetime " + "BETWEEN '" + Convert.ToInt64((Convert.ToDateTime(_Document.DateTimeMin) - new DateTime(1970, 1, 1)).TotalSeconds) + "' and '" + Convert.ToInt64((Convert.ToDateTime(_Document.DateTimeMax) - new DateTime(1970, 1, 1)).TotalSeconds) + "' order by datetime");
                    // The alert controls are checked and enabled only when alarm rows exist in the
                    // range; a null table leaves them unchanged.
                    if (_Document.AlaramLogTable != null)
                    {
                        if (_Document.AlaramLogTable.Rows.Count == 0)
                        {
                            _Document.IsAlertChecked = false;
                            _Document.IsAlertLogEnableDisable = false;
                        }
                        else
                        {
                            _Document.IsAlertChecked = true;
                            _Document.IsAlertLogEnableDisable = true;
                        }
                    }
                    // The audit trail uses the same epoch-second bounds and drives the change-log
                    // controls the same way.
                    _Document.AuditTrailTable = _Document.GetDataTable("SELECT datetime(DateTime,'unixepoch') as DateTime,Address,name,OldValue,Newvalue,unit,host FROM AuditTrail where datetime BETWEEN '" + Convert.ToInt64((Convert.ToDateTime(_Document.DateTimeMin) - new DateTime(1970, 1, 1)).TotalSeconds) + "' and '" + Convert.ToInt64((Convert.ToDateTime(_Document.DateTimeMax) - new DateTime(1970, 1, 1)).TotalSeconds) + "' order by datetime");
                    if (_Document.AuditTrailTable != null)
                    {
                        if (_Document.AuditTrailTable.Rows.Count == 0)
                        {
                            _Document.IsChangeLogChecked = false;
                            _Document.IsChangeLogEnableDisable = false;
                        }
                        else
                        {
                            _Document.IsChangeLogChecked = true;
                            _Document.IsChangeLogEnableDisable = true;
                        }
                    }
                }
                // The fast-data range is set from the Document's bounds on every path except the
                // early return after the visible-range check.
                _FastDataRange.Min = (IComparable)_Document.DateTimeMin;
                _FastDataRange.Max = (IComparable)_Document.DateTimeMax;
                return true;
            });
            bool block = await Task.Run(fun);
            // UpdateProgressOfTrendLoading is published here, and again at the end only when the
            // workspace is initialized, so subscribers receive it twice on success and once when
            // processing was stopped.
            _EventAggregator.GetEvent<UpdateProgressOfTrendLoading>().Publish(true);
            if (block)
            {
                IsProcessing = false;
                IsPasteFileLoadingComplete = true;
                if (IsAllowProcessing)
                {
                    InitializeWorkspace();
                }
                else
                {
                    return;
                }
            }
            _EventAggregator.GetEvent<UpdateProgressOfTrendLoading>().Publish(true);
        }


        #endregion
        /// <summary>
        /// invalid files time need be identified to process more
        /// </summary>
        private void ShowInvalidDateTime()
        {
            // For each file with invalid times, one InvalidDate row is built from the earliest and
            // latest Item2 values as strings, plus the Item1 of the earliest entry. Entries (a,
            // 10:05) and (b, 10:01) give 10:01, 10:05 and b. The keys are copied to a list first,
            // and rows are appended to any already shown.
            foreach (var key in _Document.InvalidTimeForFiles.Keys.ToList())
            {
                var orderTimeByMax = _Document.InvalidTimeForFiles[key].OrderBy(order => order.Item2);
                var result = new InvalidDate(key, orderTimeByMax.Select(dat => dat.Item2).Min().ToString(), orderTimeByMax.Select(dat => dat.Item2).Max().ToString(), orderTimeByMax.Select(order => order.Item1).FirstOrDefault());
                InvalidDateDetails.Add(result);
            }
        }
    }
}
