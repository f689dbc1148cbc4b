/*
 * Adds a protected TargetedObjectModel slot, on top of InterstitialViewModelBase, for yes/no
 * decision screens. Its constructor only forwards every service to the base, so concrete
 * subclasses must still supply the four abstract labels.
 */
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base
{
    public abstract class YesNoDecisionInterstitialViewModelBase : InterstitialViewModelBase
    {
        /// <summary>
        /// Typed as object, so a subclass must cast it to its own model type to use it.
        /// </summary>
        protected object TargetedObjectModel { get; }
        
        protected YesNoDecisionInterstitialViewModelBase(
                IDeviceInformations deviceInformations
            , ILogoutService logoutService
            , IUniverseManager universeManager
            , ReferentialRepository referentialRepository
            , CacheRepository cacheRepository
            , IErrorHandler errorHandler
            , IAnalyticsService analyticsService
        ) : base(deviceInformations, logoutService, universeManager, referentialRepository, cacheRepository, errorHandler, analyticsService)
        {
            
        }
    }
}
