// Stand-in for the Android platform: the phone around the app. It does what Android does for a process: loads the
// app, runs its main thread, creates its Application, starts activities from intents and calls their lifecycle in
// Android's order, keeps the task's back stack, delivers activity results, and hands the intents the app can't
// answer to the phone's other apps (browser, dialer, maps, settings, store). stubs/Device drives it and shows it.
using System;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Locations;
using Android.OS;
using Android.Runtime;

namespace Android.Host
{
    public static class Phone
    {
        private static readonly List<Activity> _activities = new List<Activity>();
        private static readonly List<OtherApp> _otherApps = new List<OtherApp>();
        private static readonly Dictionary<string, ISharedPreferences> _preferences = new Dictionary<string, ISharedPreferences>();
        private static readonly Dictionary<string, Java.Lang.Object> _systemServices = new Dictionary<string, Java.Lang.Object>();
        private static int _httpInFlight;
        private static IDisposable _httpListener;

        /// <summary>The app's assembly (its code, and its Resources/, Assets/ and manifest files).</summary>
        public static Assembly App { get; private set; }

        /// <summary>The phone's storage for the app; preferences, files and databases live under it.</summary>
        public static string DataDirectory { get; private set; }

        public static string FilesDirectory => Path.Combine(DataDirectory, "files");

        /// <summary>Files here replace the app's assets of the same name (the device's settings).</summary>
        public static string AssetOverlayDirectory { get; set; }

        public static string PackageName { get; private set; }

        public static string VersionName { get; private set; }

        public static long VersionCode { get; private set; }

        public static Context Application { get; private set; }

        public static AssetManager Assets { get; } = new AssetManager();

        public static PackageManager PackageManager { get; } = new PackageManager();

        public static ContentResolver ContentResolver { get; } = new ContentResolver();

        public static string DeviceId { get; set; } = "7f3a9c01d2e4b5a6";

        /// <summary>The phone's hardware features.</summary>
        public static HashSet<string> Features { get; } = new HashSet<string> { PackageManager.FeatureNfcHostCardEmulation };

        /// <summary>Service actions that the phone's other apps answer (its browser offers custom tabs).</summary>
        public static HashSet<string> OtherAppServices { get; } = new HashSet<string> { "android.support.customtabs.action.CustomTabsService" };

        public static bool LocationEnabled { get; set; } = true;

        /// <summary>Whether the phone's user allows the app the location when it asks.</summary>
        public static bool LocationPermissionGranted { get; set; } = true;

        /// <summary>The phone's position, or null when it has no fix.</summary>
        public static (double Latitude, double Longitude)? Position { get; set; }

        /// <summary>The task's activities, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities
        {
            get { lock (_activities) { return _activities.ToList(); } }
        }

        public static Activity TopActivity
        {
            get { lock (_activities) { return _activities.LastOrDefault(); } }
        }

        /// <summary>The other apps shown above the app (browser, dialer...), bottom first.</summary>
        public static IReadOnlyList<OtherApp> OtherApps
        {
            get { lock (_activities) { return _otherApps.ToList(); } }
        }

        /// <summary>Raised (on the main thread) when an intent opens one of the phone's other apps.</summary>
        public static event Action<OtherApp> OtherAppOpened;

        /// <summary>Raised when one of the phone's other apps closes: Canceled when the user left it (back), Ok when it
        /// handed an intent back to the app (a link to the app's own scheme).</summary>
        public static event Action<OtherApp, Result> OtherAppClosed;

        /// <summary>Exceptions that escaped the app's code on its main thread: on Android they would stop the app.</summary>
        public static List<Exception> Crashes { get; } = new List<Exception>();

