/*
 * Command of the views' buttons: runs the given action with the command parameter. It can always
 * execute. It is Prism's DelegateCommand over an object parameter, under the name the views use.
 */
using System;
using Microsoft.Practices.Prism.Commands;

namespace ProcessViz.Infrastructure
{
    public class RelayCommand : DelegateCommand<object>
    {
        public RelayCommand(Action<object> execute) : base(execute)
        {
        }
    }
}
