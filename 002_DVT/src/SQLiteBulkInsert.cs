/*
 * Writes the rows that a parser read from its log files into one table of the project database,
 * and gathers what the parsers learn about the device on the way (tags, ID, models, time zones,
 * unit labels) for the launch screen to copy into the Document. A parser calls
 * CreateColumnsIfNotExits when it meets a header and Insert once a file is read; each row is keyed
 * by column name and its DateTime already holds Unix seconds. A row whose DateTime is not a number
 * of seconds after 1970 is not written but reported in InvalidDateTime and InvalidDatesInFiles. Several
 * parsers share one connection and run at the same time, so every write holds the connection's
 * lock, which the audit trail and alarm log parsers take for their own inserts too.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using NLog;

namespace DVT
{
    public class SQLiteBulkInsert
    {
        private const string DateTimeColumn = "DateTime";

        private readonly Logger log = LogManager.GetCurrentClassLogger();
        private readonly SQLiteConnection _Connection;
        private readonly string _TableName;

        public SQLiteBulkInsert(SQLiteConnection connection, string tableName)
        {
            _Connection = connection;
            _TableName = tableName;
        }

        /// <summary>
        /// Unit label of each column, by column name.
        /// </summary>
        public Dictionary<string, string> UnitLabelMapping { get; } = new Dictionary<string, string>();

        public string DeviceID { get; set; } = string.Empty;

        public string DeviceModel { get; set; } = string.Empty;

        public string SensorModel { get; set; } = string.Empty;

        public string SensorSerialNumber { get; set; } = string.Empty;

        public List<string> TimeZones { get; } = new List<string>();

        public List<string> DeviceTags { get; } = new List<string>();

        /// <summary>
        /// Files that held rows with an invalid date.
        /// </summary>
        public List<string> FileNames { get; } = new List<string>();

        /// <summary>
        /// Each row left out for its date: a status text and the date it was read as.
        /// </summary>
        public List<Tuple<string, DateTime>> InvalidDateTime { get; } = new List<Tuple<string, DateTime>>();

        /// <summary>
        /// The rows left out for their date, by file name.
        /// </summary>
        public Dictionary<string, List<Tuple<string, DateTime>>> InvalidDatesInFiles { get; } =
            new Dictionary<string, List<Tuple<string, DateTime>>>();

        /// <summary>
        /// Adds each named column that the table lacks, as NVarChar.
        /// </summary>
        public void CreateColumnsIfNotExits(Dictionary<int, string> columnIndex)
        {
            lock (_Connection)
            {
                CreateColumns(columnIndex.Values);
            }
        }

        /// <summary>
        /// Writes the rows in one transaction. The columns are those of the index and any other key
        /// a row holds; a column that a row lacks is left NULL.
        /// </summary>
        public void Insert(Dictionary<int, string> columnIndex, List<Dictionary<string, string>> rows, string fileName = null)
        {
            if (rows.Count == 0)
            {
                return;
            }
            var columns = columnIndex.OrderBy(column => column.Key).Select(column => column.Value)
                .Concat(rows.SelectMany(row => row.Keys))
                .Where(column => !string.IsNullOrEmpty(column))
                .Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (columns.Count == 0)
            {
                return;
            }

            lock (_Connection)
            {
                CreateColumns(columns);
                using (SQLiteTransaction transaction = _Connection.BeginTransaction())
                using (SQLiteCommand command = _Connection.CreateCommand())
                {
                    command.Transaction = transaction;
                    command.CommandText = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", Document.QuoteIdentifier(_TableName),
                        string.Join(",", columns.Select(Document.QuoteIdentifier)),
                        string.Join(",", columns.Select((column, index) => "@p" + index)));
                    var parameters = columns.Select((column, index) => command.Parameters.Add("@p" + index, DbType.Object)).ToList();

                    foreach (var row in rows)
                    {
                        if (!HasValidDate(row, fileName))
                        {
                            continue;
                        }
                        for (int index = 0; index < columns.Count; index++)
                        {
                            string value;
                            parameters[index].Value = row.TryGetValue(columns[index], out value) && value != null ? (object)value : DBNull.Value;
                        }
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// A row with a DateTime column needs a number of seconds after 1970-01-01 there; any other
        /// is recorded against its file.
        /// </summary>
        private bool HasValidDate(Dictionary<string, string> row, string fileName)
        {
            string text;
            if (!row.TryGetValue(DateTimeColumn, out text))
            {
                return true;
            }
            long seconds;
            if (long.TryParse(text, out seconds) && seconds > 0)
            {
                return true;
            }

            var invalid = new Tuple<string, DateTime>("Invalid", seconds < 0 ? DateTime.MinValue : new DateTime(1970, 1, 1));
            InvalidDateTime.Add(invalid);
            string key = fileName ?? _TableName;
            if (!InvalidDatesInFiles.ContainsKey(key))
            {
                InvalidDatesInFiles[key] = new List<Tuple<string, DateTime>>();
            }
            InvalidDatesInFiles[key].Add(invalid);
            if (!FileNames.Contains(key))
            {
                FileNames.Add(key);
            }
            log.Debug("SQLiteBulkInsert : Insert : row with invalid date '" + text + "' left out of " + key);
            return false;
        }

        private void CreateColumns(IEnumerable<string> columns)
        {
            var existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (SQLiteCommand command = new SQLiteCommand("PRAGMA table_info(" + Document.QuoteIdentifier(_TableName) + ")", _Connection))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    existing.Add(reader["name"].ToString());
                }
            }
            foreach (var column in columns)
            {
                if (string.IsNullOrEmpty(column) || !existing.Add(column))
                {
                    continue;
                }
                using (SQLiteCommand command = new SQLiteCommand(string.Format("ALTER TABLE {0} ADD COLUMN {1} NVarChar", Document.QuoteIdentifier(_TableName), Document.QuoteIdentifier(column)), _Connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
