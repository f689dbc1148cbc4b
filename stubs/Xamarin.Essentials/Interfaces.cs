// Replacement for Xamarin.Essentials.Interfaces: the injectable interfaces of Xamarin.Essentials, with the members
// the app calls or implements.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials.Interfaces
{
    public interface ISecureStorage
    {
        Task<string> GetAsync(string key);
        Task SetAsync(string key, string value);
        bool Remove(string key);
        void RemoveAll();
    }

    public interface IConnectivity
    {
        NetworkAccess NetworkAccess { get; }
        IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    /// <summary>
    /// Declares only ContainsKey and the bool Set, whereas the Xamarin.Essentials IPreferences also
    /// has Get, Remove, Clear and Set for other value types and shared names.
    /// </summary>
    public interface IPreferences
    {
        bool ContainsKey(string key);
        void Set(string key, bool value);
    }

    public interface IPhoneDialer
    {
        void Open(string number);
    }

    public interface IBrowser
    {
        Task OpenAsync(string uri);
        Task OpenAsync(string uri, BrowserLaunchMode launchMode);
        Task OpenAsync(string uri, BrowserLaunchOptions options);
        Task OpenAsync(Uri uri);
        Task OpenAsync(Uri uri, BrowserLaunchMode launchMode);
        Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options);
    }

    public interface IAppInfo
    {
        string PackageName { get; }
        string Name { get; }
        string VersionString { get; }
        Version Version { get; }
        string BuildString { get; }
        AppTheme RequestedTheme { get; }
        void ShowSettingsUI();
    }

    public interface IDeviceInfo
    {
        string Model { get; }
        string Manufacturer { get; }
        string VersionString { get; }
        DevicePlatform Platform { get; }
    }

    public interface IGeolocation
    {
        Task<Location> GetLastKnownLocationAsync();
        Task<Location> GetLocationAsync(GeolocationRequest request);
    }
}
