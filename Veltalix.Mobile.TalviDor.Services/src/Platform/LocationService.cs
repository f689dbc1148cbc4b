using System;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Services.Platform
{
    /// <summary>
    /// Reads the device's position through the static Geolocation and keeps the state of the last reading:
    /// Active with a position, NotEnabled when the device's location is off, PermissionDisabled when the app
    /// may not use it. Each platform tells whether the device's location is on.
    /// </summary>
    public abstract class LocationService : ILocationService
    {
        public LocationState LastSuccesfullyObtainedState { get; private set; }

        public abstract bool IsLocationEnabledOnTheDevice();

        public async Task<LocationState> GetLocationPermissionState()
            => await Permissions.RequestAsync<Permissions.LocationWhenInUse>() == PermissionStatus.Granted
                ? LocationState.Active
                : LocationState.PermissionDisabled;

        public Task<Location> GetLastKnownLocationAsync() => ReadAsync(Geolocation.GetLastKnownLocationAsync);

        public Task<Location> GetLocationAsync(GeolocationRequest request) => ReadAsync(() => Geolocation.GetLocationAsync(request));

        private async Task<Location> ReadAsync(Func<Task<Location>> read)
        {
            if (!IsLocationEnabledOnTheDevice())
            {
                LastSuccesfullyObtainedState = LocationState.NotEnabled;
                return null;
            }

            if (await GetLocationPermissionState() != LocationState.Active)
            {
                LastSuccesfullyObtainedState = LocationState.PermissionDisabled;
                return null;
            }

            var location = await read();
            LastSuccesfullyObtainedState = location == null ? LocationState.None : LocationState.Active;
            return location;
        }
    }
}
