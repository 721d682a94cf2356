/*
 * Data holders for one traffic log entry: IOBuffer pairs a device address and an ID with a Request
 * and a Response. Each of those carries raw data, a timestamp and a validity flag, and ChannelBase
 * filters entries by Address and by the two timestamps.
 */
namespace SOLRELIO.DataAccess
{
    using System;

    /// <summary>
    /// 
    /// </summary>
    public class IOBuffer
    {
        #region Private Variables

        /// <summary>
        /// Set by IOBufferCollection as the entry's key when it is added.
        /// </summary>
        private long _ID = 0;
        private int _Address = 0;
        private Request _RequestData = null;
        private Response _ResponseData = null;

        #endregion

        #region Public Properties

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public int Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        public Request RequestData
        {
            get { return _RequestData; }
            set { _RequestData = value; }
        }

        public Response ResponseData
        {
            get { return _ResponseData; }
            set { _ResponseData = value; }
        }

        #endregion

        public IOBuffer()
        {
            // Both halves are created up front so the timestamp filters in ChannelBase can read
            // them without null checks.
            this._RequestData = new Request();
            this._ResponseData = new Response();
        }
    }

    /// <summary>
    /// 
    /// </summary>
    public class Request
    {
        #region Private and Protected Variables

        private object _Data = null;
        /// <summary>
        /// An unset timestamp stays DateTime.MinValue, whose Ticks value is 0.
        /// </summary>
        private DateTime _TimeStamp = DateTime.MinValue;
        /// <summary>
        /// Entries count as valid unless something sets this to false.
        /// </summary>
        private bool _IsValid = true;

        #endregion Private and Protected Variables

        #region Public Properties

        public object Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        public DateTime TimeStamp
        {
            get { return _TimeStamp; }
            set { _TimeStamp = value; }
        }

        public bool IsValid
        {
            get { return _IsValid; }
            set { _IsValid = value; }
        }

        #endregion Public Properties
    }

    /// <summary>
    /// 
    /// </summary>
    public class Response
    {
        #region Private and Protected Variables

        private object _Data = null;
        /// <summary>
        /// As with Request, an unset timestamp has 0 ticks.
        /// </summary>
        private DateTime _TimeStamp = DateTime.MinValue;
        private bool _IsValid = true;

        #endregion Private and Protected Variables

        #region Public Properties

        public object Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        public DateTime TimeStamp
        {
            get { return _TimeStamp; }
            set { _TimeStamp = value; }
        }

        public bool IsValid
        {
            get { return _IsValid; }
            set { _IsValid = value; }
        }

        #endregion Public Properties
    }
}
