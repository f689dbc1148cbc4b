/*
 * Base view model that adds the user's position to SoldeViewModelBase. The constructor wraps the
 * location service in a LocationAdapter. LoadDataAsync awaits the position first, raises a change
 * notification for it, and only then runs the base data load, so the base load starts after the
 * position is known.
 */
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.ViewModels.Adapters;
using System;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base.Geolocal
{
    public class GeolocalisableSoldViewModelBase : SoldeViewModelBase
    {
        /// <summary>
        /// Set only in the constructor, so it is never null afterwards.
        /// </summary>
        public LocationAdapter Location { get; private set; }

        public bool FirstLocationLoad { get; set; } = true;

        public GeolocalisableSoldViewModelBase(TalviDor.Services.Interfaces.User.ILogoutService logoutService,
            TalviDor.Services.Interfaces.ILocationService locationservice,
            TalviDor.Services.Interfaces.Universe.IUniverseManager universeManager,
            TalviDor.Services.Interfaces.IWalletManager walletManager,
            TalviDor.Services.Data.Repositories.CacheRepository cacheRepository,
            TalviDor.Services.Data.Repositories.ReferentialRepository referentialRepository,
            IErrorHandler errorHandler, TalviDor.Services.Interfaces.IAnalyticsService analyticsService) : base(logoutService,
                universeManager,
                walletManager,
                cacheRepository,
                referentialRepository,
                errorHandler, analyticsService)
        {
            Location = new LocationAdapter(locationservice);
        }

        protected override async Task LoadDataAsync()
        {
            // Awaited before base.LoadDataAsync so that the position is loaded before the base
            // data load begins.
            await Location.Load();

            // Pour les écrans qui utilise un header avec la carte -> on relance le chargement une fois la position obtenue
            RaisePropertyChanged(nameof(Location.Current));

            await base.LoadDataAsync();

        }
    }
}
