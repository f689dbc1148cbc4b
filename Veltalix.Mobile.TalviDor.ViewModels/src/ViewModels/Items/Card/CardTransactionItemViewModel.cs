/*
 * Wraps one card transaction for a list row. The constructor copies display fields from the DTO,
 * and the computed properties format the date and amount on each read. Amounts are stored in
 * hundredths, so 1250 becomes 12.50 and is shown as currency with two decimals in the current
 * culture. Clicking a row records an analytics event and then asks the owning
 * CardTransactionsViewModel to show the prolong decision interstitial, passing the DTO as its
 * target. The analytics service is resolved from the MVVM Light container when the item is built,
 * so it must be registered before any item is created.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card
{
    using Veltalix.Mobile.Framework.Extensions;
    using Veltalix.Mobile.TalviDor.Localization;
    using Veltalix.Mobile.TalviDor.Models.Constants;
    using Veltalix.Mobile.TalviDor.Models.DTO.Card;
    using Veltalix.Mobile.TalviDor.Models.Enums;
    using Veltalix.Mobile.TalviDor.Models.Helpers;
    using Veltalix.Mobile.TalviDor.Services.Interfaces;
    using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
    using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
    using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;
    using GalaSoft.MvvmLight.Ioc;
    using System;
    using System.Globalization;

    /// <summary>
    /// View model for card transaction element.
    /// </summary>
    public class CardTransactionItemViewModel : ItemViewModelBase
    {
        #region Private fields

        /// <summary>
        /// Kept for the computed date and amount, and as the target handed to the interstitial.
        /// </summary>
        private readonly CardTransactionDto _model;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// The owning screen, whose ShowInterstitialCommand runs on click.
        /// </summary>
        private readonly CardTransactionsViewModel _cardTransactionsScreenViewModel;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of CardTransactionItemViewModel.
        /// </summary>
        /// <param name="model">Source model.</param>
        /// <param name="cardTransactionsScreenViewModel">CardTransactionsViewModel.</param>
        public CardTransactionItemViewModel(CardTransactionDto model,
            CardTransactionsViewModel cardTransactionsScreenViewModel)
        {
            // Both arguments are required, and a null one throws before any field is set.
            _model = model ?? throw new ArgumentNullException(nameof(model));
            _cardTransactionsScreenViewModel = cardTransactionsScreenViewModel ?? throw new ArgumentNullException(nameof(cardTransactionsScreenViewModel));

            // Dependency injection.
            _analyticsService = SimpleIoc.Default.GetInstance<IAnalyticsService>();

            // Transform model.
            ProductCode = _model.ProductCode.ToEnum();
            // Shows the outlet name, falling back to the outlet reference when IsNullOrEmpty
            // reports the name as empty.
            OutletRef = _model.OutletName.IsNullOrEmpty() ? _model.OutletRef : _model.OutletName;
            // Holds the text of the type enum value, while TransType keeps the value itself.
            TransactionType = _model.Type.ToString();
            TransactionSucceeded = _model.Status == Status.Success;
            TransType = _model.Type;
            // A successful transaction with a Can or CanTll reason is labeled cancelled; in every
            // other case the status text stays null.
            if(_model.Status == Status.Success && (_model.Reason.Code == Veltalix.Mobile.TalviDor.Models.Constants.ReasonCode.Can || _model.Reason.Code == Veltalix.Mobile.TalviDor.Models.Constants.ReasonCode.CanTll))
            {
                TransactionStatusText = Strings.TRA_Status_Cancelled;
            }
            ReasonCode = _model.Reason.Code;
            ReasonDescription = _model.Reason.Description;
            CanBeExtended = _model.CanBeExtended;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// ProductCode.
        /// </summary>
        public WalletProductCode ProductCode { get; private set; }

        /// <summary>
        /// Outlet ref / name.
        /// </summary>
        public string OutletRef { get; set; }

        /// <summary>
        /// Transaction type.
        /// </summary>
        public string TransactionType { get; set; }

        /// <summary>
        /// Transaction Type.
        /// </summary>
        public TypeEnum TransType { get; set; }

        /// <summary>
        /// Indicate if transaction has been successful.
        /// </summary>
        public bool TransactionSucceeded { get; set; }

        /// <summary>
        /// Status text for the Transaction.
        /// </summary>
        public string TransactionStatusText { get; set; }

        /// <summary>
        /// Textual representation of the reason code as defined by Calypso.
        /// ("OK","ERR","TIM","OPP")
        /// </summary>
        public string ReasonCode { get; set; }

        /// <summary>
        /// Reason description.
        /// </summary>
        public string ReasonDescription { get; set; }

        /// <summary>
        /// Indicate if we can prolong the card.
        /// </summary>
        public bool CanBeExtended { get; set; }

        /// <summary>
        /// Displayed date.
        /// </summary>
        public string TransactionDate => GetDisplayDateTime(_model.Date, _model.Source?.Date ?? DateTimeOffset.MinValue, "dd.MM.yyyy HH:mm");

        /// <summary>
        /// Actual amount.
        /// </summary>
        public decimal ActualAmount => decimal.Divide(_model.Amount, 100M);

        /// <summary>
        /// Display amount with appropriate currency.
        /// </summary>
        public string DisplayAmount => ActualAmount.ToString("C2", CultureInfo.CurrentCulture);

        #endregion

        #region Private commands and methods

        /// <summary>
        /// Handle item click.
        /// </summary>
        protected override void Click()
        {
            // The event is tracked before the interstitial is requested, so each click is recorded
            // whatever the prompt does afterwards.
            _analyticsService.TrackEvent(AnalyticsStrings.ClickProlongTransactionButton);

            // TargetedObjectModel carries the DTO to the prolong prompt, while the other
            // InterstitialParameter flags keep their false defaults.
            _cardTransactionsScreenViewModel.ShowInterstitialCommand.Execute(new InterstitialParameter()
            {
                ScreenName = ScreenName.ProlongDecisionPrompt,
                TargetedObjectModel = _model,
            });
        }

        /// <summary>
        /// MinValue means "not set", and a missing source is passed in as MinValue. The method
        /// returns the later date when both are set, otherwise whichever one is set, otherwise the
        /// current time. Example: a transaction at 10:00 UTC and a source at 09:00 UTC give 10:00
        /// converted to local time, formatted as dd.MM.yyyy HH:mm.
        /// </summary>
        private string GetDisplayDateTime(DateTimeOffset transactionDate, DateTimeOffset sourceDate, string stringFormat)
        {
            if (transactionDate > DateTimeOffset.MinValue && sourceDate > DateTimeOffset.MinValue)
            {
                if (transactionDate > sourceDate)
                {
                    return transactionDate.ToLocalTime().ToString(stringFormat);
                }
                else
                {
                    // The source date is formatted here in local time, like the
                    // other branches.
                    return sourceDate.ToLocalTime().ToString(stringFormat);
                }
            }
            else if (sourceDate > DateTimeOffset.MinValue)
            {
                return sourceDate.ToLocalTime().ToString(stringFormat);
            }
            else if (transactionDate > DateTimeOffset.MinValue)
            {
                return transactionDate.ToLocalTime().ToString(stringFormat);
            }
            // Neither date is set, so the current local time is shown instead.
            return DateTime.Now.ToString(stringFormat);
        }
        #endregion
    }
}
