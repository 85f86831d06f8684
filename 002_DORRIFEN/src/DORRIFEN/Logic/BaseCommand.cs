/*
 * Abstract base for WPF commands: subclasses supply Execute and CanExecute, and CanExecuteChanged
 * subscriptions are forwarded to CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace DORRIFEN.Logic
{
    public abstract class BaseCommand : ICommand
    {
        public abstract void Execute(object parameter);
        public abstract bool CanExecute(object parameter);

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
