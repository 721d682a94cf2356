/*
 * Command of the views' buttons: runs the given action with the command parameter. It can always
 * execute.
 */
using System;
using System.Windows.Input;

namespace ProcessViz.Infrastructure
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _Execute;

        public RelayCommand(Action<object> execute)
        {
            _Execute = execute;
        }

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
            _Execute(parameter);
        }
    }
}
