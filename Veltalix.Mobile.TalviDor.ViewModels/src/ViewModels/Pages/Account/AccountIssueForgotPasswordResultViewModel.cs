/*
 * Result page of the forgot-password flow. It only forwards its dependencies to ViewModelBase and
 * keeps the email handed over by navigation, so the view can show where the reset was sent.
 */
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account
{
    public class AccountIssueForgotPasswordResultViewModel : ViewModelBase
    {

        /// <summary>
        /// Plain public field, so assigning it raises no change notification.
        /// </summary>
        public string Email;
        public AccountIssueForgotPasswordResultViewModel(ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService
            ) : base(logoutService,
                universeManager,
                cacheRepository,
                referentialRepository,
                errorHandler, analyticsService)
        {
        }

        /// <summary>
        /// A null parameter becomes string.Empty; a parameter that is not a string throws
        /// InvalidCastException at the cast.
        /// </summary>
        public override void SetNavigationData(object parameter) => this.Email = parameter != null ? (string)parameter : string.Empty;
    }
}
