/*
 * Collects a free-text comment and one of four localized reasons after a satisfaction rating, then
 * sends them through the rating service and opens the thanks page. The Comment and SelectedReason
 * setters both rerun CheckValidationEnableState, so ValidationIsEnable follows the latest pair of
 * values. The mood arrives as a string through SetNavigationData; RatingViewModel builds that
 * string from its Satisfaction value. OnValidate and OnCancel run only through the two
 * SyncCommands created in the constructor.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Veltalix.Mobile.TalviDor.Models.Enums;
using System;
using System.Collections.Generic;


namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Rating
{
    public class RatingCommentViewModel : ViewModelBase
    {
        #region fields
        private readonly IAnalyticsService analyticsService;
        private readonly IRatingService ratingService;

        private string comment;
        #endregion fields

        #region ctor

        public RatingCommentViewModel(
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
            this.ratingService = ratingService;
            this.analyticsService = analyticsService;

            ValidationCommand = new SyncCommand(OnValidate);
            CancelCommand = new SyncCommand(OnCancel);

            // Fixed order of choices: SelectedReason is an index into this list, and -1 means no
            // reason is chosen.
            Reasons = new List<string>() { Strings.HelpReasonTechnical, Strings.HelpReasonSearch, Strings.HelpReasonData, Strings.HelpReasonUX };
        }

        #endregion

        #region Properties

        public SatisfactionMood SelectedMood { get; set; }

        public string Comment
        {
            get => comment;
            set
            {
                comment = value;
                CheckValidationEnableState();
            }
        }

        public bool ValidationIsEnable { get; private set; }

        private int selectedReason = -1;

        public int SelectedReason
        {
            get => selectedReason;
            set
            {
                selectedReason = value;
                CheckValidationEnableState();
            }
        }

        public List<string> Reasons { get; set; }

        #endregion Properties

        #region Commands

        public SyncCommand ValidationCommand { get; set; }

        public SyncCommand CancelCommand { get; set; }

        #endregion commands

        #region Methods
        /// <summary>
        /// Resets the form. The two setters already recompute and raise ValidationIsEnable, which
        /// comes out false because the comment is null.
        /// </summary>
        public void SetInitialValues()
        {
            SelectedReason = -1;
            Comment = null;
            ValidationIsEnable = false;
        }

        public override void SetNavigationData(object parameter)
        {
            if (parameter == null)
                return;

            // A string that names no SatisfactionMood member leaves level at the enum's default
            // value, and that value is still assigned. A null parameter returns early and keeps
            // the previous mood.
            Enum.TryParse(parameter.ToString(), out SatisfactionMood level);

            SelectedMood = level;


        }

        #endregion Methods

        #region CommandsMethods

        #region Validate Command

        private void OnValidate()
        {
            try
            {
                // Clamps an index past the end to the last reason, e.g. 6 with four reasons
                // becomes 3.
                if (SelectedReason >= Reasons.Count)
                {
                    SelectedReason = Reasons.Count - 1;
                }
                // The reverse-navigation hook runs before the comment is sent and the thanks page
                // opens. An exception in any of these three steps is tracked, and no navigation
                // happens.
                BeforeNavigationReverseCommand.Execute();
                ratingService.SendComment(Reasons[SelectedReason], comment);
                Navigate<RatingThanksViewModel>();
            }
            catch (Exception ex)
            {
                analyticsService.TrackError(ex);
            }
        }

        #endregion Validate Command

        #region Cancel Command

        private void OnCancel()
        {
            Back(true);
        }
        #endregion Cancel Command

        #endregion CommandsMethods

        private void CheckValidationEnableState()
        {
            // Needs a comment of at least 11 characters and a chosen reason. A null comment gives
            // a null length, which compares as false, so a comment of 10 characters or none keeps
            // validation disabled.
            ValidationIsEnable = comment?.Length > 10 && SelectedReason >= 0;
            RaisePropertyChanged(nameof(ValidationIsEnable));
        }
    }
}
