// Stand-in for the Android platform: Context and ContextWrapper. There is one app on this phone, so every context
// reaches the same package, assets, preferences and system services through the phone (Host/Phone.cs).
using System;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;
using Android.OS;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";

        protected Context()
        {
        }

        protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        public virtual AssetManager Assets => Phone.Assets;

        public virtual PackageManager PackageManager => Phone.PackageManager;

        public virtual string PackageName => Phone.PackageName;

        public virtual ContentResolver ContentResolver => Phone.ContentResolver;

        public virtual Context ApplicationContext => Phone.Application;

        /// <summary>The app's private files folder.</summary>
        public virtual Java.IO.File FilesDir => new Java.IO.File(Phone.FilesDirectory);

        public virtual Java.Lang.Object GetSystemService(string name) => Phone.GetSystemService(name);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Phone.GetSharedPreferences(name);

        public virtual Looper GetMainLooper() => Looper.MainLooper;

        public virtual void StartActivity(Intent intent) => Phone.StartActivity(this, intent, -1);

        /// <summary>Xamarin's shortcut: starts the activity of the given type.</summary>
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }

        public ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// Gives the app's Application object for every wrapper, or this wrapper when there is
        /// none; Android's gives the context the wrapper was built around, which for activities and
        /// the Application is a separate platform context.
        /// </summary>
        public Context BaseContext => Phone.Application ?? (Context)this;
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    public sealed class ContentResolver : Java.Lang.Object
    {
    }

    public class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = path;
        }

        public string AbsolutePath { get; }

        public string Path => AbsolutePath;
    }
}
