/*
 * Commands that run an asynchronous delegate and refuse to start again while a run is pending.
 * ExecuteAsync checks CanExecute, sets the busy flag and raises CanExecuteChanged so bound
 * controls disable, then awaits the action. In finally it clears the flag and raises the event
 * again, even when the action throws. Execute, the ICommand entry, starts ExecuteAsync without
 * awaiting it and hands the task with the error handler to FireAndForgetSafeAsync. Awaiting
 * ExecuteAsync directly lets exceptions reach the caller instead. The generic form does the same
 * with a typed parameter.
 */
using System;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Helpers;

namespace Veltalix.Mobile.Framework.Commands
{
    /// <summary>
    /// Runs an asynchronous action; while it runs the command cannot execute again. Run as an ICommand, its
    /// failure goes to the error handler.
    /// </summary>
    public class AsyncCommand : IAsyncCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;
        private readonly IErrorHandler _errorHandler;
        /// <summary>
        /// True from just before the action starts until it finishes; a second tap meanwhile is
        /// ignored.
        /// </summary>
        private bool _isExecuting;

        public AsyncCommand(Func<Task> execute, Func<bool> canExecute = null, IErrorHandler errorHandler = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
            _errorHandler = errorHandler;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => CanExecute();

        /// <summary>
        /// A null predicate counts as true, so only the busy flag can disable the command.
        /// </summary>
        public bool CanExecute() => !_isExecuting && (_canExecute?.Invoke() ?? true);

        public async Task ExecuteAsync()
        {
            if (!CanExecute())
            {
                return;
            }
            try
            {
                // The flag is set before the await, so a call arriving during the await returns
                // early.
                _isExecuting = true;
                RaiseCanExecuteChanged();
                await _execute();
            }
            finally
            {
                // Running in finally re-enables the command even after the action fails.
                _isExecuting = false;
                RaiseCanExecuteChanged();
            }
        }

        public void Execute(object parameter) => ExecuteAsync().FireAndForgetSafeAsync(_errorHandler);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class AsyncCommand<T> : System.Windows.Input.ICommand
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;
        private readonly IErrorHandler _errorHandler;
        private bool _isExecuting;

        public AsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, IErrorHandler errorHandler = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
            _errorHandler = errorHandler;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A parameter that is not a T, such as "5" for an int command, reaches the predicate as
        /// default(T), here 0.
        /// </summary>
        public bool CanExecute(object parameter) => !_isExecuting && (_canExecute?.Invoke(parameter is T value ? value : default) ?? true);

        public async Task ExecuteAsync(T parameter)
        {
            // The busy flag and the predicate are checked again, since ExecuteAsync can be called
            // without CanExecute.
            if (_isExecuting || !(_canExecute?.Invoke(parameter) ?? true))
            {
                return;
            }
            try
            {
                _isExecuting = true;
                RaiseCanExecuteChanged();
                await _execute(parameter);
            }
            finally
            {
                _isExecuting = false;
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The same conversion as in CanExecute, so both see the same value.
        /// </summary>
        public void Execute(object parameter) => ExecuteAsync(parameter is T value ? value : default).FireAndForgetSafeAsync(_errorHandler);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
