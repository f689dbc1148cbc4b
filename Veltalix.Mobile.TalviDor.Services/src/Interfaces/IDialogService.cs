/*
 * Contract for dialogs: a one-button message, an error message, and a two-button prompt that can
 * be styled as destructive and returns a bool.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    public interface IDialogService
    {
        Task ShowAsync(string title, string message, string ok, CancellationToken ct);

        Task ShowErrorAsync(string message, CancellationToken ct);

        Task<bool> ShowAsync(string title, string message, string cancel, string ok, bool isDestructive, CancellationToken ct);
    }
}
