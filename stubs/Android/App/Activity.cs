// Stand-in for the Android platform: an activity and its lifecycle. The phone (Host/Phone.cs) creates activities from
// intents and calls their lifecycle methods on the main thread, in Android's order.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public partial class Activity : ContextWrapper
    {
        public Activity()
        {
        }

        public Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>The intent that started this activity.</summary>
        public Intent Intent { get; set; }

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed { get; internal set; }

        /// <summary>Whether the activity is between OnResume and OnPause.</summary>
        internal bool IsResumed { get; set; }

        /// <summary>The activity that started this one for a result, with its request code.</summary>
        internal Activity ResultTo { get; set; }

        internal int RequestCode { get; set; } = -1;

        internal Result ResultCode { get; private set; } = Result.Canceled;

        internal Intent ResultData { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
            => (Phone.Application as Application)?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));

        protected virtual void OnStart()
            => (Phone.Application as Application)?.Dispatch(c => c.OnActivityStarted(this));

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
            => (Phone.Application as Application)?.Dispatch(c => c.OnActivityResumed(this));

        protected virtual void OnPause()
            => (Phone.Application as Application)?.Dispatch(c => c.OnActivityPaused(this));

        protected virtual void OnStop()
            => (Phone.Application as Application)?.Dispatch(c => c.OnActivityStopped(this));

        protected virtual void OnDestroy()
            => (Phone.Application as Application)?.Dispatch(c => c.OnActivityDestroyed(this));

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish() => Phone.Finish(this);

        /// <summary>Finishes this activity and every activity below it in the task.</summary>
        public void FinishAffinity() => Phone.FinishAffinity(this);

        public void SetResult(Result resultCode, Intent data = null)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode) => Phone.StartActivity(this, intent, requestCode);

        public void RunOnUiThread(Action action)
        {
            if (Looper.MyLooper() == Looper.MainLooper)
            {
                action();
            }
            else
            {
                Phone.Post(action);
            }
        }

        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        // Called by the phone; they run the protected lifecycle methods, then what the platform does after each
        // (window and fragments: Activity.Window.cs, FragmentActivity).
        internal void PerformCreate() { OnCreate(null); AfterCreate(); }
        internal void PerformStart() { OnStart(); AfterStart(); }
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() { OnResume(); AfterResume(); }
        internal void PerformPause() { OnPause(); AfterPause(); }
        internal void PerformStop() { OnStop(); AfterStop(); }
        internal void PerformDestroy() { OnDestroy(); AfterDestroy(); }
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }
}
