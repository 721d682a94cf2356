using System;
using System.Data.SQLite;
using ProcessViz.Desktop;
using ProcessViz.Tests.DVTParts;
using SciChart.Charting.Model.DataSeries;
using Xunit;

namespace ProcessViz.Tests.Workspace
{
    /// <summary>
    /// The parts of the analysis workspace that hold no WPF type: the gaps looked for in a data
    /// table, and the data sets kept per variable. The view-models that build the chart series
    /// have WPF members and cannot load here.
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
