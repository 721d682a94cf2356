/*
 * Writes a document's in-memory tables into a SQLite file, using one parameterized INSERT per
 * table. Calls must run in this order: construct with the Document; call EstablishDBConnection,
 * which opens the file, creates the fixed tables, adds a placeholder Document row and captures the
 * column names; call CreateColumn for each data table; call UpdateDocumentToDB while the
 * connection is open; then call CallBulkInsertSpecificTable, which fills the five tables and
 * closes the connection. _BeginInsertText and _Parameters are rebuilt for each table, and
 * CommandText joins them into the statement.
 */
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using NLog;
using System.Collections.Generic;
using System.Text;
using System;
using DBConverter.ViewModel;

namespace DBConverter
{
    public class SqliLiteBulkInsert
    {
        private readonly Document _DocumentModel;

        readonly Logger log = LogManager.GetCurrentClassLogger();

        // ReSharper disable once InconsistentNaming
        readonly Dictionary<string, SQLiteParameter> _Parameters = new Dictionary<string, SQLiteParameter>();

        public SQLiteConnection dbConnection;
        readonly Dictionary<string, string> ParamMap = new Dictionary<string, string>();
        /// <summary>
        /// GetColumnName fills these from the source tables. CreateColumn rewrites the entries in
        /// place, so after it runs they hold the sanitized names that the INSERT uses.
        /// </summary>
        public string[] _FastColumnName;
        public string[] _SlowColumnName;
        public string[] _AuditTrailName;
        public string[] _AlaramLogName;
        public string[] _UserNoteName;
        private uint _CommitMax = 10000;
        private SQLiteCommand _Command;
        private SQLiteTransaction _Transaction;
        private string _BeginInsertText;
        private const string _ParamDelim = ":";
        /// <summary>
        /// For table FastData with parameters DateTime and Flow, returns INSERT INTO [FastData]
        /// ([DateTime], [Flow]) VALUES (:p0, :p1). Column names are bracket-quoted with ']'
        /// doubled; parameters are named by position, so a column such as Drive.Gain binds too.
        /// With no parameters it logs an error and returns null.
        /// </summary>
        public string CommandText
        {
            get
            {
                if (_Parameters.Count >= 1)
                {
                    StringBuilder sbQuery = new StringBuilder(255);
                    sbQuery.Append(_BeginInsertText);

                    foreach (string paramName in _Parameters.Keys)
                    {
                        sbQuery.Append('[');
                        sbQuery.Append(paramName.Replace("]", "]]"));
                        sbQuery.Append(']');
                        sbQuery.Append(", ");
                    }

                    // Remove last ", " 
                    sbQuery.Remove(sbQuery.Length - 2, 2);

                    sbQuery.Append(") VALUES (");

                    foreach (string paramName in _Parameters.Keys)
                    {
                        sbQuery.Append(_Parameters[paramName].ParameterName);
                        sbQuery.Append(", ");
                    }

                    // Remove last ", " 
                    sbQuery.Remove(sbQuery.Length - 2, 2);

                    sbQuery.Append(")");

                    return sbQuery.ToString();
                }
                else
                {
                    log.Error("You must add at least one parameter.");
                    return null;
                }
            }
        }

        public uint CommitMax
        {
            get => _CommitMax;
            set => _CommitMax = value;
        }

        public string ParamDelimiter
        {
            get { return _ParamDelim; }
        }

        /// <summary>
        /// Stores only the INSERT prefix, with ']' doubled: a]b gives INSERT INTO [a]]b] (, and a
        /// null name gives INSERT INTO [] (. CallBulkInsertSpecificTable replaces this prefix
        /// before each table.
        /// </summary>
        public SqliLiteBulkInsert(Document document,string tableName)
        {
            _DocumentModel = document;
            StringBuilder sbQuery = new StringBuilder(255);
            sbQuery.Append("INSERT INTO [");
            sbQuery.Append(tableName?.Replace("]", "]]"));
            sbQuery.Append("] (");
            _BeginInsertText = sbQuery.ToString();
        }

        public void DBConnectionOpen(string path)
        {
            // Journal Mode=Memory and Synchronous=Off keep the rollback journal in RAM and skip
            // waiting for disk flushes, which speeds up the bulk writes.
            var connectionString = $"Data Source={path};Page Size=4096;Cache Size=10000;Journal Mode=Memory;Synchronous=Off;";
            dbConnection = new SQLiteConnection(connectionString);
            dbConnection.Open();
        }


