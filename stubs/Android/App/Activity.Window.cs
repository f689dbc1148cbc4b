// Stand-in for the Android platform: an activity's window and views. SetContentView builds the content from a layout
// file into the window; the window's views are attached once the activity first resumes, shown while it is started
// and hidden while it is stopped, and detached when it is destroyed (its dialogs go with it).
using System;
using Android.Views;

namespace Android.App
{
    public partial class Activity
    {
        private Window _window;
        private bool _hasContent;

        public Window Window => _window ??= new Window(this);

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public virtual void SetContentView(int layoutResID)
        {
            _hasContent = true;
            Window.ContentParent.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Window.ContentParent, true);
        }

        public virtual void SetContentView(View view)
        {
            _hasContent = true;
            Window.SetContentView(view);
        }

        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        /// <summary>Window features must be asked for before the content is set, as on Android.</summary>
        public bool RequestWindowFeature(WindowFeatures featureId)
            => _hasContent ? throw new Android.Util.AndroidRuntimeException("requestFeature() must be called before adding content") : true;

        /// <summary>Whether the activity is between OnStart and OnStop (visible).</summary>
        internal bool IsStarted { get; private set; }

        internal virtual void AfterCreate()
        {
        }

        internal virtual void AfterStart()
        {
            IsStarted = true;
            Window.DecorView.Visibility = ViewStates.Visible;
        }

        internal virtual void AfterResume() => Window.Attach();

        internal virtual void AfterPause()
        {
        }

        internal virtual void AfterStop()
        {
            IsStarted = false;
            Window.DecorView.Visibility = ViewStates.Invisible;
        }

        internal virtual void AfterDestroy()
        {
            Dialog.DismissAllOf(this);
            Window.Detach();
        }
    }
}

namespace Android.Util
{
    public class AndroidRuntimeException : Java.Lang.RuntimeException
    {
        public AndroidRuntimeException(string message) : base(message)
        {
        }
    }
}