        /// <summary>Loads the app: its manifest, main thread and Application object, then starts its launcher activity
        /// (or the activity that answers <paramref name="intent"/>, as when the app is opened by a link).</summary>
        public static void Boot(Assembly app, string dataDirectory, Intent intent = null)
        {
            // Booted again in one process (as tests do), the phone starts afresh: no activity, app or open preferences.
            _httpListener?.Dispose();
            _activities.Clear();
            _otherApps.Clear();
            _preferences.Clear();
            App = app;
            DataDirectory = Path.GetFullPath(dataDirectory);
            Directory.CreateDirectory(FilesDirectory);
            Wallet.Load();
            ReadManifest();
            _httpListener = DiagnosticListener.AllListeners.Subscribe(new HttpObserver());
            _systemServices[Context.LocationService] = new LocationManager();
            AddSystemService(Context.InputMethodService, new Android.Views.InputMethods.InputMethodManager());
            Looper.UnhandledException = ex => { lock (Crashes) { Crashes.Add(ex); } };
            Looper.StartMainLooper();
            Invoke(() =>
            {
                var type = app.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
                var application = (Application)Activator.CreateInstance(type, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                Application = application;
                application.OnCreate();
            });
            if (intent == null)
            {
                var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                intent = new Intent(Application, launcher) { Action = Intent.ActionMain }.AddCategory(Intent.CategoryLauncher);
            }
            StartActivity(Application, intent, -1);
        }

        public static void Post(Action action) => Looper.MainLooper.Post(action);

        /// <summary>Runs the work on the main thread and waits for it (at once when called on the main thread).</summary>
        public static T Invoke<T>(Func<T> work)
        {
            T result = default;
            Exception error = null;
            if (Looper.MyLooper() == Looper.MainLooper)
            {
                try { return work(); }
                catch (Exception ex) { throw new TargetInvocationException(ex); }
            }
            using var done = new ManualResetEventSlim();
            Post(() =>
            {
                try { result = work(); }
                catch (Exception ex) { error = ex; }
                finally { done.Set(); }
            });
            done.Wait();
            if (error != null)
            {
                throw new TargetInvocationException(error);
            }
            return result;
        }

        public static void Invoke(Action work) => Invoke<object>(() => { work(); return null; });

        /// <summary>Waits until the main thread has nothing to do and no HTTP request is under way, for
        /// <paramref name="quiet"/> in a row; false when that does not happen within <paramref name="timeout"/>.</summary>
        public static bool WaitForIdle(TimeSpan quiet, TimeSpan timeout)
        {
            var limit = Stopwatch.StartNew();
            var calm = Stopwatch.StartNew();
            while (limit.Elapsed < timeout)
            {
                if (!Looper.MainLooper.IsIdle || Volatile.Read(ref _httpInFlight) > 0)
                {
                    calm.Restart();
                }
                else if (calm.Elapsed >= quiet)
                {
                    return true;
                }
                Thread.Sleep(10);
            }
            return false;
        }

        public static Java.Lang.Object GetSystemService(string name)
            => _systemServices.TryGetValue(name, out var service) ? service : null;

        public static void AddSystemService(string name, Java.Lang.Object service) => _systemServices[name] = service;

        public static ISharedPreferences GetSharedPreferences(string name)
        {
            lock (_preferences)
            {
                if (!_preferences.TryGetValue(name, out var preferences))
                {
                    preferences = new FileSharedPreferences(Path.Combine(DataDirectory, "shared_prefs", name + ".json"));
                    _preferences[name] = preferences;
                }
                return preferences;
            }
        }

        /// <summary>Android's startActivity: resolves the intent now (ActivityNotFoundException when nothing answers it)
        /// and launches the activity, or the other app, on the main thread afterwards.</summary>
        public static void StartActivity(Context from, Intent intent, int requestCode)
        {
            var type = Resolve(intent);
            if (type == null && !IsForOtherApp(intent))
            {
                throw new ActivityNotFoundException($"No Activity found to handle {intent}");
            }
            var caller = from as Activity;
            Post(() =>
            {
                if (type == null)
                {
                    OpenOtherApp(intent, caller, requestCode);
                }
                else
                {
                    Launch(type, intent, caller, requestCode);
                }
            });
        }

        /// <summary>An intent from outside the app (a link opened in another app): the app's activity whose intent
        /// filter answers it is started on top; the other app that sent it closes.</summary>
        public static void OpenFromOutside(Intent intent)
        {
            Post(() =>
            {
                List<OtherApp> closed;
                lock (_activities)
                {
                    closed = _otherApps.ToList();
                    _otherApps.Clear();
                }
                closed.ForEach(app => OtherAppClosed?.Invoke(app, Result.Ok));
                var type = Resolve(intent);
                if (type != null)
                {
                    Launch(type, intent, null, -1);
                }
                else
                {
                    Show(TopActivity);
                }
            });
        }

        /// <summary>The back key: closes the other app on top, or cancels the dialog on top, or lets the top activity handle it.</summary>
        public static void Back()
        {
            Post(() =>
            {
                OtherApp other;
                lock (_activities) { other = _otherApps.LastOrDefault(); }
                if (other != null)
                {
                    CloseOtherApp(other, Result.Canceled, null);
                }
                else if (!Dialog.HandleBack())
                {
                    TopActivity?.OnBackPressed();
                }
            });
        }

        /// <summary>Closes an other app; the caller that started it for a result gets <paramref name="result"/>.</summary>
        public static void CloseOtherApp(OtherApp app, Result result, Intent data)
        {
            bool wasLast;
            lock (_activities)
            {
                if (!_otherApps.Remove(app))
                {
                    return;
                }
                wasLast = _otherApps.Count == 0;
            }
            OtherAppClosed?.Invoke(app, result);
            if (app.Caller != null && app.RequestCode >= 0 && !app.Caller.IsDestroyed)
            {
                app.Caller.PerformActivityResult(app.RequestCode, result, data);
            }
            if (wasLast)
            {
                Show(TopActivity);
            }
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
            {
                return;
            }
            activity.IsFinishing = true;
            Post(() => Destroy(activity));
        }

        internal static void FinishAffinity(Activity activity)
        {
            foreach (var each in Activities.TakeWhile(a => a != activity).Append(activity))
            {
                Finish(each);
            }
        }

        private static void Launch(Type type, Intent intent, Activity caller, int requestCode)
        {
            if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                var existing = Activities.FirstOrDefault(a => a.GetType() == type && !a.IsFinishing);
                if (existing != null)
                {
                    foreach (var above in Activities.SkipWhile(a => a != existing).Reverse())
                    {
                        above.IsFinishing = true;
                        Destroy(above, resumeNext: false);
                    }
                }
            }
            var previous = TopActivity;
            Hide(previous, stop: false);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            if (caller != null && requestCode >= 0)
            {
                activity.ResultTo = caller;
                activity.RequestCode = requestCode;
            }
            lock (_activities) { _activities.Add(activity); }
            activity.PerformCreate();
            if (activity.IsFinishing)
            {
                Destroy(activity);
                return;
            }
            activity.PerformStart();
            activity.PerformResume();
            activity.IsResumed = true;
            if (previous != null && previous.IsStarted && !previous.IsDestroyed)
            {
                previous.PerformStop();
            }
        }

