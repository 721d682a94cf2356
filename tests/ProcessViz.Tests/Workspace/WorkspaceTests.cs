using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ProcessViz.Desktop;
using ProcessViz.Tests.DVTParts;
using SciChart.Charting.Model.DataSeries;
using Xunit;

namespace ProcessViz.Tests.Workspace
{
    /// <summary>
    /// The parts of the analysis workspace that hold no WPF type: the gaps looked for in a data
    /// table, the columns that the alert and change-log lists show, and the data sets kept per
    /// variable. The view-models that build the chart series have WPF members and cannot load here.
    /// </summary>
    public class WorkspaceTests
    {
        [Fact]
        public void AverageStepOfEachTableAndAStepOfMoreThanTwiceItIsAGap()
        {
            using (var run = new ParserRun())
            {
                // FastData at 0, 1, 2, 3 and 10 s (2.5 s a step), SlowData a minute apart, the others empty.
                using (var command = new SQLiteCommand("INSERT INTO FastData (DateTime) VALUES (1677664800),(1677664801),(1677664802),(1677664803),(1677664810);" +
                                                       "INSERT INTO SlowData (DateTime) VALUES (1677664800),(1677664860),(1677664920)", run.Document.dbConnection))
                {
                    command.ExecuteNonQuery();
                }
                var gaps = new AverageGapInFile();
                gaps.GetAverageGapInData(run.Document).Wait();

                Assert.Equal(2.5, gaps.AverageGapInFastData);
                Assert.Equal(60, gaps.AverageGapinSlowData);
                Assert.Equal(0, gaps.AverageGapInTotalizerData);
                Assert.Equal(0, gaps.AverageGapInProLinkData);

                var previous = new DateTime(2023, 3, 1, 10, 0, 3);
                Assert.True(gaps.CheckValueContainsGapInSeries(previous.AddSeconds(5), "fastdata", previous, gaps.AverageGapInFastData));
                Assert.False(gaps.CheckValueContainsGapInSeries(previous.AddSeconds(7), "fastdata", previous, gaps.AverageGapInFastData));
                Assert.True(gaps.CheckValueContainsGapInSeries(previous.AddSeconds(7), "fastdata", default(DateTime), gaps.AverageGapInFastData));
            }
        }

        [Fact]
        public void AlertAndChangeLogListsShowColumnsThatTheirQueriesReturn()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "ProcessViz.sln")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            string desktop = Path.Combine(root, "004_ProcessViz", "src", "Desktop");
            string viewModel = File.ReadAllText(Path.Combine(desktop, "DataAnalysisVM.cs"));
            XDocument view = XDocument.Load(Path.Combine(desktop, "DataAnalysisView.xaml"));
            using (var run = new ParserRun())
            {
                using (var command = new SQLiteCommand("INSERT INTO AlarmLog (DateTime,Name,Action) VALUES (1677664800,'Sensor failure','Active');" +
                                                       "INSERT INTO AuditTrail (DateTime,Name,OldValue,NewValue,Unit) VALUES (1677664800,'Damping','0.8','1.6','s')", run.Document.dbConnection))
                {
                    command.ExecuteNonQuery();
                }
                foreach (var list in new[] { new { Source = "AlarmLogData", Table = "AlarmLog" }, new { Source = "AuditTrailData", Table = "AuditTrail" } })
                {
                    // The list's rows come from the view-model's query (its time window left out).
                    string query = Regex.Match(viewModel, @"SELECT datetime\(DateTime,'unixepoch'\) as DateTime[,\w]* FROM " + list.Table).Value;
                    PropertyDescriptorCollection columns = TypeDescriptor.GetProperties(run.Document.GetDataTable(query).AsDataView()[0]);

                    // Each text of a row binds a column by its name, which WPF looks up case-sensitively.
                    XElement listBox = view.Descendants().Single(element => element.Name.LocalName == "ListBox" && (string)element.Attribute("ItemsSource") == "{Binding " + list.Source + "}");
                    var paths = listBox.Descendants().Where(element => element.Name.LocalName == "TextBlock")
                        .Select(element => Regex.Match((string)element.Attribute("Text"), @"\{Binding (\w+)\}").Groups[1].Value).ToList();
                    Assert.NotEmpty(paths);
                    Assert.All(paths, path => Assert.NotNull(columns.Find(path, false)));
                }
            }
        }

        [Fact]
        public void DataSetOfAVariableIsDroppedWhenTheWorkspaceIsLeft()
        {
            var series = new XyDataSeries<DateTime, double> { SeriesName = "WorkspaceTestsFlow" };
            var cache = DataVizDataSet.Instance.DataSetCollection;
            Assert.True(cache.TryAdd(series.SeriesName, series));

            // Home resets the set: the next project loads its own series.
            DataVizDataSet.Instance.Reset();
            Assert.False(DataVizDataSet.Instance.DataSetCollection.ContainsKey(series.SeriesName));
        }
    }
}
