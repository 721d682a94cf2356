/*
 * Carries a note's identifier and a new Y position, raising PropertyChanged on every Y assignment
 * so bound views refresh.
 */
using System;
using System.ComponentModel;

namespace DVT
{
    public class UpdatedUserNote : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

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

        public Guid UserNoteID
        {
            get;
            set;
        }

        public void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps an unsubscribe between the null test and the
            // call from causing a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
    }
}
