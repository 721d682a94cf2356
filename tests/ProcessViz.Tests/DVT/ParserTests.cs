/*
 * Runs each parser over sample files and checks what lands in the database: row counts, times as
 * Unix seconds of the file's clock time, units, device data, invalid-date records and notes. Each
 * test makes a ParserRun, runs a parser over files from the data folder or written into
 * run.Folder, and reads the results back with Rows. Seconds gives the expected times, so any shift
 * by the local zone, UTC+9 here, makes a check fail. The constructor sets TZ and clears the cached
 * zone data, and Dispose restores both.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using DVT;
using DVT.Parser;
using Xunit;
using static ProcessViz.Tests.DVTParts.ParserRun;

namespace ProcessViz.Tests.DVTParts
{
    // The parsers store each row at the file's clock time, whatever the PC's zone; the tests run on
    // a zone that is not UTC (the process's local zone, read from TZ on Linux), so apart from the others.
    [CollectionDefinition("Parsers", DisableParallelization = true)]
    public class ParserCollection { }

    /// <summary>
    /// Each parser as the launch screen drives it, over two hand-made files of its layout; one of
    /// them holds a harmless mistake (a bad date row or a cut line) that is left out.
    /// </summary>
    [Collection("Parsers")]
    public class ParserTests : IDisposable
    {
        /// <summary>
        /// The earlier TZ, null if unset; writing null back removes the variable.
        /// </summary>
        private readonly string _Zone = Environment.GetEnvironmentVariable("TZ");

        public ParserTests()
        {
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            // Drops the cached local zone so TimeZoneInfo.Local reads the new TZ.
            TimeZoneInfo.ClearCachedData();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TZ", _Zone);
            TimeZoneInfo.ClearCachedData();
        }

        [Fact]
        public void FastDataParserWritesGen5FastDataAndRecordsSections()
        {
            using (var run = new ParserRun())
            {
                var insert = run.Insert("FastData");
                // Both files go through one queue, so the metadata checked below is what the
                // insert holds after the second file.
                run.Run(new FastDataParser { BulkInsert = insert, Gen5VariableMapping = Mapping("5700LabelMapping.xml"), DocumentModel = run.Document }, "fast1.csv", "fast2.csv");

                var rows = run.Rows("SELECT CAST(DateTime AS INTEGER), MassFlowRate, Temperature, DriveGain FROM FastData ORDER BY DateTime");
                // Seven rows across both files; fast2's bad-date row is not among them.
                Assert.Equal(7, rows.Count);
                // A value missing from a row stays NULL, like DriveGain at 10:00:00 and
                // Temperature at 11:00:01.
                Assert.Equal(new[] { Seconds(2023, 3, 1, 10, 0, 0), "1.50", "21.4", null }, rows[0]);
                Assert.Equal(new[] { Seconds(2023, 3, 1, 11, 0, 1), "2.20", null, "3.2" }, rows[4]);
                // Only fast1 records a section, keyed by the file name plus "_Section_1", and its
                // DateTime is 10:00:02.
                Assert.Equal(new[] { "fast1_Section_1" }, run.Document.SectionNameAndDateTimeTuple.Keys);
                Assert.Equal(new DateTime(2023, 3, 1, 10, 0, 2), run.Document.SectionNameAndDateTimeTuple["fast1_Section_1"].Item2);
                Assert.Equal("0A1B2C", insert.DeviceID);
                Assert.Equal(new[] { "FT-101" }, insert.DeviceTags);
                Assert.Equal(new[] { "UTC+01:00" }, insert.TimeZones);
                Assert.Equal("SX100", insert.SensorModel);
                Assert.Equal("14123456", insert.SensorSerialNumber);
                Assert.Equal("%", insert.UnitLabelMapping["DriveGain"]);
                // Invalid dates are kept per file name with its extension, and one bad row is
                // recorded.
                Assert.Equal(new[] { "fast2.csv" }, insert.InvalidDatesInFiles.Keys);
                Assert.Single(insert.InvalidDateTime);
            }
        }

        [Fact]
        public void SlowDataParserWritesLabelAndStatisticColumns()
        {
            using (var run = new ParserRun())
            {
                var insert = run.Insert("SlowData");
                run.Run(new SlowDataParser { BulkInsert = insert, Gen5VariableMapping = Mapping("5700LabelMapping.xml"), DocumentModel = run.Document }, "slow1.csv", "slow2.csv");

                // Status has a one-token unit and is no column; its rows stay.
                var rows = run.Rows("SELECT CAST(DateTime AS INTEGER), MassFlowRateAvg, MassFlowRateMax, DensityAvg FROM SlowData ORDER BY DateTime");
                // Three rows from both files; rows[1], at 10:01:00, carries the Avg and Max
                // columns of one label.
                Assert.Equal(3, rows.Count);
                Assert.Equal(new[] { Seconds(2023, 3, 1, 10, 1, 0), "1.60", "1.80", "0.997" }, rows[1]);
                Assert.Equal("kg/s", insert.UnitLabelMapping["MassFlowRateMax"]);
                Assert.Equal(new[] { "slow2.csv" }, insert.FileNames);
            }
        }

        [Fact]
        public void TotalizerHistoryParserWritesTotalizerData()
        {
            using (var run = new ParserRun())
            {
                var insert = run.Insert("TotalizerData");
                // Totalizer history is written only with IsVaildTotalizerData set, as every
                // totalizer run in these tests does.
                run.Run(new TotalizerHistoryParser { BulkInsert = insert, IsVaildTotalizerData = true, Gen5VariableMapping = Mapping("5700LabelMapping.xml"), DocumentModel = run.Document }, "meter1TotHist.csv", "meter2TotHist.csv");

                // The s/Status column is left out; its rows stay.
                var rows = run.Rows("SELECT CAST(DateTime AS INTEGER), MassFwdTotalTotHist, VolFwdTotalTotHist FROM TotalizerData ORDER BY DateTime");
                Assert.Equal(3, rows.Count);
                // The third row, at midnight on 2023-03-02, is the latest in the table.
                Assert.Equal(new[] { Seconds(2023, 3, 2, 0, 0, 0), "1200.5", "1202.1" }, rows[2]);
                Assert.Equal("l", insert.UnitLabelMapping["VolFwdTotalTotHist"]);
                Assert.Equal(new[] { "meter2TotHist.csv" }, insert.InvalidDatesInFiles.Keys);
            }
        }

        [Fact]
        public void ParsersAndDocumentReadDatesWithoutTheDateFormatSetting()
        {
            // the setting taken out of the program's config for this test alone
            var settings = ConfigurationManager.AppSettings;
            // AppSettings is a NameValueCollection whose protected BaseGet, BaseRemove and
            // BaseAdd, and IsReadOnly, are declared on NameObjectCollectionBase, so reflection on
            // that base type reaches them.
            var collection = typeof(NameObjectCollectionBase);
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // The current value is kept so it can be put back afterwards.
            var formats = collection.GetMethod("BaseGet", flags, new[] { typeof(string) }).Invoke(settings, new object[] { "ProLinkDateTimeFormat" });
            // The settings read from config are read-only; BaseRemove would throw
            // NotSupportedException while IsReadOnly is true.
            collection.GetProperty("IsReadOnly", flags).SetValue(settings, false);
            collection.GetMethod("BaseRemove", flags).Invoke(settings, new object[] { "ProLinkDateTimeFormat" });
            try
            {
                using (var run = new ParserRun())
                {
                    var gen5 = Mapping("5700LabelMapping.xml");
                    var proLink = Mapping("ProLinkVariableMapping.xml");
                    run.Run(new TotalizerHistoryParser { BulkInsert = run.Insert("TotalizerData"), IsVaildTotalizerData = true, Gen5VariableMapping = gen5, DocumentModel = run.Document }, "meter1TotHist.csv");
                    run.Run(new SlowDataParser { BulkInsert = run.Insert("SlowData"), Gen5VariableMapping = gen5, DocumentModel = run.Document }, "slow1.csv");
                    run.Run(new FastDataParser { BulkInsert = run.Insert("FastData"), Gen5VariableMapping = gen5, DocumentModel = run.Document }, "fast1.csv");
                    run.Run(new HistLogFileParser { BulkInsert = run.Insert("ProLinkData"), ProlinkVariableMapping = proLink, DocumentModel = run.Document }, "hist1.csv");
                    run.Run(new ProLinkParser { BulkInsert = run.Insert("FastData"), ProlinkVariableMapping = proLink, DocumentModel = run.Document }, "prolink_old.csv");

                    // each table's first time and row count; FastData holds the fast and the ProLink rows
                    Assert.Equal(new[]
                    {
                        new[] { Seconds(2023, 3, 1, 0, 0, 0), "2" },
                        new[] { Seconds(2023, 3, 1, 10, 0, 0), "2" },
                        new[] { Seconds(2023, 3, 3, 10, 0, 0), "2" },
                        new[] { Seconds(2023, 3, 1, 10, 0, 0), "7" },
                    }, new[] { "TotalizerData", "SlowData", "ProLinkData", "FastData" }
                        .Select(table => run.Rows("SELECT MIN(CAST(DateTime AS INTEGER)), COUNT(*) FROM " + table)[0]));
                    // The latest FastData time comes from the ProLink file, 2023-03-03 11:00:01,
                    // while the earliest comes from fast1.
                    Assert.Equal(Seconds(2023, 3, 3, 11, 0, 1), run.Rows("SELECT MAX(CAST(DateTime AS INTEGER)) FROM FastData")[0][0]);
                    // the document, finding no format to try, leaves its pattern unset
                    run.Document.GetOrUpdatePattern("01/MAR/2023 10:00:00");
                    Assert.True(string.IsNullOrEmpty(run.Document.DateTimePattern));
                }
            }
            finally
            {
                // Restored in finally so later tests see the setting, and the collection is made
                // read-only again.
                collection.GetMethod("BaseAdd", flags).Invoke(settings, new object[] { "ProLinkDateTimeFormat", formats });
                collection.GetProperty("IsReadOnly", flags).SetValue(settings, true);
            }
        }

        [Fact]
        public void ParsersKeepTheRowsOfAFileThatEndsOnAHeaderLine()
        {
            using (var run = new ParserRun())
            {
                // each file ends on a header line with no units line after it
                Func<string, string, string, string> file = (name, header, units) =>
                {
                    var path = Path.Combine(run.Folder, name);
                    // Each file has a header line, a units line ending in kg/s, one row at
                    // 01/MAR/2023 10:00:00 with value 1.60, and then the header again as its last
                    // line.
                    File.WriteAllText(path, header + "\r\n" + units + ",kg/s\r\n01/MAR/2023 10:00:00,1.60\r\n" + header + "\r\n");
                    return path;
                };
                var mapping = Mapping("5700LabelMapping.xml");
                // For the Gen5 files the units line starts with the zone, model and serial text.
                var zone = "DST OFF UTC+01:00 SM:SX100 SN:14123456";
                run.Run(new TotalizerHistoryParser { BulkInsert = run.Insert("TotalizerData"), IsVaildTotalizerData = true, Gen5VariableMapping = mapping, DocumentModel = run.Document },
                    file("meter3TotHist.csv", "F TAG:FT-101 UID:0A1B2C SW:0300,Mass Fwd Total", zone), "meter1TotHist.csv");
                run.Run(new SlowDataParser { BulkInsert = run.Insert("SlowData"), Gen5VariableMapping = mapping, DocumentModel = run.Document },
                    file("slow3.csv", "S TAG:FT-101 UID:0A1B2C SW:0300,Mass Flow Rate", zone));
                // The trend file's units line starts with "DateTime", like the trend files below.
                run.Run(new ProLinkDataLogTrendParser { BulkInsert = run.Insert("FastData"), ProlinkVariableMapping = Mapping("ProLinkVariableMapping.xml"), DocumentModel = run.Document },
                    file("trend3.csv", "TAG: FT-401 UID:00EF56 SW:0600,Mass Flow Rate", "DateTime"));

                Assert.Equal(new[] { "3", "1", "1" }, new[] { "TotalizerData", "SlowData", "FastData" }
                    .Select(table => run.Rows("SELECT COUNT(*) FROM " + table)[0][0]));
            }
        }

        [Fact]
        public void ProLinkParserReadsNewAndOldLayoutsAndNotes()
        {
            using (var run = new ParserRun())
            {
                var insert = run.Insert("FastData");
                // The old layout goes first, so the new layout is read after an old file has set
                // up its columns.
                run.Run(new ProLinkParser { BulkInsert = insert, ProlinkVariableMapping = Mapping("ProLinkVariableMapping.xml"), DocumentModel = run.Document }, "prolink_old.csv", "prolink_new.csv");

                // The new layout's unmapped Temp column, shorter than a unit suffix, keeps its own name. Its
                // status text is no note, though an old-layout file came first.
                var rows = run.Rows("SELECT CAST(DateTime AS INTEGER), MassFlowRate, Density, Temp FROM FastData ORDER BY DateTime");
                Assert.Equal(new[]
                {
                    new[] { Seconds(2023, 3, 3, 10, 0, 0), "1.5", "0.998", "21.4" },
                    new[] { Seconds(2023, 3, 3, 10, 0, 1), "1.6", "0.997", "21.5" },
                    new[] { Seconds(2023, 3, 3, 11, 0, 0), "2.1", "0.995", null },
                    new[] { Seconds(2023, 3, 3, 11, 0, 1), "2.2", "0.994", null },
                }, rows);
                // Notes land in UserNoteTable at the time of their row, as Unix seconds.
                Assert.Equal(new[]
                {
                    new[] { Seconds(2023, 3, 3, 10, 0, 1), "Valve opened" },
                    new[] { Seconds(2023, 3, 3, 11, 0, 1), "Zero started" },
                }, run.Rows("SELECT CAST(DateTime AS INTEGER), NoteDescription FROM UserNoteTable ORDER BY DateTime"));
                Assert.Equal("kg/s", insert.UnitLabelMapping["MassFlowRate"]);
                Assert.Equal("00AB12", insert.DeviceID);
                // Only the new-layout file has an invalid date.
                Assert.Equal(new[] { "prolink_new.csv" }, insert.InvalidDatesInFiles.Keys);
            }
        }

        [Fact]
        public void ModComDataParserWritesMappedColumnsAndNotes()
        {
            using (var run = new ParserRun())
            {
                var insert = run.Insert("FastData");
                run.Run(new ModComDataParser { BulkInsert = insert, ProlinkVariableMapping = Mapping("ProLinkVariableMapping.xml"), DocumentModel = run.Document }, "modcom1.csv", "modcom2.csv");

                var rows = run.Rows("SELECT CAST(DateTime AS INTEGER), mS, MassFlowRate, Density FROM FastData ORDER BY DateTime");
                // modcom2 gives a single row; its other line has an invalid date.
                Assert.Equal(new[]
                {
                    new[] { Seconds(2023, 3, 1, 10, 0, 0), "0", "1.5", "0.998" },
                    new[] { Seconds(2023, 3, 1, 10, 0, 1), "500", "1.6", "0.997" },
                    new[] { Seconds(2023, 3, 2, 10, 0, 0), "0", "1.8", "0.993" },
                }, rows);
                Assert.Equal(new[] { new[] { Seconds(2023, 3, 1, 10, 0, 1), "Valve opened" } },
                    run.Rows("SELECT CAST(DateTime AS INTEGER), NoteDescription FROM UserNoteTable"));
                Assert.Equal(new[] { "modcom2.csv" }, insert.InvalidDatesInFiles.Keys);
            }
        }

        [Fact]
        public void ModComDataParserWritesEachFilesOwnLinesToItsRecalcFile()
        {
            using (var run = new ParserRun())
            {
                // All three flags together with FileTextFormat make the parser write a
                // recalculated copy of each file into SaveDirPath.
                run.Document.IsFileFromExcel = run.Document.IsCalcMissingSecModCom = run.Document.CalcMissingSecFile = true;
                run.Document.FileTextFormat = "yyyy-MM-dd HH:mm:ss";
                run.Document.SaveDirPath = Directory.CreateDirectory(Path.Combine(run.Folder, "out")).FullName;
                run.Run(new ModComDataParser { BulkInsert = run.Insert("FastData"), ProlinkVariableMapping = Mapping("ProLinkVariableMapping.xml"), DocumentModel = run.Document }, "modcom1.csv", "modcom2.csv");

                // The recalc file is named after its input plus "_recalc.csv".
                string recalc = File.ReadAllText(run.Document.SaveDirPath + @"\modcom2_recalc.csv");
                Assert.Contains("2023-03-02 10:00:00", recalc);
                // modcom2's file holds its own 2023-03-02 line and none of modcom1's lines.
                Assert.DoesNotContain("2023-03-01", recalc);
            }
        }

        [Fact]
        public void ModComDataParserSkipsAMalformedLine()
        {
            using (var run = new ParserRun())
            {
                var modcom = Path.Combine(run.Folder, "modcom3.csv");
                // The file is tab-separated, and the first row's flow value is a quoted number
                // with an x after it; that row is dropped and the next one kept.
                File.WriteAllText(modcom, "TimeStamp\tmS\tElapsed Time (sec)\tMass Flow Rate\tDensity\r\n2023-03-01 10:00:00\t0\t0\t\"1.5\"x\t0.998\r\n2023-03-01 10:00:01\t500\t1\t1.6\t0.997\r\n");
                run.Run(new ModComDataParser { BulkInsert = run.Insert("FastData"), ProlinkVariableMapping = Mapping("ProLinkVariableMapping.xml"), DocumentModel = run.Document }, modcom);

                Assert.Equal(new[] { new[] { Seconds(2023, 3, 1, 10, 0, 1), "1.6" } }, run.Rows("SELECT CAST(DateTime AS INTEGER), MassFlowRate FROM FastData"));
            }
        }

        [Fact]
        public void HistLogFileParserWritesFlowRangeAndMultiphaseValues()
        {
            using (var run = new ParserRun())
            {
                var insert = run.Insert("ProLinkData");
                // hist2 goes first. hist1 gives the two 2023-03-03 rows, and hist2 gives the
                // 2023-04-04 row.
                run.Run(new HistLogFileParser { BulkInsert = insert, ProlinkVariableMapping = Mapping("ProLinkVariableMapping.xml"), DocumentModel = run.Document }, "hist2.csv", "hist1.csv");

                // The TAG line is no row, the ProLink III layout keeps its two value columns, and the
                // one-column date of the file after it is read as such.
                var rows = run.Rows("SELECT CAST(DateTime AS INTEGER), FlowRangeValue, MultiphaseflowValue FROM ProLinkData ORDER BY DateTime");
                Assert.Equal(new[]
                {
                    new[] { Seconds(2023, 3, 3, 10, 0, 0), "2", "0" },
                    new[] { Seconds(2023, 3, 3, 11, 0, 0), "3", "1" },
                    new[] { Seconds(2023, 4, 4, 10, 0, 0), "4", "1" },
                }, rows);
                Assert.Equal("00CD34", insert.DeviceID);
                Assert.Equal(new[] { "hist2.csv" }, insert.InvalidDatesInFiles.Keys);
            }
        }

        [Fact]
        public void HistLogFileParserReadsATagLineWithoutSerialOrSpreadOverFields()
        {
            using (var run = new ParserRun())
            {
                var insert = run.Insert("ProLinkData");
                // Both files share a blank line after the TAG line, the column header and one data
                // row.
                var rows = "\r\nDateTime\tFlow Range Value\tMultiphase flow Value\r\n03/03/2023 10:00:00\t2\t0\r\n";
                var bare = Path.Combine(run.Folder, "hist3.csv");
                var spread = Path.Combine(run.Folder, "hist4.csv");
                File.WriteAllText(bare, "TAG: FT-301 UID:00CD34 SW:0500" + rows);
                // Here the TAG line's fields run over several tab-separated columns.
                File.WriteAllText(spread, "TAG: FT-302 UID:00CD35 SW:0500 Model: 1700\tDST: UTC+01:00\tSM: SX100\tSSN: 14123456 TSN: 9001" + rows);
                run.Run(new HistLogFileParser { BulkInsert = insert, ProlinkVariableMapping = Mapping("ProLinkVariableMapping.xml"), DocumentModel = run.Document }, bare, spread);

                // One row from each file.
                Assert.Equal(2, run.Rows("SELECT CAST(DateTime AS INTEGER) FROM ProLinkData").Count);
                // After both files the insert holds the second file's UID.
                Assert.Equal("00CD35", insert.DeviceID);
            }
        }

        [Fact]
        public void HistLogFileParserReadsEachFilesOwnDateFormat()
        {
            using (var run = new ParserRun())
            {
                var iso = Path.Combine(run.Folder, "hist6.csv");
                File.WriteAllText(iso, "DateTime\tFlow Range Value\tMultiphase flow Value\r\n2023-03-02 10:00:00\t1\t0\r\n");
                // The ISO-dated file comes first, so hist1 must still be read with its own format
                // afterwards: one row on 2023-03-02 and two on 2023-03-03.
                run.Run(new HistLogFileParser { BulkInsert = run.Insert("ProLinkData"), ProlinkVariableMapping = Mapping("ProLinkVariableMapping.xml"), DocumentModel = run.Document }, iso, "hist1.csv");

                Assert.Equal(new[] { Seconds(2023, 3, 2, 10, 0, 0), Seconds(2023, 3, 3, 10, 0, 0), Seconds(2023, 3, 3, 11, 0, 0) },
                    run.Rows("SELECT CAST(DateTime AS INTEGER) FROM ProLinkData ORDER BY DateTime").Select(row => row[0]));
            }
        }

        [Fact]
        public void HistAndTrendParsersKeepAFailedFilesLinesOutOfTheNextFile()
        {
            using (var run = new ParserRun())
            {
                // each first file ends on a cut line, which fails that file; the others have no
                // seconds to add, though another file's were recalculated
                run.Document.IsFileFromExcel = run.Document.CalcMissingSecFile = true;
                run.Document.SaveDirPath = Directory.CreateDirectory(Path.Combine(run.Folder, "out")).FullName;
                var hist = Path.Combine(run.Folder, "hist5.csv");
                var trend = Path.Combine(run.Folder, "trend5.csv");
                // The last line holds only a date, which cuts the row.
                File.WriteAllText(hist, "Date\tTime\tFlow Range Value\tFlow Range\tMultiphase flow Value\r\n05/05/2023\t10:00:00\t4\tHigh\t1\r\n05/05/2023\r\n");
                // The last row lacks its Density value.
                File.WriteAllText(trend, "TAG: FT-401 UID:00EF56 SW:0600,Mass Flow Rate,Density\r\nDateTime,kg/s,g/cm3\r\n05/05/2023 10:00:00,1.5,0.998\r\n05/05/2023 10:00:01,1.6\r\n");
                var histParser = new HistLogFileParser { BulkInsert = run.Insert("ProLinkData"), ProlinkVariableMapping = Mapping("ProLinkVariableMapping.xml"), DocumentModel = run.Document };
                run.Run(histParser, hist, "hist1.csv");
                var trendParser = new ProLinkDataLogTrendParser { BulkInsert = run.Insert("FastData"), ProlinkVariableMapping = Mapping("ProLinkVariableMapping.xml"), DocumentModel = run.Document };
                run.Run(trendParser, trend, "trend1.csv");

                Assert.True(histParser.IsErrorInFile && trendParser.IsErrorInFile);
                // Only hist1's two rows are stored; hist5's complete row before the cut is dropped
                // along with the rest of the failed file.
                Assert.Equal(new[] { Seconds(2023, 3, 3, 10, 0, 0), Seconds(2023, 3, 3, 11, 0, 0) }, run.Rows("SELECT CAST(DateTime AS INTEGER) FROM ProLinkData ORDER BY DateTime").Select(row => row[0]));
                // trend1's recalc file holds none of trend5's 05/05/2023 lines.
                Assert.DoesNotContain("05/05/2023", File.ReadAllText(run.Document.SaveDirPath + @"\trend1_recalc.csv"));
            }
        }

        [Fact]
        public void TrendParserWritesTrendExportToFastData()
        {
            using (var run = new ParserRun())
            {
                var insert = run.Insert("FastData");
                run.Run(new ProLinkDataLogTrendParser { BulkInsert = insert, ProlinkVariableMapping = Mapping("ProLinkVariableMapping.xml"), DocumentModel = run.Document }, "trend1.csv", "trend2.csv");

                // The s/Status column is left out; its rows stay.
                var rows = run.Rows("SELECT CAST(DateTime AS INTEGER), MassFlowRate, Density FROM FastData ORDER BY DateTime");
                // trend1 gives the two 2023-03-03 rows; trend2 gives the 2023-04-04 row and one
                // invalid date.
                Assert.Equal(new[]
                {
                    new[] { Seconds(2023, 3, 3, 10, 0, 0), "1.5", "0.998" },
                    new[] { Seconds(2023, 3, 3, 10, 0, 5), "1.6", "0.997" },
                    new[] { Seconds(2023, 4, 4, 10, 0, 0), "1.8", "0.993" },
                }, rows);
                Assert.Equal("g/cm3", insert.UnitLabelMapping["Density"]);
                Assert.Equal("00EF56", insert.DeviceID);
                Assert.Equal(new[] { "trend2.csv" }, insert.InvalidDatesInFiles.Keys);
            }
        }

        [Fact]
        public void TrendParserReadsSixVariables()
        {
            using (var run = new ParserRun())
            {
                var trend = Path.Combine(run.Folder, "trend3.csv");
                // V3 to V6 map to no known label and become columns under their own names.
                File.WriteAllText(trend, "TAG: FT-401 UID:00EF56 SW:0600,Mass Flow Rate,Density,V3,V4,V5,V6\r\nDateTime,kg/s,g/cm3,a,b,c,d\r\n03/03/2023 10:00:00,1.5,0.998,3,4,5,6\r\n");
                run.Run(new ProLinkDataLogTrendParser { BulkInsert = run.Insert("FastData"), ProlinkVariableMapping = Mapping("ProLinkVariableMapping.xml"), DocumentModel = run.Document }, trend);

                // Reading V6 shows that all six value fields of the row were taken.
                Assert.Equal(new[] { new[] { Seconds(2023, 3, 3, 10, 0, 0), "1.5", "6" } }, run.Rows("SELECT CAST(DateTime AS INTEGER), MassFlowRate, V6 FROM FastData"));
            }
        }

        [Fact]
        public void AuditTrailParserWritesEachFixedWidthEntryOnce()
        {
            using (var run = new ParserRun())
            {
                // These parsers take no mapping or document.
                run.Run(new AuditTrailDataParser { BulkInsert = run.Insert("AuditTrail") }, "audit1.txt", "audit2.txt");

                // The status block of the first file is a row at its clock time; the cut line of the
                // second is not, nor its closing separator line.
                var rows = run.Rows("SELECT DateTime, Address, Name, OldValue, NewValue, Host, Tag, Status FROM AuditTrail ORDER BY CAST(DateTime AS INTEGER)");
                Assert.Equal(4, rows.Count);
                Assert.Equal(new[] { Seconds(2023, 3, 1, 9, 59, 0), "Power Up" }, new[] { rows[0][0], rows[0][7] });
                // An entry row has all its fields and a null Status.
                Assert.Equal(new[] { Seconds(2023, 3, 1, 10, 0, 0), "39", "Mass Flow Unit", "70", "73", "PC01", "FT-101", null }, rows[1]);
                Assert.Equal(new[] { "40", "41" }, rows.Skip(2).Select(row => row[1]));
            }
        }

        [Fact]
        public void AuditTrailParserKeepsTheRowsOfAFileCutAfterAStatusDate()
        {
            using (var run = new ParserRun())
            {
                var audit = Path.Combine(run.Folder, "audit3.txt");
                // The file is the first seven lines of audit2, then a separator and a status date
                // with nothing after it.
                File.WriteAllLines(audit, File.ReadAllLines(Path.Combine(DataFolder, "audit2.txt")).Take(7).Concat(new[] { "=====", "01/MAR/2023 09:59:00" }));
                // No BulkInsert is given, yet the row is stored, through the connection Start
                // hands over.
                run.Run(new AuditTrailDataParser(), audit);

                // Only address 41 comes from those seven lines, and the status date at the end
                // adds no row.
                Assert.Equal(new[] { new[] { "41" } }, run.Rows("SELECT Address FROM AuditTrail"));
            }
        }

        [Fact]
        public void AlarmLogParserWritesEachFixedWidthEntryOnce()
        {
            using (var run = new ParserRun())
            {
                run.Run(new AlaramLogDataParser { BulkInsert = run.Insert("AlarmLog") }, "alarm1.txt", "alarm2.txt");

                // Header lines and the cut line of the second file are no rows.
                Assert.Equal(new[]
                {
                    new[] { Seconds(2023, 3, 1, 10, 0, 0), "Sensor Failure", "F", "Active", "FT-101" },
                    new[] { Seconds(2023, 3, 1, 10, 2, 0), "Sensor Failure", "F", "Inactive", "FT-101" },
                    new[] { Seconds(2023, 3, 2, 10, 0, 0), "Drive Over-Range", "M", "Active", "FT-101" },
                }, run.Rows("SELECT DateTime, Name, Category, Action, Tag FROM AlarmLog ORDER BY CAST(DateTime AS INTEGER)"));
            }
        }

        [Fact]
        public void AuditAndAlarmParsersFlagAFileWhoseRowsCannotBeStored()
        {
            using (var run = new ParserRun())
            {
                // Rows runs these statements through a reader as well. With the tables dropped,
                // the audit and alarm writes fail.
                run.Rows("DROP TABLE AuditTrail");
                run.Rows("DROP TABLE AlarmLog");
                // The trigger aborts every insert into TotalizerData, so the totalizer write fails
                // too.
                run.Rows("CREATE TRIGGER NoTotals BEFORE INSERT ON TotalizerData BEGIN SELECT RAISE(ABORT, 'locked'); END");
                var audit = new AuditTrailDataParser();
                var alarm = new AlaramLogDataParser();
                var totalizer = new TotalizerHistoryParser { BulkInsert = run.Insert("TotalizerData"), IsVaildTotalizerData = true, Gen5VariableMapping = Mapping("5700LabelMapping.xml"), DocumentModel = run.Document };
                run.Run(audit, "audit1.txt");
                run.Run(alarm, "alarm1.txt");
                run.Run(totalizer, "meter1TotHist.csv");

                // Each parser reports the failure through IsErrorInFile and does not throw.
                Assert.Equal(new[] { true, true, true }, new[] { audit.IsErrorInFile, alarm.IsErrorInFile, totalizer.IsErrorInFile });
            }
        }

        [Fact]
        public void Gen5ParsersShareTheConnectionAtTheSameTime()
        {
            using (var run = new ParserRun())
            {
                var mapping = Mapping("5700LabelMapping.xml");
                IParser[] parsers =
                {
                    new AuditTrailDataParser { BulkInsert = run.Insert("AuditTrail") },
                    new FastDataParser { BulkInsert = run.Insert("FastData"), Gen5VariableMapping = mapping, DocumentModel = run.Document },
                    new SlowDataParser { BulkInsert = run.Insert("SlowData"), Gen5VariableMapping = mapping, DocumentModel = run.Document },
                    new TotalizerHistoryParser { BulkInsert = run.Insert("TotalizerData"), IsVaildTotalizerData = true, Gen5VariableMapping = mapping, DocumentModel = run.Document },
                    new AlaramLogDataParser { BulkInsert = run.Insert("AlarmLog") },
                };
                // All five start before any wait, so they write through the one shared connection
                // at once.
                run.Start(parsers[0], "audit1.txt", "audit2.txt");
                run.Start(parsers[1], "fast1.csv", "fast2.csv");
                run.Start(parsers[2], "slow1.csv", "slow2.csv");
                run.Start(parsers[3], "meter1TotHist.csv", "meter2TotHist.csv");
                run.Start(parsers[4], "alarm1.txt", "alarm2.txt");
                Wait(parsers);

                // The counts match the separate runs: 4 audit, 7 fast, 3 slow, 3 totalizer and 3
                // alarm rows.
                Assert.Equal(new[] { "4", "7", "3", "3", "3" }, new[] { "AuditTrail", "FastData", "SlowData", "TotalizerData", "AlarmLog" }
                    .Select(table => run.Rows("SELECT COUNT(*) FROM " + table)[0][0]));
            }
        }
    }
}
