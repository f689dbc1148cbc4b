/*
 * Builds the fixed and parameterised text labels used as analytics event names and diagnostic log
 * messages. Each member either returns a constant or joins its arguments into a fixed template.
 * Nothing is cached or checked, so a caller gets a new string on every parameterised call. The
 * members share no state and can be called in any order.
 */
namespace Veltalix.Mobile.TalviDor.Localization
{
    /// <summary>
    /// Most of the Click- and PageView- names follow a Kind-Screen-Detail pattern joined by
    /// hyphens. Callers that compare or group events by name depend on this exact text, so changing
    /// a literal produces a different event name.
    /// </summary>
    public static class AnalyticsStrings
    {
        /// <summary>
        /// Uses plain concatenation, so a null argument adds nothing. For example,
        /// ClickHomeLanguage(null) gives "Click-Home-Language-" with a trailing hyphen, and
        /// ClickHomeLanguage("FR") gives "Click-Home-Language-FR".
        /// </summary>
        public static string ClickHomeLanguage(string lng) => "Click-Home-Language-" + lng;
        public static string ClickAroundMe(string universe) => "Click-AroundMe-" + universe;        
        /// <summary>
        /// The argument is placed between the prefix and the fixed "-MoreOutlet" suffix. For
        /// example, "X" gives "Click-AroundMe-X-MoreOutlet", which begins with the same text that
        /// ClickAroundMe("X") returns.
        /// </summary>
        public static string ClickAroundMeMoreOutlet(string universe) => "Click-AroundMe-" + universe + "-MoreOutlet";
        public static string ClickOnlinePayments(string universe) => "Click-OnlinePayment-" + universe;
        public static string ClickMenuLanguage(string lng) => "Click-Menu-Language-" + lng;
        public static string PageViewTransactions(string universe) => "PageView-Transactions-" + universe;        
        public static string PageViewHome(string universe) => "PageView-Home-" + universe;
        /// <summary>
        /// The same ECE, TCE and SCE segments also appear in the fixed FilterMore names further
        /// down, which are built without an argument.
        /// </summary>
        public static string PageViewDetailsEce(string cat) => "PageView-Details-ECE-" + cat;
        public static string ClickDetailsEce(string cat) => "Click-Details-ECE-" + cat;
        public static string ClickHomeTce(string cat) => "Click-Home-TCE-" + cat;
        public static string ClickHomeSce(string cat) => "Click-Home-SCE-" + cat;
        /// <summary>
        /// Bools are interpolated through ToString, so they appear as True or False. For example,
        /// (false, true) gives "Delete-Account HasError:False Result: True"; there is no space
        /// after "HasError:" but there is one after "Result:".
        /// </summary>
        public static string DeleteAccountResult(bool hasError, bool result) => $"Delete-Account HasError:{hasError} Result: {result}";



        public static string PageViewOutletFilter(string universe) => "PageView-OutletFilter-" + universe;        
        public static string ClickOutletFilterSearchButton(string universe) => "Click-OutletFilter-" + universe + "-SearchButton";
        public static string PageViewOutletMap(string universe) => "PageView-OutletMap-" + universe;
        public static string ClickOutletMapReSearchButton(string universe) => "Click-OutletMap-" + universe + "-ReSearchButton";

        /// <summary>
        /// The button type comes before the csn, which is the reverse of the argument order. For
        /// example, ("123", "Pay") gives "Click-Wallet-Pay-123".
        /// </summary>
        public static string ClickWalletButton(string csn, string paymentButtonType) => "Click-Wallet-" + paymentButtonType + "-"+ csn;
        /// <summary>
        /// Unlike the hyphenated event names, this is a readable sentence that carries both
        /// identifiers. A null value interpolates as empty text.
        /// </summary>
        public static string ProlongTransactionFailure(string productCode, string transactionOpRef) => $"Transaction prolongation FAILURE product code: {productCode} transaction op ref: {transactionOpRef}";

