/*
 * Checks how the fast and slow data parsers split files with more than one header block into
 * sections, and what of each section is kept. Every test builds a fresh ParserRun and gives its
 * parsers that run's document model and insert targets. Each test sets the file counts and access
 * flags on the document before any parser starts. The parsers fill SectionNameAndDateTimeTuple,
 * and the first test then sets the section bounds before GetSectionDateTimes fills _KeyValuePairs.
 * Results are read from that dictionary, from _KeyValuePairs and from the rows in the FastData and
 * SlowData tables.
 */
using System;
using System.IO;
using DVT;
using Xunit;
using static ProcessViz.Tests.DVTParts.ParserRun;

namespace ProcessViz.Tests.DVTParts
{
    /// <summary>
    /// A fast data file with two header blocks, alone or with its slow file, loaded as LaunchScreenVM
    /// loads it: the file counts set before the Gen5 parsers run side by side, then the second section
    /// chosen as SectionsList sets it, and the times of that section kept for the data sets; and the
    /// same slow file alone, whose parser then records the sections.
    /// </summary>
    public class SectionTests
    {
        /// <summary>
        /// Runs twice: once with the fast file alone and once with its slow file beside it.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TwoHeaderBlocksMakeTwoSectionsAndOnlyTheChosenOnesRowsAreKept(bool withSlowFile)
        {
            // Each run is disposed at the end of the test, so no document or table is carried over
            // between cases.
            using (var run = new ParserRun())
            {
                var mapping = Mapping("5700LabelMapping.xml");
                // Both parsers share one mapping and one document model, but each writes to its
                // own table.
                var fast = new FastDataParser { BulkInsert = run.Insert("FastData"), Gen5VariableMapping = mapping, DocumentModel = run.Document };
                var slow = new SlowDataParser { BulkInsert = run.Insert("SlowData"), Gen5VariableMapping = mapping, DocumentModel = run.Document };
                // as ProcessFiles (and, for slow files, IsFastOrSlowDataFile) and Parse5700Files set them
                run.Document.CountOfFilesLoaded = withSlowFile ? 2 : 1;
                run.Document.FastDataFileCount = 1;
                run.Document.SlowDataFileCount = withSlowFile ? 1 : 0;
                run.Document.FastDataParserAccess = true;
                run.Document.SlowDataParserAccess = withSlowFile;
                // Both parsers are started before either is waited on, so they run side by side.
                run.Start(fast, "sections_F.csv");
                if (withSlowFile)
                {
                    run.Start(slow, "sections_S.csv");
                    Wait(slow);
                }
                Wait(fast);

                // the second section's first row has an invalid date: it starts at its first valid row
                var sections = run.Document.SectionNameAndDateTimeTuple;
                // Even with the slow file loaded, the section names come from the fast file, in
                // header order.
                Assert.Equal(new[] { "sections_F_Section_1", "sections_F_Section_2" }, sections.Keys);
                Assert.Equal(Tuple.Create(new DateTime(2023, 3, 1, 10, 0, 0), new DateTime(2023, 3, 1, 10, 0, 2)), sections["sections_F_Section_1"]);
                Assert.Equal(Tuple.Create(new DateTime(2023, 3, 2, 9, 0, 1), new DateTime(2023, 3, 2, 9, 0, 2)), sections["sections_F_Section_2"]);

                // The bounds must be set before GetSectionDateTimes, which the assertions below
                // show keeps only the times inside them.
                run.Document.SectionDateTimeMin = sections["sections_F_Section_2"].Item1;
                run.Document.SectionDateTimeMax = sections["sections_F_Section_2"].Item2;
                run.Document.GetSectionDateTimes();

                var sectionTwo = new[] { new DateTime(2023, 3, 2, 9, 0, 1), new DateTime(2023, 3, 2, 9, 0, 2) };
                // The table keeps the rows of both sections, while the fast data list holds just
                // the two section-two times.
                Assert.Equal(5, run.Rows("SELECT CAST(DateTime AS INTEGER) FROM FastData").Count);
                Assert.Equal(sectionTwo, run.Document._KeyValuePairs["FastData"]);
                // Without a slow file, the SlowData entry exists but is empty.
                Assert.Equal(withSlowFile ? sectionTwo : new DateTime[0], run.Document._KeyValuePairs["SlowData"]);
                Assert.Equal(withSlowFile ? 3 : 0, run.Rows("SELECT CAST(DateTime AS INTEGER) FROM SlowData").Count);
                // The totalizer entry is present but empty, because no totalizer file was loaded.
                Assert.Empty(run.Document._KeyValuePairs["TotalizerData"]);
            }
        }

        [Fact]
        public void ALineStartingWithFInASecondSlowFileOfTheSameNameKeepsItsRows()
        {
            using (var run = new ParserRun())
            {
                // The heading is two lines: tag and column names, then zone and unit line; both
                // files reuse it.
                var heading = "S TAG:FT-101 UID:0A1B2C SW:0300,Mass Flow Rate\r\nDST OFF UTC+01:00 SM:SX100 SN:14123456,kg/s Avg\r\n";
                // The two files share the name slow.csv and sit in separate folders.
                var first = Path.Combine(run.Folder, "a", "slow.csv");
                var second = Path.Combine(run.Folder, "b", "slow.csv");
                Directory.CreateDirectory(Path.GetDirectoryName(first));
                Directory.CreateDirectory(Path.GetDirectoryName(second));
                File.WriteAllText(first, heading + "01/MAR/2023 10:00:00,1.60\r\n");
                File.WriteAllText(second, heading + "01/MAR/2023 11:00:00,1.70\r\nF\r\n01/MAR/2023 11:00:01,1.80\r\n");
                run.Document.CountOfFilesLoaded = 2;
                run.Document.SlowDataFileCount = 2;
                run.Document.SlowDataParserAccess = true;
                // Both files go to one slow parser, first then second.
                run.Run(new SlowDataParser { BulkInsert = run.Insert("SlowData"), Gen5VariableMapping = Mapping("5700LabelMapping.xml"), DocumentModel = run.Document }, first, second);

                // One row from the first file plus two from the second gives 3, so the lone F line
                // ends neither the file nor its rows.
                Assert.Equal(3, run.Rows("SELECT CAST(DateTime AS INTEGER) FROM SlowData").Count);
            }
        }

