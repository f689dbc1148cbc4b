/*
 * Drives the forgot-password step, where the user enters an email address and asks for a reset.
 * Rules.Mail checks the email twice: once to show field errors through ConstructValidationRules,
 * and once to enable ResetPasswordCommand. Each property notification raised here re-queries
 * whether that command can run. Running it logs a click and calls the user repository with the
 * email. It then signals either the next step through NextStepReverseCommand or a return to the
 * input screen through GoToScreenReverseCommand. IsWaiting stays true for the length of the
 * request.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Validation;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.Extensions;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account
{
    public class AccountIssueForgotPasswordInitViewModel : ValidationViewModelBase
    {
        /// <summary>
        /// Plain public field holding the localized loader text; as a field it raises no change
        /// notification.
        /// </summary>
        public string LoaderMessage = TalviDor.Localization.Strings.PleaseWayKey;
        private readonly UserRepository userRepository;
        private AsyncCommand _resetPasswordCommand;
        private ReverseCommand<ScreenName> _goToScreenReverseCommand;
        private string _email = null;
        private bool _isWaiting = false;
        private readonly IAnalyticsService analyticsService;

        public AccountIssueForgotPasswordInitViewModel(ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            UserRepository userRepository,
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
            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            // The page view is tracked in the constructor, so each instance that is built logs one
            // view.
            this.analyticsService.TrackEvent(AnalyticsStrings.PageViewForgotPassword);
            this.userRepository = userRepository ?? throw new ArgumentNullException(nameof(userRepository));
        }

        /// <summary>
        /// Created on first read and then reused, so RaisePropertyChanged always refreshes the same
        /// instance that the view is bound to.
        /// </summary>
        public AsyncCommand ResetPasswordCommand => _resetPasswordCommand ?? (_resetPasswordCommand = new AsyncCommand(SafeExecuteResetPasswordAsync, CanResetPassword));

        public ReverseCommand<ScreenName> GoToScreenReverseCommand => _goToScreenReverseCommand
         ?? (_goToScreenReverseCommand = new ReverseCommand<ScreenName>());

        /// <summary>
        /// Builds a new command on every read; it passes the current Email to the result page,
        /// whose SetNavigationData stores it.
        /// </summary>
        public SyncCommand GoToForgotPasswordResultCommand
            => new SyncCommand(() => Navigate<AccountIssueForgotPasswordResultViewModel, string>(Email));

        public SyncCommand GoToForgotPasswordInitCommand
            => new SyncCommand(() => Navigate<AccountIssueForgotPasswordInitViewModel>());

        public string Email
        {
            get { return _email; }
            set { Set(ref _email, value); }
        }

        public bool IsWaiting
        {
            get => _isWaiting;
            set => Set(ref _isWaiting, value);
        }

        /// <summary>
        /// Reading ResetPasswordCommand here creates it if needed, then re-queries
        /// CanResetPassword, so typing an email enables or disables the button at once.
        /// </summary>
        public override void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.RaisePropertyChanged(propertyName);
            this.ResetPasswordCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Email is read through a delegate at validation time, and Rules.Mail.CanValidate decides
        /// whether Rules.Mail.IsValid is applied yet.
        /// </summary>
        protected override Dictionary<string, ValidationModel<string>> ConstructValidationRules()
            => new Dictionary<string, ValidationModel<string>>
            {
                [nameof(Email)] = ValidationModel.Of<string>(nameof(Email), () => Email, x => ValidateModel(nameof(Email), x, Rules.Mail.IsValid, Rules.Mail.CanValidate))
            };

        /// <summary>
        /// IsValid yields pairs whose second item is a pass flag; the command is enabled only when
        /// every pair passes, and an empty sequence counts as passing.
        /// </summary>
        private bool CanResetPassword()
            => Rules.Mail.IsValid(Email).All(r => r.Item2);

        private Task SafeExecuteResetPasswordAsync()
            => this.SafeExecute(ResetPasswordAsync);

        private async Task ResetPasswordAsync()
        {
            // The click is logged before the request, so it is counted even when the request
            // fails.
            analyticsService.TrackEvent(AnalyticsStrings.ClickForgotPasswordSendButton);
            // FuncExtensions.CatchBadRequest takes the request as its first delegate and the
            // bad-request fallback as its second.
            await FuncExtensions.CatchBadRequest(async () =>
            {
                IsWaiting = true;
                try
                {
                    // Email is sent as typed. Only a Data of exactly false sends the user back to
                    // the input screen; any other value advances to the next step.
                    var response = await this.userRepository.ResetPasswordUsingEmailCoreAsync(Email);

                    // On retourne vers l'écran résultat
                    if (response.Data != false)
                        this.NextStepReverseCommand.Execute();
                    else
                        // sinon on affiche l'écran d'erreur
                        this.GoToScreenReverseCommand.Execute(ScreenName.InputData);
                }
                finally
                {
                    // The finally block clears IsWaiting even if the request throws, so the loader
                    // does not stay on screen.
                    IsWaiting = false;
                }
            }, () =>

            {
                // On affiche la page avec un message "bad request"
                IsWaiting = false;
                // Bad-request fallback: it clears IsWaiting itself and returns to the input
                // screen, the same as a false result.
                this.GoToScreenReverseCommand.Execute(ScreenName.InputData);
            });
        }
    }
}
