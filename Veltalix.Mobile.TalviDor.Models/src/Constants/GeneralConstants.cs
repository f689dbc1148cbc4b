/*
 * Shared constants: log and error texts for remote config, card, deep link and transaction
 * failures, upper-case card status words, span counts, auto-config keys, segue identifiers and an
 * email masking pattern. Being const, each value is copied into calling code when that code is
 * compiled, so a change needs those callers rebuilt.
 */
using Veltalix.Mobile.TalviDor.Localization;

namespace Veltalix.Mobile.TalviDor.Models.Constants
{
    public class GeneralConstants
    {
        public const string RemoteConfigResponseDataIsNull = "Remote config data is null";

        public const string RemoteConfigResponseHasError = "Remote config has error ";

        public const string RemoteConfigResponseHasErrorOrCardsResponseDataIsNull = "Remote config has error or cards response data is null";

        public const string CardsResponseHasErrorOrCardsResponseDataIsNull = "Cards response has error or cards response data is null";

        public const string LoadCardsResponseHasErrorOrLoadCardsResponseDataIsNull = "Load cards response has error or load cards response data is null";

        public const string DeepLinkDataInvalid = "Data returned through deep link is null or invalid";

        public const string LinkDataInvalid = "Received url is null or invalid";

        /// <summary>
        /// A literal text marker, not a null reference; a check against it matches only this exact
        /// string.
        /// </summary>
        public const string Null = "!null!";

        public const string CardTransactionsResponseHasErrorOrCardTransactionResponseDataIsNull = "Card transactions response has error or card transactions response data is null";

        /// <summary>
        /// Upper-case counterparts of some CardStatusConstants texts; default string comparison is
        /// case-sensitive, so "SUSPENDED" equals "suspended" only under a case-insensitive
        /// comparison.
        /// </summary>
        public const string SuspendedUppercase = "SUSPENDED";

        public const string BlockedUppercase = "BLOCKED";

        public const string ActivatedUppercase = "ACTIVATED";

        public const string DeliveredUppercase = "DELIVERED";

        public const string DeliveryPendingUppercase = "DELIVERY PENDING";

        public const int AroundMeSpanCount = 3;

        public const int SingleSpanCount = 1;

        public const string AutoConfigReadyKey = "AutoConfigReady";

        public const string AutoConfigEshopFeature = "eshopFeature";

        public const string AutoConfigMainFeature = "mainFeature";

        public const string UnableToStartGPay = "Unable to start GPay app";

        public const string CategoryCouldNotBeFound = "When taping on a category icon, the category could not be found in the memory";

        public const string HttpResponseErrorReason = "Bad Request";

        public const string ForgotPasswordSegueIdentifier = "ForgotPasswordSegue";

        public const string ForgotUsernameSegueIdentifier = "ForgotUsernameSegue";

        /// <summary>
        /// Verbatim regex: the lookbehind needs one word character before the match and the
        /// lookahead needs one word character followed by '@', so the match covers the middle of an
        /// address's local part and leaves its first and last characters outside.
        /// </summary>
        public const string EmailMaskingPattern = @"(?<=[\w]{1})[\w-\._\+%]*(?=[\w]{1}@)";
    }
}
