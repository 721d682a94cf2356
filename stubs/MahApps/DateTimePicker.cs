// Stand-in for MahApps.Metro's DateTimePicker (not served here), as DateTimeControl.xaml uses it:
// a text box that shows SelectedDate in the picker's Culture (short date and long time) and, when
// the user leaves it or presses Enter, reads the typed date back into SelectedDate. Every change
// of SelectedDate raises SelectedDateChanged.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>The handlers read the picker's SelectedDate.</summary>
    public class TimePickerBaseSelectionChangedEventArgs<T> : EventArgs
    {
    }

    public class DateTimePicker : UserControl
    {
        public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register(
            "SelectedDate", typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedDateChanged));

        private readonly TextBox _Text = new TextBox();
        private CultureInfo _Culture;

        public DateTimePicker()
        {
            _Text.LostFocus += (sender, e) => ReadText();
            _Text.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    ReadText();
                }
            };
            Content = _Text;
        }

        public event EventHandler<TimePickerBaseSelectionChangedEventArgs<DateTime?>> SelectedDateChanged;

        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        /// <summary>The culture the date is shown and read in; the current culture when unset.</summary>
        public CultureInfo Culture
        {
            get { return _Culture ?? CultureInfo.CurrentCulture; }
            set
            {
                _Culture = value;
                ShowDate();
            }
        }

        private static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (DateTimePicker)d;
            picker.ShowDate();
            picker.SelectedDateChanged?.Invoke(picker, new TimePickerBaseSelectionChangedEventArgs<DateTime?>());
        }

        private string Format
        {
            get { return Culture.DateTimeFormat.ShortDatePattern + " " + Culture.DateTimeFormat.LongTimePattern; }
        }

        private void ShowDate()
        {
            DateTime? date = SelectedDate;
            _Text.Text = date.HasValue ? date.Value.ToString(Format, Culture) : string.Empty;
        }

        // Empty text clears the date; text that is no date puts the shown date back.
        private void ReadText()
        {
            DateTime parsed;
            if (string.IsNullOrWhiteSpace(_Text.Text))
            {
                SelectedDate = null;
            }
            else if (DateTime.TryParseExact(_Text.Text.Trim(), Format, Culture, DateTimeStyles.None, out parsed)
                || DateTime.TryParse(_Text.Text, Culture, DateTimeStyles.None, out parsed))
            {
                SelectedDate = parsed;
            }
            ShowDate();
        }
    }
}
