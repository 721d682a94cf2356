/*
 * Window that lets the user pick a custom start and end time for the open document, and shows the
 * document's full available range beside two date-time pickers. The code-behind owns a DateTimeVM,
 * passing itself in as the view, and keeps the pickers and the view model in step. Picker changes
 * are copied into StartDate and EndDate, while loading, Go and Reset copy the view model's dates
 * back into the pickers. The pickers' culture is built from the document's FileTimeFormat so that
 * they show the same 12- or 24-hour style.
 */
using SOLRELIO.Localization;
using DVT;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using NLog;
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace ProcessViz.Desktop
{
    /// <summary>
    /// Interaction logic for DateTimeControl.xaml
    /// </summary>
    public partial class DateTimeControl : Window, IView
    {
        private Document _DocumentModel;
        private readonly Logger _Log = LogManager.GetCurrentClassLogger();
        private IResourceProvider _ResourceProvider;
        private DateTimeVM _DateTimeVM;

        public DateTimeControl(IUnityContainer container, IEventAggregator eventAggregator, Document document, IResourceProvider resourceProvider)
        {
            _DocumentModel = document;
            _ResourceProvider = resourceProvider;
            // Hooked on PreviewKeyDown so that Escape reaches the window and closes it before any
            // child control can handle the key.
            PreviewKeyDown += HandleEsc;
            InitializeComponent();
            _DateTimeVM = new DateTimeVM(container, eventAggregator, this);
            DataContext = _DateTimeVM;

            // Must follow InitializeComponent, because it assigns cultures to the pickers that the
            // XAML creates.
            SetCultureInfo();

            Loaded += DateTimeControl_Loaded;
        }

        private void DateTimeControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The range text uses a fixed day-month-year date part followed by the document's own
            // time format.
            string dateTimeFormat = "dd MMM yyyy " + _DocumentModel.FileTimeFormat;
            txtTimeMin.Text = _DocumentModel.DateTimeMin.ToString(dateTimeFormat);
            txtTimeMax.Text = _DocumentModel.DateTimeMax.ToString(dateTimeFormat);
            DatePicker3.SelectedDate = _DateTimeVM.StartDate;
            DatePicker4.SelectedDate = _DateTimeVM.EndDate;
        }

        private void SetCultureInfo()
        {
            string timeFormat = _DocumentModel?.FileTimeFormat;
            if (!string.IsNullOrEmpty(timeFormat))
            {
                var cultureInfo = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
                cultureInfo.DateTimeFormat.ShortDatePattern = "dd MMM yyyy";
                // Any format beginning with a lowercase h is treated as 12-hour: "hh:mm:ss tt"
                // gives "hh:mm tt", while "HH:mm:ss" gives "HH:mm".
                cultureInfo.DateTimeFormat.ShortTimePattern = timeFormat.StartsWith("h") ? "hh:mm tt" : "HH:mm";
                cultureInfo.DateTimeFormat.LongTimePattern = timeFormat.StartsWith("h") ? "hh:mm:ss tt" : "HH:mm:ss";
                DatePicker3.Culture = cultureInfo;
                DatePicker4.Culture = cultureInfo;
            }
            else
            {
                _Log.Error("DateTimeControl.cs :: SetCultureInfo() : FileTimeFormat is empty");
            }
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        public void WindowClose()
        {
            Close();
        }

        private void GoButton_Click(object sender, RoutedEventArgs e)
        {
            if (_DateTimeVM != null)
            {

                if (DatePicker3.SelectedDate.HasValue)
                {
                    if (DatePicker4.SelectedDate.HasValue)
                    {
                        // The view model is updated only when both pickers hold a value; otherwise
                        // a warning is shown for each empty picker.
                        _DateTimeVM.SetDateTime();

                    }
                }
                if (!DatePicker3.SelectedDate.HasValue)
                {
                    DVTMessageBox.Show(_ResourceProvider.GetString("CustomStartDateTimePopup"), _ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Warning);
                }
                if (!DatePicker4.SelectedDate.HasValue)
                {
                    DVTMessageBox.Show(_ResourceProvider.GetString("CustomEndDateTimePopup"), _ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK, MessageBoxImage.Warning);
                }
                // Re-reading from the view model puts a cleared picker back to the last stored
                // date and shows whatever SetDateTime left in StartDate and EndDate.
                DatePicker3.SelectedDate = _DateTimeVM.StartDate;
                DatePicker4.SelectedDate = _DateTimeVM.EndDate;
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            if (_DateTimeVM != null)
            {
                _DateTimeVM.SetDefaultDateTime();
                DatePicker3.SelectedDate = _DateTimeVM.StartDate;
                DatePicker4.SelectedDate = _DateTimeVM.EndDate;
            }
        }

        private void DatePicker3_SelectedDateChanged(object sender, TimePickerBaseSelectionChangedEventArgs<DateTime?> e)
        {
            if (_DateTimeVM != null && DatePicker3 != null && DatePicker3.SelectedDate.HasValue)
            {
                // The selected value is turned into a string and read back with DateTime.Parse
                // under the current culture before it reaches the view model.
                _DateTimeVM.StartDate = DateTime.Parse(DatePicker3.SelectedDate.ToString());
            }
        }

        private void DatePicker4_SelectedDateChanged(object sender, TimePickerBaseSelectionChangedEventArgs<DateTime?> e)
        {
            if (_DateTimeVM != null && DatePicker4 != null && DatePicker4.SelectedDate.HasValue)
            {
                _DateTimeVM.EndDate = DateTime.Parse(DatePicker4.SelectedDate.ToString());
            }
        }
    }
}
