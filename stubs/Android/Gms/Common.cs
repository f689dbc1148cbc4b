// Stand-in for Google Play services' base: availability (the phone has Play services), API errors and Tasks, whose
// completion listeners run on the main looper.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Host;
using Android.Runtime;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
        public const int ServiceVersionUpdateRequired = 2;
        public const int ServiceDisabled = 3;
        public const int ServiceInvalid = 9;
        public const int ServiceUpdating = 18;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        private GoogleApiAvailability()
        {
        }

        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>The phone has up-to-date Play services.</summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
    }
}

namespace Android.Gms.Common.Apis
{
    public class ApiException : Java.Lang.Exception
    {
        /// <summary>
        /// This takes the code and message directly, while Play services' ApiException is built
        /// from a Status. The message reads the same way, as code, colon, message.
        /// </summary>
        public ApiException(int statusCode, string message) : base($"{statusCode}: {message}")
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }
    }
}

namespace Android.Gms.Tasks
{
    public interface IOnCompleteListener : IJavaObject
    {
        void OnComplete(Task task);
    }

    /// <summary>The result of a Play services call, known later; listeners hear of it on the main looper.</summary>
    public abstract class Task : Java.Lang.Object
    {
        public abstract bool IsComplete { get; }

        public abstract bool IsSuccessful { get; }

        public abstract bool IsCanceled { get; }

        public abstract Java.Lang.Object Result { get; }

        public abstract Java.Lang.Exception Exception { get; }

        /// <summary>
        /// Only the complete listener is offered here. Play services' Task also has success,
        /// failure and cancel listeners and continuations.
        /// </summary>
        public abstract Task AddOnCompleteListener(IOnCompleteListener listener);
    }

    /// <summary>A task that Play services complete once: with a result or with an exception.</summary>
    internal sealed class PlayTask : Task
    {
        private readonly List<IOnCompleteListener> _listeners = new List<IOnCompleteListener>();
        private Java.Lang.Object _result;
        private Java.Lang.Exception _exception;
        private bool _complete;

        public override bool IsComplete => _complete;

        public override bool IsSuccessful => _complete && _exception == null;

        /// <summary>
        /// No task here can be cancelled, so this is always false, unlike Play services' tasks.
        /// </summary>
        public override bool IsCanceled => false;

        public override Java.Lang.Object Result
            => !_complete ? throw new Java.Lang.IllegalStateException("Task is not yet complete")
                : _exception != null ? throw new RuntimeExecutionException(_exception) : _result;

        public override Java.Lang.Exception Exception => _exception;

        public static PlayTask FromResult(Java.Lang.Object result)
        {
            var task = new PlayTask();
            task.Complete(result, null);
            return task;
        }

        public static PlayTask FromException(Java.Lang.Exception exception)
        {
            var task = new PlayTask();
            task.Complete(null, exception);
            return task;
        }

        public override Task AddOnCompleteListener(IOnCompleteListener listener)
        {
            lock (_listeners)
            {
                if (!_complete)
                {
                    _listeners.Add(listener);
                    return this;
                }
            }
            Phone.Post(() => listener.OnComplete(this));
            return this;
        }

        private void Complete(Java.Lang.Object result, Java.Lang.Exception exception)
        {
            IOnCompleteListener[] listeners;
            lock (_listeners)
            {
                _result = result;
                _exception = exception;
                _complete = true;
                listeners = _listeners.ToArray();
                _listeners.Clear();
            }
            foreach (var listener in listeners)
            {
                Phone.Post(() => listener.OnComplete(this));
            }
        }
    }

    public class RuntimeExecutionException : Java.Lang.RuntimeException
    {
        public RuntimeExecutionException(System.Exception cause) : base(cause.Message, cause)
        {
        }
    }
}
