/*
 * Keeps the list of chart view models shown on a worksheet in step with the chart collection of a
 * document resolved from the container under the name "Document". Charts enter the list in two
 * ways: at construction in FromSQLLite mode, when the stored line charts are wrapped, or through
 * AddChart. A chart leaves when a RemoveChartPlotterEvent names one of the hosted view models.
 * Removal also drops its model, disposes it and marks the document dirty. IsLabelEnabled turns off
 * once the list has charts and back on when a removal empties it. Dispose tears down every hosted
 * view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sci2D = SciChart.Charting.Visuals.Axes;
using Sci2DModifiers = SciChart.Charting.ChartModifiers;
using SciSeries = SciChart.Charting.Visuals.RenderableSeries;
using System.Windows;
using System.Collections.ObjectModel;
using Microsoft.Practices.Unity;
using ProcessViz.Infrastructure;
using Microsoft.Win32;
using SciChart.Charting.Visuals.Annotations;
using Microsoft.Practices.Prism.Events;
using System.Windows.Controls;

namespace ProcessViz.Desktop
{
    public class WorksheetVM: BaseViewModel
    {
        #region Fields==========================================
        /// <summary>
        /// Passed unchanged to every LineSeriesVM this worksheet creates.
        /// </summary>
        private readonly ProjectMode _Mode;
        private readonly IUnityContainer _Container;
        private readonly IEventAggregator _Eventaggregator;
        /// <summary>
        /// Set to null by Dispose; from then on, the methods that check it return early.
        /// </summary>
        private DVT.Document _DocumentModel;
        private bool _IsLabelEnabled = true;
        /// <summary>
        /// Unlike the other properties, changing IsActive raises no change notification.
        /// </summary>
        private bool _IsActive = false;
        private ObservableCollection<BaseViewModel> _chartHostList = new ObservableCollection<BaseViewModel>();
        #endregion==============================================

        #region Properties======================================
        public DVT.Template Template { get; set; }

        public bool IsLabelEnabled
        {
            get
            {
                return _IsLabelEnabled;
            }
            set
            {
                _IsLabelEnabled = value;
                OnPropertyChanged("IsLabelEnabled");
            }
        }

        public bool IsActive
        {
            get
            {
                return _IsActive;
            }
            set
            {
                _IsActive = value;
            }
        }

        /// <summary>
        /// Replacing the whole list notifies bindings; Dispose sets it to null after clearing it.
        /// </summary>
        public ObservableCollection<BaseViewModel> ChartHostList
        {
            get { return _chartHostList; }
            set
            {
                _chartHostList = value;
                OnPropertyChanged("ChartHostList");
            }
        }
        #endregion==============================================

        #region Constructors====================================
        public WorksheetVM(IUnityContainer container, IEventAggregator eventAggreagtor, ProjectMode mode)
        {
            _Container = container;
            _Eventaggregator = eventAggreagtor;
            _Mode = mode;
            _DocumentModel = _Container.Resolve<DVT.Document>("Document");
            // Every RemoveChartPlotterEvent reaches RemoveChartPlotter, which ignores payloads
            // that are not a ChartVM.
            _Eventaggregator.GetEvent<RemoveChartPlotterEvent>().Subscribe(obj => { RemoveChartPlotter(obj); });
            if (mode == ProjectMode.FromSQLLite)
            {
                LoadCharts(mode);
                // Wrapping stored charts is not a user edit, so the state is marked clean once
                // loading ends.
                MarkClean();
            }
        }
        #endregion==============================================

        #region Other functions==================================
        /// <summary>
        /// If a database is passed in the constructor the call this function to load the 
        /// charts stored in the database
        /// </summary>
        private void LoadCharts(ProjectMode mode)
        {
            if (_DocumentModel == null)
                return;
            // The ToList copy is walked. Only charts of type LineChart get a view model, with no
            // template; stored charts of any other type stay in the document but are not shown.
            _DocumentModel.Worksheet.ChartCollection.ToList().ForEach(c =>
            {
                if (c.ChartType == KnownChartTypes.LineChart)
                {
                    LineSeriesVM vm = new LineSeriesVM(_Container, _Eventaggregator, c, _Mode, null);
                    ChartHostList.Add(vm);
                }
            });
            //Set the label visibility if there are chart added to worksheet
            if (ChartHostList.Count > 0)
                IsLabelEnabled = false;
        }

        /// <summary>
        /// Remove the ChartPlot from the worksheet
        /// </summary>
        /// <param name="obj"></param>
        private void RemoveChartPlotter(object obj)
        {
            if (_DocumentModel == null)
                return;
            // A payload of another type changes nothing. A ChartVM not hosted here skips removal
            // but can still turn the label back on if the list is already empty.
            if(obj is ChartVM)
            {
                var vm = obj as ChartVM;
                if (ChartHostList.Contains(vm))
                {
                    // The model is removed only if the collection holds it, so the view model is
                    // still removed and disposed even when its chart is missing.
                    if (_DocumentModel.Worksheet.ChartCollection.Contains(vm.Chart))
                        _DocumentModel.Worksheet.ChartCollection.Remove(vm.Chart);
                    ChartHostList.Remove(vm);
                    // User notes are announced as changed before the view model is disposed.
                    _Eventaggregator.GetEvent<UserNoteCollectionModifiedEvent>().Publish(true);
                    vm.Dispose();
                    MarkAsDirty();
                }

                // For example, removing the only chart leaves a count of 0, so the label is
                // enabled again.
                if (ChartHostList.Count == 0)
                    IsLabelEnabled = true;
            }
        }

        /// <summary>
        /// Adds a new chart of the specified type to the chartplotter
        /// </summary>
        public void AddChart(KnownChartTypes chartType, DVT.Template template)
        {
            // Any other chart type adds nothing, but the label check below still runs.
            if (chartType == KnownChartTypes.LineChart)
            {
                DVT.LineSeries model = new DVT.LineSeries();
                model.ChartID = Guid.NewGuid();
                // A null template gives the new chart an empty name.
                var name = (template == null) ? "" : template.TemplateName;
                model.ChartName = name;
                model.ChartType = chartType;
                LineSeriesVM vm = new LineSeriesVM(_Container,_Eventaggregator, model,_Mode, template);
                ChartHostList.Add(vm);
            }
            if(ChartHostList.Count > 0)
                IsLabelEnabled = false;
        }

        /// <summary>
        /// Fires the event 'ShellTitleChangeEvent' and 'ApplicationModifiedEvent'
        /// 1. To change the title of the application to indicate a dirty state.
        /// 2. Raise the event to indicate that the application is in a dirty state
        /// </summary>
        private void MarkAsDirty()
        {
            // Without a document, nothing is marked dirty and no events are published.
            if (_DocumentModel == null)
                return;
            // After the base dirty flag is set, a named document gets its title published with a
            // trailing asterisk, e.g. "Line3" becomes "Line3*"; an empty name skips the title
            // event.
            MarkDirty();
            //If the continer document name is present then inform that the 
            //current file is in a modified state
            if(!string.IsNullOrEmpty(_DocumentModel.DocumentName))
                 _Eventaggregator.GetEvent<ShellTitleChangeEvent>().Publish(
                    string.Format("{0}*", _DocumentModel.DocumentName));
            _Eventaggregator.GetEvent<ApplicationModifiedEvent>().Publish(true);
        }
        #endregion==============================================

        #region IDisposable=====================================
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // Each hosted view model is disposed from a copy of the list, then the list is
                // cleared and dropped. The nulled document makes later removal events return early
                // instead of reaching the null list.
                ChartHostList.ToList().ForEach(vm => { vm.Dispose(); });
                ChartHostList.Clear();
                ChartHostList = null;
                _DocumentModel = null;
            }
            // Base disposal runs whether or not managed state was released above.
            base.Dispose(disposing);
        }
        #endregion===============================================
    }
}
