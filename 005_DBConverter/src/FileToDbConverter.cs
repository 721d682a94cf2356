/*
 * Opens a zipped project file, rebuilds its document model and data tables, and writes the data
 * into a SQLite database. DeserializeDocument extracts the archive into a temp folder,
 * decompresses each entry, and deserializes DocumentModel.txt as the Document and every other
 * entry as a DataTable through DataTableConverter. The tables are then merged into the document's
 * DataSet, the document is initialized, the source file is deleted, and worksheets, FastData and
 * SlowData columns and the bulk insert run in that order.
 */
using DBConverter.ConvertDocument;
using DBConverter.ViewModel;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using NLog.Fluent;
using System.Collections.Generic;

namespace DBConverter
{
    public class FileToDbConverter
    {
        private readonly Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Set only when DocumentModel.txt is found in the archive; while it stays null, every step
        /// after extraction is skipped.
        /// </summary>
        private DBConverter.ViewModel.Document _DocumentModel;

        public void DeserializeDocument(string filePath)
        {
            int tableCount = 5;
            _DocumentModel = null;
            List<DataTable> datasets = new List<DataTable>();
            Task taskUnZip = Task.Run(() =>
            {
                var count = 0;
                // The temp folder under the user's application data is emptied first because
                // ExtractToDirectory throws if a file it extracts already exists; only files are
                // removed, not subfolders.
                var path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ProcessViz Tool"), "Temp");
                if (Directory.Exists(path))
                {
                    foreach (string file in System.IO.Directory.GetFiles(path))
                    {
                        File.Delete(file);
                    }
                }

                try
                {
                    ZipFile.ExtractToDirectory(filePath, path);

                    DirectoryInfo dirInfo = new DirectoryInfo(path);

                    tableCount = dirInfo.GetFiles()
                                      .Count();
                    // Hidden files are skipped; every other entry is treated either as the
                    // document model or as a table.
                    var tablesT = dirInfo.GetFiles()
                                      .Where(info => (info.Attributes & FileAttributes.Hidden) == 0);
                    foreach (FileInfo fileInfo in tablesT)
                    {

                        string str = fileInfo.Name;
                        if (str == "DocumentModel.txt")
                        {
                            using (var ms = DVTZip.Decompress(File.ReadAllBytes(fileInfo.FullName)))
                            using (var sr = new StreamReader(ms))
                            {
                                _DocumentModel = JsonConvert.DeserializeObject<DBConverter.ViewModel.Document>(sr.ReadToEnd(), new LineSeriesConverter(), new ScatterSeriesConverter());
                            }
                            continue;
                        }

                        using (var ms = DVTZip.Decompress(File.ReadAllBytes(fileInfo.FullName)))
                        using (var sr = new StreamReader(ms))
                        {
                            DataTable table = JsonConvert.DeserializeObject<DataTable>(sr.ReadToEnd(), new DataTableConverter(), new ScatterSeriesConverter());
                            datasets.Add(table);
                        }
                        count++;

                    }
                }
                catch (Exception e)
                {
                    // Failures are logged and not rethrown, so the caller sees no exception;
                    // tables read before the failure stay in the list.
                    log.Error(string.Format("Error occurred while loading {0} project: {1}", Path.GetFileName(filePath), e.Message));
                }
            });

            // Blocks until extraction ends, so the document and tables are complete before they
            // are merged.
            taskUnZip.Wait();

            if (taskUnZip.IsCompleted && _DocumentModel != null)
            {
                if (_DocumentModel.DataSet == null)
                {
                    _DocumentModel.DataSet = new DataSet();
                }
                datasets.ForEach(table =>
                {
                    // A table whose name already exists is skipped, so tables held by the
                    // deserialized DataSet, or an earlier entry with the same name, take
                    // precedence.
                    if (!_DocumentModel.DataSet.Tables.Contains(table.TableName))
                    {
                        _DocumentModel.DataSet.Tables.Add(table);
                    }
                });

                _DocumentModel.DocumentName = "-" + Path.GetFileNameWithoutExtension(filePath);

                datasets.Clear();
                datasets = null;

                var taskDatasetInit = new Task(() =>
                {
                    _DocumentModel.InitializeDataSetOnProjectOpen();
                });
                taskDatasetInit.Start();
                taskDatasetInit.Wait();

                // The path is recorded before the source file is deleted below; after this call
                // the original project file no longer exists.
                _DocumentModel.DocumentPhysicalPath = filePath;

                log.Debug(_DocumentModel.DocumentName + " is deleted from the parent path");

                File.Delete(filePath);

                var bulkInsert = new SqliLiteBulkInsert(_DocumentModel, "FastData");
                bulkInsert.EstablishDBConnection();

                log.Debug(_DocumentModel.DocumentName + " database is created in parent path");

                #region performing document conversionn

                RecreateWorkSheet recreateWorkSheet = new RecreateWorkSheet();

                log.Debug("Converting older Document file to newer Document is started");
                // Worksheets are rebuilt before the FastData and SlowData columns are created and
                // the data is inserted.
                recreateWorkSheet.RecreateWorkSheetCollection(_DocumentModel);
                bulkInsert.CreateColumn(bulkInsert._FastColumnName, "FastData");
                bulkInsert.CreateColumn(bulkInsert._SlowColumnName, "SlowData");

                log.Debug("inserting values to the table is started");
                bulkInsert.CallBulkInsertSpecificTable();
                log.Debug("inserting values to the table is completed");
                #endregion

            }
        }
    }
}
