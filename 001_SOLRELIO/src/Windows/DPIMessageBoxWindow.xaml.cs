/*
 * Code-behind of the message box dialog: it reads the DPIMessageBoxModel placed in its data
 * context, hides and relabels three fixed buttons to match the requested layout, and records which
 * one was pressed in ProDialogResult before closing. DPIMessageBox reads that field after
 * ShowDialog returns.
 */
using System.Windows;
using System.Windows.Input;
using SOLRELIO.Common;

namespace SOLRELIO.Windows
{
    public partial class DPIMessageBoxWindow
    {
        /// <summary>
        /// Public field read by DPIMessageBox after the dialog closes; it keeps its default until a
        /// click or Escape sets it.
        /// </summary>
        public DPIMessageBoxReturnValue ProDialogResult;   // Sets messagebox return value

        public DPIMessageBoxWindow()
        {
            InitializeComponent();
            // Subscribed in the constructor so the handler runs when DPIMessageBox assigns
            // DataContext right after construction.
            DataContextChanged += new DependencyPropertyChangedEventHandler(DPIMessageBoxWindow_DataContextChanged);
            KeyDown += new KeyEventHandler(DPIMessageBoxWindow_KeyDown);
        }
        
        void DPIMessageBoxWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape is handled like the close button and reports Cancel.
            if (e.Key == Key.Escape)
                Close_Click(sender, e);
        }
        void DPIMessageBoxWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
             DPIMessageBoxModel dc = this.DataContext as DPIMessageBoxModel;

             // A data context that is not a model leaves the XAML button setup untouched.
             if (dc == null)
                 return;

            // btnOK, btnNoDiscard and btnCancel always report OkYesApply, NoDiscard and Cancel;
            // only their labels and visibility change per layout.
            switch (dc.Button)
            {
                case DPIMessageBoxButtons.OK:
                    btnOK.Content = "OK";
                    btnNoDiscard.Visibility = Visibility.Collapsed;
                    btnCancel.Visibility = Visibility.Collapsed;
                    break;
                case DPIMessageBoxButtons.OKCancel:
                    btnOK.Content = "OK";
                    btnNoDiscard.Visibility = Visibility.Collapsed;
                    btnCancel.Content = "Cancel";
                    break;
                case DPIMessageBoxButtons.YesNo:
                    btnOK.Content = "Yes";
                    btnNoDiscard.Content = "No";
                    btnCancel.Visibility = Visibility.Collapsed;
                    break;
                case DPIMessageBoxButtons.YesNoCancel:
                    btnOK.Content = "Yes";
                    btnNoDiscard.Content = "No";
                    btnCancel.Content = "Cancel";
                    break;
                case DPIMessageBoxButtons.ApplyDiscard:
                    // Labels come from DPIMessageBoxButton's static properties, so they show
                    // whatever was assigned there.
                    btnOK.Content = DPIMessageBoxButton.btn_Apply;
                    btnNoDiscard.Content = DPIMessageBoxButton.btn_Discard;
                    btnCancel.Visibility = Visibility.Collapsed;
                    break;
            }
            // Only the OK-only layout makes Enter press the first button.
            if (dc.Button == DPIMessageBoxButtons.OK)
                btnOK.IsDefault = true;
        }
        public DPIMessageBoxModel model
        {
            get
            {
                return this.DataContext as DPIMessageBoxModel;
            }
            set
            {
                DataContext = value;
                // Unlike a direct DataContext assignment, this setter also copies the caption to
                // the window title and txtTitle; a null value throws when Caption is read.
                Title = value.Caption;
                txtTitle.Text = value.Caption;
            }
        }
        /// <summary>
        /// For the GUI move you press of mouse for move window
        /// </summary>
        private void MouseLeftClick(object sender, MouseButtonEventArgs e)
        {
            DragMove();
            e.Handled = true; // the move is done; PART_Border, which frames this content, would start another
        }
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            ProDialogResult = DPIMessageBoxReturnValue.OkYesApply;
            Close();
        }
        private void btnNoCancel_Click(object sender, RoutedEventArgs e)
        {
            ProDialogResult = DPIMessageBoxReturnValue.NoDiscard;
            Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ProDialogResult = DPIMessageBoxReturnValue.Cancel;
            Close();
        }
        /// <summary>
        /// Reports Cancel like btnCancel; the Escape handler routes here too.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            ProDialogResult = DPIMessageBoxReturnValue.Cancel;
            Close();
        }
    }
}
