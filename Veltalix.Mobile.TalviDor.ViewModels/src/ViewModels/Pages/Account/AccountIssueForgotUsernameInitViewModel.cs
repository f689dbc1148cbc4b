/*
 * Drives the forgot-username step, where the user enters Csn and Niss to recover the account
 * email. Both values have their spaces removed before Rules.CSN and Rules.NISSOrPoliceMatricule
 * check them. CsnAndNissValidationCommand is enabled only when both pass, and each property
 * notification re-queries it. Running the command logs a click and asks the user repository for
 * the matching email. On success it stores the email, sets EmailHasBeenRecovered and signals the
 * next step; on failure it clears both and executes DisplayBadRequestCommand.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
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
    public class AccountIssueForgotUsernameInitViewModel : ValidationViewModelBase
    {
        private readonly UserRepository userRepository;
        private readonly IAnalyticsService analyticsService;
        private bool _isWaiting;
        private bool _emailHasBeenRecovered = false;
        private SyncCommand _csnAndNissValidationCommand;
        private ReverseCommand _displayBadRequestCommand;
        /// <summary>
        /// Csn, Niss and Email start as empty strings, so the Replace calls in validation have a
        /// value before any input.
        /// </summary>
        private string _csn = string.Empty;
        private string _niss = string.Empty;
        private string _email = string.Empty;

        public AccountIssueForgotUsernameInitViewModel(ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            UserRepository userRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService)
            : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {

            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            // The page view is tracked once per constructed instance.
            this.analyticsService.TrackEvent(AnalyticsStrings.PageViewForgotUsername);
            this.userRepository = userRepository;
        }

        /// <summary>
        /// Builds a new command on every read; it navigates back to a fresh instance of this same
        /// page.
        /// </summary>
        public SyncCommand GoToForgotUsernameInitCommand => new SyncCommand(() => Navigate<AccountIssueForgotUsernameInitViewModel>());

        /// <summary>
        /// The email comes from the command parameter rather than from Email, and is handed to the
        /// result page.
        /// </summary>
        public SyncCommand<string> GoToForgotUsernameResultCommand => new SyncCommand<string>(e => Navigate<AccountIssueForgotUsernameResultViewModel, string>(e));

        /// <summary>
        /// Created on first read and reused; failed lookups execute it.
        /// </summary>
        public ReverseCommand DisplayBadRequestCommand => _displayBadRequestCommand
         ?? (_displayBadRequestCommand = new ReverseCommand());

        /// <summary>
        /// Created once, so RaisePropertyChanged always refreshes the same instance; the
        /// asynchronous lookup runs behind a synchronous command.
        /// </summary>
        public SyncCommand CsnAndNissValidationCommand => _csnAndNissValidationCommand
            ?? (_csnAndNissValidationCommand = new SyncCommand(CsnAndNissValidatedSafeAsync, CanExecuteCsnAndNissValidation));

        public string Email
        {
            get { return _email; }
            set
            {
                Set(ref _email, value);
            }
        }

        public bool EmailHasBeenRecovered
        {
            get { return _emailHasBeenRecovered; }
            set
            {
                Set(ref _emailHasBeenRecovered, value);
            }
        }

        public string Csn
        {
            get
            {
                return _csn;
            }

            set
            {
                Set(ref _csn, value);
            }
        }

        public string Niss
        {
            get
            {
                return _niss;
            }

            set
            {
                Set(ref _niss, value);
            }
        }

        public bool IsWaiting
        {
            get => _isWaiting;
            set => Set(ref _isWaiting, value);
        }

        /// <summary>
        /// Routes the lookup through the SafeExecute extension, the same wrapper the password page
        /// uses.
        /// </summary>
        private void CsnAndNissValidatedSafeAsync() => this.SafeExecute(CsnAndNissValidatedAsync);

        /// <summary>
        /// Spaces are stripped before the check, so "12 34" is tested as "1234". Every result pair
        /// from both rule sets must be true.
        /// </summary>
        protected bool CanExecuteCsnAndNissValidation()
        {
            return Rules.CSN.IsValid(Csn.Replace(" ", string.Empty)).All(x => x.Item2) &&
                Rules.NISSOrPoliceMatricule.IsValid(Niss?.Replace(" ", string.Empty)).All(x => x.Item2);
        }

        /// <summary>
        /// Each notification re-queries whether CsnAndNissValidationCommand can run, so the button
        /// follows the input.
        /// </summary>
        public override void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.RaisePropertyChanged(propertyName);
            this.CsnAndNissValidationCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The validation models read the space-stripped values, matching what
        /// CanExecuteCsnAndNissValidation tests.
        /// </summary>
        protected override Dictionary<string, ValidationModel<string>> ConstructValidationRules() => new Dictionary<string, ValidationModel<string>>
        {
            [nameof(Csn)] = ValidationModel.Of<string>(nameof(Csn), () => Csn.Replace(" ", string.Empty), x => ValidateModel(nameof(Csn), x, Rules.CSN.IsValid, Rules.CSN.CanValidate)),
            [nameof(Niss)] = ValidationModel.Of<string>(nameof(Niss), () => Niss.Replace(" ", string.Empty), x => ValidateModel(nameof(Niss), x, Rules.NISSOrPoliceMatricule.IsValid, Rules.NISSOrPoliceMatricule.CanValidate)),
        };

        /// <summary>
        /// A null parameter becomes string.Empty; a parameter that is not a string throws
        /// InvalidCastException at the cast.
        /// </summary>
        public override void SetNavigationData(object parameter) => this.Email = parameter != null ? (string)parameter : string.Empty;

        private async Task CsnAndNissValidatedAsync()
        {
            // The click is logged before the request, whatever its outcome.
            analyticsService.TrackEvent(AnalyticsStrings.ClickForgotUsernameSendButton);
            await FuncExtensions.CatchBadRequest(async () =>
            {
                IsWaiting = true;

                // The backing fields are sent as typed, with their spaces kept, although
                // validation tests them with spaces removed.
                ResponseContainer<string> response = await this.userRepository.GetEmailUsingCsnAndNissCoreAsync(this._csn, this._niss);

                if (!response.HasError)
                {
                    // Email and EmailHasBeenRecovered are set before NextStepReverseCommand runs,
                    // so the next step already sees them.
                    this.Email = response.Data;
                    EmailHasBeenRecovered = true;
                    this.NextStepReverseCommand.Execute();
                }
                else
                {
                    // On an error response the email is cleared and the bad-request message is
                    // shown, and the user stays on this step.
                    this.Email = string.Empty;
                    EmailHasBeenRecovered = false;
                    this.DisplayBadRequestCommand.Execute();
                }

                // Reached after either branch, so the loader also clears after an error response.
                IsWaiting = false;
            }, () =>
            {
                // Bad-request fallback: it shows the message and clears IsWaiting, and leaves
                // Email and EmailHasBeenRecovered as they were.
                this.DisplayBadRequestCommand.Execute();
                IsWaiting = false;
            });
        }
    }
}
