using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Veltalix.Mobile.Framework.Commands
{
    /// <summary>
    /// A command the view model executes for the view to react to: Execute runs the optional action, then
    /// raises Executed for the view's handlers.
    /// </summary>
    public class ReverseCommand : IReverseCommand
    {
        private readonly Action _execute;

        public ReverseCommand()
        {
        }

        public ReverseCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler Executed;

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => Execute();

        public void Execute()
        {
            _execute?.Invoke();
            Executed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Hands its parameter to the view's handlers through Executed.
    /// </summary>
    public class ReverseCommand<T> : ICommand
    {
        public event EventHandler<T> Executed;

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => Execute(parameter is T value ? value : default);

        public void Execute(T parameter) => Executed?.Invoke(this, parameter);
    }

    /// <summary>
    /// Hands its parameter to the view's asynchronous handlers and completes once they all have.
    /// </summary>
    public class ReverseAsyncCommand<T>
    {
        public event Func<T, Task> Executed;

        public async Task ExecuteAsync(T parameter)
        {
            foreach (Func<T, Task> handler in Executed?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                await handler(parameter);
            }
        }
    }
}