        #region Wallet
        /// <summary>
        /// These expression-bodied properties return a literal on every read and cannot be
        /// reassigned.
        /// </summary>
        public static string WalletChangesInTheWallet => "Wallet - Changes in the wallet";
        public static string WalletSetPaymentInformation => "Wallet - Set Payment Information";
        public static string WalletGPayDigitalizationCanceled => "GPay digitalization canceled";
        public static string WalletSyncWithExternalWallet => "Wallet - Sync With External Wallet";
        #endregion
        #region TapAndPay
        public static string TapAndPayEnteredCreateOrGetWalletIdAsync => "Tap&Pay - CreateOrGetWalletIdAsync";
        public static string TapAndPayClientNull => "Tap&Pay - Client is null";
        public static string TapAndPayEnteredCreateWallet => "Tap&Pay - CreateWallet";
        /// <summary>
        /// The caller's message is appended after "with : " with no trimming, so a null message
        /// leaves the label ending in ": ".
        /// </summary>
        public static string TapAndPayCreateWalletFailed(string exceptionStatusCodeMessage) => "Tap&Pay - Create Wallet failed with : " + exceptionStatusCodeMessage;
        public static string TapAndPayIsDefaultPaymentCard => "Tap&Pay - Is default payment card";
        public static string TapAndPayDeletePaymentCard => "Tap&Pay - Delete payment card";
        public static string TapAndPaySettingDefaultCard => "Tap&Pay - Setting default card";
        public static string TapAndPayPushTokenizeStart => "Tap&Pay - Starting push tokenize";
        public static string TapAndPayPushTokenizeStop => "Tap&Pay - Finished push tokenize";
        public static string TapAndPayCancelExceptionReceived => "Tap&Pay - Cancel exception received";

        /// <summary>
        /// Unlike the Click- methods, this one replaces a null csn with the words "null csn", so
        /// the label never ends in a bare space.
        /// </summary>
        public static string NavigateToGoogleWallet(string csn) => "SetUp Google Wallet " + (csn ?? "null csn");
        #endregion
        #region ApplePay
        /// <summary>
        /// Each ApplePay message that takes a csn ends in "csn:" followed by the value, or the word
        /// "null" when the value is missing. This keeps absent values visible in the logged text.
        /// </summary>
        public static string ApplePayOneTimePassword(string csn) => "ApplePay - One Time Password csn:" + (csn ?? "null");
        public static string ApplePayOneTimePasswordAppleProvisioningIdentityVerification(string csn) => "ApplePay - One Time Password Apple provisioning identity verification csn:" + (csn ?? "null");
        public static string ApplePayInAppProvisioningProcessFinished(string csn) => "ApplePay - In App provisioning process finished csn:" + (csn ?? "null");
        public static string ApplePayInAppProvisioningCanceled(string csn) => "ApplePay - In App provisioning process canceled csn:" + (csn ?? "null");
        public static string ApplePayInAppProvisioningValidationIdentity => "ApplePay - In App provisioning validation identity";
        public static string ApplePayInAppProvisioningIdentityVerificationAgain => "ApplePay - In App provisioning send identity verification again";
        public static string ApplePayBeginInAppProvisioningProcess(string csn) => "ApplePay - Begin InApp provisioning process csn:" + (csn ?? "null");
        public static string ApplePayWrongOneTimePasswordCode(string csn) => "ApplePay - Wrong one time password code csn:" + (csn ?? "null");
        public static string ApplePayGoBackToCardDetailsAfterAddingToWallet(string csn) => "ApplePay - added to wallet - go back to card details csn:" + (csn ?? "null");
        public static string ApplePayAddedToWallet(string csn) => "ApplePay - added to wallet csn:" + (csn ?? "null");
        /// <summary>
        /// The pass state is written after "payment pass state: ", and a null state becomes the
        /// word "null".
        /// </summary>
        public static string ApplePayReturAfterDigitalization(string paymentPassActivationState) => "ApplePay - returning to app after digitalization - payment pass state: " + (paymentPassActivationState ?? "null");
        /// <summary>
        /// These are parameterless methods rather than properties, so callers must invoke them with
        /// parentheses even though the text never changes.
        /// </summary>
        public static string ApplePayRedirectingToAppleWallet() => "ApplePay - user is being redirected to the Apple Wallet";

