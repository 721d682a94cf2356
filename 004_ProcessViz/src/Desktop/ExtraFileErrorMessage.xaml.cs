namespace ProcessViz.Desktop
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using SOLRELIO.Localization;
    public partial class ExtraFileErrorMessage : Window
    {
        /// <summary>
        /// The Resource Provider.
        /// </summary>
        private IResourceProvider ResourceProvider;
        /// <summary>
        /// This constructor is created with the rsourceProvider as parameters. All the Resource Provider
        /// value ae initialized here. Its also used to load all the labels in this window.
        /// </summary>
        /// <param name="resourceProvider">Resource Provides the values from the resource files like English and Spanish.</param>
        public ExtraFileErrorMessage(IResourceProvider resourceProvider)
        {
            this.InitializeComponent();
            ResourceProvider = resourceProvider;
            this.Loaded += ExtraFileErrorMessage_Loaded;
        }

        /// <summary>
        /// This method occurs when ExtraFileError Window loaded.
        /// Its used to verify whether the Resource provider variable contains null value or not.
        /// Based on the condition the method returns.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">EventArgs is a base class for classes containing event data.</param>
        private void ExtraFileErrorMessage_Loaded(object sender, RoutedEventArgs e)
        {
            if (ResourceProvider != null)
            {
                LoadLabels();
            }
        }

        /// <summary>
        /// This method is used to load all the labels from the resource provider.
        /// </summary>
        private void LoadLabels()
        {
            txtTitle.Text = ResourceProvider.GetString("ProcessViz");
            txt.Text = ResourceProvider.GetString("ExtraFilesWarning");
            btnOK.Content = ResourceProvider.GetString("OK");
            btnClose.ToolTip = ResourceProvider.GetString("Close");
        }

        /// <summary>
        /// This method occurs when OK button has been clicked.
        /// Closes the current window.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">The RouteEventArgs type.</param>  
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This method occurs when Close button clicked.
        /// This method closes the ExtraFileErrorMessage window.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">The RouteEventArgs type.</param>  
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// This method adds Drag functionality to the Window.
        /// It allows the user to move the window from one place to another with the
        /// help of mouse drag option.
        /// </summary>
        /// <param name="sender">The object on which the method call occurs.</param>
        /// <param name="e">The MouseButtonEventArgs type.</param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
