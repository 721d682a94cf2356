/*
 * Converts a view-model document into a new document model and saves it to that document's
 * database file. Each chart's VariableTableMap variables become PlottableData entries on a
 * LineSeries, and the document-level settings are then copied one by one. If no cursor position
 * was set, it is placed in the middle of the visible range. The work runs on a thread-pool task,
 * but the caller blocks on Wait until the database write finishes, so from outside the call is
 * synchronous.
 */
using System.Threading.Tasks;
using DBConverter.ViewModel;

namespace DBConverter.ConvertDocument
{
    public class RecreateWorkSheet
    {
        #region Variable Declaration

        /// <summary>
        /// Created once per instance, so calling RecreateWorkSheetCollection again on the same
        /// object keeps appending charts to the same ChartCollection.
        /// </summary>
        private readonly Document _DocumentModel = new Document();
        private DBConverter.ViewModel.Document _Document;

        #endregion

        /// <summary>
        ///     Rebuilds the worksheet charts and document settings from the given document
        ///     into the document model and updates the document database.
        /// </summary>
        /// <param name="document"></param>
        public void RecreateWorkSheetCollection(DBConverter.ViewModel.Document document)
        {
            _Document = document;
            // Wait blocks the calling thread until the task ends, and an exception thrown inside
            // the task reaches the caller wrapped in an AggregateException.
            Task.Run(()=> {
                foreach (DBConverter.Chart chart in _Document.Worksheet.ChartCollection)
                {
                    // Every chart is rebuilt as a LineSeries whatever its kind, so the source
                    // chart's kind survives only through the ChartType value copied below.
                    var lineSeries=new LineSeries();
                    foreach (VariableTableMap variableTableMap in chart.TrendVariables)
                    {
                        var plottableData=new PlottableData();
                        plottableData.TableName = variableTableMap.TableName;
                        // The variable name is stored in the form returned by
                        // SqliLiteBulkInsert.CleanColumnName, not as it was read from the map.
                        plottableData.VariableName = SqliLiteBulkInsert.CleanColumnName(variableTableMap.Name);
                        plottableData.VariableLabel = variableTableMap.Label;
                        plottableData.DeviceID = variableTableMap.DeviceID;
                        lineSeries.TrendVariables.Add(plottableData);
                    }
                    lineSeries.UserNotes = chart.UserNotes;
                    lineSeries.ChartID = chart.ChartID;
                    lineSeries.ChartType = chart.ChartType;
                    lineSeries.ChartName = chart.ChartName;
                    lineSeries.HasAlarmLog = chart.HasAlarmLog;
                    lineSeries.HasAuditTrail = chart.HasAuditTrail;
                    _DocumentModel.Worksheet.ChartCollection.Add(lineSeries);

                }

                // Document-wide settings are copied field by field, so a property added to both
                // documents is not carried over until a matching line is added here.
                _DocumentModel.DateTimeMax = _Document.DateTimeMax;
                _DocumentModel.DateTimeMin = _Document.DateTimeMin;
                _DocumentModel.DocumentName = _Document.DocumentName;
                _DocumentModel.DocumentPhysicalPath = _Document.DocumentPhysicalPath;
                _DocumentModel.FixedMaxZoomRange = _Document.FixedMaxZoomRange;
                _DocumentModel.FixedMinZoomRange = _Document.FixedMinZoomRange;
                _DocumentModel.Is5700File = _Document.Is5700File;
                _DocumentModel.IsAggregateDataFile = _Document.IsAggregateDataFile;
                _DocumentModel.IsAlertChecked = _Document.IsAlertChecked;
                _DocumentModel.IsAlertLogEnableDisable = _Document.IsAlertLogEnableDisable;
                _DocumentModel.IsChangeLogChecked = _Document.IsChangeLogChecked;
                _DocumentModel.IsChangeLogEnableDisable = _Document.IsChangeLogEnableDisable;
                _DocumentModel.IsDefaultLoadCursor = _Document.IsDefaultLoadCursor;
                _DocumentModel.IsFastDataChecked = _Document.IsFastDataChecked;
                _DocumentModel.IsFastDataEnableDisable = _Document.IsFastDataEnableDisable;
                _DocumentModel.IsTotHistDataChecked = _Document.IsTotHistDataChecked;
                _DocumentModel.IsTotHistDataEnableDisable = _Document.IsTotHistDataEnableDisable;
                _DocumentModel.IsMaxRangeSetManually = _Document.IsMaxRangeSetManually;
                _DocumentModel.IsMinRangeSetManually = _Document.IsMinRangeSetManually;
                _DocumentModel.IsSlowDataChecked = _Document.IsSlowDataChecked;
                _DocumentModel.IsSlowDataEnableDisable = _Document.IsSlowDataEnableDisable;
                _DocumentModel.IsVerticleSliceBarEnableDisable = _Document.IsVerticleSliceBarEnableDisable;
                _DocumentModel.SaveChartZoomMax = _Document.SaveChartZoomMax;
                _DocumentModel.SaveChartZoomMin = _Document.SaveChartZoomMin;
                _DocumentModel.SummaryGraphGap = _Document.SummaryGraphGap;
                _DocumentModel.TemporaryFolderPath = _Document.TemporaryFolderPath;
                _DocumentModel.VisibleRangeMax = _Document.VisibleRangeMax;
                _DocumentModel.VisibleRangeMin = _Document.VisibleRangeMin;
                // A default DateTime (zero ticks) means no cursor position was set, so the cursor
                // goes to the tick midpoint of the visible range: for example, Min 10:00 and Max
                // 12:00 on the same day give 11:00. This reads the VisibleRange values assigned
                // just above, so it must stay after them.
                if (_Document.VerticalLineCursorAxisRange == new System.DateTime())
                    _DocumentModel.VerticalLineCursorAxisRange =new System.DateTime((_DocumentModel.VisibleRangeMax.Ticks+_DocumentModel.VisibleRangeMin.Ticks)/2);
                else
                    _DocumentModel.VerticalLineCursorAxisRange = _Document.VerticalLineCursorAxisRange;

                // Opens a connection on the document's physical path, writes the rebuilt model
                // into it and then closes the connection.
                var helperSqLiteSqliLiteHelper = new SqliLiteBulkInsert(_Document, "");
                helperSqLiteSqliLiteHelper.DBConnectionOpen(string.Format("{0}", _DocumentModel.DocumentPhysicalPath));
                helperSqLiteSqliLiteHelper.UpdateDocumentToDB(_DocumentModel);
                helperSqLiteSqliLiteHelper.DBConnectionClose();
            }).Wait();
        }
    }
}
