/*
 * Holds the data shown on a partner outlet's detail page and the actions it offers: calling the
 * outlet, opening its website and launching directions to it. SetNavigationData must run first,
 * because it unpacks the navigation parameter into the outlet and the display strings. Each
 * action's can-execute check reads those strings or the location. Browser and directions calls go
 * through the base class's SafeExecute.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
using Veltalix.Mobile.TalviDor.Models.NavigationParameters;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base.Geolocal;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Items;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Partner
{
    public class PartnerDetailViewModel : GeolocalisableSoldViewModelBase
    {
        /// <summary>
        /// A phone number equal to this text disables the call action.
        /// </summary>
        private const string DefaultValue = "Indisponible";

        private readonly IBrowser _browserService;
        private readonly IPhoneDialer _dialerService;

        private OutletBE _outletBE;
        private Uri _webSiteUri;

        public List<OpeningHoursItemViewModel> OpeningHoursItems { get; } = new List<OpeningHoursItemViewModel>();

        public PartnerDetailViewModel(IBrowser browserService, IPhoneDialer dialerService, ILogoutService logoutService, ILocationService locationService, IWalletManager walletManager, IUniverseManager universeManager, ReferentialRepository referentialRepository, CacheRepository cacheRepository, IErrorHandler errorHandler, IAnalyticsService analyticsService) : base(logoutService, locationService, universeManager, walletManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            _browserService = browserService ?? throw new ArgumentNullException(nameof(browserService));
            _dialerService = dialerService ?? throw new ArgumentNullException(nameof(dialerService));
        }

        /// <summary>
        /// This throws if read before SetNavigationData, because _outletBE is only assigned there.
        /// </summary>
        public string Name => _outletBE.Title;

        public string CategoryPartner { get; set; }
        public string CategoryImage { get; set; }
        public string Distance { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string PhoneNumber { get; set; }
        public string WebSite { get; set; }
        public string OpeningText { get; set; }
        public string AdditionalInformationsText { get; set; }
        public Location OutletLocation { get; private set; }
        public bool IsVisibleOpenState => !string.IsNullOrEmpty(OpeningText);

        /// <summary>
        /// A new command is built on every read, so its can-execute check reads the current
        /// property values.
        /// </summary>
        public SyncCommand CallPartnerCommand => new SyncCommand(CallPartner, CanCallPartner);
        public AsyncCommand OpenWebSiteAsyncCommand => new AsyncCommand(OpenWebSiteSafeAsync, CanOpenWebsite, null);
        public AsyncCommand ShowDirectionAsyncCommand => new AsyncCommand(ShowDirectionSafeAsync, CanShowDirection, null);

        public override void SetNavigationData(object parameter)
        {
            var navParameter = (PartnerDetailNavigationParameter) parameter;
            // A missing outlet is replaced by an empty one, so the reads below do not dereference
            // null.
            _outletBE = navParameter.OutletBE ?? new OutletBE();
            Distance = navParameter.Distance;

            if (_outletBE.Address != null)
            {
                // A blank street name gives "-"; otherwise number and name are joined, e.g. "12"
                // and "Main St" give "12 Main St".
                AddressLine1 = _outletBE.Address.StreetName.IsNullOrWhiteSpace() ? "-" : _outletBE.Address.StreetNumber + " " + _outletBE.Address.StreetName;
                // If the zip code or city is missing, the line keeps a stray space.
                AddressLine2 = $"{_outletBE.Address.ZipCode} {_outletBE.Address.CityName}";

                // The location is set only when an address exists; otherwise it stays null and the
                // directions command cannot run.
                OutletLocation = new Location(_outletBE.Address.Latitude, _outletBE.Address.Longitude);
            }

            // Blank values become null, so the can-execute checks treat empty and missing alike.
            PhoneNumber = _outletBE.PhoneNumber.IsNullOrWhiteSpace() ? null : _outletBE.PhoneNumber;
            WebSite = _outletBE.Website.IsNullOrWhiteSpace() ? null : _outletBE.Website;
        }

        private bool CanCallPartner() => !PhoneNumber.IsNullOrWhiteSpace() && PhoneNumber != DefaultValue;
        private void CallPartner()    => _dialerService.Open(PhoneNumber);

        /// <summary>
        /// A successful TryCreate stores the parsed URI in _webSiteUri, which OpenWebsiteAsync then
        /// opens, so this check must run before the command does.
        /// </summary>
        private bool CanOpenWebsite()      => Uri.TryCreate(WebSite, UriKind.Absolute, out _webSiteUri);
        private Task OpenWebSiteSafeAsync() => SafeExecute(OpenWebsiteAsync, true);
        private Task OpenWebsiteAsync()    => _browserService.OpenAsync(_webSiteUri);

        private bool CanShowDirection()        => OutletLocation != null;
        private Task ShowDirectionSafeAsync() => SafeExecute(ShowDirectionAsync, true);
        /// <summary>
        /// Opens the platform maps app with walking navigation to the outlet.
        /// </summary>
        private Task ShowDirectionAsync()    => OutletLocation.OpenMapsAsync(new MapLaunchOptions { NavigationMode = NavigationMode.Walking });
    }
}
