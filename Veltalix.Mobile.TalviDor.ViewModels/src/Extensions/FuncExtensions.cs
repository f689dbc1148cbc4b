/*
 * Runs an async action; when it fails with a DataLoadException that IsBadRequest reports as a bad
 * request, callReverseCommand is invoked instead of propagating, while any other DataLoadException
 * is rethrown with its original stack trace.
 */
using System;
using System.Threading.Tasks;

using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Extensions;

namespace Veltalix.Mobile.TalviDor.ViewModels.Extensions
{
    public static class FuncExtensions
    {
        public static async Task CatchBadRequest(Func<Task> func, Action callReverseCommand)
        {
            try
            {
                await func();
            }
            catch (DataLoadException e)
            {
                if (e.IsBadRequest())
                    callReverseCommand();
                else
                    throw;
            }
        }
    }
}
