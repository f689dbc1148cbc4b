/*
 * Declares a command whose execution can be awaited as a task.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace Veltalix.Mobile.Framework.Commands
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync();
    }
}
