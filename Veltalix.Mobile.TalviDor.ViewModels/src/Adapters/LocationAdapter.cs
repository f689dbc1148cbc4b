/*
 * Obtains the device location through the injected location service and keeps it in Current. The
 * service is asked for a fresh fix with a 50-second timeout, and its last known location is used
 * when that fix is null. The fetch time is recorded only when a location was obtained, so a call
 * with caching returns early within CacheDuration minutes. State, IsActive and IsAuthorized read
 * the service's last successfully obtained state, not anything stored here.
 */
using System;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.ViewModels.Adapters
{
    public class LocationAdapter
    {
        protected readonly ILocationService locationService;

        private LocationState previousState;

        public LocationState State { get
            {
                return locationService.LastSuccesfullyObtainedState;
            } }
        private Location currentLocation;
        public Location Current { get { return currentLocation; } private set { currentLocation = value; } }
        public virtual int CacheDuration { get; set; } = 1; //minutes

        public LocationAdapter(ILocationService locationService)
        {
            this.locationService = locationService;
        }

        public bool IsActive => locationService.LastSuccesfullyObtainedState != LocationState.NotEnabled;
        public bool IsAuthorized => locationService.LastSuccesfullyObtainedState != LocationState.PermissionDisabled;

        private DateTime lastLocationFetchTime;
        public async Task RequestUserLocationAsync(bool useCache = false)
        {
            // The cache is used only when a location exists and the service reports it enabled and
            // permitted: with CacheDuration 1 and a fetch 30 seconds ago, the call returns at
            // once, and after 60 seconds it queries again.
            if (useCache && IsActive && IsAuthorized && currentLocation != null && DateTime.Now < lastLocationFetchTime.AddMinutes(CacheDuration))
                return;

            LocationState state = LocationState.None;

            try
            {
                GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.Default, TimeSpan.FromSeconds(50));
                Current = await locationService.GetLocationAsync(request);

                // A null fresh fix falls back to the last known location.
                if (Current == null)
                {
                    Current = await locationService.GetLastKnownLocationAsync();
                }

                if (Current != null)
                {
                    // A null result leaves the timestamp alone, so it cannot extend the cache
                    // window.
                    this.lastLocationFetchTime = DateTime.Now;
                }

                state = locationService.LastSuccesfullyObtainedState;
            }
            catch (Exception)
            {
            }
            finally
            {
                // If the request throws, state keeps its initial None, and None is stored as
                // previousState.
                if (previousState != state)
                {
                    previousState = state;
                }
            }
        }

        public async Task Load()
        {
            // A CacheDuration of zero or less turns caching off and forces a fresh request.
            await RequestUserLocationAsync(CacheDuration > 0);
        }
    }
}
