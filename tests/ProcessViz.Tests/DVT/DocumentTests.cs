/*
 * Checks the project database that Document opens inside a ParserRun. It covers which tables
 * exist, how the row, column and totalizer queries answer after a bulk insert, and that the
 * document saved as JSON in the Document table reads back with its worksheet, chart, trend
 * variables and note. Each test runs inside a ParserRun, whose Dispose closes the connection and
 * deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using DVT;
using Newtonsoft.Json;
using ProcessViz.Infrastructure;
using Xunit;

namespace ProcessViz.Tests.DVTParts
{
    public class DocumentTests
    {
        [Fact]
        public void ProjectDatabaseHoldsTheTablesAndAnswersTheDocumentQueries()
        {
            using (var run = new ParserRun())
            {
                var document = run.Document;
                Assert.True(File.Exists(Path.Combine(run.Folder, "ProcessViz.dvp")));
                var tables = document.GetDataTable("SELECT name FROM sqlite_master WHERE type = 'table'").AsEnumerable().Select(row => row[0].ToString());
                // Superset allows extra tables, but these nine must exist as soon as
                // EstablishDBConnection has run.
                Assert.Superset(new HashSet<string> { "FastData", "SlowData", "TotalizerData", "ProLinkData", "AuditTrail", "AlarmLog", "UserNoteTable", "Document", "MODCOMDATA" }, new HashSet<string>(tables));

                // The keys give each column's position. CreateColumnsIfNotExits adds the two value
                // columns before Insert writes into them.
                var columns = new Dictionary<int, string> { { 0, "DateTime" }, { 1, "MassFlowRate" }, { 2, "MassFwdTotalTotHist" } };
                var insert = run.Insert("FastData");
                insert.CreateColumnsIfNotExits(columns);
                // The second row has no totalizer value, so that cell stays NULL, which the
                // TotalizerData check expects.
                insert.Insert(columns, new List<Dictionary<string, string>>
                {
                    new Dictionary<string, string> { { "DateTime", "1677664800" }, { "MassFlowRate", "1.5" }, { "MassFwdTotalTotHist", "100" } },
                    new Dictionary<string, string> { { "DateTime", "1677664801" }, { "MassFlowRate", "1.6" } },
                });

                document.FastDataRowCount = document.GetRowCount("SELECT COUNT(*) FROM FastData");
                Assert.Equal(2, document.FastDataRowCount);
                // Only MassFlowRate comes back; DateTime and the totalizer column are not listed.
                Assert.Equal(new[] { "MassFlowRate" }, document.GetColumnName());
                document.CreateColumnNames("FastData");
                Assert.True(document.IsColumnExisits("MassFwdTotalTotHist"));
                Assert.False(document.IsColumnExisits("DateTime"));
                var table = document.GetDataTable("SELECT datetime(DateTime,'unixepoch') AS DateTime, MassFlowRate FROM FastData ORDER BY DateTime");
                // 1677664801 seconds after 1970 is 2023-03-01 10:00:01 in SQLite's UTC text.
                // Sorting by the aliased text still follows time because the format has a fixed
                // width.
                Assert.Equal("2023-03-01 10:00:01", table.Rows[1]["DateTime"]);

                // An older project keeps its totalizer columns in FastData: they are copied over.
                document.VariableNames = new List<string> { "MassFwdTotalTotHist" };
                // With a totalizer column named in VariableNames, GetTotalizerHistoryRowCount
                // reports both rows, marks the project as an old layout, and copies the values,
                // the missing one as null.
                Assert.Equal(2, document.GetTotalizerHistoryRowCount());
                Assert.True(document.IsTotalizerOldDVPFile);
                Assert.Equal(new[] { new[] { "100" }, new string[] { null } }, run.Rows("SELECT MassFwdTotalTotHist FROM TotalizerData ORDER BY DateTime"));
            }
        }

        [Fact]
        public void DocumentSavedAsJsonReadsBackWithItsWorksheetAndCharts()
        {
            using (var run = new ParserRun())
            {
                // The chart is set to LINESERIES and read back as LineChart, so both enum names
                // share one value.
                var chart = new LineSeries { ChartID = Guid.NewGuid(), ChartName = "Flow", SourceFile = "fast1.csv", ChartType = KnownChartTypes.LINESERIES };
                chart.TrendVariables.Add(new PlottableData { VariableName = "MassFlowRate", TableName = "FastData", VariableUnit = "kg/s" });
                // A note dragged on the chart holds the X of the axis it was dragged on, a DateTime.
                var dragged = new DateTime(2023, 3, 1, 10, 0, 5);
                chart.UserNotes.Add(new UserNote { UserNoteID = Guid.NewGuid(), X = dragged, Y = 2.5, NoteText = "valve opened", IsNoteAddedByDataViz = true });
                run.Document.Worksheet = new Worksheet { SheetName = "Sheet 1" };
                run.Document.Worksheet.ChartCollection.Add(chart);
                run.Document.DeviceID = "0A1B2C";

                // Saved into the Document table as the program saves it, then read back as it opens a project.
                using (var command = new SQLiteCommand(run.Document.dbConnection))
                {
                    command.CommandText = "update Document set DocumentModel = :data";
                    command.Parameters.Add("data", DbType.String).Value = JsonConvert.SerializeObject(run.Document);
                    command.ExecuteNonQuery();
                }
                var text = run.Rows("SELECT DocumentModel FROM Document")[0][0];
                var loaded = JsonConvert.DeserializeObject<Document>(text, new LineSeriesConverter(), new ScatterSeriesConverter());

                Assert.Equal("Sheet 1", loaded.Worksheet.SheetName);
                Assert.Equal("0A1B2C", loaded.DeviceID);
                var read = Assert.IsType<LineSeries>(Assert.Single(loaded.Worksheet.ChartCollection));
                Assert.Equal(chart.ChartID, read.ChartID);
                Assert.Equal(KnownChartTypes.LineChart, read.ChartType);
                Assert.Equal("kg/s", Assert.Single(read.TrendVariables).VariableUnit);
                UserNote note = Assert.Single(read.UserNotes);
                // X comes back as the same DateTime, so a dragged note keeps a date and not a
                // number.
                Assert.Equal(dragged, note.X);
                Assert.Equal(2.5, note.Y);
            }
        }
    }
}
