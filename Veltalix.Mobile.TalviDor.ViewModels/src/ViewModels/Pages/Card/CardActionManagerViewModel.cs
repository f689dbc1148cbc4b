/*
 * Runs a card action (suspend, block or activate) for the card whose CSN arrives through
 * navigation data, once the user has entered a NISS or police matricule that passes the validation
 * rule. SetNavigationData stores the parameter, and the can-execute check reads its Csn. Each
 * action clears the local cache database, sets IsWaiting while the card repository call runs, and
 * then fires the success or failure reverse command with the action type. Every property change
 * re-evaluates whether NissValidationCommand can run.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Models.DTO.Card;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Models.Validation;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using static Veltalix.Mobile.TalviDor.Services.Instances;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.Extensions;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Veltalix.Mobile.Framework.Error;
using System.Linq;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card
{
    public class CardActionManagerViewModel : ValidationViewModelBase
    {
        #region Fields

        /// <summary>
        /// Used only for the three card action calls; the cache repository is also passed to the
        /// base class.
        /// </summary>
        private readonly CardRepository cardRepository;
        private readonly CacheRepository cacheRepository;

        /// <summary>
        /// Command fields are created on first access by their properties and then reused.
        /// </summary>
        private SyncCommand<string> _formatNissNumberCommand;
        private SyncCommand _nissValidationCommand;
        private SyncCommand _suspensionCardCommand;
        private SyncCommand _blockCardCommand;
        private SyncCommand _activateCardCommand;
        private SyncCommand _goToCardActionResultCommand;
        private ReverseCommand<CardManagementActionType> _goToSuccessScreenReverseCommand;
        private ReverseCommand<CardManagementActionType> _goToFailedScreenReverseCommand;

        #endregion

        public CardActionManagerViewModel(ILogoutService logoutService,
            IUniverseManager universeManager,
            CardRepository cardRepository,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService) : base(logoutService,
                universeManager,
                cacheRepository,
                referentialRepository,
                errorHandler,
                analyticsService)
        {
            this.cardRepository = cardRepository;
            this.cacheRepository = cacheRepository;
        }

        #region Properties

        private bool _isWaiting;
        public bool IsWaiting
        {
            get => _isWaiting;
            set => Set(ref _isWaiting, value);
        }

        private string _niss = string.Empty;
        public string Niss
        {
            get => _niss;
            set => Set(ref _niss, value);
        }

        private string _nissNumberFormated = string.Empty;
        public string NissNumberFormated
        {
            get => _nissNumberFormated;
            set => Set(ref _nissNumberFormated, value);
        }

        /// <summary>
        /// The reason sent with a block request; the only assignment in this class is this
        /// initializer, so blocks go out with "LOST".
        /// </summary>
        private string blockReason = "LOST";
        public string BlockReason
        {
            get => blockReason;
            private set => Set(ref blockReason, value);
        }

        /// <summary>
        /// Set by SetNavigationData; supplies the Csn for every card call and the action type for
        /// the result page.
        /// </summary>
        public CardActionManagerNavigationParameter CardActionManagerNavParam { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// Runs FormatNissNumber with the command's string argument.
        /// </summary>
        public SyncCommand<string> FormatNissNumberCommand => _formatNissNumberCommand ?? (_formatNissNumberCommand = new SyncCommand<string>((nissNumber) => FormatNissNumber(nissNumber)));

        /// <summary>
        /// Guarded by the same check as the three card action commands.
        /// </summary>
        public SyncCommand NissValidationCommand => _nissValidationCommand ?? (_nissValidationCommand = new SyncCommand(NissValidatedSafeAsync, CanExecuteNissAndCsnValidation));

        /// <summary>
        /// Executed with the action type after a call succeeds.
        /// </summary>
        public ReverseCommand<CardManagementActionType> GoToSuccessScreenReverseCommand => _goToSuccessScreenReverseCommand ?? (_goToSuccessScreenReverseCommand = new ReverseCommand<CardManagementActionType>());

        /// <summary>
        /// Executed with the action type after a call fails or hits a bad request.
        /// </summary>
        public ReverseCommand<CardManagementActionType> GoToFailedScreenReverseCommand => _goToFailedScreenReverseCommand ?? (_goToFailedScreenReverseCommand = new ReverseCommand<CardManagementActionType>());
       
        public SyncCommand SuspensionCardCommand => _suspensionCardCommand ?? (_suspensionCardCommand = new SyncCommand(SuspensionCardValidatedSafeAsync, CanExecuteNissAndCsnValidation));

        public SyncCommand BlockCardCommand => _blockCardCommand ?? (_blockCardCommand = new SyncCommand(BlockCardValidatedSafeAsync, CanExecuteNissAndCsnValidation));

        public SyncCommand ActivateCardCommand => _activateCardCommand ?? (_activateCardCommand = new SyncCommand(ActivateCardValidatedSafeAsync, CanExecuteNissAndCsnValidation));

        /// <summary>
        /// Unlike the other commands, a new instance is built on every get. It passes the current
        /// Csn and action type to CardResultManagerViewModel.
        /// </summary>
        public SyncCommand GoToCardActionResultCommand => new SyncCommand
        (() =>
        {
            Navigate<CardResultManagerViewModel, CardResultNavigationParameter>(
                                    new CardResultNavigationParameter()
                                    {
                                        Csn = CardActionManagerNavParam.Csn,
                                        Type = CardActionManagerNavParam.ActionType
                                    });
        });

        /// <summary>
        /// A null parameter leaves the previous navigation data in place. Any other value is cast,
        /// so it must be a CardActionManagerNavigationParameter.
        /// </summary>
        public override void SetNavigationData(object parameter)
        {
            if (parameter == null)
                return;

            CardActionManagerNavParam = (CardActionManagerNavigationParameter)parameter;
            RaisePropertyChanged(nameof(CardActionManagerNavParam));
        }

        #endregion

        /// <summary>
        /// Re-evaluates NissValidationCommand after every property change, so the button follows
        /// typing in Niss. The suspension, block and activate commands share the guard but are not
        /// refreshed here.
        /// </summary>
        public override void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.RaisePropertyChanged(propertyName);

            NissValidationCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Empties the NISS entry and refreshes the validation command so it reports that it cannot
        /// run.
        /// </summary>
        public void CleanViewModel()
        {
            Niss = string.Empty;

            RaisePropertyChanged(nameof(Niss));

            NissValidationCommand.RaiseCanExecuteChanged();
        }

        #region Privates Methods

        /// <summary>
        /// Niss has its spaces removed before the rule runs, so "12 34" is checked as "1234".
        /// </summary>
        protected override System.Collections.Generic.Dictionary<string, ValidationModel<string>> ConstructValidationRules()
        {
            return new System.Collections.Generic.Dictionary<string, ValidationModel<string>>
            {
                [nameof(Niss)] = ValidationModel
                    .Of(nameof(Niss), () => Niss.Replace(" ", string.Empty), x =>
                    {
                        ValidateModel(nameof(Niss), x, Rules.NISSOrPoliceMatricule.IsValid, Rules.NISSOrPoliceMatricule.CanValidate);
                    })
            };
        }

        /// <summary>
        /// Passes only if every result returned by the NISS or matricule rule has a true second
        /// item and the navigation Csn is not null or empty. It reads
        /// CardActionManagerNavParam.Csn, so it expects SetNavigationData to have run with a
        /// parameter.
        /// </summary>
        protected bool CanExecuteNissAndCsnValidation()
        {
            return Rules.NISSOrPoliceMatricule.IsValid(Niss?.Replace(" ", string.Empty)).All(x => x.Item2) && !CardActionManagerNavParam.Csn.IsNullOrEmpty();
        }

        protected override async Task LoadDataAsync()
        {
            await base.LoadDataAsync();
        }

        /// <summary>
        /// Stores the space-free number, for example "85 07 30" becomes "850730". It assigns the
        /// backing field directly instead of going through the NissNumberFormated setter.
        /// </summary>
        private void FormatNissNumber(string nissNumber)
        {
            _nissNumberFormated = nissNumber.Replace(" ", string.Empty);
        }

        /// <summary>
        /// The three methods below each wrap their card call in SafeExecute.
        /// </summary>
        private void NissValidatedSafeAsync()
        {
            SafeExecute(NissValidatedAsync);
        }

        private async Task NissValidatedAsync()
        {
            await Task.FromResult(0);
        }

        private void SuspensionCardValidatedSafeAsync()
        {
            SafeExecute(SuspensionCardAsync);
        }

        private void BlockCardValidatedSafeAsync()
        {
            SafeExecute(BlockCardAsync);
        }

        private void ActivateCardValidatedSafeAsync()
        {
            SafeExecute(ActivateCardAsync);
        }

        /// <summary>
        /// Suspension sends the product class, the NISS as entered and the Csn.
        /// </summary>
        private async Task SuspensionCardAsync()
        {
            // The cache database is deleted before the request is made, whatever its result.
            cacheRepository.DeleteDatabase();

            // Every branch below sets IsWaiting back to false before it navigates.
            IsWaiting = true;

            await FuncExtensions.CatchBadRequest(async () =>
            {
                var response = await this.cardRepository.SuspendCard(InAppConfig.ProductClass, Niss, CardActionManagerNavParam.Csn);

                IsWaiting = false;

                // A response with an error, or with a Data value of false, counts as a failure.
                if (response.HasError || !response.Data)
                {
                    GoToFailedScreenReverseCommand.Execute(CardManagementActionType.Suspend);
                }
                else
                {
                    GoToSuccessScreenReverseCommand.Execute(CardManagementActionType.Suspend);
                }
            }, () =>
            {
                IsWaiting = false;

                GoToFailedScreenReverseCommand.Execute(CardManagementActionType.Suspend);
            });
        }

        /// <summary>
        /// Same flow as suspension, but the request sends BlockReason in place of the product
        /// class.
        /// </summary>
        private async Task BlockCardAsync()
        {
            cacheRepository.DeleteDatabase();

            IsWaiting = true;

            await FuncExtensions.CatchBadRequest(async () =>
            {
                var response = await this.cardRepository.BlockCard(Niss, BlockReason, CardActionManagerNavParam.Csn);

                IsWaiting = false;

                if (response.HasError || !response.Data)
                {
                    GoToFailedScreenReverseCommand.Execute(CardManagementActionType.Block);
                }
                else
                {
                    GoToSuccessScreenReverseCommand.Execute(CardManagementActionType.Block);
                }
            }, () =>
            {
                IsWaiting = false;

                GoToFailedScreenReverseCommand.Execute(CardManagementActionType.Block);
            });
        }

        /// <summary>
        /// Same flow as suspension, using the activation call and the Activate action type.
        /// </summary>
        private async Task ActivateCardAsync()
        {
            cacheRepository.DeleteDatabase();

            IsWaiting = true;

            await FuncExtensions.CatchBadRequest(async () =>
            {
                var response = await this.cardRepository.ActivateCard(InAppConfig.ProductClass, Niss, CardActionManagerNavParam.Csn);

                IsWaiting = false;

                if (response.HasError || !response.Data)
                {
                    GoToFailedScreenReverseCommand.Execute(CardManagementActionType.Activate);
                }
                else
                {
                    GoToSuccessScreenReverseCommand.Execute(CardManagementActionType.Activate);
                }
            }, () =>
            {
                IsWaiting = false;

                GoToFailedScreenReverseCommand.Execute(CardManagementActionType.Activate);
            });
        }

        #endregion
    }
}
