/*
 * Checks that an old project, a ZIP archive whose entries are compressed JSON, is turned by
 * FileToDbConverter into a SQLite project database at the same path, and that the program's
 * document model reads that database back. Each test builds the old project with WriteOldProject
 * from a document model and DataTableExt tables made by Table, runs DeserializeDocument, then
 * checks the result through Query, which opens a connection of its own on each call. The
 * constructor points XDG_CONFIG_HOME at a new temporary folder, and Dispose restores the old value
 * and clears the SQLite pools before deleting that folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Xunit;
using Dbc = DBConverter;

namespace ProcessViz.Tests.DBConverterParts
{
    // The converter extracts into %APPDATA%/ProcessViz Tool/Temp; the tests point that folder
    // (XDG_CONFIG_HOME on Linux) at their own temp folder, so they run apart from the others.
    [CollectionDefinition("DBConverter", DisableParallelization = true)]
    public class DBConverterCollection { }

    /// <summary>
    /// Joining the "DBConverter" collection keeps these tests from running side by side, because
    /// each one rewrites the process-wide XDG_CONFIG_HOME variable.
    /// </summary>
    [Collection("DBConverter")]
    public class DBConverterTests : IDisposable
    {
        /// <summary>
        /// Midnight on 2020-01-01, which is 1577836800 in Unix seconds; the assertions expect
        /// exactly that number for rows stored at T0, and 1577836801 for T0.AddSeconds(1).
        /// </summary>
        private static readonly DateTime T0 = new DateTime(2020, 1, 1);
        /// <summary>
        /// xUnit creates one instance per test, so each test gets its own folder, named with a
        /// hyphen-free GUID. The folder holds the old project and also serves as the config home.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "dbconverter-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The value before the test, or null if the variable was unset; Dispose writes it back,
        /// and setting null removes the variable again.
        /// </summary>
        private readonly string _ConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public DBConverterTests()
        {
            Directory.CreateDirectory(_Dir);
            // The converter's extraction folder now lies inside _Dir, so the recursive delete in
            // Dispose removes it together with the project.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _Dir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _ConfigHome);
            // Pooled SQLite connections can keep the project file open; clearing them first lets
            // Directory.Delete remove it. An IOException from the delete is swallowed, so cleanup
            // never fails a test.
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(_Dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// Builds a table with a DateTime first column and then one column per name. Names ending
        /// in "Data" (FastData, SlowData) get double columns and every other table gets string
        /// columns. Each row array lists the time first and then one value per column, e.g.
        /// FastData with { T0, 1.5, 0.25 }.
        /// </summary>
        private static Dbc.DataTableExt Table(string name, string[] columns, params object[][] rows)
        {
            var table = new Dbc.DataTableExt(name);
            table.Columns.Add("DateTime", typeof(DateTime));
            foreach (var column in columns)
                table.Columns.Add(column, name.EndsWith("Data") ? typeof(double) : typeof(string));
            foreach (var row in rows)
                table.Rows.Add(row);
            return table;
        }

        // An old project: a ZIP of gzip-compressed JSON entries, DocumentModel.txt and one per table.
        private string WriteOldProject(Dbc.ViewModel.Document document, params Dbc.DataTableExt[] tables)
        {
            // Every call writes to the same name inside _Dir. The assertions later query this same
            // path as a SQLite database.
            var path = Path.Combine(_Dir, "Dbc.dvp");
            // The document goes under DocumentModel.txt with default Json.NET settings, and each
            // table goes under its TableName plus ".txt" through DataTableConverter. Two tables
            // with the same name would make Dictionary.Add throw.
            var entries = new Dictionary<string, string> { { "DocumentModel.txt", JsonConvert.SerializeObject(document) } };
            foreach (var table in tables)
                entries.Add(table.TableName + ".txt", JsonConvert.SerializeObject(table, new Dbc.DataTableConverter()));
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (var entry in entries)
                    using (var stream = zip.CreateEntry(entry.Key).Open())
                    {
                        // Each entry's UTF-8 JSON is packed with DVTZip.Compress before it is
                        // written into the ZIP entry, so the converter has to undo both layers.
                        var data = Dbc.DVTZip.Compress(new MemoryStream(Encoding.UTF8.GetBytes(entry.Value)));
                        stream.Write(data, 0, data.Length);
                    }
            return path;
        }

        /// <summary>
        /// Opens a fresh connection for the query and returns each row as its values joined by "|".
        /// An integer 1577836800 next to a double 1.5 gives "1577836800|1.5", and a NULL becomes an
        /// empty string through Convert.ToString. The using block closes the connection before the
        /// list is returned.
        /// </summary>
        private static List<string> Query(string path, string sql)
        {
            var rows = new List<string>();
            using (var conn = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = path }.ConnectionString))
            {
                conn.Open();
                using (var reader = new SQLiteCommand(sql, conn).ExecuteReader())
                    while (reader.Read())
                        rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i)))));
            }
            return rows;
        }

        /// <summary>
        /// An old-format line chart with a new ChartID that plots the given variables.
        /// </summary>
        private static Dbc.LineSeries OldChart(string name, params Dbc.VariableTableMap[] variables)
        {
            var chart = new Dbc.LineSeries { ChartID = Guid.NewGuid(), ChartName = name, ChartType = Dbc.KnownChartTypes.LineSeries };
            chart.TrendVariables.AddRange(variables);
            return chart;
        }

        [Fact]
        public void OldProjectConvertsIntoDatabaseThatOpensAsDocument()
        {
            // A cursor position one second past T0 is set so the test can check that a DateTime
            // survives the move into the database's JSON.
            var document = new Dbc.ViewModel.Document { Worksheet = new Dbc.Worksheet(), VerticalLineCursorAxisRange = T0.AddSeconds(1) };
            // Name is the column in the old table. After conversion the variable is "MassFlowkgs",
            // with the spaces, parentheses and slash gone, while "Drive.Gain" keeps its dot, as
            // the variable-name check below expects.
            var flow = OldChart("Flow", new Dbc.VariableTableMap { Label = "Mass Flow", Name = "Mass Flow (kg/s)", TableName = "FastData", DeviceID = "D1" });
            // The note's X is T0 and its text matches the UserNoteTable row. The test later checks
            // that both text and X come through on the converted chart.
            flow.UserNotes.Add(new DVT.UserNote { UserNoteID = Guid.NewGuid(), NoteText = "pump on", X = T0, Y = 2.5 });
            document.Worksheet.ChartCollection.Add(flow);
            document.Worksheet.ChartCollection.Add(OldChart("Drive",
                new Dbc.VariableTableMap { Label = "Drive Gain", Name = "Drive.Gain", TableName = "FastData" },
                new Dbc.VariableTableMap { Label = "Temperature", Name = "Temperature Avg", TableName = "SlowData" }));
            // Two data tables supply the plotted columns, and the other three are string tables.
            // Every one of them must reappear in the database with its rows.
            var path = WriteOldProject(document,
                Table("FastData", new[] { "Mass Flow (kg/s)", "Drive.Gain" }, new object[] { T0, 1.5, 0.25 }, new object[] { T0.AddSeconds(1), 1.75, 0.5 }),
                Table("SlowData", new[] { "Temperature Avg" }, new object[] { T0, 21.5 }),
                Table("AuditTrail", new[] { "Name", "OldValue", "NewValue" }, new object[] { T0, "Damping", "0.8", "1.6" }),
                Table("AlarmLog", new[] { "Name", "Category", "Action" }, new object[] { T0.AddSeconds(1), "Drive Over-Range", "Process", "Active" }),
                Table("UserNoteTable", new[] { "NoteDescription" }, new object[] { T0, "pump on" }));

            // Every connection the conversion opens on the new file is closed again.
            var open = new HashSet<object>();
            // SQLiteConnection.Changed is static and fires for every connection in the process.
            // Only openings whose connection string contains the project path are recorded, and
            // any close removes its sender (removing an unrecorded one does nothing). The set
            // therefore ends empty only if each connection opened on the file was closed. The lock
            // guards the set in case the event fires on several threads.
            SQLiteConnectionEventHandler track = (sender, e) =>
            {
                lock (open)
                    if (e.EventType == SQLiteConnectionEventType.Opened && sender is SQLiteConnection c && c.ConnectionString.Contains(path)) open.Add(sender);
                    else if (e.EventType == SQLiteConnectionEventType.Closed) open.Remove(sender);
            };
            SQLiteConnection.Changed += track;
            // The handler is detached in finally, so later connections are not tracked even when
            // the conversion throws.
            try { new Dbc.FileToDbConverter().DeserializeDocument(path); }
            finally { SQLiteConnection.Changed -= track; }
            Assert.Empty(open);

            // Read back as DVTProjectOpenVM does: the Document JSON, then each plotted column by name.
            var json = Query(path, "SELECT DocumentModel FROM Document").Single();
            // With the two series converters the chart entries come back as LineSeries, which the
            // type check below requires.
            var opened = JsonConvert.DeserializeObject<DVT.Document>(json, new DVT.LineSeriesConverter(), new DVT.ScatterSeriesConverter());
            Assert.Equal(T0.AddSeconds(1), opened.VerticalLineCursorAxisRange);
            var charts = opened.Worksheet.ChartCollection;
            Assert.Equal(new[] { "Flow", "Drive" }, charts.Select(c => c.ChartName));
            Assert.All(charts, c => Assert.IsType<DVT.LineSeries>(c));
            // The old and new models each have their own KnownChartTypes, so the chart type is
            // compared as a number.
            Assert.Equal((int)Dbc.KnownChartTypes.LineSeries, (int)charts[0].ChartType);
            Assert.Equal("pump on", charts[0].UserNotes.Single().NoteText);
            Assert.Equal(T0, charts[0].UserNotes.Single().X);
            var variables = charts.SelectMany(c => c.TrendVariables).ToList();
            Assert.Equal(new[] { "MassFlowkgs", "Drive.Gain", "TemperatureAvg" }, variables.Select(v => v.VariableName));
            Assert.Equal("D1", variables[0].DeviceID);
            // Reads each variable's column from the table it names. CAST turns the stored time
            // into Unix seconds, so values[0] is Mass Flow at 1577836800 and 1577836801, values[1]
            // is Drive Gain, and values[2] is the single SlowData temperature.
            var values = variables.Select(v => Query(path, $"SELECT CAST(DateTime AS INTEGER), [{v.VariableName}] FROM [{v.TableName}] ORDER BY DateTime")).ToList();
            Assert.Equal(new[] { "1577836800|1.5", "1577836801|1.75" }, values[0]);
            Assert.Equal(new[] { "1577836800|0.25", "1577836801|0.5" }, values[1]);
            Assert.Equal(new[] { "1577836800|21.5" }, values[2]);
            // These tables are read without a CAST and still show 1577836800, so audit and alarm
            // times are stored as Unix seconds too; the alarm row at T0+1s reads 1577836801.
            Assert.Equal(new[] { "1577836800|Damping|0.8|1.6" }, Query(path, "SELECT DateTime, Name, OldValue, NewValue FROM AuditTrail"));
            Assert.Equal(new[] { "1577836801|Drive Over-Range|Process|Active" }, Query(path, "SELECT DateTime, Name, Category, Action FROM AlarmLog"));
            // datetime(...,'unixepoch') turns 1577836800 back into "2020-01-01 00:00:00", which
            // shows the note time was stored as T0's clock time with no zone shift.
            Assert.Equal(new[] { "2020-01-01 00:00:00|pump on" }, Query(path, "SELECT datetime(DateTime,'unixepoch'), NoteDescription FROM UserNoteTable"));

            // The JSON carries no variable lists, so DVTProjectOpenVM (WPF, not loadable here) reads them
            // from the database with these calls, as the loading path does.
            Assert.Empty(opened.MeasurementVariable);
            // Every call below works on the connection opened here, and DBConnectionClose ends it
            // before the assertions.
            opened.DBConnectionOpen(path);
            opened.FastDataRowCount = opened.GetRowCount("SELECT COUNT (*) FROM FastData");
            opened.SlowDataRowCount = opened.GetRowCount("SELECT COUNT (*) FROM SlowData");
            // GetColumnName fills VariableNames from FastData's value columns, leaving out
            // DateTime, as the VariableNames check shows.
            opened.GetColumnName();
            // CreateColumnNames appends a table's columns to MeasurementVariable in call order, so
            // calling SlowData first puts TemperatureAvg ahead of the FastData names.
            opened.CreateColumnNames("SlowData");
            opened.CreateColumnNames("FastData");
            opened.DBConnectionClose();
            Assert.Equal(new[] { "MassFlowkgs", "Drive.Gain" }, opened.VariableNames);
            Assert.Equal(new[] { "TemperatureAvg", "MassFlowkgs", "Drive.Gain" }, opened.MeasurementVariable);
            // Every plotted variable name is also a column the document recognises, so the charts
            // can find their data.
            Assert.All(variables, v => Assert.True(opened.IsColumnExisits(v.VariableName)));
        }

        /// <summary>
        /// A project with SlowData and no FastData table still converts.
        /// </summary>
        [Fact]
        public void ProjectWithoutFastDataConvertsItsSlowData()
        {
            var document = new Dbc.ViewModel.Document { Worksheet = new Dbc.Worksheet() };
            document.Worksheet.ChartCollection.Add(OldChart("Slow", new Dbc.VariableTableMap { Name = "Density", TableName = "SlowData" }));
            var path = WriteOldProject(document, Table("SlowData", new[] { "Density" }, new object[] { T0, 998.2 }, new object[] { T0.AddSeconds(60), 998.4 }));

            new Dbc.FileToDbConverter().DeserializeDocument(path);

            // 1577836860 is T0 plus 60 seconds, the second SlowData row.
            Assert.Equal(new[] { "1577836800|998.2", "1577836860|998.4" }, Query(path, "SELECT CAST(DateTime AS INTEGER), Density FROM SlowData ORDER BY DateTime"));
            // The query would throw if the table were missing, so this shows the converter creates
            // an empty FastData table.
            Assert.Empty(Query(path, "SELECT * FROM FastData"));
            Assert.Single(Query(path, "SELECT DocumentModel FROM Document"));
        }

        [Fact]
        public void ProjectWhoseFastRowsAllLackADateStillConverts()
        {
            // Rows at default(DateTime) are left out of the ranges; with none left, the ranges are skipped.
            var document = new Dbc.ViewModel.Document { Worksheet = new Dbc.Worksheet() };
            // The only row sits at default(DateTime), year 1. The conversion must still finish and
            // write the document row.
            var path = WriteOldProject(document, Table("FastData", new[] { "Flow" }, new object[] { default(DateTime), 1.5 }));

            new Dbc.FileToDbConverter().DeserializeDocument(path);

            Assert.Single(Query(path, "SELECT DocumentModel FROM Document"));
        }

        [Fact]
        public void SecondFileThatFailsToLoadIsLeftAsItIs()
        {
            // One converter instance is used for both files, and the first file converts normally.
            var converter = new Dbc.FileToDbConverter();
            converter.DeserializeDocument(WriteOldProject(new Dbc.ViewModel.Document { Worksheet = new Dbc.Worksheet() }));
            var broken = Path.Combine(_Dir, "broken.dvp");
            File.WriteAllText(broken, "not a project");

            // The second file is not a ZIP archive. DeserializeDocument must return without
            // throwing, or the test fails here.
            converter.DeserializeDocument(broken);

            // The text is unchanged, so no database was written over the file that failed to load.
            Assert.Equal("not a project", File.ReadAllText(broken));
        }

        /// <summary>
        /// Round trip through DataTableConverter that covers the DataTableExt properties, column
        /// names, types and order, the primary key and the row values.
        /// </summary>
        [Fact]
        public void DataTableConverterWritesAndReadsDataTableExt()
        {
            var table = new Dbc.DataTableExt("FastData") { DeviceID = "D1", SensorModel = "SX100", SensorSerialNumber = "S42" };
            table.TimeZones.AddRange(new[] { "UTC+01:00", "UTC+02:00" });
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("DateTime", typeof(DateTime));
            table.Columns.Add("Flow", typeof(double));
            table.Columns.Add("Label", typeof(string));
            table.PrimaryKey = new[] { table.Columns["Id"] };
            table.Rows.Add(1, T0, 1.5, "a");
            table.Rows.Add(2, T0.AddSeconds(1), 2.25, "b");

            var json = JsonConvert.SerializeObject(table, new Dbc.DataTableConverter());
            // The converter is asked for a plain DataTable, and IsType demands the exact
            // DataTableExt type back.
            var read = Assert.IsType<Dbc.DataTableExt>(JsonConvert.DeserializeObject<DataTable>(json, new Dbc.DataTableConverter()));

            Assert.Equal(new object[] { "FastData", "D1", "SX100", "S42" }, new object[] { read.TableName, read.DeviceID, read.SensorModel, read.SensorSerialNumber });
            Assert.Equal(table.TimeZones, read.TimeZones);
            Assert.Equal(new[] { typeof(int), typeof(DateTime), typeof(double), typeof(string) }, read.Columns.Cast<DataColumn>().Select(c => c.DataType));
            Assert.Equal(new[] { "Id", "DateTime", "Flow", "Label" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "Id" }, read.PrimaryKey.Select(c => c.ColumnName));
            // Assert.Equal compares boxed values by type as well, so the Id must come back as an
            // int and not as the long a JSON integer would otherwise give.
            Assert.Equal(new object[] { 1, T0, 1.5, "a" }, read.Rows[0].ItemArray);
            Assert.Equal(new object[] { 2, T0.AddSeconds(1), 2.25, "b" }, read.Rows[1].ItemArray);
        }

        [Fact]
        public void DVTZipRoundTripsStreamsAndFiles()
        {
            // The line is repeated 50 times so the packed form is sure to be shorter, which the
            // Length check needs.
            var text = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("DateTime,Flow\n2020-01-01,1.5\n", 50)));
            var packed = Dbc.DVTZip.Compress(new MemoryStream(text));
            Assert.True(packed.Length < text.Length);
            using (var unpacked = new MemoryStream())
            {
                Dbc.DVTZip.Decompress(packed).CopyTo(unpacked);
                Assert.Equal(text, unpacked.ToArray());
            }

            var source = Path.Combine(_Dir, "data.csv");
            File.WriteAllBytes(source, text);
            var gz = Path.Combine(_Dir, "data.gz");
            // The file form writes the packed copy of data.csv to data.gz.
            Dbc.DVTZip.Compress(new FileInfo(source), gz);
            var output = Directory.CreateDirectory(Path.Combine(_Dir, "out")).FullName;
            Dbc.DVTZip.Decompress(new FileInfo(gz), output);
            // The unpacked file lands in the output folder under the packed file's own name,
            // data.gz, with the original bytes.
            Assert.Equal(text, File.ReadAllBytes(Path.Combine(output, "data.gz")));
        }
    }
}
