/*
 * Event arguments that carry a file name, a message and a DateTime for the parse time; all three
 * can be set after construction.
 */
using System;

namespace DVT
{
    /// <summary>
    /// This class stores the event lcoal to the parse file complete event.
    /// </summary>
    public class FileParseCompletEventArgs : EventArgs
    {

        string message;
        string _FileName;
        DateTime _TimeTakenToParse;

        #region

        /// <summary>
        /// The single string argument seeds both Message and FileName, so the two match until
        /// either setter is called. TimeTakenToParse stays at DateTime's default until it is
        /// assigned.
        /// </summary>
        public FileParseCompletEventArgs(string s)
        {
            message = s;
            _FileName = s;
        }
        #endregion
        #region
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }


        public DateTime TimeTakenToParse
        {
            get
            {
                return _TimeTakenToParse;
            }

            set
            {
                _TimeTakenToParse = value;
            }
        }
        #endregion
    }
}
