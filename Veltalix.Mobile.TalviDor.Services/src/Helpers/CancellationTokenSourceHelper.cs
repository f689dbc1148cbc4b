/*
 * Cancels a token source but swallows any exception from Cancel, returning false instead of
 * throwing.
 */
using System.Threading;

namespace Veltalix.Mobile.TalviDor.Services.Helpers
{
    public static class CancellationTokenSourceHelper
    {
        public static bool TryCancel(this CancellationTokenSource cts)
        {
            try
            {
                cts.Cancel();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
