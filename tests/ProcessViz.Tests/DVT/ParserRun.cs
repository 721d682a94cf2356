/*
 * Gives each test its own project database and runs parsers the way the launch screen does. The
 * constructor must run first, because EstablishDBConnection creates the database in Folder.
 * Insert, Rows and every started parser then share Document.dbConnection until Dispose closes it.
 * Start hands a parser that connection and a queue of files, and Wait polls until all parsers
 * report IsCompleted.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DVT;
using Xunit;

namespace ProcessViz.Tests.DVTParts
{
    /// <summary>
    /// A project database in a temporary folder, as the launch screen opens it, and a parser run
    /// the way the launch screen drives it: files in its queue, Start, wait for IsCompleted.
    /// </summary>
    internal sealed class ParserRun : IDisposable
    {
        /// <summary>
        /// Relative file names are resolved here. Path.Combine returns a rooted second argument
        /// unchanged, so a full path written into Folder works as well.
        /// </summary>
        public static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "Data", "DVT");

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "dvt-" + Guid.NewGuid().ToString("N"));

        public Document Document { get; } = new Document();

        public ParserRun()
        {
            Directory.CreateDirectory(Folder);
            Document.TemporaryFolderPath = Folder;
            Document.EstablishDBConnection();
        }

        /// <summary>
        /// A mapping file that ships with the program.
        /// </summary>
        public static Mapping Mapping(string name)
        {
            return new Mapping(Path.Combine(AppContext.BaseDirectory, "Repositories", name));
        }

        public SQLiteBulkInsert Insert(string table)
        {
            return new SQLiteBulkInsert(Document.dbConnection, table);
        }

        public void Start(IParser parser, params string[] files)
        {
            parser.DBConnection = Document.dbConnection;
            // FileName is the name without its extension, e.g. "fast1" for fast1.csv, which shows
            // up in section keys such as "fast1_Section_1".
            parser.MetaQueue = new Queue<Meta>(files.Select(file => new Meta { FileName = Path.GetFileNameWithoutExtension(file), FilePath = Path.Combine(DataFolder, file) }));
            parser.Start();
        }

        public static void Wait(params IParser[] parsers)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 20 ms. The assertion throws once 60 seconds pass with any parser still
            // running, which ends the loop with a failure.
            while (parsers.Any(parser => !parser.IsCompleted))
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "a parser did not complete");
                Thread.Sleep(20);
            }
        }

        public void Run(IParser parser, params string[] files)
        {
            Start(parser, files);
            Wait(parser);
        }

        /// <summary>
        /// The rows of a query, each value as invariant text or null.
        /// </summary>
        public List<string[]> Rows(string sql)
        {
            var rows = new List<string[]>();
            using (var command = new SQLiteCommand(sql, Document.dbConnection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Invariant culture makes 1.5 read "1.5" on any machine, and NULL becomes null
                    // rather than "", so the tests can compare against null.
                    rows.Add(Enumerable.Range(0, reader.FieldCount)
                        .Select(i => reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture)).ToArray());
                }
            }
            return rows;
        }

        public static string Seconds(int year, int month, int day, int hour, int minute, int second)
        {
            // Subtracting DateTimes ignores Kind, so this gives the clock time's seconds as if in
            // UTC, the same under any TZ; Seconds(2023, 3, 1, 10, 0, 0) is "1677664800".
            return ((long)(new DateTime(year, month, day, hour, minute, second) - new DateTime(1970, 1, 1)).TotalSeconds).ToString(CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
            Document.DBConnectionClose();
            // Pools are cleared so the database file can be deleted with the folder.
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
