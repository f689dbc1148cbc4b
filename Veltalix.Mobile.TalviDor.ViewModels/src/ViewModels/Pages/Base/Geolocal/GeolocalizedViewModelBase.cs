using System;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Localization;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base.Geolocal
{
    /// <summary>
    /// Base for screens that need the user's position. It reuses a fetched position for
    /// LocationCacheDuration minutes and fires LocationStateReverseCommand when the location state
    /// changes.
    /// </summary>
    public class GeolocalizedViewModelBase : ViewModelBase
    {
        protected readonly ILocationService locationService;

        /// <summary>
        /// Date de mise en cache de la géolocalisation
        /// </summary>
        private DateTime lastLocationFetchTime;
        private ReverseCommand _locationStateReverseCommand;
        private LocationState _previousLocationState;
        private Location currentLocation;
        public virtual bool LoadPositionOnStart {get; set;} = false;
        public LocationState LocationState { get { return locationService.LastSuccesfullyObtainedState; } }

        /// <summary>
        /// Postion de l'utilisateur.
        /// </summary>
        public Location CurrentUserLocation
        {
            get { return currentLocation; }
            // The third argument turns off the MVVM Light messenger broadcast, so only the
            // property change is raised.
            set { Set(ref currentLocation, value, false); }
        }

        /// <summary>
        /// Geolocalisation Activée ou non
        /// </summary>
        public bool GeolocationIsActive => !(locationService.LastSuccesfullyObtainedState == LocationState.NotEnabled);

        /// <summary>
        /// Geolocalisation Autorisée ou non
        /// </summary>
        public bool GeolocationIsAuthorized => locationService.LastSuccesfullyObtainedState == LocationState.Active;

        public ReverseCommand LocationStateReverseCommand => _locationStateReverseCommand
            ?? (_locationStateReverseCommand = new ReverseCommand());

        /// <summary>
        /// Same test as GeolocationIsAuthorized: true only in state Active.
        /// </summary>
        public bool LocationIsAvailable => locationService.LastSuccesfullyObtainedState == LocationState.Active;

        /// <summary>
        /// Durée en minutes pendant laquelle la position est mise en cache
        /// </summary>
        /// <remarks>
        /// 1 : 1 minute, 60 : 1 heure; 1440 : 24 heures; 
        /// Valeur par défaut : 1 minute
        /// </remarks>
        public virtual int LocationCacheDuration { get; set; } = 1;

        public GeolocalizedViewModelBase(ILocationService locationService,
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            TalviDor.Services.Interfaces.IAnalyticsService analyticsService) : base(logoutService, universeManager,
                cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            this.locationService = locationService ?? throw new ArgumentNullException(nameof(locationService));
        }

        protected override async Task LoadDataAsync()
        {
            // RAZ forcée de la localisation
            if (LoadPositionOnStart)
            {
                // Clearing the position makes the cache check in GetUserPositionAsync fail, so a
                // fresh fetch always runs when LoadPositionOnStart is set.
                CurrentUserLocation = null;
                await GetUserPositionAsync(this.LocationCacheDuration > 0);
            }

            await base.LoadDataAsync();
        }

        /// <summary>
        /// Permet d'obtenir la position de l'utilisateur pour afficher des détails sur les commerces
        /// </summary>
        public async Task GetUserPositionAsync(bool useCache = false)
        {
            // Utilisation du cache ?
            if (useCache && this.GeolocationIsActive && this.GeolocationIsAuthorized && currentLocation != null
                && DateTime.Now < this.lastLocationFetchTime.AddMinutes(LocationCacheDuration))
            {
                // Reuse needs state Active, a stored position and an age under LocationCacheDuration.
                // For example, a duration of 1 with a fetch at 10:00:00 reuses it until 10:01:00.
                return;
            }// if useCache

            // If the fetch throws, the state stays Exception, so the finally block reports
            // Exception.
            LocationState state = LocationState.Exception;

            try
            {
                // Each request waits at most 50 seconds for a fix.
                GeolocationRequest geolocationRequest = new GeolocationRequest(GeolocationAccuracy.Default, TimeSpan.FromSeconds(50));

                CurrentUserLocation = await locationService?.GetLocationAsync(geolocationRequest);

                // When there is no fresh fix, the last known position is used instead.
                if (CurrentUserLocation == null)
                    CurrentUserLocation = await locationService?.GetLastKnownLocationAsync();

                // The cache timestamp moves only when a position was obtained, so a failed fetch
                // never extends an old one.
                if (CurrentUserLocation != null)
                    this.lastLocationFetchTime = DateTime.Now;

                // The state is read after the fetch so it reflects the outcome of this call.
                state = locationService.LastSuccesfullyObtainedState;

                // Mettre a jour 
                RaisePropertyChanged(nameof(GeolocationIsActive));
                RaisePropertyChanged(nameof(GeolocationIsAuthorized));

                // The finally block still runs after this return.
                return;

            }
            catch (Exception ex)
            {
                ErrorHandler.Handle(ex);
            }
            finally
            {
                // The command fires only when the state changes. The first call compares against
                // the enum's default value.
                if (this._previousLocationState != state)
                {
                    this._previousLocationState = state;
                    this.LocationStateReverseCommand.Execute();
                }
            }
        }


        public async Task GetUserPositionAsync()
        {
        }
    }
}
