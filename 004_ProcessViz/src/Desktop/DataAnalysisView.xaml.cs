namespace ProcessViz.Desktop
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Controls.Primitives;
    using Microsoft.Practices.Prism.Events;
    using DVT;
    using ProcessViz.Infrastructure;
    using SOLRELIO.Localization;
    using Microsoft.Practices.Unity;
    using System.Windows.Threading;
    using System.Threading;

    /// <summary>
    /// This class contains logic related to DataAnalysisView user control.
    /// </summary>
    public sealed partial class DataAnalysisView : UserControl, IDisposable
    {
        /// <summary>
        /// The data analysis view model.
        /// </summary>
        private DataAnalysisVM _DataAnalysisVM;

        /// <summary>
        /// The _resource provider.
        /// </summary>
        private IResourceProvider _ResourceProvider;

        /// <summary>
        /// Instance of EventAggregator.
        /// </summary>
        private IEventAggregator _EventAggregator;

        bool _IsFirstTime;
        /// <summary>
        /// This constructor is created with the default container and eventAggregator as parameters. 
        /// Creates the view model, loads the localized texts and subscribes to the save settings and adjacent chart events.
        /// </summary>
        /// <param name="container">Container values are used to load the chart values into view.</param>
        /// <param name="eventAggregator">The EventAggregator that is supplied to the DataAnalysisView constructor.</param>
        public DataAnalysisView(IUnityContainer container, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.PreviewKeyDown += HandleEsc;
            _DataAnalysisVM = new DataAnalysisVM(container, eventAggregator);
            DataContext = _DataAnalysisVM;
            _ResourceProvider = container.Resolve<ResourceProvider>();
            LoadResourceProvider();
            _ResourceProvider.LanguageChanged += (_ResourceProvider_LanguageChanged);
            _EventAggregator = container.Resolve<IEventAggregator>();

            _EventAggregator.GetEvent<SaveDataAnalysisSettings>().Subscribe((value) =>
            {
                DataAnalysisWidthSettings();
            });
            _EventAggregator.GetEvent<ChartAddedToAdjacentChart>().Subscribe((value) =>
               {
                   ChartAddedAtAdjacentChart();
               });
            _IsFirstTime = true;
        }

        private void _ResourceProvider_LanguageChanged(string culture)
        {
            LoadResourceProvider();
        }
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                _DataAnalysisVM.CancelAddingNote();
            }
        }
        private void ChartAddedAtAdjacentChart()
        {
            if(_DataAnalysisVM != null)
            {
                if (_DataAnalysisVM.SenderObject != null)
                {
                    BringScrollBarToEnd(_DataAnalysisVM.SenderObject);
                }
            }
        }
        private void LoadResourceProvider()

        {
            if (_ResourceProvider != null)
            {
                this.txtLoading.Text = _ResourceProvider.GetString("PleaseWait");
                this.txtblockLoading.Text = _ResourceProvider.GetString("PleaseWait");
                _DataAnalysisVM.OneSecondData = _DataAnalysisVM.ModelNumber == _ResourceProvider.GetString("5700") ? _ResourceProvider.GetString("1SecData") : _ResourceProvider.GetString("ProLinkData");
            }
        }

        /// <summary>
        /// This method is used to fetch the data from a project.
        /// It initializes the project type based the selected project (Empty, Open).
        /// </summary>
        /// <param name="mode">This parameter is used to pass project type.</param>
        /// <param name="projectPath">This parameter is used to pass the project folder path.</param>
        public void Initialize(ProjectMode mode, string projectPath)
        {
            _DataAnalysisVM.ProjectTypeMode = mode;
            _DataAnalysisVM.ProjectPath = projectPath;
            _DataAnalysisVM.Initialize();
        }

        /// <summary>
        /// This method attempts to free resources and perform other cleanup operations before the DataAnalysis is reclaimed by garbage collection..
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///This method attempts to free resources and perform other cleanup operations before the DataAnalysis is reclaimed by garbage collection
        /// </summary>
        /// <param name="disposing">This parameter is used to check the value equals True (or) False.</param>
        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                SummeryChartGraphVerticalLineAnnotation = null;
                if (SummaryChartView != null && SummaryChartView.RenderableSeries != null)
                {
                    SummaryChartView.RenderableSeries.Clear();
                }
               
                if (SummaryChartView != null)
                {
                    SummaryChartView.Dispose();
                }
                if(_DataAnalysisVM != null)
                {
                    _DataAnalysisVM = null;
                }
                if (_ResourceProvider != null)
                {
                    _ResourceProvider.LanguageChanged -= (_ResourceProvider_LanguageChanged);
                    _ResourceProvider = null;
                }
                GrdWorksheetList.Children.Clear();
                if (ChartCollection.Items.Count > 0)
                {
                    ChartCollection.ItemsSource = null;
                }
                TblkModel.Text = null;
                SummaryChartView = null;
                TblkSerial.Text = null;
                TblkTimeZone.Text = null;
                TblksensorModel.Text = null;
                TblkSensorSerialNumber.Text = null;
                TglSlowData.Content = null;
                TglAlerts.Content = null;
                TglChangeLog.Content = null;
                MaxVerticalAnn = null;
                MinVerticalAnn = null;
            }
        }

        /// <summary>
        /// This method occurs when user adding chart values.
        /// </summary>
        /// <param name="sender">Sender contains Button Object which clicked.</param>
        /// <param name="e">EventArgs contains data related to event.</param>
        private void addFields_Click(object sender, RoutedEventArgs e)
        {
            _DataAnalysisVM.CheckChartAddedToAdjacentChart();
            _DataAnalysisVM.SenderObject = sender;
            if (_DataAnalysisVM.IsChartAddedToAdjacentChart)
            {
                BringScrollBarToEnd(sender);

            }
            _DataAnalysisVM.OnClickOfAddChart((sender as Button).CommandParameter as PlottableData);
        }

        /// <summary>
        /// This method is used to bring the scroll to the end of a window.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        private void BringScrollBarToEnd(object sender)
        {
            BringSrollAtEnd.VirtualizedScrollIntoView(ChartCollection, (sender as Button).CommandParameter as PlottableData);
        }

        /// <summary>
        /// This method occurs when user clicks on Delete button
        /// </summary>
        /// <param name="sender">Sender contains Button Object which clicked.</param>
        /// <param name="e">EventArgs contains data related to event.</param>
        public void Delete(object sender, RoutedEventArgs e)
        {
            UserNote selectedNote = (this.UserNoteList.ContainerFromElement(sender as Button) as ListBoxItem).Content as UserNote;
            _DataAnalysisVM.DeleteNote(selectedNote);
        }

        /// <summary>
        /// This method occurs when user clicks on Undo button.
        /// </summary>
        /// <param name="sender">Sender contains Button Object which clicked.</param>
        /// <param name="e">EventArgs contains data related to event.</param>
        private void Undo(object sender, RoutedEventArgs e)
        {
            UserNote selectedNote = (this.UserNoteList.ContainerFromElement(sender as Button) as ListBoxItem).Content as UserNote;
            this._DataAnalysisVM.UndoNote(selectedNote);
        }
        
        /// <summary>
        /// This method stores the widths and heights of the worksheet grid the first time it is called.
        /// </summary>
        public void DataAnalysisWidthSettings()
        {
            if (_IsFirstTime)
            {
                _IsFirstTime = false;
                DVTSettings.ChartPlotterPosition.Width = GrdWorksheetList.ColumnDefinitions[0].ActualWidth;
                DVTSettings.DataAnalysisViewSettings.Width = GrdWorksheetList.ColumnDefinitions[2].ActualWidth;

                if (_DataAnalysisVM != null)
                {
                    _DataAnalysisVM.FirstRowActualHeight = GrdWorksheetList.RowDefinitions[0].ActualHeight;
                    _DataAnalysisVM.SecondRowHeight = GrdWorksheetList.RowDefinitions[1].ActualHeight;
                    _DataAnalysisVM.ThirdRowHeight = GrdWorksheetList.RowDefinitions[2].ActualHeight;
                }
            }
        }

        /// <summary>
        /// This method occurs when the maximum vertical annotation loses the mouse capture.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">EventArgs contains data related to event.</param>
        private void AnnotationLabel_LostMouseCapture(object sender, MouseEventArgs e)
        {
            _DataAnalysisVM.FilterAlertConfigurationList();
            _DataAnalysisVM.ResetVerticleLineAxis();
            _DataAnalysisVM.MarkAsDirty();
        }
        /// <summary>
        /// This method occurs when the minimum vertical annotation loses the mouse capture.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">EventArgs contains data related to event.</param> 
        private void MinVerticalAnn_LostMouseCapture(object sender, MouseEventArgs e)
        {
            _DataAnalysisVM.FilterAlertConfigurationList();
            _DataAnalysisVM.ResetVerticleLineAxis();
            _DataAnalysisVM.MarkAsDirty();
        }

        /// <summary>
        /// This method occurs when the GotMouseCapture value is triggered
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">EventArgs contains data related to event.</param> 
        private void MinVerticalAnn_GotMouseCapture(object sender, MouseEventArgs e)
        {
            _DataAnalysisVM.IsFilterAlertConfigurationList = false;
        }

        /// <summary>
        /// This method occurs when the GotMouseCapture value is triggered
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">EventArgs contains data related to event.</param> 
        private void MaxVerticalAnn_GotMouseCapture(object sender, MouseEventArgs e)
        {
            _DataAnalysisVM.IsFilterAlertConfigurationList = false;
        }

        /// <summary>
        /// This method occurs when the selection changed for the User Note List.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">EventArgs contains data related to event.</param> 
        private void UserNoteList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_DataAnalysisVM != null)
            {
                foreach (UserNote userN in _DataAnalysisVM.UserNoteList)
                {
                    userN.IsNoteSelected = false;
                }
            }
            if (UserNoteList.SelectedItem is UserNote)
            {
                (UserNoteList.SelectedItem as UserNote).IsNoteSelected = true;

                if (UserNoteControl.count == 2 || UserNoteControl.count == 0)
                {
                    (UserNoteList.SelectedItem as UserNote).IsUserNoteFocused = true;
                }
                else
                {
                    (UserNoteList.SelectedItem as UserNote).IsUserNoteFocused = false;
                }
            }
        }

        /// <summary>
        /// This method occurs when the size changed for the User Note Expander.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">EventArgs contains data related to event.</param> 
        private void ExpUserNote_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double value = ValuePanel.ActualHeight / 3;
            if (e.NewSize.Height > value)
            {
                this.UserNoteList.Height = value;
            }
        }

        /// <summary>
        /// This method occurs when the TextBox of the User Note is loaded.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">EventArgs contains data related to event.</param>  
        private void textBox_Loaded(object sender, RoutedEventArgs e)
        {
            var txt = sender as TextBox;
            if (txt != null)
            {
                txt.Focus();
                txt.CaretIndex = txt.Text.Length;
            }
        }

        /// <summary>
        /// This method occurs when the FocusChanged happens for the chart.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">EventArgs contains data related to event.</param> 
        private void GrphChartPlotter_FocusChanged(object sender, bool e)
        {
            if (e && _DataAnalysisVM != null)
            {
                _DataAnalysisVM.SelectedUserNote = null;
            }
        }

        /// <summary>
        /// This method occurs when the visibility for the TextBox has been changed.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">EventArgs contains data related to event.</param> 
        private void textBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox != null && txtBox.Visibility == Visibility.Visible)
            {

                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() => Keyboard.Focus(txtBox)));
            }
        }
    }
}
