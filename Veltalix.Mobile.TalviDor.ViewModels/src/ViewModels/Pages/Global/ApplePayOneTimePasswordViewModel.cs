/*
 * Runs the SMS one-time-password step before a card is added to Apple Pay, and then starts
 * provisioning. LoadDataAsync loads the card and asks for an SMS code. UpdateCodeAsyncCommand
 * stores the typed code. ConfirmAsyncCommand checks the code's format, validates it with the
 * server, and on success hands the card to the Apple Pay controller. The provisioning result leads
 * to the cards list and, if the pass is activated, to the wallet through GoToWalletReverseCommand.
 * The flags _canSendValidationCode, _isProvisioningFinished and _returningFromApple link loading,
 * confirmation, cleanup and the provisioning result.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Models.Exceptions;
using Veltalix.Mobile.TalviDor.Models.Exceptions.Cards;
using Veltalix.Mobile.TalviDor.Models.GlobalParameters;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.Interfaces;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Global
{
    public class ApplePayOneTimePasswordViewModel : ViewModelBase
    {
        private readonly IApplePayController _applePayController;
        private readonly INavigationService _navigationService;
        private readonly IAnalyticsService _analyticsService;

        private CardRepository _cardRepository;
        private UserRepository _userRepository;

        private string _code;
        private CardParameter _cardParameter;

        private OneTimePasswordErrorKind _oneTimePasswordErrorKind;

        /// <summary>
        /// Set only by RequestIdentityValidationAsync. It stays false until an SMS request
        /// succeeds, and until then a confirm does nothing.
        /// </summary>
        private bool _canSendValidationCode;
        private string _title;
        private bool _isWaiting;
        /// <summary>
        /// Set when provisioning finishes or is cancelled, so the next LoadDataAsync skips asking
        /// for a new SMS once, and then resets the flag.
        /// </summary>
        private bool _isProvisioningFinished;
        /// <summary>
        /// True while the Apple Pay flow is open. Cleanup keeps GoToWalletReverseCommand while it
        /// is true, so the command is still there when the result comes back.
        /// </summary>
        private bool _returningFromApple;

        public ApplePayOneTimePasswordViewModel(ILogoutService logoutService,
            IUniverseManager universeManager,
            CardRepository cardRepository, UserRepository userRepository,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IApplePayController applePayController,
            INavigationService navigationService,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService) : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            _cardRepository = cardRepository;
            _userRepository = userRepository;
            _applePayController = applePayController;
            _navigationService = navigationService;
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// The finalizer drops the reverse-command reference.
        /// </summary>
        ~ApplePayOneTimePasswordViewModel()
        {
            GoToWalletReverseCommand = null;
        }

        public bool IsWaiting
        {
            get => _isWaiting;
            set => Set(ref _isWaiting, value);
        }

        public string Title
        {
            get => _title;
            private set => Set(ref _title, value);
        }

        public OneTimePasswordErrorKind OneTimePasswordErrorKind
        {
            get => _oneTimePasswordErrorKind;
            private set => Set(ref _oneTimePasswordErrorKind, value);
        }

        /// <summary>
        /// Loaded on first need by LoadDataAsync or AddPaymentPassRequestAsync, and reused after
        /// that.
        /// </summary>
        public UserCard Card { get; private set; }

        /// <summary>
        /// A new command is built on every read. The start point is passed as its enum name; for
        /// example, CardManagementStartPoint.Detail becomes "Detail".
        /// </summary>
        public SyncCommand<CardManagementStartPoint> GoToCardsListCommand
            => new SyncCommand<CardManagementStartPoint>(startPoint =>
            {
                Navigate<CardsListManagerViewModel, string>(startPoint.ToString());
            });

        /// <summary>
        /// Assigned from outside this class. DidFinishAddingPaymentPassAsync runs it when the pass
        /// is activated, and Cleanup and the finalizer set it to null.
        /// </summary>
        public ReverseCommand GoToWalletReverseCommand { get; set; }

        public IAsyncCommand SendAgainAsyncCommand => new AsyncCommand(() => SendAgainAsync());

        public IAsyncCommand ConfirmAsyncCommand => new AsyncCommand(() => ConfirmAsync());

        public IAsyncCommand CancelAsyncCommand => new AsyncCommand(() => ExecuteCancelAsync());

        public AsyncCommand<string> UpdateCodeAsyncCommand => new AsyncCommand<string>(x => UpdateCodeAsync(x));

        /// <summary>
        /// The later reads use ?. on the parameter, so a null parameter gives a null card reference
        /// instead of an exception there.
        /// </summary>
        public override void SetNavigationData(object parameter)
        {
            _cardParameter = (CardParameter)parameter;
        }

        /// <summary>
        /// The error kind is reset through the field, so no change notification is raised. The
        /// reverse command is kept while the Apple flow is open, and dropped otherwise.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            _oneTimePasswordErrorKind = OneTimePasswordErrorKind.None;
            if (!_returningFromApple)
            {
                GoToWalletReverseCommand = null;
            }
        }

        protected override async Task LoadDataAsync()
        {
            // The title is set through the property on every load, so the view is notified each
            // time.
            Title = Strings.ApplePay_One_Time_Password_Title;

            if (Card == null)
            {
                Card = await _cardRepository.GetCardByCardReferenceAsync(_cardParameter?.CardRef);
            }

            // On the first load, and on any load not right after provisioning, a new SMS code is
            // requested, with events tracked before and after the request.
            if (!_isProvisioningFinished)
            {
                _analyticsService.TrackEvent(AnalyticsStrings.ApplePayOneTimePassword(_cardParameter?.CardRef));
                await RequestIdentityValidationAsync(CancellationToken.None);
                _analyticsService.TrackEvent(AnalyticsStrings.ApplePayOneTimePasswordAppleProvisioningIdentityVerification(_cardParameter?.CardRef));
            }
            else
            {
                _isProvisioningFinished = false;
            }
        }

        /// <summary>
        /// Called with a non-null provisioning result. It sets the flags so the next load skips the
        /// SMS request, and navigates to the cards list. Only a PaymentPassActivationState of
        /// Activated then runs the wallet reverse command. Any other state, or a null state, only
        /// tracks an event.
        /// </summary>
        private Task DidFinishAddingPaymentPassAsync(PaymentPassInformation paymentPassInformation, CancellationToken? cancellationToken = null)
        {
            _analyticsService.TrackEvent(AnalyticsStrings.ApplePayInAppProvisioningProcessFinished(_cardParameter?.CardRef));

            _isProvisioningFinished = true;
            _returningFromApple = false;
            GoToCardsListCommand.Execute(CardManagementStartPoint.Detail);

            _analyticsService.TrackEvent(AnalyticsStrings.ApplePayReturAfterDigitalization(paymentPassInformation?.PaymentPassActivationState.ToString()));

            if (paymentPassInformation?.PaymentPassActivationState == PaymentPassActivationState.Activated)
            {
                _analyticsService.TrackEvent(AnalyticsStrings.ApplePayRedirectingToAppleWallet());
                GoToWalletReverseCommand.Execute();
            }
            else
            {
                _analyticsService.TrackEvent(AnalyticsStrings.ApplePayNotRedirectingToAppleWallet());
            }

            return Task.CompletedTask;
        }

        private Task ExecuteCancelAsync()
        {
            return SafeExecute(async () =>
            {
                await DigitalizationCancelAsync();
            });
        }

        /// <summary>
        /// The cancel path, also used when provisioning returns null. It sets the same flags as a
        /// finished provisioning but opens the cards list with the OtpCancelled start point.
        /// </summary>
        private Task DigitalizationCancelAsync(CancellationToken? cancellationToken = null)
        {
            _analyticsService.TrackEvent(AnalyticsStrings.ApplePayInAppProvisioningCanceled(_cardParameter?.CardRef));

            _isProvisioningFinished = true;
            _returningFromApple = false;
            GoToCardsListCommand.Execute(CardManagementStartPoint.OtpCancelled);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Each code update clears the shown error, so a message from the last attempt goes away
        /// while the user types.
        /// </summary>
        private Task UpdateCodeAsync(string code)
        {
            _code = code;
            OneTimePasswordErrorKind = OneTimePasswordErrorKind.None;

            return Task.CompletedTask;
        }

        private Task ConfirmAsync()
        {
            return SafeExecute(async () =>
            {
                await AddPaymentPassRequestAsync();
            });
        }

        private Task SendAgainAsync()
        {
            return SafeExecute(async () =>
            {
                await SendIdentityVerificationAgainAsync();
            });
        }

        /// <summary>
        /// Sets IsWaiting for the whole attempt, and the finally block clears it on every path,
        /// including the early return in the catch.
        /// </summary>
        private async Task AddPaymentPassRequestAsync(CancellationToken? cancellationToken = null)
        {
            IsWaiting = true;

            try
            {
                if (Card == null)
                {
                    Card = await _cardRepository.GetCardByCardReferenceAsync(_cardParameter?.CardRef);
                }

                // Both checks must pass: an SMS request must have succeeded, and the code must be
                // six digits. ValidateCodeOneTimePassword sets the error kind when it fails.
                if (_canSendValidationCode && ValidateCodeOneTimePassword())
                {
                    try
                    {
                        var response = await ValidateIdentityAsync(_code, cancellationToken);

                        _analyticsService.TrackEvent(AnalyticsStrings.ApplePayInAppProvisioningCanceled(_cardParameter?.CardRef));

                        // Provisioning starts only when there is no error and Data is true.
                        if (!response.HasError && response.Data)
                        {
                            await StartDigitalizeCardAsync(CancellationToken.None);

                            _analyticsService.TrackEvent(AnalyticsStrings.ApplePayBeginInAppProvisioningProcess(_cardParameter?.CardRef));
                        }
                        else
                        {
                            // Data false with no error means the code was rejected. An error whose
                            // reason is "Bad Request" (any letter case) is also shown as a wrong
                            // code. Any other error goes to the error handler.
                            if (!response.HasError)
                            {
                                if (!response.Data)
                                {
                                    OneTimePasswordErrorKind = OneTimePasswordErrorKind.Wrong;
                                }
                            }
                            else
                            {
                                if (response.Errors.Exists(e => !string.IsNullOrEmpty(e.ErrorReason) &&
                                e.ErrorReason.Equals("Bad Request", StringComparison.OrdinalIgnoreCase)))
                                {
                                    OneTimePasswordErrorKind = OneTimePasswordErrorKind.Wrong;
                                }
                                else
                                {
                                    ErrorHandler.Handle(new CardsResponseException(response.Errors));
                                }
                            }
                        }
                    }
                    catch (ServiceException exception)
                    {
                        // A bad-request exception also marks the code as wrong. Every
                        // ServiceException is then passed to the handler and tracked as a
                        // wrong-code event before returning.
                        if (exception.IsBadRequest)
                        {
                            OneTimePasswordErrorKind = OneTimePasswordErrorKind.Wrong;
                        }

                        ErrorHandler.Handle(exception);
                        _analyticsService.TrackEvent(AnalyticsStrings.ApplePayWrongOneTimePasswordCode(_cardParameter?.CardRef));
                        return;
                    }
                }
            }
            finally
            {
                IsWaiting = false;
            }
        }

        /// <summary>
        /// The waiting flag is cleared before the Apple Pay flow opens. _returningFromApple is set
        /// before the await, so a Cleanup during the flow keeps the reverse command. A null result
        /// is handled as a cancellation.
        /// </summary>
        private async Task StartDigitalizeCardAsync(CancellationToken cancellationToken)
        {
            IsWaiting = false;
            _returningFromApple = true;

            var response = await _applePayController.DigitalizeCardAsync(Card, cancellationToken);

            if (response == null)
            {
                await DigitalizationCancelAsync();
            }
            else
            {
                await DidFinishAddingPaymentPassAsync(response, cancellationToken);
            }
        }

        /// <summary>
        /// Format check only. For example, "12345" gives InvalidCode (wrong length), "12a456" gives
        /// Incoherent (six characters, not all digits), and "123456" gives None and passes.
        /// </summary>
        private bool ValidateCodeOneTimePassword()
        {
            if (_code == null || _code.Length != 6)
            {
                OneTimePasswordErrorKind = OneTimePasswordErrorKind.InvalidCode;
                return false;
            }
            else if (!_code.All(char.IsDigit))
            {
                OneTimePasswordErrorKind = OneTimePasswordErrorKind.Incoherent;
                return false;
            }

            OneTimePasswordErrorKind = OneTimePasswordErrorKind.None;
            return true;
        }

        private async Task SendIdentityVerificationAgainAsync()
        {
            _analyticsService.TrackEvent(AnalyticsStrings.ApplePayInAppProvisioningIdentityVerificationAgain);
            await RequestIdentityValidationAsync(CancellationToken.None);
        }

        /// <summary>
        /// On success, confirming is allowed and errors are cleared. An error response disables the
        /// code step. A bad-request exception goes to the error handler and also disables the step.
        /// Other exceptions reach the caller: SafeExecute when resending, LoadDataAsync's caller
        /// when loading.
        /// </summary>
        private async Task RequestIdentityValidationAsync(CancellationToken cancellationToken)
        {
            try
            {
                var response = await _userRepository.RequestIdentityVerification(VerificationMethod.Sms, IdentityVerificationContext.Digitalization, _userRepository.UserIdentifier);
                if (!response.HasError)
                {
                    OneTimePasswordErrorKind = OneTimePasswordErrorKind.None;
                    _canSendValidationCode = true;
                }
                else
                {
                    OneTimePasswordErrorKind = OneTimePasswordErrorKind.Disabled;
                    _canSendValidationCode = false;
                }
            }
            catch (ServiceException exception) when (exception.IsBadRequest)
            {
                ErrorHandler.Handle(exception);
                OneTimePasswordErrorKind = OneTimePasswordErrorKind.Disabled;
                _canSendValidationCode = false;
            }
        }

        /// <summary>
        /// Tracks the validation event and returns the repository task without awaiting it, so its
        /// exceptions come out at the await in AddPaymentPassRequestAsync, inside that method's
        /// catch.
        /// </summary>
        private Task<ResponseContainer<bool>> ValidateIdentityAsync(string code, CancellationToken? cancellationToken = null)
        {
            _analyticsService.TrackEvent(AnalyticsStrings.ApplePayInAppProvisioningValidationIdentity);

            return _userRepository.ValidateIdentity(IdentityVerificationContext.Digitalization, code);
        }
    }
}
