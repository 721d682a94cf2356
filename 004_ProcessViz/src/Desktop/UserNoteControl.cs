/*
 * The annotation of a user note on a chart: its DataContext is the UserNote, whose text it shows,
 * with the note's tool tip. A note added in the program sits at the note's X and Y both ways, and a
 * click on the note selects it in the notes list through the event aggregator that ChartVM puts
 * in Tag.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using DVT;
using Microsoft.Practices.Prism.Events;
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
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// ChartVM moves such a note by its X and Y, and a drag is saved with the note. A note from
        /// the device's data stays on the notes strip (Y1 = 1), so it keeps its own position.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is UserNote note && note.IsNoteAddedByDataViz)
            {
                SetBinding(X1Property, new Binding("X") { Mode = BindingMode.TwoWay });
                SetBinding(Y1Property, new Binding("Y") { Mode = BindingMode.TwoWay });
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            (Tag as IEventAggregator)?.GetEvent<UserNoteSelectedEvent>().Publish(DataContext);
        }
    }
}
