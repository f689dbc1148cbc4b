using System;
using System.Runtime.CompilerServices;
using Android.OS;

namespace Veltalix.Mobile.TalviDor.Android.Helpers
{
    public static class LooperExtensions
    {
        /// <summary>
        /// Awaiting a looper goes on on that looper's thread (at once when already on it).
        /// </summary>
        public static LooperAwaiter GetAwaiter(this Looper looper) => new LooperAwaiter(looper);

        public readonly struct LooperAwaiter : INotifyCompletion
        {
            private readonly Looper _looper;

            public LooperAwaiter(Looper looper)
            {
                _looper = looper;
            }

            public bool IsCompleted => Looper.MyLooper() == _looper;

            public void OnCompleted(Action continuation) => new Handler(_looper).Post(continuation);

            public void GetResult()
            {
            }
        }
    }
}
