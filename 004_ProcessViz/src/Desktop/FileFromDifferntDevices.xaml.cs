namespace ProcessViz.Desktop
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SOLRELIO.Localization;


    public partial class FileFromDifferntDevices : Window
    {
        /// <summary>
        /// LaunchScreenVM is used to get the LaunchScreenViewModel.
        /// </summary>
        private LaunchScreenVM _LaunchScreenVM;
        /// <summary>
        ///The Resourceprovider Variable is of the IResourceprovider type.
        /// </summary>
        private IResourceProvider _ResourseProvider;

        /// <summary>
        /// This constructor is created with LaunchScreenVM, ResourceProvider as parameters. 
        /// </summary>
        /// <param name="launchscreen">ViewModel for LaunchScreen instance is passed as a parameter</param>
        public FileFromDifferntDevices(LaunchScreenVM launchscreen, IResourceProvider resourceProvider)
        {
            InitializeComponent();
            _LaunchScreenVM = launchscreen;
            _ResourseProvider = resourceProvider;
            this.Loaded += FileFromDifferntDevices_Loaded;           
        }

        /// <summary>
        /// This method occurs when FileFROMDifferentDevices Window is loaded.
        /// Its used to verify whether the Localized string contains null value or not.
        /// Based on the condition, all the labels in file from different device window is loaded.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">EventArgs is a base class for classes containing event data.</param>
        private void FileFromDifferntDevices_Loaded(object sender, RoutedEventArgs e)
        {
            if (_ResourseProvider != null)
            {
                this.txtTitle.Text = _ResourseProvider.GetString("MultipleDeviceData");
                this.txt1.Text = _ResourseProvider.GetString("DifferentTag");
                this.runtxt.Text = _ResourseProvider.GetString("IgnoreAndLoad");
                this.grpFileName.Header = _ResourseProvider.GetString("FileName");
                this.grpStart.Header = _ResourseProvider.GetString("StartTime");
                this.grpEnd.Header = _ResourseProvider.GetString("EndTime");
                this.grpStatus.Header = _ResourseProvider.GetString("Status");
                this.btnOk.Content = _ResourseProvider.GetString("OK");
            }
        }

        /// <summary>
        /// CommandBinding_CanExecute method is used to decide whether the contents present in the File From different devices can be copied.
        /// Copying is allowed when at least one item is selected in the listView.
        /// The clipboard is only changed when the command is executed.
        /// </summary>
        /// <param name="sender"> The object on which the method call occurs.</param>
        /// <param name="e">EventArgs is a base class for classes containing event data.</param>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((ListView)sender).SelectedItems.Count > 0;
        }

        private void RightClickCopyCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// RightClickCopyCmdExecuted method is used to copy the contents present in the File From different devices.
        /// Firstly the details present in the listView will be stored in a string.
        /// The copied string will be set to the clipboard on which it will get copied and stored for future use.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">EventArgs is a base class for classes containing event data.</param>
        private void RightClickCopyCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
           string data = string.Empty;
            foreach (InvalidDate invalidDate in _LaunchScreenVM._MultiSelectionInvalidDates)
            {
                data = data + invalidDate.FileName  + " " + invalidDate.StartTime + " " + invalidDate.StopTime +  " " + invalidDate.Status + System.Environment.NewLine;
            }
            Clipboard.SetText(data);
        }

        /// <summary>
        /// This method occurs when the mouse is pressed on the Grid.
        /// Used to Deselect the Selected Files in the listview.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">The MouseButtonEventArgs type.</param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.listView.SelectedItem = null;
        }

        /// <summary>
        /// This method occurs when OK button clicked.
        /// This method closes the FileFromDifferntDevice window.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">The RouteEventArgs type.</param>  
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This method occurs when Close button clicked.
        /// This method closes the FileFromDifferntDevice window.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">The RouteEventArgs type.</param>  
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// This method occurs when mouse LeftClick is pressed.
        /// This method adds drag functionality to the FileFromDifferntDevice window.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">The MouseButtonEventArgs type.</param>  
        private void MouseLeftClick(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// This method occurs when the selection changed for SelectionChangedEventArgs is triggered.
        /// This method clears the selected multiple selection invalid date and add the item to ListView.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">The SelectionChangedEventArgs type.</param> 
        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _LaunchScreenVM._MultiSelectionInvalidDates.Clear();
            foreach (InvalidDate invalidDate in ((ListView)sender).SelectedItems)
            {
                _LaunchScreenVM._MultiSelectionInvalidDates.Add(invalidDate);
            }
        }
    }
}
