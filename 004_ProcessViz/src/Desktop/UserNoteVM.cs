/*
 * Lets the user interface read and edit a single user note through bindings. Each property passes
 * straight through to the same-named member of the wrapped note and, on set, raises a change
 * notification with its own name. No values are cached, so an edit lands at once in the note given
 * to the constructor and is seen by anything else holding that note. X and Y carry the note's
 * chart position as comparable values.
 */
using System;
using Sci = SciChart.Charting.Visuals.Annotations;
using System.Windows;
using System.Windows.Controls;

namespace ProcessViz.Desktop
{
    public class UserNoteVM: BaseViewModel
    {
        #region Constructor====================================
		public UserNoteVM(DVT.UserNote note)
        {
            // The note is not checked, so a null note makes every later property access throw.
            _Note = note;
        }
        #endregion==============================================

        #region Properties=======================================
        /// <summary>
        /// The only reference to the wrapped note; every property reads and writes through it.
        /// </summary>
        private DVT.UserNote _Note { get; set; }

        public Guid UserNoteID
		{
			get
            { return _Note.UserNoteID ; }
            // The notification is raised on every set, even when the new value equals the old one.
            set { _Note.UserNoteID = value;
                  OnPropertyChanged("UserNoteID");
            }
		}
		public string NoteText
		{
			get
            { return _Note.NoteText ; }
            set { _Note.NoteText = value;
                  OnPropertyChanged("NoteText");
            }
		}
		public string NoteAddedTime
		{
			get
            { return _Note.NoteAddedTime ; }
            set { _Note.NoteAddedTime = value;
                  OnPropertyChanged("NoteAddedTime");
            }
		}
		public string SystemUserName
		{
			get
            { return _Note.SystemUserName ; }
            set { _Note.SystemUserName = value;
                  OnPropertyChanged("SystemUserName");
            }
		}
		public string ChartName
		{
			get
            { return _Note.ChartName ; }
            set { _Note.ChartName = value;
                  OnPropertyChanged("ChartName");
            }
		}
		public string ToolTip
		{
			get
            { return _Note.ToolTip ; }
            set { _Note.ToolTip = value;
                  OnPropertyChanged("ToolTip");
            }
		}
		/// <summary>
		/// X and Y are typed as IComparable, so they take whatever comparable value the note stores
		/// for its position.
		/// </summary>
		public IComparable X
		{
			get
            { return _Note.X ; }
            set { _Note.X = value;
                  OnPropertyChanged("X");
            }
		}
		public IComparable Y
		{
			get
            { return _Note.Y ; }
            set { _Note.Y = value;
                  OnPropertyChanged("Y");
            }
		}
        #endregion================================================
    }
}
