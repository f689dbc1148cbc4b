// Replacement for Xamarin.Essentials, called members only. As the library does on Android, it works through the
// platform: preferences and secure storage are shared preferences in the app's data folder, the browser, dialer,
// maps and settings are intents for the phone's other apps, the location comes from the location service, the main
// thread is the main looper, and the app and device describe themselves from the package manager and Build.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        internal static Context AppContext => global::Android.App.Application.Context;

        /// <summary>
        /// This stub's Init is empty, whereas the library's Init registers activity lifecycle
        /// callbacks to track the current activity.
        /// </summary>
        public static void Init(global::Android.App.Application application)
        {
        }

        /// <summary>
        /// This stub's method is empty, whereas the library completes its pending permission
        /// requests with these results.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }

        internal static void StartActivity(Intent intent)
        {
            intent.AddFlags(ActivityFlags.NewTask);
            AppContext.StartActivity(intent);
        }
    }

    public static class Preferences
    {
        private static ISharedPreferences Store => Platform.AppContext.GetSharedPreferences(AppInfo.PackageName + ".xamarinessentials", FileCreationMode.Private);

        public static bool ContainsKey(string key) => Store.Contains(key);

        public static string Get(string key, string defaultValue) => Store.GetString(key, defaultValue);

        public static bool Get(string key, bool defaultValue) => Store.GetBoolean(key, defaultValue);

        public static int Get(string key, int defaultValue) => Store.GetInt(key, defaultValue);

        public static long Get(string key, long defaultValue) => Store.GetLong(key, defaultValue);

        public static double Get(string key, double defaultValue)
            => double.Parse(Store.GetString(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);

        /// <summary>Dates are kept as their binary form, as the library does.</summary>
        public static DateTime Get(string key, DateTime defaultValue) => DateTime.FromBinary(Store.GetLong(key, defaultValue.ToBinary()));

        public static void Set(string key, string value) => Edit(e => value == null ? e.Remove(key) : e.PutString(key, value));

        public static void Set(string key, bool value) => Edit(e => e.PutBoolean(key, value));

        public static void Set(string key, int value) => Edit(e => e.PutInt(key, value));

        public static void Set(string key, long value) => Edit(e => e.PutLong(key, value));

        public static void Set(string key, double value) => Edit(e => e.PutString(key, value.ToString(CultureInfo.InvariantCulture)));

        public static void Set(string key, DateTime value) => Edit(e => e.PutLong(key, value.ToBinary()));

        public static void Remove(string key) => Edit(e => e.Remove(key));

        private static void Edit(Func<ISharedPreferencesEditor, ISharedPreferencesEditor> change) => change(Store.Edit()).Apply();
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Values are kept as plain text here, whereas the library encrypts them with a key from
        /// the Android keystore.
        /// </summary>
        private static ISharedPreferences Store => Platform.AppContext.GetSharedPreferences(AppInfo.PackageName + ".xamarinessentials.securestorage", FileCreationMode.Private);

        public static Task<string> GetAsync(string key) => Task.FromResult(Store.GetString(key, null));

        public static Task SetAsync(string key, string value)
        {
            Store.Edit().PutString(key, value ?? throw new ArgumentNullException(nameof(value))).Apply();
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            var had = Store.Contains(key);
            Store.Edit().Remove(key).Apply();
            return had;
        }

        public static void RemoveAll() => Store.Edit().Clear().Apply();
    }

    public static class Connectivity
    {
        /// <summary>
        /// Only Internet or None comes out here, from .NET's view of the network interfaces,
        /// whereas the library asks the ConnectivityManager and can also report Local or
        /// ConstrainedInternet.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkInterface.GetIsNetworkAvailable() ? NetworkAccess.Internet : NetworkAccess.None;

        /// <summary>
        /// Every up, non-loopback interface that is not Wi-Fi counts as Ethernet here, so Cellular
        /// is never reported, unlike in the library.
        /// </summary>
        public static IEnumerable<ConnectionProfile> ConnectionProfiles
            => NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? ConnectionProfile.WiFi : ConnectionProfile.Ethernet)
                .Distinct()
                .ToList();

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                if (_handlers == null)
                {
                    NetworkChange.NetworkAvailabilityChanged += OnNetworkChanged;
                }
                _handlers += value;
            }
            remove
            {
                _handlers -= value;
                if (_handlers == null)
                {
                    NetworkChange.NetworkAvailabilityChanged -= OnNetworkChanged;
                }
            }
        }

        private static EventHandler<ConnectivityChangedEventArgs> _handlers;

        private static void OnNetworkChanged(object sender, NetworkAvailabilityEventArgs e)
            => MainThread.BeginInvokeOnMainThread(() => _handlers?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles)));
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(new Uri(uri), launchMode);

        public static Task OpenAsync(string uri, BrowserLaunchOptions options) => OpenAsync(new Uri(uri), options);

        public static Task OpenAsync(Uri uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode) => OpenAsync(uri, new BrowserLaunchOptions { LaunchMode = launchMode });

        /// <summary>Opens the page in the phone's browser: an ACTION_VIEW intent for the address.</summary>
        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            // The launch mode is ignored and this is always a plain view intent, whereas the
            // library opens a Custom Tab for SystemPreferred.
            Platform.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.AbsoluteUri)));
            return Task.FromResult(true);
        }
    }

    public static class PhoneDialer
    {
        /// <summary>
        /// A null or blank number opens an empty dialer here, whereas the library throws
        /// ArgumentNullException.
        /// </summary>
        public static void Open(string number)
            => Platform.StartActivity(new Intent(Intent.ActionDial, global::Android.Net.Uri.Parse("tel:" + Uri.EscapeDataString(number ?? string.Empty))));
    }

    public static class Map
    {
        /// <summary>Opens the phone's maps app at the place, or with directions to it in the mode asked for.</summary>
        public static Task OpenAsync(Location location, MapLaunchOptions options)
        {
            var point = $"{location.Latitude.ToString(CultureInfo.InvariantCulture)},{location.Longitude.ToString(CultureInfo.InvariantCulture)}";
            var uri = options.NavigationMode == NavigationMode.None
                ? $"geo:{point}?q={point}({Uri.EscapeDataString(options.Name ?? string.Empty)})"
                : $"google.navigation:q={point}&mode={options.NavigationMode switch { NavigationMode.Walking => "w", NavigationMode.Bicycling => "b", _ => "d" }}";
            Platform.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri)));
            return Task.CompletedTask;
        }
    }

    public static class LocationExtensions
    {
        public static Task OpenMapsAsync(this Location location, MapLaunchOptions options) => Map.OpenAsync(location, options);
    }

    public static class Geolocation
    {
        private static LocationManager Manager => (LocationManager)Platform.AppContext.GetSystemService(Context.LocationService);

        public static Task<Location> GetLastKnownLocationAsync()
            => Task.FromResult(ToLocation(Manager.GetLastKnownLocation(LocationManager.GpsProvider)));

        /// <summary>
        /// The phone's current position, delivered later on the main thread as a location update is; throws
        /// FeatureNotEnabledException when its location is off.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            // The request's accuracy and timeout are ignored and no permission is checked: the
            // result is the GPS provider's last known location, null when there is none, whereas
            // the library checks the permission and waits for a fresh fix.
            if (!Manager.IsLocationEnabled)
            {
                throw new FeatureNotEnabledException("Location services are not enabled on device.");
            }
            var fix = new TaskCompletionSource<Location>();
            new Handler(Looper.MainLooper).Post(() => fix.SetResult(ToLocation(Manager.GetLastKnownLocation(LocationManager.GpsProvider))));
            return fix.Task;
        }

        private static Location ToLocation(global::Android.Locations.Location location)
            => location == null ? null : new Location(location.Latitude, location.Longitude, DateTimeOffset.FromUnixTimeMilliseconds(location.Time)) { Accuracy = location.Accuracy };
    }

    public static class MainThread
    {
        public static bool IsMainThread => Looper.MyLooper() == Looper.MainLooper;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
            {
                action();
            }
            else
            {
                new Handler(Looper.MainLooper).Post(action);
            }
        }
    }

    public static class AppInfo
    {
        private static global::Android.Content.PM.PackageInfo Package => Platform.AppContext.PackageManager.GetPackageInfo(PackageName, 0);

        public static string PackageName => Platform.AppContext.PackageName;

        /// <summary>
        /// This gives the package name, whereas the library gives the application's label.
        /// </summary>
        public static string Name => PackageName;

        public static string VersionString => Package.VersionName;

        public static Version Version => new Version(VersionString);

        public static string BuildString => Package.LongVersionCode.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// This is always Light here, whereas the library reads the night mode of the current
        /// configuration.
        /// </summary>
        public static AppTheme RequestedTheme => AppTheme.Light;

        public static void ShowSettingsUI()
            => Platform.StartActivity(new Intent(global::Android.Provider.Settings.ActionApplicationDetailsSettings, global::Android.Net.Uri.Parse("package:" + PackageName)));
    }

    public static class DeviceInfo
    {
        public static string Model => Build.Model;

        public static string Manufacturer => Build.Manufacturer;

        /// <summary>
        /// This is Build.Device here, whereas the library reads the device name from the global
        /// settings and falls back to the model.
        /// </summary>
        public static string Name => Build.Device;

        public static string VersionString => Build.VERSION.Release;

        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => Platform.AppContext.FilesDir.AbsolutePath;
    }

    public static class Permissions
    {
        /// <summary>The phone's user answers the app's request for the location (the one permission it asks for).</summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => Task.FromResult(global::Android.Host.Phone.LocationPermissionGranted ? PermissionStatus.Granted : PermissionStatus.Denied);

        public abstract class BasePermission
        {
        }

        public class LocationWhenInUse : BasePermission
        {
        }
    }

    public class Location
    {
        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.UtcNow;
        }

        public Location(double latitude, double longitude, DateTimeOffset timestamp)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = timestamp;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double? Accuracy { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public override string ToString() => $"Latitude: {Latitude}, Longitude: {Longitude}";
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public bool Equals(DevicePlatform other) => _name == other._name;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public override string ToString() => _name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public enum ConnectionProfile
    {
        Unknown = 0,
        Bluetooth = 1,
        Cellular = 2,
        Ethernet = 3,
        WiFi = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }

        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1
    }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }
    }

    public enum AppTheme
    {
        Unspecified = 0,
        Light = 1,
        Dark = 2
    }

    public enum GeolocationAccuracy
    {
        Default = 0,
        Lowest = 1,
        Low = 2,
        Medium = 3,
        High = 4,
        Best = 5
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }

        public TimeSpan Timeout { get; set; }
    }

    public enum NavigationMode
    {
        None = 0,
        Default = 1,
        Bicycling = 2,
        Driving = 3,
        Transit = 4,
        Walking = 5
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }

        public NavigationMode NavigationMode { get; set; }
    }

    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message)
        {
        }
    }
}
