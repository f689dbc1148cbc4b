/*
 * Disposes an object, returning false instead of throwing when Dispose or a null reference fails.
 */
using System;

namespace Veltalix.Mobile.TalviDor.Services.Helpers
{
    public static class IDisposableHelpers
    {
        public static bool TryDispose(this IDisposable disposable)
        {
            try
            {
                disposable.Dispose();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
