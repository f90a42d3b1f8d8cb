/*
 * Adapts a pair of delegates to WPF's ICommand so a view model can bind controls to methods.
 * Execute passes the command parameter to the action, and CanExecute asks the optional predicate,
 * allowing execution when none was given. CanExecuteChanged subscribers are handed to
 * CommandManager.RequerySuggested, so WPF re-runs CanExecute on its own triggers and nothing here
 * raises the event.
 */
using System;
using System.Windows.Input;

namespace StudyDeletion.ViewModel
{
    public class RelayCommand : ICommand
    {
        #region Fields
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;
        #endregion

        #region COnstructor
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // The action is required; a null one throws ArgumentNullException at construction,
            // while a null predicate is allowed.
            if (execute == null)
                throw new ArgumentNullException("Execute");
            _execute = execute;
            _canExecute = canExecute;
        }
        #endregion 

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            if (_execute != null)
                _execute(parameter);
        }

        #endregion
    }
}