        public void DBConnectionClose()
        {
            if (dbConnection != null)
            {
                dbConnection.Close();
                dbConnection.Dispose();
                dbConnection = null;

            }
        }


        public void EstablishDBConnection()
        {
            DBConnectionOpen($@"{_DocumentModel.DocumentPhysicalPath}");
            DbCommand createCmd = new SQLiteCommand(dbConnection);

            // FastData and SlowData start with only a DateTime column, and CreateColumn adds their
            // data columns. IF NOT EXISTS lets an existing file be reopened without error.
            createCmd.CommandText = "CREATE TABLE IF NOT EXISTS FastData (DateTime DATETIME)";
            createCmd.ExecuteNonQuery();

            DbCommand createDocumentModel = new SQLiteCommand(dbConnection);
            createDocumentModel.CommandText = "CREATE TABLE IF NOT EXISTS Document (DocumentModel NVarChar,LastModified NVarChar,FileVersion NVarChar)";
            createDocumentModel.ExecuteNonQuery();


            // For an Is5700File document, AlarmLog gets two extra columns, TimeZone and Tag. The
            // INSERT names the AlarmLog DataTable's own columns, so those columns must exist in
            // whichever schema is created here.
            if (_DocumentModel.Is5700File)
            {
                DbCommand cmd2 = new SQLiteCommand(dbConnection);
                cmd2.CommandText = "CREATE TABLE IF NOT EXISTS AlarmLog (DateTime NVarChar,Name NVarChar,Category NVarChar,Action NVarChar,TimeZone NVarChar,Tag NVarChar)";
                cmd2.ExecuteNonQuery();
            }
            else
            {
                DbCommand cmd3 = new SQLiteCommand(dbConnection);
                cmd3.CommandText = "CREATE TABLE IF NOT EXISTS AlarmLog (DateTime NVarChar,Name NVarChar,Category NVarChar,Action NVarChar)";
                cmd3.ExecuteNonQuery();
            }
            

            DbCommand cmd4 = new SQLiteCommand(dbConnection);
            cmd4.CommandText = "CREATE TABLE IF NOT EXISTS SlowData (DateTime DATETIME)";
            cmd4.ExecuteNonQuery();

            DbCommand createAuditTrailTable = new SQLiteCommand(dbConnection);
            createAuditTrailTable.CommandText = "CREATE TABLE IF NOT EXISTS AuditTrail (DateTime NVarChar,Address NVarChar,Name NVarChar,OldValue NVarChar,NewValue NVarChar,Unit NVarChar,Host NVarChar,TimeZone NVarChar,Tag NVarChar,Status NVarChar)";
            createAuditTrailTable.ExecuteNonQuery();

            DbCommand createCmdNote = new SQLiteCommand(dbConnection);
            createCmdNote.CommandText = "Create Table IF Not Exists UserNoteTable (DateTime DATETIME,NoteDescription NVarChar)";
            createCmdNote.ExecuteNonQuery();

            DbCommand createCmdDocument = new SQLiteCommand(dbConnection);
            // Adds the placeholder row that UpdateDocumentToDB fills later. It runs on every call,
            // so calling this twice on one file leaves two Document rows. FileVersion keeps '1.0'.
            createCmdDocument.CommandText = $"INSERT INTO Document (DocumentModel,LastModified,FileVersion) VALUES (' ',' ','1.0')";
            createCmdDocument.ExecuteNonQuery();

            // Column names come from the DataTables the document holds at this moment, so the
            // tables must be loaded before this call.
            GetColumnName();
        }

        public void GetColumnName()
        {
            if (_DocumentModel.FastDataTable != null)
            {
                _FastColumnName = _DocumentModel.FastDataTable.Columns.Cast<DataColumn>().Select(x =>  x.ColumnName).ToArray();
            }

            if (_DocumentModel.SlowDataTable != null)
            {
                _SlowColumnName = _DocumentModel.SlowDataTable.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray();
            }

            if (_DocumentModel.AlarmLogTable != null)
            {
                _AlaramLogName = _DocumentModel.AlarmLogTable.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray();
            }

            if (_DocumentModel.AuditTrailTable != null)
            {
                _AuditTrailName = _DocumentModel.AuditTrailTable.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray();
            }

            _UserNoteName = _DocumentModel.UserNoteTable?.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray();
         }

