/*
 * Bridges a Google Play services task to a .NET task. Registered as the completion listener,
 * OnComplete settles an internal TaskCompletionSource; callers await either AwaitAsync or the
 * listener itself through GetAwaiter.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.Gms.Tasks;
using Android.Runtime;

namespace Veltalix.Mobile.TalviDor.Android.Services.GPay
{
    [Preserve]
    internal class AwaitableTaskCompleteListener<TResult> : Java.Lang.Object, IOnCompleteListener
        where TResult : class, IJavaObject
    {
        private TaskCompletionSource<TResult> _taskCompletionSource;

        [Preserve]
        public AwaitableTaskCompleteListener()
        {
            _taskCompletionSource = new TaskCompletionSource<TResult>();
        }

        [Preserve]
        public void OnComplete(global::Android.Gms.Tasks.Task task)
        {
            if (task.IsSuccessful)
            {
                // A successful null result stays null; any other result is converted to TResult
                // with JavaCast.
                _taskCompletionSource.SetResult(task.Result == null ? null : task.Result.JavaCast<TResult>());
            }
            else if (task.IsCanceled)
            {
                _taskCompletionSource.TrySetCanceled();
            }
            else
            {
                // Any outcome that is neither successful nor canceled is treated as a failure
                // carrying the task's exception.
                _taskCompletionSource.TrySetException(task.Exception);
            }
        }

        [Preserve]
        public Task<TResult> AwaitAsync()
        {
            return _taskCompletionSource.Task;
        }

        [Preserve]
        public TaskAwaiter<TResult> GetAwaiter()
        {
            return _taskCompletionSource.Task.GetAwaiter();
        }
    }
}
