/*
 * Result page of the forgot-username flow. It only forwards its dependencies to ViewModelBase and
 * declares no members of its own. Because it does not override SetNavigationData, this class keeps
 * no copy of the email passed by GoToForgotUsernameResultCommand.
 */
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account
{
    public class AccountIssueForgotUsernameResultViewModel : ViewModelBase
    {

        public AccountIssueForgotUsernameResultViewModel(ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService
            ) : base(logoutService,
                universeManager,
                cacheRepository,
                referentialRepository,
                errorHandler,
                analyticsService)
        {
        }

    }
}