        /// <summary>
        /// Every name except the exact string DateTime is added as an NVarChar column after each
        /// run of characters other than letters, digits, '_' and '.' is removed: 'Flow Rate (kg/s)'
        /// becomes 'FlowRatekgs'. ADD COLUMN fails on a name the table already has. Names must
        /// therefore stay distinct after stripping, and this should run only once per table. A
        /// table the project lacks (null names) gets no columns.
        /// </summary>
        public void CreateColumn(string[] columnNames,string tableName)
        {
            if (columnNames == null) return;
            for (int i=0;i<columnNames.Count();i++)
            {
                if (columnNames[i] != "DateTime")
                {
                    columnNames[i] = CleanColumnName(columnNames[i]);
                    DbCommand createCmdColumn = new SQLiteCommand(dbConnection);
                    string textCommand = $"ALTER TABLE [{tableName?.Replace("]", "]]")}] ADD COLUMN [{columnNames[i]}] NVarChar;";
                    createCmdColumn.CommandText = textCommand;
                    createCmdColumn.ExecuteNonQuery();
                }
            }
            
        }

        /// <summary>
        /// The column name that CreateColumn gives a source column; RecreateWorkSheet names the
        /// chart variables the same way, so the converted charts find their columns.
        /// </summary>
        public static string CleanColumnName(string columnName)
        {
            columnName = System.Text.RegularExpressions.Regex.Replace(columnName, "[^a-zA-Z0-9_.]+", "", System.Text.RegularExpressions.RegexOptions.Compiled);

            // These three stripped names begin with a digit and are replaced by fixed
            // names without the leading prefix.
            if (columnName == "700HartDevID700")
            {
                columnName = "HartDevID700";
            }
            if (columnName == "4APIPressureOutOfRange")
            {
                columnName = "APIPressureOutOfRange";
            }
            if (columnName == "9_ZeroValTooLow")
            {
                columnName = "ZeroValTooLow";
            }
            return columnName;
        }

        /// <summary>
        /// The dictionary key is the column name and the SQLite parameter is ':p' with its position;
        /// a name that is already present keeps its first parameter. _Lock is static and shared by all
        /// instances. Taking it again inside BulkInsert works because C# locks are reentrant on the
        /// same thread.
        /// </summary>
        protected void AddParameter(string name, DbType dbType)
        {
            lock (_Lock)
            {
                SQLiteParameter pQuery = new SQLiteParameter(_ParamDelim + "p" + _Parameters.Count, dbType);

                if (!_Parameters.ContainsKey(name))
                {
                    _Parameters.Add(name, pQuery);
                }
            }
        }


        /// <summary>
        /// Stores the whole document as Json.NET text in DocumentModel, and the current local time
        /// as seconds since 1970-01-01 in LastModified. With no WHERE clause it updates every
        /// Document row. It needs an open connection, so it must run before
        /// CallBulkInsertSpecificTable.
        /// </summary>
        public void UpdateDocumentToDB(ConvertDocument.Document document)
        {
            var documentJson = Newtonsoft.Json.JsonConvert.SerializeObject(document);

            using (var command = new SQLiteCommand(dbConnection))
            {
                command.CommandText = "update Document set DocumentModel = :data,LastModified =:lastModified";

                command.Parameters.Add("data", DbType.String).Value = documentJson;
                command.Parameters.Add("lastModified", DbType.String).Value = Convert.ToInt32(DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
                command.ExecuteNonQuery();
            }

        }


        /// <summary>
        /// Inserts FastData, SlowData, AuditTrail, AlarmLog and then UserNoteTable, skips any table that is null
        /// or empty, and resets the INSERT prefix before each one. It closes the connection at the
        /// end, so any later write needs the connection reopened.
        /// </summary>
        public void CallBulkInsertSpecificTable()

        {
            if (_DocumentModel.FastDataTable != null && _DocumentModel.FastDataTable.Rows.Count > 0)
            {
                StringBuilder sbQuery = new StringBuilder(255);
                sbQuery.Append("INSERT INTO [");
                sbQuery.Append("FastData");
                sbQuery.Append("] (");
                _BeginInsertText = sbQuery.ToString();
                BulkInsert(_FastColumnName, _DocumentModel.FastDataTable);
            }

            if (_DocumentModel.SlowDataTable != null && _DocumentModel.SlowDataTable.Rows.Count > 0)
            {
                StringBuilder sbQuery = new StringBuilder(255);
                sbQuery.Append("INSERT INTO [");
                sbQuery.Append("SlowData");
                sbQuery.Append("] (");
                _BeginInsertText = sbQuery.ToString();
                BulkInsert(_SlowColumnName, _DocumentModel.SlowDataTable);
            }



            if (_DocumentModel.AuditTrailTable != null  && _DocumentModel.AuditTrailTable.Rows.Count > 0)
            {
                StringBuilder sbQuery = new StringBuilder(255);
                sbQuery.Append("INSERT INTO [");
                sbQuery.Append("AuditTrail");
                sbQuery.Append("] (");
                _BeginInsertText = sbQuery.ToString();
                BulkInsert(_AuditTrailName, _DocumentModel.AuditTrailTable);
            }

            if (_DocumentModel.AlarmLogTable != null && _DocumentModel.AlarmLogTable.Rows.Count > 0)
            {
                StringBuilder sbQuery = new StringBuilder(255);
                sbQuery.Append("INSERT INTO [");
                sbQuery.Append("AlarmLog");
                sbQuery.Append("] (");
                _BeginInsertText = sbQuery.ToString();
                BulkInsert(_AlaramLogName, _DocumentModel.AlarmLogTable);
            }

            if (_DocumentModel.UserNoteTable != null && _DocumentModel.UserNoteTable.Rows.Count > 0)
            {
                _BeginInsertText = "INSERT INTO [UserNoteTable] (";
                BulkInsert(_UserNoteName, _DocumentModel.UserNoteTable);
            }

            DBConnectionClose();
        }

        /// <summary>
        /// Parses the string with Convert.ToDateTime under the current culture and counts seconds
        /// since 1970-01-01, ignoring DateTimeKind: 1970-01-02 00:00:00 gives 86400. A string that
        /// cannot be parsed is logged at Debug level and gives 0.
        /// </summary>
        int DateTimeSQLite(string dateTime)
        {
            try
            {
                var tm = Convert.ToDateTime(dateTime);

                TimeSpan t = tm.Subtract(new DateTime(1970, 1, 1));
                return Convert.ToInt32(t.TotalSeconds);
            }
            catch(Exception e)
            {

                log.Debug(e.Message);
                return 0;
            }

            
            
        }

       

        private static readonly object _Lock = new object();
        /// <summary>
        /// Inserts every row of one table in a single transaction through one command, changing
        /// only the parameter values for each row. The first parameter gets ItemArray[0] converted
        /// by DateTimeSQLite, so the first column must hold the timestamp. The other values are
        /// stored as their ToString text, and DBNull becomes an empty string. After the commit, the
        /// source DataTable's rows are cleared.
        /// </summary>
        void BulkInsert(string[] columnName,DataTable dataTableRows)
        {

            _Parameters.Clear();

            lock (_Lock)
            {

                for (int j = 0; j < columnName.Count(); j++)
                {
                        AddParameter(columnName[j], DbType.String);
                        ParamMap[_ParamDelim + columnName[j]] = columnName[j];
                }

                // SQLite transactions belong to the connection, so all of the command's inserts
                // land in this one commit instead of one commit per row.
                _Transaction = dbConnection.BeginTransaction();
                _Command = dbConnection.CreateCommand();

                foreach (SQLiteParameter p in _Parameters.Values)
                {
                    _Command.Parameters.Add(p);
                }

                // Read only after every parameter is added, because the getter builds the
                // statement from them.
                _Command.CommandText = CommandText;
            

                for (int row = 0; row < dataTableRows.Rows.Count; row++)
                {
                    int count = 0;
                    foreach (SQLiteParameter p in _Parameters.Values)
                    {

                        var stringItem = dataTableRows.Rows[row].ItemArray[count];

                       
                        if (count == 0)
                        {
                            p.Value = DateTimeSQLite(stringItem.ToString());
                        }
                        else
                        {
                            p.Value = stringItem.ToString();
                        }

                        

                        count++;
                    }

                    _Command.ExecuteNonQuery();
                }

                _Transaction.Commit();
            }


            if (dataTableRows != null)
            {
                dataTableRows.Clear();
                dataTableRows = null;
            }

            if (columnName != null)
            {
                columnName = null;
            }
        }
    }
}
