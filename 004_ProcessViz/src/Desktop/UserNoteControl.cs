/*
 * The annotation of a user note on a chart: its DataContext is the UserNote, whose text it shows,
 * with the note's tool tip.
 */
using System.Windows.Data;
using SciChart.Charting.Visuals.Annotations;

namespace ProcessViz.Desktop
{
    public class UserNoteControl : AnnotationBase
    {
        /// <summary>
        /// Read by the workspace when a note is selected in its list (0 or 2 gives the note the
        /// focus); nothing changes it.
        /// </summary>
        public static int count;

        public UserNoteControl()
        {
            SetBinding(ContentProperty, new Binding("NoteText"));
            SetBinding(ToolTipProperty, new Binding("ToolTip"));
        }
    }
}