        [Fact]
        public void ALastSlowFileWithOtherColumnsRecordsItsOwnSection()
        {
            using (var run = new ParserRun())
            {
                // Both files share this zone line, so only the added Density column makes their
                // headings differ.
                var zone = "DST OFF UTC+01:00 SM:SX100 SN:14123456";
                var first = Path.Combine(run.Folder, "slowA.csv");
                var second = Path.Combine(run.Folder, "slowB.csv");
                File.WriteAllText(first, "S TAG:FT-101 UID:0A1B2C SW:0300,Mass Flow Rate\r\n" + zone + ",kg/s Avg\r\n01/MAR/2023 10:00:00,1.60\r\n");
                File.WriteAllText(second, "S TAG:FT-101 UID:0A1B2C SW:0300,Mass Flow Rate,Density\r\n" + zone + ",kg/s Avg,g/cm3 Avg\r\n01/MAR/2023 11:00:00,1.70,0.99\r\n01/MAR/2023 11:00:01,1.80,0.98\r\n");
                run.Document.CountOfFilesLoaded = 2;
                run.Document.SlowDataFileCount = 2;
                run.Document.SlowDataParserAccess = true;
                // Here the second file is the last slow file.
                run.Run(new SlowDataParser { BulkInsert = run.Insert("SlowData"), Gen5VariableMapping = Mapping("5700LabelMapping.xml"), DocumentModel = run.Document }, first, second);

                // the first file's range is closed at the second file's differing heading
                var sections = run.Document.SectionNameAndDateTimeTuple;
                // Both names come from the last file, slowB.
                Assert.Equal(new[] { "slowB_Section_1", "slowB_Section_2" }, sections.Keys);
                // Section two holds slowB's two rows, 11:00:00 to 11:00:01.
                Assert.Equal(Tuple.Create(new DateTime(2023, 3, 1, 11, 0, 0), new DateTime(2023, 3, 1, 11, 0, 1)), sections["slowB_Section_2"]);
                // One row plus two rows gives 3 rows in total.
                Assert.Equal(3, run.Rows("SELECT CAST(DateTime AS INTEGER) FROM SlowData").Count);
            }
        }

        [Fact]
        public void ASlowSectionWithoutRowsLeavesTheFileItsRows()
        {
            using (var run = new ParserRun())
            {
                var heading = "S TAG:FT-101 UID:0A1B2C SW:0300,Mass Flow Rate\r\nDST OFF UTC+01:00 SM:SX100 SN:14123456,kg/s Avg\r\n";
                var slow = Path.Combine(run.Folder, "slowC.csv");
                // The heading is written twice with no rows between, so the first header block is
                // empty.
                File.WriteAllText(slow, heading + heading + "01/MAR/2023 10:00:00,1.60\r\n01/MAR/2023 10:00:01,1.70\r\n");
                run.Document.CountOfFilesLoaded = 1;
                run.Document.SlowDataFileCount = 1;
                run.Document.SlowDataParserAccess = true;
                run.Run(new SlowDataParser { BulkInsert = run.Insert("SlowData"), Gen5VariableMapping = Mapping("5700LabelMapping.xml"), DocumentModel = run.Document }, slow);

                // Both rows are kept even though the block right before them follows an empty one.
                Assert.Equal(2, run.Rows("SELECT CAST(DateTime AS INTEGER) FROM SlowData").Count);
                // Because the empty block records no range, the two rows are recorded as
                // Section_1, 10:00:00 to 10:00:01.
                Assert.Equal(Tuple.Create(new DateTime(2023, 3, 1, 10, 0, 0), new DateTime(2023, 3, 1, 10, 0, 1)), run.Document.SectionNameAndDateTimeTuple["slowC_Section_1"]);
            }
        }

        [Fact]
        public void ASlowFileAloneRecordsItsTwoSectionsFromTheirValidRows()
        {
            using (var run = new ParserRun())
            {
                // Only the slow parser runs here, so it is the one that records the sections.
                var slow = new SlowDataParser { BulkInsert = run.Insert("SlowData"), Gen5VariableMapping = Mapping("5700LabelMapping.xml"), DocumentModel = run.Document };
                run.Document.CountOfFilesLoaded = 1;
                run.Document.SlowDataFileCount = 1;
                run.Document.SlowDataParserAccess = true;
                run.Run(slow, "sections_S.csv");

                var sections = run.Document.SectionNameAndDateTimeTuple;
                Assert.Equal(new[] { "sections_S_Section_1", "sections_S_Section_2" }, sections.Keys);
                // These are the same times as the fast file's second section in the first test.
                Assert.Equal(Tuple.Create(new DateTime(2023, 3, 2, 9, 0, 1), new DateTime(2023, 3, 2, 9, 0, 2)), sections["sections_S_Section_2"]);
            }
        }
    }
}
