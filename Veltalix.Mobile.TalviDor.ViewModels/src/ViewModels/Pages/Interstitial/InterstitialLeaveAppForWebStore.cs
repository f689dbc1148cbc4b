/*
 * Describes the confirmation screen shown before the user leaves the app for an external web
 * store, using fixed French texts and the exit image. Overriding InteractionButtonLabel gives it a
 * confirm button beside the decline button labelled by CloseButtonLabel.
 */
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial
{
    public class InterstitialLeaveAppForWebStore : InterstitialViewModelBase
    {
        /// <summary>
        /// Takes CacheRepository before ReferentialRepository, unlike its siblings, yet forwards
        /// both to the base in the order the base expects.
        /// </summary>
        public InterstitialLeaveAppForWebStore(
            IDeviceInformations deviceInformations,
            ILogoutService logoutService, 
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService)
            : base(deviceInformations, logoutService, universeManager, referentialRepository, cacheRepository, errorHandler, analyticsService)
        { }

        public override string TitleLabel => "Redirection vers la Boutique Kadéos";

        public override string BundleImage => "exit_kadeos";

        /// <summary>
        /// The &lt;BR&gt; tag breaks the message into two lines when the description is rendered as
        /// HTML.
        /// </summary>
        public override string DescriptionHtmlLabel => "Vous êtes sur le point de sortir de l'application TalviDor. <BR>Vous allez être redirigé sur le site de la e-boutique Kadéos";

        public override string InteractionButtonLabel => "J'ai bien compris";

        public override string CloseButtonLabel => "Non merci";
    }
}
