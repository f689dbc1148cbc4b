/*
 * Synchronous commands that run an action only when the optional predicate allows it; without a
 * predicate they can always execute. Neither class raises CanExecuteChanged by itself, so a caller
 * must do so whenever the predicate's inputs change. The generic form converts an untyped
 * parameter that is not a T to default(T).
 */
using System;
using System.Windows.Input;

namespace Veltalix.Mobile.Framework.Commands
{
    /// <summary>
    /// Runs its action when it can execute; the view is told to check again through RaiseCanExecuteChanged.
    /// </summary>
    public class SyncCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public SyncCommand(Action execute, Func<bool> canExecute = null)
        {
            // The action is required; a null action fails at construction, not at the first tap.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => CanExecute();

        public bool CanExecute() => _canExecute?.Invoke() ?? true;

        public void Execute(object parameter) => Execute();

        public void Execute()
        {
            // Execute rechecks the predicate itself, so calls from code that skips CanExecute
            // still honour it.
            if (CanExecute(null))
            {
                _execute();
            }
        }

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class SyncCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public SyncCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A parameter of another type, or null, reaches the predicate as default(T).
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter is T value ? value : default) ?? true;

        public void Execute(object parameter) => Execute(parameter is T value ? value : default);

        public void Execute(T parameter)
        {
            // The typed overload checks the predicate again before running the action.
            if (_canExecute?.Invoke(parameter) ?? true)
            {
                _execute(parameter);
            }
        }

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