        private static void Destroy(Activity activity, bool resumeNext = true)
        {
            if (activity.IsDestroyed)
            {
                return;
            }
            bool wasTop = activity == TopActivity && OtherApps.Count == 0;
            if (activity.IsResumed)
            {
                activity.PerformPause();
                activity.IsResumed = false;
            }
            lock (_activities) { _activities.Remove(activity); }
            if (activity.ResultTo != null && !activity.ResultTo.IsDestroyed)
            {
                activity.ResultTo.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            }
            if (wasTop && resumeNext)
            {
                var next = TopActivity;
                if (next != null)
                {
                    if (!next.IsStarted)
                    {
                        next.PerformRestart();
                        next.PerformStart();
                    }
                    next.PerformResume();
                    next.IsResumed = true;
                }
            }
            if (activity.IsStarted)
            {
                activity.PerformStop();
            }
            activity.PerformDestroy();
            activity.IsDestroyed = true;
        }

        private static void Hide(Activity activity, bool stop)
        {
            if (activity == null || !activity.IsResumed)
            {
                return;
            }
            activity.PerformPause();
            activity.IsResumed = false;
            if (stop && activity.IsStarted)
            {
                activity.PerformStop();
            }
        }

        private static void Show(Activity activity)
        {
            if (activity == null || activity.IsResumed || activity.IsFinishing)
            {
                return;
            }
            if (!activity.IsStarted)
            {
                activity.PerformRestart();
                activity.PerformStart();
            }
            activity.PerformResume();
            activity.IsResumed = true;
        }

        internal static OtherApp OpenOtherApp(Intent intent, Activity caller, int requestCode)
        {
            var app = new OtherApp(intent, caller, requestCode);
            bool first;
            lock (_activities)
            {
                first = _otherApps.Count == 0;
                _otherApps.Add(app);
            }
            if (first)
            {
                Hide(TopActivity, stop: true);
            }
            OtherAppOpened?.Invoke(app);
            return app;
        }

        /// <summary>The app's activity that an intent names, or whose intent filter answers it.</summary>
        private static Type Resolve(Intent intent)
        {
            if (intent.Component != null)
            {
                return intent.Component;
            }
            if (intent.Data == null || (intent.Package != null && intent.Package != PackageName))
            {
                return null;
            }
            var scheme = intent.Data.Scheme;
            var host = intent.Data.Host;
            return App.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f =>
                f.Actions.Contains(intent.Action ?? Intent.ActionView)
                && string.Equals(f.DataScheme, scheme, StringComparison.Ordinal)
                && (f.DataHost == null && f.DataHosts == null
                    || f.DataHost == host
                    || (f.DataHosts?.Contains(host) ?? false))));
        }

        /// <summary>Whether one of the phone's other apps answers the intent: web links (browser), tel: (dialer), geo:
        /// and navigation links (maps), market: (store) and the system settings screens.</summary>
        private static bool IsForOtherApp(Intent intent)
        {
            var scheme = intent.Data?.Scheme;
            return scheme is "http" or "https" or "tel" or "geo" or "google.navigation" or "market"
                || (intent.Action?.StartsWith("android.settings.", StringComparison.Ordinal) ?? false);
        }

        private static void ReadManifest()
        {
            using var stream = App.GetManifestResourceStream("AndroidManifest.xml")
                ?? throw new InvalidOperationException("The app has no AndroidManifest.xml");
            var manifest = XDocument.Load(stream).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            PackageName = (string)manifest.Attribute("package");
            VersionName = (string)manifest.Attribute(android + "versionName");
            VersionCode = long.TryParse((string)manifest.Attribute(android + "versionCode"), out var code) ? code : 1;
        }

        private sealed class HttpObserver : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
                }
            }

            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                {
                    Interlocked.Increment(ref _httpInFlight);
                }
                else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref _httpInFlight);
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }

    /// <summary>One of the phone's other apps, opened by an intent of the app (browser, dialer, maps, settings...).</summary>
    public sealed class OtherApp
    {
        internal OtherApp(Intent intent, Activity caller, int requestCode)
        {
            Intent = intent;
            Caller = caller;
            RequestCode = requestCode;
        }

        public Intent Intent { get; }

        internal Activity Caller { get; }

        internal int RequestCode { get; }
    }
}
