/*
 * Opens a saved project file on a worker task, reads the serialized JSON model from the file's
 * SQLite Document table and turns it into a live Document. If that query fails with a SQLite
 * error, the user may convert the file in place, and the model is then read again. A deserialized
 * document is registered in a new child container, connected to its database and given a display
 * name. It is then shown by replacing any open analysis view in the content region. _SerializeText
 * and _DocumentModel carry the result between these steps, so they run in the order
 * DeserializeDocument calls them.
 */
using System;
using System.Data.SQLite;
using SOLRELIO.Localization;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Newtonsoft.Json;
using System.IO;
using System.Windows;
using DVT;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using ProcessViz.Infrastructure;
using System.Windows.Threading;
using System.Windows.Controls;

namespace ProcessViz.Desktop
{
	public class DVTProjectOpenVM : BaseViewModel
	{
		NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
		private readonly IUnityContainer _Container;
		private readonly IRegionManager _RegionManager;
		private readonly IEventAggregator _EventAggregator;

		private readonly IResourceProvider _ResourceProvider;
		/// <summary>
		/// Holds the JSON read from the Document table. It is cleared at the start of each open, so
		/// an invalid or rejected file leaves it empty and nothing is deserialized.
		/// </summary>
		private string _SerializeText = string.Empty;
        private Document _DocumentModel;
		/// <summary>
		/// Child container that holds the opened document under the name "Document". It is replaced
		/// on every open and handed to the new analysis view.
		/// </summary>
		private IUnityContainer _ChildContainer;
		public DVTProjectOpenVM(IUnityContainer _Container, IRegionManager _RegionManager, IEventAggregator _EventAggregator)
		{
			this._Container = _Container;
			this._RegionManager = _RegionManager;
			this._EventAggregator = _EventAggregator;
			_ResourceProvider = _Container.Resolve<ResourceProvider>();
		}
		public void DeserializeDocument(string filePath)
		{
			// Database work runs on a worker task while the caller blocks on Wait below, so the
			// code after the task sees the final _SerializeText.
			Task open = Task.Run(() =>
			 {
				 _SerializeText = string.Empty;
				 // The extension check ignores case, so "Plant.DVP" is accepted. Any other
				 // extension shows the error on the UI thread and opens nothing.
				 if (Path.GetExtension(filePath).ToLower() != ".dvp")
				 {
					 Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					 {
						 log.Info("DVTProjectOpenVM: DeserializeDocument : Error occurred while loading the document");
						 DVTMessageBox.Show(this._ResourceProvider.GetString("NotValidFolder"),
						 this._ResourceProvider.GetString("Title"),
						 DVTMessageBoxButtons.OK,
						 MessageBoxImage.Error);
					 }));
					 return;
				 }

				 using (var conn = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = filePath }.ConnectionString, true))
				 {
					 conn.Open();

					 using (SQLiteCommand cmd = new SQLiteCommand(conn))
					 {
						 cmd.CommandText = "SELECT DocumentModel FROM Document";
						 try
						 {
							 // Reads rows until one has a non-empty DocumentModel value or the
							 // rows run out. If no row qualifies, _SerializeText stays empty.
							 using (SQLiteDataReader reader = cmd.ExecuteReader())
							 do
							 {
								 if (!reader.Read())
									 break;
								 _SerializeText = reader["DocumentModel"].ToString();
							 } while (string.IsNullOrEmpty(_SerializeText));

						 }
						 catch (SQLiteException ex)
						 {
							 log.Debug(ex.Message);
							 conn.Close();

							 var response = MessageBox.Show(_ResourceProvider.GetString("UpdateVersion") + Environment.NewLine + Environment.NewLine + _ResourceProvider.GetString("ConvertVersion"),
												 _ResourceProvider.GetString("Title"),
												 MessageBoxButton.YesNo, MessageBoxImage.Question);

							 // On Yes the file is converted and re-read into _SerializeText. On No
							 // the text stays empty and the open is abandoned.
							 if (response == MessageBoxResult.Yes)
							 {
								 _SerializeText = string.Empty;
								 _EventAggregator.GetEvent<DbConvertString>().Publish(true);
								 ConvertTableToDb(filePath);
							 }
						 }
						 finally { conn.Close(); }
					 }
				 }
			 });

			open.Wait();

			if (open.IsCompleted)
			{
				if (!string.IsNullOrEmpty(_SerializeText))
				{
					// The two converters take part in rebuilding the model from the JSON. A null
					// result opens nothing.
					_DocumentModel = JsonConvert.DeserializeObject<Document>(_SerializeText, new LineSeriesConverter(), new ScatterSeriesConverter());

					if (_DocumentModel != null)
					{
						// Registration comes first because OpenWorkspace hands _ChildContainer to
						// the new view. The properties set afterwards still reach that view, since
						// the container holds this same instance.
						RegisterDocumentToContainer();
						_DocumentModel.IsdvpFile = true;
						_DocumentModel.DocumentPhysicalPath = filePath;
						_DocumentModel.DBConnectionOpen(_DocumentModel.DocumentPhysicalPath);
						// A converted old-format project carries no variable lists: read them as the loading path does
						if (_DocumentModel.MeasurementVariable.Count == 0)
						{
							_DocumentModel.FastDataRowCount = _DocumentModel.GetRowCount("SELECT COUNT (*) FROM FastData");
							_DocumentModel.SlowDataRowCount = _DocumentModel.GetRowCount("SELECT COUNT (*) FROM SlowData");
							_DocumentModel.GetColumnName();
							// Column names are built only for the tables that have rows.
							if (_DocumentModel.SlowDataRowCount > 0) _DocumentModel.CreateColumnNames("SlowData");
							if (_DocumentModel.FastDataRowCount > 0) _DocumentModel.CreateColumnNames("FastData");
						}
						// The display name gets a leading dash and loses a .dvp suffix, so
						// "C:\data\plant.dvp" gives "-plant.dvp" and then "-plant".
						_DocumentModel.DocumentName = "-" + Path.GetFileName(filePath);
						if (filePath.EndsWith(".dvp", StringComparison.OrdinalIgnoreCase))
						{
							_DocumentModel.DocumentName = _DocumentModel.DocumentName.Remove(_DocumentModel.DocumentName.Length - 4);
						}
						OpenWorkspace(filePath);
					}
				}
			}
		}

		/// <summary>
		/// Overwrites the opened document's path, so it needs a document from an earlier successful
		/// DeserializeDocument.
		/// </summary>
		public void AssigntempPath(string filepath)
        {
			_DocumentModel.DocumentPhysicalPath =filepath;
        }

		/// <summary>
		/// Runs the file converter on a worker task and waits for it, then reads the model from the
		/// converted file into _SerializeText using the same row loop. On any failure it logs the
		/// error, shows a message on the UI thread and returns.
		/// </summary>
		private void ConvertTableToDb(string filePath)
		{
			DBConverter.FileToDbConverter converter = new DBConverter.FileToDbConverter();
			Task open = Task.Run(() =>
			{
				converter.DeserializeDocument(filePath);
			});

			open.Wait();

			if (open.IsCompleted)
			{
				using (var conn = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = filePath }.ConnectionString))
				{
					conn.Open();

					using (SQLiteCommand cmd = new SQLiteCommand(conn))
					{
						cmd.CommandText = "SELECT DocumentModel FROM Document";
						try
						{
							using (SQLiteDataReader reader = cmd.ExecuteReader())
							do
							{
								if (!reader.Read())
									break;
								_SerializeText = reader["DocumentModel"].ToString();

							} while (string.IsNullOrEmpty(_SerializeText));
						}
						catch (Exception ex)
						{
							log.Error("DVTProjectOpen : ConvertTableToDb " + ex.Message);
							conn.Close();
							Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								log.Info("DVTProjectOpenVM: ConvertTableToDb : Error occurred while converting table to database");
								DVTMessageBox.Show(this._ResourceProvider.GetString("NotValidFolder"),
								this._ResourceProvider.GetString("Title"),
								DVTMessageBoxButtons.OK,
								MessageBoxImage.Error);
							}));
                            return;
						}
					}
				}
			}
		}
		public void RegisterDocumentToContainer()
		{
			if (_DocumentModel != null)
			{
				_ChildContainer = _Container.CreateChildContainer();
				_ChildContainer.RegisterInstance("Document", _DocumentModel, new ContainerControlledLifetimeManager());
			}
		}

		public void OpenWorkspace(string filePath)
		{
			try
			{
				// Any analysis view already in the content region is disposed together with its
				// view model and removed before a new one is built.
				IRegion deviceRegion = _RegionManager.Regions[RegionNames.ContentRegion];

				if (deviceRegion.Views.FirstOrDefault(devReg => devReg is DataAnalysisView) is DataAnalysisView dataAnalysisView)
				{
					dataAnalysisView.Dispose();
					((DataAnalysisVM)dataAnalysisView.DataContext).Dispose();
					deviceRegion.Remove(dataAnalysisView);
				}
				// The new view is built on the UI thread. Errors raised there occur after this
				// method returns and are not caught by the catch below.
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					DataAnalysisView dataAnalysis = new DataAnalysisView(_ChildContainer, _EventAggregator);
					_RegionManager.RegisterViewWithRegion(RegionNames.ContentRegion, () => dataAnalysis);
					((DataAnalysisVM)dataAnalysis.DataContext).DefaultTemplates = LoadDefaultTemplates();
					dataAnalysis.Initialize(ProjectMode.Open, string.Empty);
					deviceRegion.Activate(dataAnalysis);
				}));
			}
			catch (Exception ex)
			{
				log.Error("DVTProjectOpen : OpenWorkspace Error occurred while initializing Analysis view", ex);
			}
		}

		/// <summary>
		/// Maps each template name to a localized label. "Density &amp; Temperature" splits at
		/// '&amp;', each trimmed side is looked up, and the results are joined with " &amp; ". A
		/// name without '&amp;' is looked up whole, and a repeated name is added only once.
		/// </summary>
		internal Dictionary<string, string> LoadDefaultTemplates()
		{
			Dictionary<string, string> DefaultTemplates = new Dictionary<string, string>();
			string[] templateList = new string[] { "MassFlowRate & DriveGain", "Density & Temperature" };
			foreach (string str in templateList)
			{
				var temp = str.Split('&');
				string localizationKey = (temp.Count() > 1) ? _ResourceProvider.GetString(temp[0].Trim()) + " & " + _ResourceProvider.GetString(temp[1].Trim()) : _ResourceProvider.GetString(temp[0].Trim());
				if (!DefaultTemplates.ContainsKey(str))
				{
					DefaultTemplates.Add(str, localizationKey);
				}
			}
			return DefaultTemplates;
		}
	}
}
