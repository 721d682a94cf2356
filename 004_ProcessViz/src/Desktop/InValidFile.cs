/*
 * Three independent record types describe data files: InvalidDate keeps a file's name, start time,
 * stop time and status as strings and calls OnPropertyChanged on every set. InValidFormatFile
 * keeps only the name of a badly formatted file, and LastModifiedRecord pairs a file name with a
 * DateTime. None of them checks or parses its values.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Threading;

namespace ProcessViz.Desktop
{
    #region Invalid Date Class
    public class InvalidDate : BaseViewModel
    {
        private string _FileName;
        private string _StartTime;
        private string _StopTime;
        private string _Status;
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                _FileName = value;
                // Runs on every set, even when the value is unchanged.
                this.OnPropertyChanged("FileName");
            }
        }
        public string StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                _StartTime = value;
                this.OnPropertyChanged("StartTime");
            }
        }

        public string StopTime
        {
            get
            {
                return _StopTime;
            }
            set
            {
                _StopTime = value;
                this.OnPropertyChanged("StopTime");
            }
        }

        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
                this.OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Assigns through the properties rather than the fields, so OnPropertyChanged fires four
        /// times during construction; the endTime argument lands in StopTime.
        /// </summary>
        public InvalidDate(string fileName, string startTime, string endTime, string status)
        {
            this.FileName = fileName;
            this.StartTime = startTime;
            this.StopTime = endTime;
            this.Status = status;
        }
    }
    #endregion

    #region InValid Format Invalid Date Class
    public class InValidFormatFile
    {
        public string InValidFileName
        {
            get;
            set;
        }

        public InValidFormatFile(string name)
        {
            this.InValidFileName = name;
        }
    }
    #endregion

    /// <summary>
    /// Plain public fields with no notification; a record that is never filled keeps null for
    /// _FileName and DateTime.MinValue for _dateTime.
    /// </summary>
    public class LastModifiedRecord
    {
        public string _FileName;
        public DateTime _dateTime;
    }
}
