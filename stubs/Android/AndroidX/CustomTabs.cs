// Stand-in for AndroidX Browser's Custom Tabs: binding to the phone's browser (another app) when it offers the custom
// tabs service, sessions with a navigation callback, and launching a URL in the browser. When the browser opened for a
// session closes, the session's callback hears what the browser reports: NavigationAborted if the user closed it, then
// TabHidden.
using System;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;

namespace AndroidX.Browser.CustomTabs
{
    public class CustomTabsCallback : Java.Lang.Object
    {
        public const int NavigationStarted = 1;
        public const int NavigationFinished = 2;
        public const int NavigationFailed = 3;
        public const int NavigationAborted = 4;
        public const int TabShown = 5;
        public const int TabHidden = 6;

        public virtual void OnNavigationEvent(int navigationEvent, Bundle extras)
        {
        }
    }

    public abstract class CustomTabsServiceConnection : Java.Lang.Object, IServiceConnection
    {
        internal const string ServiceAction = "android.support.customtabs.action.CustomTabsService";

        protected CustomTabsServiceConnection()
        {
        }

        protected CustomTabsServiceConnection(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract void OnCustomTabsServiceConnected(ComponentName name, CustomTabsClient client);

        public abstract void OnServiceDisconnected(ComponentName name);

        public void OnServiceConnected(ComponentName name, IBinder service)
            => OnCustomTabsServiceConnected(name, new CustomTabsClient(name.PackageName));
    }

    public class CustomTabsClient : Java.Lang.Object
    {
        private readonly string _package;

        internal CustomTabsClient(string package)
        {
            _package = package;
        }

        /// <summary>Binds to the browser's custom tabs service: false when the phone's browser offers none; otherwise the
        /// connection hears OnCustomTabsServiceConnected on the main looper.</summary>
        public static bool BindCustomTabsService(Context context, string packageName, CustomTabsServiceConnection connection)
        {
            if (!Phone.OtherAppServices.Contains(CustomTabsServiceConnection.ServiceAction))
            {
                return false;
            }
            ServiceBinding.Bind(connection);
            Phone.Post(() =>
            {
                if (ServiceBinding.IsBound(connection))
                {
                    connection.OnServiceConnected(new ComponentName(packageName, "org.chromium.chrome.browser.customtabs.CustomTabsConnectionService"), null);
                }
            });
            return true;
        }

        /// <summary>Asks the browser to start its process ahead of a launch.</summary>
        public bool Warmup(long flags) => true;

        public CustomTabsSession NewSession(CustomTabsCallback callback)
            => new CustomTabsSession(_package, callback == null ? null : callback.OnNavigationEvent);

        /// <summary>A session whose navigation events go to a method (the app passes one of shape void(int, Bundle)).</summary>
        public CustomTabsSession NewSession(Action<int, Bundle> callback) => new CustomTabsSession(_package, callback);
    }

    public class CustomTabsSession : Java.Lang.Object
    {
        internal CustomTabsSession(string package, Action<int, Bundle> callback)
        {
            Package = package;
            Callback = callback;
        }

        internal string Package { get; }

        internal Action<int, Bundle> Callback { get; }

        /// <summary>The browser reports a navigation event to the session (on the main looper).</summary>
        internal void Report(int navigationEvent) => Phone.Post(() => Callback?.Invoke(navigationEvent, new Bundle()));
    }

    public class CustomTabsIntent : Java.Lang.Object
    {
        private readonly CustomTabsSession _session;

        private CustomTabsIntent(CustomTabsSession session)
        {
            _session = session;
            Intent = new Intent(Intent.ActionView);
            if (session != null)
            {
                Intent.SetPackage(session.Package);
            }
        }

        public Intent Intent { get; }

        /// <summary>Opens the URL in the phone's browser (an ACTION_VIEW intent); the session hears the tab's events.</summary>
        public void LaunchUrl(Context context, Android.Net.Uri url)
        {
            Intent.SetData(url);
            if (_session != null)
            {
                var intent = Intent;
                var session = _session;
                void Opened(OtherApp app)
                {
                    if (app.Intent != intent)
                    {
                        return;
                    }
                    Phone.OtherAppOpened -= Opened;
                    session.Report(CustomTabsCallback.TabShown);
                    session.Report(CustomTabsCallback.NavigationStarted);
                    void Closed(OtherApp closed, Android.App.Result result)
                    {
                        if (closed != app)
                        {
                            return;
                        }
                        Phone.OtherAppClosed -= Closed;
                        if (result == Android.App.Result.Canceled)
                        {
                            session.Report(CustomTabsCallback.NavigationAborted);
                        }
                        session.Report(CustomTabsCallback.TabHidden);
                    }
                    Phone.OtherAppClosed += Closed;
                }
                Phone.OtherAppOpened += Opened;
            }
            context.StartActivity(Intent);
        }

        public class Builder : Java.Lang.Object
        {
            private readonly CustomTabsSession _session;

            public Builder()
            {
            }

            public Builder(CustomTabsSession session)
            {
                _session = session;
            }

            public CustomTabsIntent Build() => new CustomTabsIntent(_session);
        }
    }
}
