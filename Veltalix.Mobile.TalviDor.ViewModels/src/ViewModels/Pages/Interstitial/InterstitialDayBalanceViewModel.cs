/*
 * Describes the day-balance interstitial with a fixed title, an 'Ok' button and a hard-coded
 * description; only the image comes from the current universe.
 */
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;

using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial
{
    public class InterstitialDayBalanceViewModel : InterstitialViewModelBase
    {
        public override string TitleLabel => "Votre solde du jour";
        public override string CloseButtonLabel => "Ok";
        /// <summary>
        /// Unlike the card-balance screen, this text does not come from universe wordings. It is
        /// HTML with inline bold tags and a \n line break, and the amount appears in it twice, so a
        /// change must edit both places.
        /// </summary>
        public override string DescriptionHtmlLabel => "Le <b>plafond journalier maximum</b> légal est de <b>19€</b>.\nVotre solde du jour correspond à 19€ moins vos dépenses de la journée.";
        public override string BundleImage => _universeManager.GetCurrentAssets().GetAsset(UniverseAsset.Solde);

        public InterstitialDayBalanceViewModel(IDeviceInformations deviceInformations, ILogoutService logoutService, IUniverseManager universeManager, ReferentialRepository referentialRepository, CacheRepository cacheRepository, IErrorHandler errorHandler, IAnalyticsService analyticsService) : base(deviceInformations, logoutService, universeManager, referentialRepository, cacheRepository, errorHandler, analyticsService)
        {
        }
    }
}
