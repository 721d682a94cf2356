// Stand-in for Prism 4's DelegateCommand<T> (Microsoft.Practices.Prism.Commands, not served here):
// an ICommand that runs the given action with the command parameter (LaunchScreenVM.PasteItem, and
// ProcessViz.Infrastructure.RelayCommand builds on it).
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _Execute;

        public DelegateCommand(Action<T> executeMethod)
        {
            _Execute = executeMethod;
        }

        // Always executable, so the state never changes.
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _Execute((T)parameter);
        }
    }
}
