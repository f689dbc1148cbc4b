/*
 * Deletes the account in two pages. ConfirmRequestCommand asks in a dialog and, once confirmed,
 * switches CurrentPage from ConfirmationRequest to Password. DeleteAccountCommand is enabled only
 * while Password holds a non-blank value, and it sends that password as identity proof. A failed
 * deletion shows an error and stays on the password page; a successful one signs the user out and
 * then navigates to DeleteAccountSuccessViewModel.
 */
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums.Account;
using Veltalix.Mobile.TalviDor.Models.IdentityProof;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account
{
    /// <summary>
    /// Deleting the account: the user confirms the request, then proves it with the password; the account is
    /// deleted, the user signed out, and the success screen shown.
    /// </summary>
    public class DeleteAccountViewModel : ViewModelBase
    {
        private readonly IDialogService _dialogService;
        private readonly UserRepository _userRepository;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// The flow opens on the confirmation page.
        /// </summary>
        private DeleteAccountPage _currentPage = DeleteAccountPage.ConfirmationRequest;
        private string _password = string.Empty;
        private AsyncCommand _deleteAccountCommand;

        public DeleteAccountViewModel(
            IDialogService dialogService,
            UserRepository userRepository,
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService)
            : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            _dialogService = dialogService;
            _userRepository = userRepository;
            _analyticsService = analyticsService;
        }

        public DeleteAccountPage CurrentPage
        {
            get => _currentPage;
            private set => Set(ref _currentPage, value);
        }

        public string Password
        {
            get => _password;
            set
            {
                // Set reports whether the value changed; only then is the command told to re-check
                // whether it can run, which enables or disables it as the field goes blank or not.
                if (Set(ref _password, value))
                {
                    DeleteAccountCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Title => Strings.Delete_Account_Title;

        /// <summary>
        /// Asks to confirm the request; once confirmed, the password step follows.
        /// </summary>
        public AsyncCommand ConfirmRequestCommand => new AsyncCommand(ConfirmRequestAsync);

        /// <summary>
        /// Built once and cached, so the RaiseCanExecuteChanged call from Password reaches this
        /// same instance. A password of only spaces, such as "   ", keeps it disabled.
        /// </summary>
        public AsyncCommand DeleteAccountCommand => _deleteAccountCommand ?? (_deleteAccountCommand = new AsyncCommand(() => SafeExecute(DeleteAccountAsync), () => !string.IsNullOrWhiteSpace(Password)));

        private async Task ConfirmRequestAsync()
        {
            var confirmed = await _dialogService.ShowAsync(Strings.Delete_Account_Title, Strings.Delete_Account_PopIn_Message,
                Strings.Common_PopIn_Button_Cancel, Strings.Common_PopIn_Ok, true, GetCancellationToken());
            // Cancelling only records the analytics event; the page stays on the confirmation
            // request.
            if (!confirmed)
            {
                _analyticsService.TrackEvent(AnalyticsStrings.ClickDeleteAccountCancel);
                return;
            }
            CurrentPage = DeleteAccountPage.Password;
        }

        private async Task DeleteAccountAsync()
        {
            var response = await _userRepository.DeleteUserAsync(_userRepository.UserIdentifier, new PasswordIdentityProof(Password));
            // Only a Data of true with no error counts as deleted.
            var deleted = !response.HasError && response.Data == true;
            // Tracked before either branch, so failures are recorded too, with both the error flag
            // and the outcome.
            _analyticsService.TrackEvent(AnalyticsStrings.DeleteAccountResult(response.HasError, deleted));

            if (!deleted)
            {
                // On failure the password page stays as it is, with the typed password, so the
                // user can try again.
                await _dialogService.ShowErrorAsync(Strings.Delete_Account_Failed, GetCancellationToken());
                return;
            }

            // Sign-out comes first, so the success page opens for a signed-out user.
            await LogoutButtonActionAsync();
            Navigate<DeleteAccountSuccessViewModel>();
        }
    }
}
