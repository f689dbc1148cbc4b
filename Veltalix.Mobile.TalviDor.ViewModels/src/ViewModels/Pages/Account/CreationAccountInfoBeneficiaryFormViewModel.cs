/*
 * Backs the account-creation step that collects a beneficiary's title, first name, last name and
 * language. Changing the first name, last name or language makes the validation command re-check
 * whether it may run. That check needs non-blank names that pass every name rule and a non-blank
 * language. Validation models are registered with the base class for the two names only. Running
 * the command hands control to the callback supplied at construction.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Validation;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account
{
    public class CreationAccountInfoBeneficiaryFormViewModel
        : ValidationViewModelBase
    {
        #region --- Private members ---

        private string _title;
        private string _firstName;
        private string _lastName;
        private string _language;

        private SyncCommand _informationsValidationCommand;
        private ReverseCommand _cleanUpReverseCommand;

        private readonly Func<Task> _infoBeneficiaryValidatedAsync;

        #endregion --- Private members ---

        #region --- Public properties ---

        /// <summary>
        /// This is read-only text taken from the localized Strings resources.
        /// </summary>
        public string DescriptionInformations => Strings.AC_Infos_Step_BlockSubTitle;

        /// <summary>
        /// Title does not take part in CanExecuteInformationsValidation, so changing it does not
        /// notify the command.
        /// </summary>
        public string Title { get => _title; set => Set(ref _title, value); }

        public string FirstName
        {
            get => _firstName;
            set
            {
                // The command is notified only when Set returns true, meaning the stored value
                // changed.
                if (Set(ref _firstName, value))
                {
                    InformationsValidationCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string LastName
        {
            get => _lastName;
            set
            {
                if (Set(ref _lastName, value))
                {
                    InformationsValidationCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Language
        {
            get => _language;
            set
            {
                if (Set(ref _language, value))
                {
                    InformationsValidationCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The command is created lazily and cached. A setter that touches this property creates it
        /// if the view has not requested it yet.
        /// </summary>
        public SyncCommand InformationsValidationCommand => _informationsValidationCommand ?? (_informationsValidationCommand = new SyncCommand(InformationsValidatedSafeAsync, CanExecuteInformationsValidation));
        public ReverseCommand CleanUpReverseCommand => _cleanUpReverseCommand ?? (_cleanUpReverseCommand = new ReverseCommand());

        #endregion --- Public properties ---

        public CreationAccountInfoBeneficiaryFormViewModel(
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService,
            Func<Task> infoBeneficiaryValidatedAsync)
            : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            _infoBeneficiaryValidatedAsync = infoBeneficiaryValidatedAsync
                ?? throw new ArgumentNullException(nameof(infoBeneficiaryValidatedAsync));
        }

        /// <summary>
        /// This is the action of a SyncCommand and returns void, so any task returned by
        /// SafeExecute is not awaited by the command.
        /// </summary>
        private void InformationsValidatedSafeAsync()
            => SafeExecute(_infoBeneficiaryValidatedAsync);

        /// <summary>
        /// The &amp;&amp; operators short-circuit from left to right: a blank first name ends the
        /// check before the last name or language are examined.
        /// </summary>
        private bool CanExecuteInformationsValidation()
            => CanExecuteInformationsWithFirstNameValidationCore(FirstName)
            && CanExecuteInformationsWithLastNameValidationCore(LastName)
            && !string.IsNullOrWhiteSpace(Language);

        private static bool CanExecuteInformationsWithFirstNameValidationCore(string firstname)
        {
            // Blank input is rejected up front, so the name rules never see null or whitespace.
            // For example, "  " gives false, while "Anna" returns whatever the first-name rules
            // report.
            if (!string.IsNullOrWhiteSpace(firstname))
            {
                return Rules.FirstName.IsValid(firstname).All(x => x.Item2);
            }
            return false;
        }

        private static bool CanExecuteInformationsWithLastNameValidationCore(string lastname)
        {
            if (!string.IsNullOrWhiteSpace(lastname))
            {
                return Rules.LastName.IsValid(lastname).All(x => x.Item2);
            }
            return false;
        }

        /// <summary>
        /// Language has no entry here; the only check on it is the non-blank test in
        /// CanExecuteInformationsValidation.
        /// </summary>
        protected override Dictionary<string, ValidationModel<string>> ConstructValidationRules()
        {
            return new Dictionary<string, ValidationModel<string>>
            {
                [nameof(FirstName)] = ValidationModel.Of(nameof(FirstName), () => FirstName, value => ValidateModel(nameof(FirstName), value, Rules.FirstName.IsValid, Rules.FirstName.CanValidate)),
                [nameof(LastName)] = ValidationModel.Of(nameof(LastName), () => LastName, value => ValidateModel(nameof(LastName), value, Rules.LastName.IsValid, Rules.LastName.CanValidate))
            };
        }
    }

}
