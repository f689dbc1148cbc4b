/*
 * Drives the first rating screen. The chosen SatisfactionMood either leads to the platform rating
 * through IRatingService or is carried to the comment page, and cancel goes back. The three
 * SyncCommands created in the constructor are the only way these actions run.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using System;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Rating
{
    public class RatingViewModel : ViewModelBase
    {
        private readonly IRatingService ratingService;

        #region ctor

        public RatingViewModel(
            IRatingService ratingService,
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService
            ) :
            base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            // A missing rating service fails construction at once, unlike the comment page, which
            // stores whatever it is given.
            this.ratingService = ratingService ?? throw new ArgumentNullException(nameof(ratingService));

            ValidationCommand = new SyncCommand(OnValidate);

            CancelCommand = new SyncCommand(OnCancel);

            GoToRatingCommentCommand = new SyncCommand(GoToRatingComment);
        }

        #endregion

        #region Commands

        public SyncCommand ValidationCommand { get; set; }

        public SyncCommand CancelCommand { get; set; }

        public SyncCommand GoToRatingCommentCommand { get; private set; }

        #endregion commands

        #region properties

        public SatisfactionMood Satisfaction { get; set; }

        #endregion properties

        #region CommandsMethods

        #region Cancel Command

        private void OnCancel()
        {
            Back(true);
        }
        #endregion Cancel Command

        #region Validate Command

        /// <summary>
        /// Hands off to the service to open the system rating; no page navigation happens here.
        /// </summary>
        private void OnValidate() =>
                ratingService.OpenSystemRating();

        private void GoToRatingComment()
        {
            // Passes the mood as its enum name via ToString().
            // RatingCommentViewModel.SetNavigationData parses that name back with Enum.TryParse,
            // so the two must keep using the same enum.
            Navigate<RatingCommentViewModel, string>(Satisfaction.ToString());
        }
        #endregion Validate Command

        #endregion CommandsMethods

    }
}
