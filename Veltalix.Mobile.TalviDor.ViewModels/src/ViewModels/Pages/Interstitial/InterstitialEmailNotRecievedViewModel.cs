/*
 * Gives the email-not-received interstitial entirely constant content: title, description, button
 * label and image name, none of which depend on the current universe.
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
    public class InterstitialEmailNotRecievedViewModel : InterstitialViewModelBase
    {
        /// <summary>
        /// Receives the cache repository after the referential one, matching the base constructor's
        /// order, and adds no logic of its own.
        /// </summary>
        public InterstitialEmailNotRecievedViewModel(
            IDeviceInformations deviceInformations, 
            ILogoutService logoutService, 
            IUniverseManager universeManager, 
            ReferentialRepository referentialRepository, 
            CacheRepository cacheRepository, 
            IErrorHandler errorHandler, 
            IAnalyticsService analyticsService) : base(deviceInformations, logoutService, universeManager, referentialRepository, cacheRepository, errorHandler, analyticsService)
        {
        }

        public override string TitleLabel => "Vous n'avez rien reçu ?";
        /// <summary>
        /// A fixed image name rather than a universe asset lookup, so the same picture is shown
        /// whichever universe is active.
        /// </summary>
        public override string BundleImage => "emailnotrecieved" ;
        public override string DescriptionHtmlLabel => "Vérifiez que l'adresse email saisie est bien celle rattachée à votre compte TalviDor.";
        public override string CloseButtonLabel => "Vérifier mon email";

    }
}
