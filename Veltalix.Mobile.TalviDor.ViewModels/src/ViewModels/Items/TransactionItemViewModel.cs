/*
 * Turns one wallet Operation into a transaction row: a date, a currency amount from cents, a
 * French label and a TransactionType, plus a colour from the current universe. The label comes
 * from a fixed lookup keyed on the operation's type, movement, status and cleared status, except
 * for fees, whose reason is translated; the type depends only on movement and status. Label, type,
 * universe and colour are fixed in the constructor, while date and amount are recomputed on every
 * read from the stored operation, so an Amount of 1999 shows as 19.99 in the current culture's
 * currency format.
 */
using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items
{
    public partial class TransactionItemViewModel
    {
        #region - Fields -

        private readonly Operation _model;

        /// <summary>
        /// Instance delegate, not readonly, formatting the date as day.month.four-digit year with
        /// literal dots; it is wrapped with Catch and a fallback of "...".
        /// </summary>
        internal Func<Operation, string> GetTransactionDate = new Func<Operation, string>(x => x.Date.ToString("dd.MM.yyyy")).Catch(() => "...");

        /// <summary>
        /// Built once when the type is initialised, so the lookup table below is created a single
        /// time and shared by every instance.
        /// </summary>
        internal static Func<string, string> GetTransactionLabel = GetTransactionLabelCore();

        #endregion

        #region - Properties -

        /// <summary>
        /// Gets or sets a value indicating whether the item view model is expanded
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Gets or sets the information text, full size text for the transaction label
        /// </summary>
        public string InformationText { get; set; }

        /// <summary>
        /// Gets a value indicating whether the item view model can be expanded
        /// </summary>
        public bool CanExpand => !string.IsNullOrEmpty(InformationText);

        /// <summary>
        /// Gets or sets the transaction partner
        /// </summary>
        public string Partner { get;  set; }
        
        /// <summary>
        /// Gets the date of the transaction
        /// </summary>
        public string TransactionDate => GetTransactionDate.Invoke(_model);

        /// <summary>
        /// Gets the internal amount which is the value without the cent sign
        /// </summary>
        private decimal InternalAmount => decimal.Divide(_model.Amount, 100);

        /// <summary>
        /// Gets the amount of the transaction
        /// </summary>
        public string Amount => InternalAmount.ToString("C2", CultureInfo.CurrentCulture);

        /// <summary>
        /// Gets the name of the transaction
        /// </summary>
        public string TransactionLabel { get; private set; }

        /// <summary>
        /// Gets the transaction type
        /// </summary>
        public TransactionType Type { get; private set; }

        /// <summary>
        /// Gets the universe type the item is in
        /// </summary>
        public UniverseType Universe { get; private set; }

        /// <summary>
        /// Gets the background color depending on the current universe
        /// </summary>
        public Color BackgroundColor { get; private set; }

        #endregion

        #region - Constructors -

        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionItemViewModel"/> class.
        /// </summary>
        public TransactionItemViewModel(Operation model, IUniverseManager universeManager)
        {
            // Both arguments are required; the model is stored because TransactionDate and Amount
            // read it on each access.
            _model = model ?? throw new ArgumentNullException(nameof(model));

            if(universeManager is null)
            {
                throw new ArgumentNullException(nameof(universeManager));
            }

            // Assets are taken once, so an item keeps the universe and colour that were current
            // when it was built; Universe and BackgroundColor must be set after this line.
            _universeAssets = universeManager.GetCurrentAssets();

            Universe = _universeAssets.Universe;

            BackgroundColor = _universeAssets.GetColor(ColorTint.UltraLight);

            // The label is computed once from the model as it is now; later changes to the
            // operation are not reflected, unlike Amount and TransactionDate.
            TransactionLabel = GetLabel(_model);

            Type = GetTransactionType(_model);
        }

        #endregion

        #region - Private methods -

        internal static string GetLabel(Operation operation)
        {
            _ = operation ?? throw new ArgumentNullException(nameof(operation));

            // Fee operations skip the table: their Reason is translated, whatever their movement
            // or status.
            if (!operation.Type.IsNullOrEmpty() && operation.Type.IsEqualTo("fee"))
            {
                return Translate.Get(operation.Reason);
            }

            // The four fields are joined with "|" into a key such as
            // "redemption|debit|success|pending", which the lookup maps to "Transaction
            // effectuée". A null field becomes an empty segment, so the key matches nothing and
            // the label is empty.
            var resultTransaction = $"{operation.Type}|{operation.Movement}|{operation.Status}|{operation.ClearedStatus}".Into((GetTransactionLabel)).Invoke();

            return resultTransaction;
        }

        internal static Func<string, string> GetTransactionLabelCore()
        {
            // 36 entries: six operation types, each paired with one movement, times three statuses
            // times two cleared statuses. The cleared status never changes the label; it only
            // limits keys to "cleared" and "pending". Keys are compared ordinally and
            // case-sensitively, so "Topup" does not match. Adding a duplicate key makes the
            // initializer throw, and since this runs from a static field it breaks type
            // initialisation.
            var transaction = new Dictionary<string, string>
            {
                { $"{"topup"}|{"credit"}|{"pending"}|{"cleared"}",  "Chargement de votre carte" },
                { $"{"topup"}|{"credit"}|{"success"}|{"cleared"}",  "Chargement de votre carte" },
                { $"{"topup"}|{"credit"}|{"failed"}|{"cleared"}",   "Chargement en échec" },
                { $"{"topup"}|{"credit"}|{"pending"}|{"pending"}",  "Chargement de votre carte" },
                { $"{"topup"}|{"credit"}|{"success"}|{"pending"}",  "Chargement de votre carte" },
                { $"{"topup"}|{"credit"}|{"failed"}|{"pending"}",   "Chargement en échec"},
                                                                    
                { $"{"topup-cancellation"}|{"debit"}|{"pending"}|{"cleared"}"   ,  "Déchargement" },
                { $"{"topup-cancellation"}|{"debit"}|{"success"}|{"cleared"}"   ,  "Déchargement" },
                { $"{"topup-cancellation"}|{"debit"}|{"failed"}|{"cleared"}"    ,  "Déchargement en échec" },
                { $"{"topup-cancellation"}|{"debit"}|{"pending"}|{"pending"}"   ,  "Déchargement" },
                { $"{"topup-cancellation"}|{"debit"}|{"success"}|{"pending"}"   ,  "Déchargement" },
                { $"{"topup-cancellation"}|{"debit"}|{"failed"}|{"pending"}"    ,  "Déchargement en échec" },
                                                                                 
                { $"{"refund"}|{"credit"}|{"pending"}|{"cleared"}"              , "Remboursement" },
                { $"{"refund"}|{"credit"}|{"success"}|{"cleared"}"              , "Remboursement" },
                { $"{"refund"}|{"credit"}|{"failed"}|{"cleared"}"               , "Remboursement en échec" },
                { $"{"refund"}|{"credit"}|{"pending"}|{"pending"}"              , "Remboursement" },
                { $"{"refund"}|{"credit"}|{"success"}|{"pending"}"              , "Remboursement" },
                { $"{"refund"}|{"credit"}|{"failed"}|{"pending"}"               , "Remboursement en échec" },
                                                                                 
                { $"{"refund-cancellation"}|{"debit"}|{"pending"}|{"cleared"}", "Remboursement annulé" },
                { $"{"refund-cancellation"}|{"debit"}|{"success"}|{"cleared"}", "Remboursement annulé" },
                { $"{"refund-cancellation"}|{"debit"}|{"failed"}|{"cleared"}", "Annulation de remboursement en échec" },
                { $"{"refund-cancellation"}|{"debit"}|{"pending"}|{"pending"}", "Remboursement annulé" },
                { $"{"refund-cancellation"}|{"debit"}|{"success"}|{"pending"}", "Remboursement annulé" },
                { $"{"refund-cancellation"}|{"debit"}|{"failed"}|{"pending"}" , "Annulation de remboursement en échec" },
                                                                               
                { $"{"redemption"}|{"debit"}|{"pending"}|{"cleared"}", "Transaction en cours" },
                { $"{"redemption"}|{"debit"}|{"success"}|{"cleared"}", "Transaction effectuée" },
                { $"{"redemption"}|{"debit"}|{"failed"}|{"cleared"}" , "Transaction refusée" },
                { $"{"redemption"}|{"debit"}|{"pending"}|{"pending"}", "Transaction en cours" },
                { $"{"redemption"}|{"debit"}|{"success"}|{"pending"}", "Transaction effectuée" },
                { $"{"redemption"}|{"debit"}|{"failed"}|{"pending"}" , "Transaction refusée" },
                                                                      
                { $"{"redemption-cancellation"}|{"credit"}|{"pending"}|{"cleared"}", "Transaction en cours" },
                { $"{"redemption-cancellation"}|{"credit"}|{"success"}|{"cleared"}", "Transaction annulée" },
                { $"{"redemption-cancellation"}|{"credit"}|{"failed"}|{"cleared"}" , "Transaction en échec" },
                { $"{"redemption-cancellation"}|{"credit"}|{"pending"}|{"pending"}", "Transaction en cours" },
                { $"{"redemption-cancellation"}|{"credit"}|{"success"}|{"pending"}", "Transaction annulée" },
                { $"{"redemption-cancellation"}|{"credit"}|{"failed"}|{"pending"}" , "Transaction en échec" }
            };

            string GetTransactionLabel(string args)
            {
                // Any key not in the table, including other cleared statuses or unknown types,
                // yields an empty string rather than an error.
                var (found, result) = transaction.TryGetValue(args);
                return found ? result : string.Empty;
            }

            // Returning the local function captures the dictionary, so each call reuses the same
            // table.
            return GetTransactionLabel;
        }

        internal static TransactionType GetTransactionType(Operation operation)
        {
            _ = operation ?? throw new ArgumentNullException(nameof(operation));

            // Credit that did not fail gives ReLoad, debit that did not fail gives Done, and
            // anything else gives Refusal: a failed status, or an unknown, null or differently
            // cased movement such as "Debit". The two conditions can never both hold, so their
            // order does not change the result. operation.Type is not consulted, so a successful
            // fee debit is Done.
            return (operation.Movement, operation.Status).Match()
                .With(
                    x => x.Movement == "credit" && x.Status != "failed",
                    x => TransactionType.ReLoad)
                .With(
                    x => x.Movement == "debit" && x.Status != "failed",
                    x => TransactionType.Done)
                .Else(
                    x => TransactionType.Refusal)
                .Do();
        }

        #endregion
    }
}
