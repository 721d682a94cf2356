/*
 * A named command holding one list of request parameters and one of response parameters; each
 * property setter raises PropertyChanged with that property's name. CommandDictionary maps a
 * string key to a list of parameters.
 */
using System.ComponentModel;

namespace SOLRELIO.Core
{
    public class Command : ICommand
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // Copies the delegate first so a handler removed on another thread between the check
            // and the call can't leave it null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var args = new PropertyChangedEventArgs(propertyName);
                handler(this, args);
            }
        }


        #region Private Variables
        string _Name = string.Empty;
        RequestParameterCollection _Requests;
        ResponseParameterCollection _Responses;
        #endregion
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        public RequestParameterCollection Requests
        {
            get { return _Requests; }
            set { _Requests = value; OnPropertyChanged("Requests"); }
        }

        public ResponseParameterCollection Responses
        {
            get { return _Responses; }
            set { _Responses = value; OnPropertyChanged("Responses"); }
        }

        public Command()
        {
            // Both lists start empty, so they are null only if a setter assigns null.
            _Requests = new RequestParameterCollection();
            _Responses = new ResponseParameterCollection();
        }
    }
}

namespace SOLRELIO.Core
{
    using System.Collections.Generic;

    /// <summary>
    /// 
    /// </summary>
    public class CommandDictionary : Dictionary<string, List<IParameter>>
    { }
}
