/*
 * A window listing the texts of the given user notes under a heading; a chart's image is saved
 * with it below the chart.
 */
using System.Collections.ObjectModel;
using System.Windows;
using DVT;

namespace ProcessViz.Desktop
{
    public partial class UserNoteDetails : Window
    {
        public UserNoteDetails(ObservableCollection<UserNote> userNotes)
        {
            InitializeComponent();
            userNoteList.ItemsSource = userNotes;
        }
    }
}
