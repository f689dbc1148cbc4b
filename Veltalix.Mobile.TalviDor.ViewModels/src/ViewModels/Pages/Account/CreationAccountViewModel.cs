/*
 * Drives account creation as a chain of step view models. Each form gets a callback that moves
 * CurrentStep to the next step: card form, then beneficiary form, then e-mail and password, then
 * opt-ins. The opt-ins callback sends the collected values to UserRepository.CreateNewUser, and
 * the answer chooses the success or the failed screen. From the failed screen the user can open
 * help or return to the card form, where the entered values are still there because the same
 * instances are kept. CreateSteps builds all six steps and resets CurrentStep, both on
 * construction and on Cleanup.
 */
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.DTO.User;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Xamarin.Essentials;
using static Veltalix.Mobile.TalviDor.Services.Instances;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account
{
    /// <summary>
    /// Account creation: holds the steps (card, beneficiary, e-mail and password, opt-ins) and their outcome
    /// screens, moves from one to the next as each is validated, then creates the account. CurrentStep is the
    /// step to show. Cleanup starts the flow over with empty forms.
    /// </summary>
    public class CreationAccountViewModel : ViewModelBase
    {
        /// <summary>
        /// Kept because CreateSteps hands these to every step it builds, again on each Cleanup.
        /// </summary>
        private readonly UserRepository _userRepository;
        private readonly ILogoutService _logoutService;
        private readonly IUniverseManager _universeManager;
        private readonly CacheRepository _cacheRepository;
        private readonly ReferentialRepository _referentialRepository;
        private readonly IAnalyticsService _analyticsService;
        private ViewModelBase _currentStep;

        public CreationAccountViewModel(
            UserRepository userRepository,
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService)
            : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            _userRepository = userRepository;
            _logoutService = logoutService;
            _universeManager = universeManager;
            _cacheRepository = cacheRepository;
            _referentialRepository = referentialRepository;
            _analyticsService = analyticsService;
            // Must run after the fields above are set, since every step is built from them.
            CreateSteps();
        }

        public CreationAccountCardFormViewModel CreationAccountCardFormViewModel { get; private set; }

        public CreationAccountInfoBeneficiaryFormViewModel CreationAccountInfoBeneficiaryFormViewModel { get; private set; }

        public CreationAccountEmailAndPasswordFormViewModel CreationAccountEmailAndPasswordFormViewModel { get; private set; }

        public CreationAccountOptinsViewModel CreationAccountOptinsViewModel { get; private set; }

        public CreationAccountSuccessScreenViewModel CreationAccountSuccessScreenViewModel { get; private set; }

        public CreationAccountFailedScreenViewModel CreationAccountFailedScreenViewModel { get; private set; }

        /// <summary>
        /// The view model of the step to show.
        /// </summary>
        public ViewModelBase CurrentStep
        {
            get => _currentStep;
            // Only CurrentStep goes through Set; the six step properties are plain auto-properties
            // assigned without it.
            private set => Set(ref _currentStep, value);
        }

        public override void Cleanup()
        {
            // Base cleanup runs first, then fresh steps are built: the previous form instances and
            // what was typed in them are dropped, and CurrentStep returns to the card form.
            base.Cleanup();
            CreateSteps();
        }

        private void CreateSteps()
        {
            // Each callback reads the next step's property when it runs, not when it is built.
            // That is how it reaches the beneficiary form created on the next line and, after
            // Cleanup, the newest instances.
            CreationAccountCardFormViewModel = new CreationAccountCardFormViewModel(_logoutService, _universeManager, _cacheRepository, _referentialRepository, ErrorHandler, _analyticsService,
                () => GoToStep(CreationAccountInfoBeneficiaryFormViewModel));
            CreationAccountInfoBeneficiaryFormViewModel = new CreationAccountInfoBeneficiaryFormViewModel(_logoutService, _universeManager, _cacheRepository, _referentialRepository, ErrorHandler, _analyticsService,
                () => GoToStep(CreationAccountEmailAndPasswordFormViewModel));
            CreationAccountEmailAndPasswordFormViewModel = new CreationAccountEmailAndPasswordFormViewModel(_logoutService, _universeManager, _cacheRepository, _referentialRepository, ErrorHandler, _analyticsService,
                () => GoToStep(CreationAccountOptinsViewModel));
            // The opt-ins step ends the flow: its callback is the account creation itself rather
            // than a move to another form.
            CreationAccountOptinsViewModel = new CreationAccountOptinsViewModel(_logoutService, _universeManager, _cacheRepository, _referentialRepository, ErrorHandler, _analyticsService,
                CreateAccountAsync);
            CreationAccountSuccessScreenViewModel = new CreationAccountSuccessScreenViewModel(_logoutService, _universeManager, _cacheRepository, _referentialRepository, ErrorHandler, _analyticsService,
                () => Back());
            // Retry goes back to the existing card form instance, so the values already entered
            // are still there.
            CreationAccountFailedScreenViewModel = new CreationAccountFailedScreenViewModel(_logoutService, _universeManager, _cacheRepository, _referentialRepository, ErrorHandler, _analyticsService,
                ShowHelpAsync, () => GoToStep(CreationAccountCardFormViewModel));
            // The flow always starts, and restarts, at the card form.
            CurrentStep = CreationAccountCardFormViewModel;
        }

        /// <summary>
        /// Returns a completed task so the lambdas that call it give back a Task, as
        /// CreateAccountAsync and ShowHelpAsync do; the switch itself is synchronous.
        /// </summary>
        private Task GoToStep(ViewModelBase step)
        {
            CurrentStep = step;
            return Task.CompletedTask;
        }

        private async Task CreateAccountAsync()
        {
            var email = CreationAccountEmailAndPasswordFormViewModel.Email;
            // The e-mail is sent as both Email and Username. Csn and Niss lose their spaces, so a
            // formatted "1234 5678" is sent as "12345678".
            var response = await _userRepository.CreateNewUser(new CreateUserAccountArguments
            {
                Email = email,
                Username = email,
                Password = CreationAccountEmailAndPasswordFormViewModel.NewPassword,
                TermsAndConditionsAccepted = CreationAccountOptinsViewModel.AreTermsAndConditionsAccepted,
                Csn = CreationAccountCardFormViewModel.CardNumberFormated.Replace(" ", string.Empty),
                Niss = CreationAccountCardFormViewModel.NissNumberFormated.Replace(" ", string.Empty),
                LastName = CreationAccountInfoBeneficiaryFormViewModel.LastName,
                FirstName = CreationAccountInfoBeneficiaryFormViewModel.FirstName,
                Civility = CreationAccountInfoBeneficiaryFormViewModel.Title,
                Language = CreationAccountInfoBeneficiaryFormViewModel.Language,
                ProductClass = InAppConfig.ProductClass
            });

            // Success requires both no error and a Data of true; an error, or a false Data without
            // one, leads to the failed screen.
            CurrentStep = !response.HasError && response.Data
                ? CreationAccountSuccessScreenViewModel
                : CreationAccountFailedScreenViewModel;
        }

        /// <summary>
        /// The help page in the user's language.
        /// </summary>
        private Task ShowHelpAsync()
            => Browser.OpenAsync(InAppConfig.HelpUri.Replace("{lang}", Preferences.Get("language", "fr-BE").Substring(0, 2)));
    }
}