        public static string ApplePayNotRedirectingToAppleWallet() => "ApplePay - user is NOT being redirected to the Apple Wallet";

        #endregion

        #region Token renewal
        public static string TokenRenewal => "Token - renewing token";
        #endregion

        /// <summary>
        /// These are public static fields rather than properties. They are set once when the type
        /// initialises, and assigning one changes the value seen by every later reader.
        /// </summary>
        public static string ClickHomeConnect = "Click-Home-Connect";
        /// <summary>
        /// These short codes carry no Click- or PageView- prefix, unlike the event names around
        /// them.
        /// </summary>
        public static string Fr = "FR";
        public static string Nl = "NL";
        public static string PageViewAccountCreationCard = "PageView-AccountCreation-Card";
        public static string PageViewAccountCreationUsername = "PageView-AccountCreation-Username";
        public static string PageViewAccountCreationPersonalInfo = "PageView-AccountCreation-PersonalInfo";
        public static string PageViewAccountCreationPrivacy = "PageView-AccountCreation-Privacy";
        public static string ClickAccountCreationCreateButton = "Click-AccountCreation-CreateButton";
        public static string PageViewForgotPassword = "PageView-ForgotPassword";
        public static string ClickForgotPasswordSendButton = "Click-ForgotPassword-SendButton";
        public static string PageViewForgotUsername = "PageView-ForgotUsername";
        public static string ClickForgotUsernameSendButton = "Click-ForgotUsername-SendButton";
        /// <summary>
        /// This holds the same text that PageViewHome(Mw) would return, "PageView-Home-MW", because
        /// Mw is "MW".
        /// </summary>
        public static string PageViewHomeMw = "PageView-Home-MW";
        public static string ClickHomeActivateCard = "Click-Home-ActivateCard";
        public static string Mw = "MW";
        public static string PageViewMenu = "PageView-Menu";
        public static string ClickMenuDisconnect = "Click-Menu-Disconnect";
        public static string AutoConnectNotReadyDisconnect = "AutoConnect-NotReady-Disconnect";
        public static string PageViewLegacy = "PageView-Legacy";
        public static string PageViewCardsList = "PageView-CardsList";
        public static string PageViewSuspendCard = "PageView-SuspendCard";
        public static string ClickSuspendCardButton = "Click-SuspendCardButton";
        public static string PageViewBlockCard = "PageView-BlockCard";
        public static string ClickBlockCardButton = "Click-BlockCardButton";
        public static string PageViewActivateCard = "PageView-ActivateCard";
        public static string ClickActivateCardButton = "Click-ActivateCardButton";
        /// <summary>
        /// These FilterMore names use the same Click-Home-ECE, Click-Home-TCE and Click-Home-SCE
        /// prefixes as the parameterised methods above, with "FilterMore" as the final segment.
        /// </summary>
        public static string ClickHomeEceFilterMore = "Click-Home-ECE-FilterMore";
        public static string ClickHomeTceFilterMore = "Click-Home-TCE-FilterMore";
        public static string ClickHomeSceFilterMore = "Click-Home-SCE-FilterMore";
        public static string ClickDeleteAccountCancel = "Click-Delete-Account-Cancel";
        /// <summary>
        /// This pairs with ProlongTransactionFailure above; the two belong to the same prolongation
        /// flow but are written in different styles.
        /// </summary>
        public static string ClickProlongTransactionButton = "Click-ProlongTransactionButton";
        public static string ClickProlongTransactionDecisionYes = "Click-ProlongTransaction-DecisionYes";
    }
}
