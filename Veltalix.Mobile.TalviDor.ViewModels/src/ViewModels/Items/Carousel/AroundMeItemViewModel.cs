/*
 * Builds one carousel item for an outlet near the user: its title, ref, map position, a readable
 * distance and a category image picked for one wallet product. The product code given at
 * construction drives both the image choice and Click, which logs an analytics event, selects that
 * product in the wallet manager and then navigates to the partner detail page with the outlet and
 * the already formatted distance.
 */
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Helpers;
using Veltalix.Mobile.TalviDor.Models.NavigationParameters;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Partner;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Linq;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel
{
    public class AroundMeItemViewModel : ItemViewModelBase
    {
        #region - Fields -

        private readonly OutletBE _outletBE;
        private readonly IWalletManager _walletManager;
        private readonly Interfaces.INavigationService _navigationService;
        private readonly WalletProductCode _walletProductCode;
        private readonly IAnalyticsService _analyticsService;
        #endregion

        #region - Constructors -

        public AroundMeItemViewModel(OutletBE outletBE, IWalletManager walletManager, Interfaces.INavigationService navigationService, WalletProductCode walletProductCode)
        {
            _outletBE = outletBE ?? throw new ArgumentNullException(nameof(outletBE));
            _walletManager = walletManager;
            _navigationService = navigationService;
            _walletProductCode = walletProductCode;
            // Resolved from the SimpleIoc container at construction, so IAnalyticsService must be
            // registered before any item is built.
            _analyticsService = SimpleIoc.Default.GetInstance<IAnalyticsService>();

            Title = _outletBE.Title;
            OutletRef = _outletBE.OutletRef;
            // An outlet without an address or coordinates is placed at latitude and longitude 0.
            Location = new Location(_outletBE?.Address?.Latitude ?? 0d, _outletBE?.Address?.Longitude ?? 0d);

            var distanceKm = _outletBE.Distance;
            // Distance is in kilometres: under 1 it is shown in metres (0.5 gives "500 m"), from 1
            // up with at most one decimal (2.34 gives "2.3 km", separator per current culture),
            // and a negative value gives "-".
            Distance = distanceKm >= 0 ? (distanceKm < 1 ? $"{distanceKm * 1000} m" : $"{distanceKm:0.#} km") : "-";

            // The loop does not stop at the first match, so the last supported product whose ref
            // maps to the code sets CategoryImage; it stays null when none match.
            foreach (OutletProduct outletProduct in _outletBE.SupportedProducts)
            {
                if (outletProduct.ProductRef.ToEnum() == _walletProductCode)
                {
                    CategoryImage = outletProduct.AssociatedCategories?.FirstOrDefault();
                }
            }
        }
        #endregion

        #region - Properties -

        public string OutletRef { get; private set; }
        public Location Location { get; private set; }
        public string Distance { get; private set; }
        public string CategoryImage { get; private set; }
        #endregion

        #region - Protected methods -

        /// <summary>
        /// Opens the outlet's detail page, which shows it with the distance given here, under the
        /// balance of the card's product this item was made for.
        /// </summary>
        protected override void Click()
        {
            _analyticsService.TrackEvent(AnalyticsStrings.ClickAroundMe(_walletProductCode.ToString()));
            _walletManager.SelectProduct(_walletProductCode);
            _navigationService.Navigate<PartnerDetailViewModel, PartnerDetailNavigationParameter>(new PartnerDetailNavigationParameter(_outletBE, Distance));
        }
        #endregion
    }
}
