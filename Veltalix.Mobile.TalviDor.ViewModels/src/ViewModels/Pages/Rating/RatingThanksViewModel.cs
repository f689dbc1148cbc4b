/*
 * Shows the thanks page after a rating comment. Once the base data load finishes, it waits
 * RatingConstants.RatingThanksDelay and then sends the user back to the home page.
 */
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.Constants;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Rating
{
    public class RatingThanksViewModel : ViewModelBase
    {
        #region ctor

        public RatingThanksViewModel(
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService
            ) :
            base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService) { }

        #endregion

        protected override async Task LoadDataAsync()
        {
            await base.LoadDataAsync();

            // The page stays up for this whole delay; the return to HomeViewModel happens only
            // after the delay ends.
            await Task.Delay(RatingConstants.RatingThanksDelay);

            NavigationService.BackTo<HomeViewModel>();
        }
    }

}
