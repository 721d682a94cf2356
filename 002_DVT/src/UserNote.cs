/*
 * Holds one chart annotation: its identifier, text, X and Y position, author, time added, chart
 * name and several view flags. Properties that a view edits or shows live raise PropertyChanged
 * with their own name on every assignment, even when the value is unchanged. UserNoteID, ToolTip,
 * NoteAddedTime, SystemUserName, ChartName, ProlinkNotesLabel and IsNoteAddedByDataViz are plain
 * auto-properties that raise nothing, so changing them after binding does not refresh a view.
 */
using System;
using System.ComponentModel;
using System.Dynamic;

namespace DVT
{
	/// <summary>
	/// Class used to maintain a collection of user defined notes.  The note text itself has an
	/// x and y coordinate to tell the GUI where to display the text in the chart.  A bool to
	/// turn on and off individual on the fly.
	/// </summary>
	public class UserNote : INotifyPropertyChanged
	{
		public Guid UserNoteID
		{
			get;
			set;
		}
        public string ProlinkNotesLabel
        {
            get;
            set;
        }
		
		private bool _IsUserNoteFocused;
        public bool IsUserNoteFocused
        {
            get { return _IsUserNoteFocused; }
            set
            {
                _IsUserNoteFocused = value;
                OnPropertyChanged("IsUserNoteFocused");
            }
        }

	    /// <summary>
	    /// Starts as an empty string, so a new note's text reads as empty rather than null unless
	    /// null is assigned.
	    /// </summary>
	    private string _NoteText = string.Empty;
	    public string NoteText
		{
		    get { return _NoteText; }
		    set
		    {
		        _NoteText = value;
		        OnPropertyChanged("NoteText");
		    }
		}

        public string ToolTip
        {
            get;
            set;
        }

        /// <summary>
        /// X and Y are IComparable, so a position can be any comparable axis value, such as a
        /// number or a date.
        /// </summary>
        private IComparable _X;

        public IComparable X
        {
            get { return _X; }
            set
            {
                _X = value;
                OnPropertyChanged("X");
            }
        }

	    private IComparable _Y;
		
		public IComparable Y
		{
            get { return _Y; }
            set
            {
                _Y = value;
                OnPropertyChanged("Y");
            }
		}
		
	    private bool _IsNoteSelected;
	    public bool IsNoteSelected
	    {
	        get
	        {
	            return _IsNoteSelected;
	        }
	        set
	        {
	            _IsNoteSelected = value;
	            OnPropertyChanged("IsNoteSelected");
	        }
	    }
		
		/// <summary>
		/// Kept as text; nothing here parses or validates the time.
		/// </summary>
		public string NoteAddedTime
		{
			get;
			set;
		}
		
		public string SystemUserName
		{
			get;
			set;
		}
		
		public string ChartName
		{
			get;
			set;
		}

        public bool IsNoteAddedByDataViz
        {
            get;
            set;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local so an unsubscribe between the null test and the call
        /// cannot cause a null invocation.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        private bool _IsEnableNoteText;
        /// <summary>
        /// Attribtue to know whether TextBox is enable or not
        /// </summary>
        public bool IsEnableNoteText
        {
            get { return _IsEnableNoteText; }
            set { _IsEnableNoteText = value;
                OnPropertyChanged("IsEnableNoteText");
            }
        }

        private int _NoteSerialNumber;
        /// <summary>
        /// Attribute to get the serial number
        /// </summary>
        public int NoteSerialNumber
        {
            get { return _NoteSerialNumber; }
            set { _NoteSerialNumber = value;
                OnPropertyChanged("NoteSerialNumber");
            }
        }

        /// <summary>
        /// Notes start visible, while the other flags start false.
        /// </summary>
        private bool _IsNoteItemVisible = true;
        /// <summary>
        /// Attribute to show or hide note
        /// </summary>
        public bool IsNoteItemVisible
        {
            get { return _IsNoteItemVisible; }
            set { _IsNoteItemVisible = value;
                OnPropertyChanged("IsNoteItemVisible");
            }
        }

        private bool _IsUndoButtonVisible;
        /// <summary>
        /// Attribute for finding whether undo button is visible or not
        /// </summary>
        public bool IsUndoButtonVisible
        {
            get { return _IsUndoButtonVisible; }
            set { _IsUndoButtonVisible = value;
                OnPropertyChanged("IsUndoButtonVisible");
            }
        }
    }
}
