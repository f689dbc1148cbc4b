/*
 * Collects a card number and a national ID for the account-creation flow. The card number is
 * stored in formatted form and the ID as typed. Each setter that changes its stored value
 * re-evaluates the submit command. That command is enabled only when both values, with spaces
 * removed, pass the CSN and NISS-or-police rules, and the same space-free values feed the
 * per-field validation rules given to the base class. On submit the command runs the constructor's
 * callback through SafeExecute, so the owning flow decides what follows.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.ViewModels.Helpers;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Validation;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Veltalix.Mobile.TalviDor.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account
{
    /// <summary>
    /// Card and national-ID step of account creation. What happens on submit is supplied by the
    /// owning flow.
    /// </summary>
    public class CreationAccountCardFormViewModel : ValidationViewModelBase
    {
        /// <summary>
        /// Built on the first read of CardAndNissValidationCommand, so both setters refresh the
        /// same instance when they call RaiseCanExecuteChanged.
        /// </summary>
        private SyncCommand _cardAndNissValidationCommand;
        private ReverseCommand<ScreenName> _goToScreenReverseCommand;
        /// <summary>
        /// Assigned once in the constructor and never null afterwards, because a null callback
        /// throws there.
        /// </summary>
        private readonly Func<Task> _cardAndNissValidatedAsync;
        public string DescriptionCard => Strings.AC_Card_Step_Indications;
        private string _cardNumberFormated = string.Empty;
        private string _nissNumberFormated = string.Empty;

        public string CardNumberFormated
        {
            get => _cardNumberFormated;
            set
            {
                // The value is stored in its formatted form. Notification happens only when that
                // form changes, so retyping the same digits raises nothing.
                if (Set(ref _cardNumberFormated, CardNumberHelper.Format(value)))
                {
                    this.CardAndNissValidationCommand.RaiseCanExecuteChanged();
                }
            }
        }
        public string NissNumberFormated
        {
            get => _nissNumberFormated;
            set
            {
                // The ID is stored exactly as typed, unlike the card number.
                if (Set(ref _nissNumberFormated, value))
                {
                    this.CardAndNissValidationCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Its enabled state is refreshed by the two setters whenever their stored value actually
        /// changes.
        /// </summary>
        public SyncCommand CardAndNissValidationCommand => _cardAndNissValidationCommand
            ?? (_cardAndNissValidationCommand = new SyncCommand(CardAndNissValidatedSafeAsync, CanExecuteCardAndNissValidation));
        public ReverseCommand<ScreenName> GoToScreenReverseCommand => _goToScreenReverseCommand
         ?? (_goToScreenReverseCommand = new ReverseCommand<ScreenName>());

        public CreationAccountCardFormViewModel(ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            TalviDor.Services.Interfaces.IAnalyticsService analyticsService,
            Func<Task> cardAndNissValidatedAsync)
            : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            // The submit callback is required; without it the step has no action to run.
            this._cardAndNissValidatedAsync = cardAndNissValidatedAsync ?? throw new ArgumentNullException(nameof(cardAndNissValidatedAsync));
        }

        /// <summary>
        /// The command is a SyncCommand, so the owner's asynchronous callback is handed to
        /// SafeExecute rather than awaited in this method.
        /// </summary>
        private void CardAndNissValidatedSafeAsync() => this.SafeExecute(this._cardAndNissValidatedAsync);

        /// <summary>
        /// For example, a card typed as "1234 5678" is checked as "12345678". The command is
        /// enabled only if every rule result for both values is true, so one failing rule on either
        /// value disables it.
        /// </summary>
        private bool CanExecuteCardAndNissValidation()
        {
            // Reads the backing fields with spaces removed; both start empty and must not be null.
            return Rules.CSN.IsValid(_cardNumberFormated.Replace(" ", string.Empty)).All(x => x.Item2) &&
                Rules.NISSOrPoliceMatricule.IsValid(_nissNumberFormated.Replace(" ", string.Empty)).All(x => x.Item2);
        }

        /// <summary>
        /// Keys are the property names, so validation results map back to the bound fields. Each
        /// getter strips spaces from the backing field, so field validation sees the same values as
        /// CanExecuteCardAndNissValidation.
        /// </summary>
        protected override Dictionary<string, ValidationModel<string>> ConstructValidationRules() => new Dictionary<string, ValidationModel<string>>
        {
            [nameof(CardNumberFormated)] = ValidationModel.Of<string>(nameof(CardNumberFormated)
                , () => _cardNumberFormated.Replace(" ", string.Empty)
                , value => ValidateModel(nameof(CardNumberFormated), value, Rules.CSN.IsValid, Rules.CSN.CanValidate)),
            [nameof(NissNumberFormated)] = ValidationModel.Of<string>(nameof(NissNumberFormated)
                , () => _nissNumberFormated.Replace(" ", string.Empty)
                , value => ValidateModel(nameof(NissNumberFormated), value, Rules.NISSOrPoliceMatricule.IsValid, Rules.NISSOrPoliceMatricule.CanValidate)),
        };
    }
}
