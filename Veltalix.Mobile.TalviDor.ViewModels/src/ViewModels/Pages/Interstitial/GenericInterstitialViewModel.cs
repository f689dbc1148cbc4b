/*
 * Keeps the settings of a generic interstitial screen as public fields: the screen name, whether
 * to show the close cross, a close-button navigation flag and an arbitrary model object. They are
 * filled only when SetNavigationData receives an InterstitialParameter, and the constructor just
 * forwards its services to ViewModelBase.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using System;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial
{
    public class GenericInterstitialViewModel : ViewModelBase
    {
        public ScreenName ScreenName;
        public bool ShowXCloseButton;
        public bool GoBackToMainScreenAfterClickingCloseButton;
        public Object TargetedObjectModel;


        public GenericInterstitialViewModel(
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService)
            : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
        }

        public override void SetNavigationData(object parameter)
        {
            // Any other parameter type, null included, fails the pattern match and returns early,
            // so all four fields keep their previous values, or their defaults on first use.
            if (!(parameter is InterstitialParameter param))
            {
                return;
            }

            ScreenName = param.ScreenName;
            ShowXCloseButton = param.ShowXCloseButton;
            GoBackToMainScreenAfterClickingCloseButton = param.DoNotGoBackAfterClickingCloseButton;
            TargetedObjectModel = param.TargetedObjectModel;
        }
    }
}
