/*
 * Let a task run without the caller awaiting it, passing any exception it throws to the given
 * handler.
 */
using Veltalix.Mobile.Framework.Error;
using System.Threading.Tasks;

namespace Veltalix.Mobile.Framework.Helpers
{
    public static class TaskUtilities
    {
        /// <summary>
        /// async void returns at the first incomplete await, so the caller continues at once. With
        /// a null handler, exceptions are dropped silently.
        /// </summary>
        public static async void FireAndForgetSafeAsync(this Task task, IErrorHandler errorHandler)
        {
            try
            {
                await task;
            }
            catch (System.Exception ex)
            {
                errorHandler?.Handle(ex);
            }
        }

        /// <summary>
        /// The task's result is awaited and discarded.
        /// </summary>
        public static async void FireAndForgetSafeAsync<T>(this Task<T> task, IErrorHandler errorHandler)
        {
            try
            {
                await task;
            }
            catch (System.Exception ex)
            {
                errorHandler?.Handle(ex);
            }
        }
    }
}
