/*
 * Connects the app's wallet features to the Google Play services Tap and Pay client. It can
 * provision a card by push tokenization, find or create the active wallet, read a token's status,
 * select the default card and delete a token. It also forwards data-changed notifications to one
 * registered callback. Flows that open a Tap and Pay screen first register a TaskCompletionSource
 * with the calling activity under a request code, then start the screen and await that source, so
 * the activity's result handling must complete it before the call can return. Status queries
 * instead await a listener attached to the client's Java task, and Tap and Pay error codes become
 * either GeneralPaymentException or plain status values depending on the operation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Com.Google.Android.Gms.Tapandpay;
using Com.Google.Android.Gms.Tapandpay.Issuer;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Models.Exceptions;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Application = Android.App.Application;

namespace Veltalix.Mobile.TalviDor.Android.Services.GPay
{
    /// <summary>
    /// Deriving from Java.Lang.Object lets the instance itself be handed to the Java client as its
    /// data-changed listener.
    /// </summary>
    public class TapAndPayService : Java.Lang.Object, ITapAndPayService, TapAndPay.IDataChangedListener
    {
        /// <summary>
        /// Each screen flow passes the same code both to SetActivityResultTaskCompletion and to the
        /// client call, which ties the screen's result to the source being awaited.
        /// </summary>
        private const int RequestCodePushTokenize = 10020;
        private const int RequestCodeCreateWallet = 10021;
        private const int RequestCodeDeleteTokenize = 10022;
        private const int RequestCodeDefault = 10023;
        /// <summary>
        /// Used for token status, select and delete calls, whereas StartTapAndPayAsync takes its
        /// provider from the caller.
        /// </summary>
        private const int TokenServiceProvider = 3;

        /// <summary>
        /// Tags every GeneralPaymentException thrown by this service.
        /// </summary>
        private static ContactLessPayment ServiceType => ContactLessPayment.GooglePay;
        private readonly IAnalyticsService analyticsService;
        private readonly ITapAndPayClient _tapAndPayClient;
        /// <summary>
        /// Holds only the latest callback, because a second RegisterForChanges call replaces the
        /// earlier one.
        /// </summary>
        private Action _dataChangesCallback;

        public TapAndPayService(IAnalyticsService analyticsService)
        {
            this.analyticsService = analyticsService;
            // Built once from the application context, so activity-bound operations receive their
            // activity per call instead.
            _tapAndPayClient = TapAndPay.GetClient(Application.Context);
        }

        public void RegisterForChanges(Action callback)
        {
            _dataChangesCallback = callback;
            // Passing this works because the class implements IDataChangedListener, and the client
            // then calls OnDataChanged.
            _tapAndPayClient.RegisterDataChangedListener(this);
        }

        public void UnRegisterForChanges()
        {
            _tapAndPayClient.RemoveDataChangedListener(this);
        }

        /// <summary>
        /// Every result other than Success yields false, so the named cases and default behave the
        /// same.
        /// </summary>
        public bool IsGoogleApiConnected()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Application.Context);

            switch (resultCode)
            {
                case ConnectionResult.Success:
                    return true;
                case ConnectionResult.ServiceUpdating:
                case ConnectionResult.ServiceVersionUpdateRequired:
                case ConnectionResult.ServiceDisabled:
                case ConnectionResult.ServiceMissing:
                case ConnectionResult.ServiceInvalid:
                    return false;
                default:
                    return false;
            }
        }


        public async Task<string> StartTapAndPayAsync([NotNull] ActivityBase activity, [NotNull] UserCard card,
            [NotNull] UserProfile userProfile, [NotNull] string encryptedData, int network, int serviceProvider)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            if (card == null)
            {
                throw new ArgumentNullException(nameof(card));
            }

            if (userProfile == null)
            {
                throw new ArgumentNullException(nameof(userProfile));
            }

            if (encryptedData == null)
            {
                throw new ArgumentNullException(nameof(encryptedData));
            }

            // The fallback stays unless both names are non-blank; for example, a first name with a
            // blank last name still gives "Unknown card holder".
            var cardHolderName = "Unknown card holder";

            if (!string.IsNullOrWhiteSpace(userProfile.LastName) && !string.IsNullOrWhiteSpace(userProfile.FirstName))
            {
                cardHolderName = userProfile.FirstName + " " + userProfile.LastName;
            }

            // A masked PAN of fewer than four characters, or null, sends empty last digits.
            var panSuffix = GetPanSuffix(card.MaskedPan) ?? string.Empty;

            // With no HomeAddress, address line one becomes a single space and the postal code is
            // null.
            var address = UserAddress.NewBuilder()
                .SetName(cardHolderName)
                .SetAddress1(GetAddress(userProfile))
                .SetPostalCode(userProfile.HomeAddress?.ZipCode)
                .SetPhoneNumber(userProfile.PhoneNumber)
                .Build();

            // The encrypted payload travels as its ASCII bytes; Encoding.ASCII turns any non-ASCII
            // character into '?'.
            var pushTokenizeRequest = new PushTokenizeRequest.Builder()
                .SetOpaquePaymentCard(Encoding.ASCII.GetBytes(encryptedData))
                .SetNetwork(network)
                .SetTokenServiceProvider(serviceProvider)
                .SetDisplayName(cardHolderName)
                .SetLastDigits(panSuffix)
                .SetUserAddress(address)
            .Build();

            // The source is registered before PushTokenize starts the screen, so the result of
            // that screen has a source waiting to receive it.
            var taskCompletionSource = new TaskCompletionSource<ActivityResultValue>();
            activity.SetActivityResultTaskCompletion(RequestCodePushTokenize, taskCompletionSource);
            _tapAndPayClient.PushTokenize(activity, pushTokenizeRequest, RequestCodePushTokenize);

            analyticsService.TrackEvent(AnalyticsStrings.TapAndPayPushTokenizeStart);

            try
            {
                var result = await taskCompletionSource.Task;
                
                analyticsService.TrackEvent(AnalyticsStrings.TapAndPayPushTokenizeStop);
                
                // A token id is returned only when the result is OK and its intent carries the
                // issuer token extra; otherwise the result is null.
                return result.IsOk ? result.Intent?.GetStringExtra(TapAndPay.ExtraIssuerTokenId) : null;
            }
            catch (AndroidTapAndPayGenericException e)
            {
                // Every generic Tap and Pay error here maps to UserAddressMissingOrTermsError
                // whatever its code, and the raw code is kept in ErrorCode.
                throw new GeneralPaymentException(ServiceType, GPayHelper.GetTapAndPayStatusCodesMessage(e.ErrorCode), false)
                {
                    ErrorCode = e.ErrorCode,
                    ErrorMessage = GeneralPaymentErrorMessage.UserAddressMissingOrTermsError
                };
            }
            catch (TaskCanceledException)
            {
                // Cancellation is swallowed and ends in the same null as a declined flow, and the
                // stop event is not tracked on this path.
                analyticsService.TrackEvent(AnalyticsStrings.TapAndPayCancelExceptionReceived);
            }

            return null;
        }


        public async Task<string> CreateOrGetWalletIdAsync(ActivityBase activity, CancellationToken cancellationToken)
        {
            try
            {
                // An existing wallet short-circuits, so the creation screen is shown only when the
                // lookup gives null.
                var walletId = await GetWalletIdAsync(cancellationToken);
                if (walletId != null)
                {
                    return walletId;
                }

                var result = await CreateWalletAsync(activity, cancellationToken);
                // Once the creation flow ends OK the new wallet is the active one, so its id is
                // read again; a non-OK result gives null.
                return result.IsOk ? await GetWalletIdAsync(cancellationToken) : null;
            }
            catch (AndroidTapAndPayGenericException e)
            {
                // Both exception kinds become GeneralPaymentException; ApiException contributes
                // its StatusCode as the error code.
                throw new GeneralPaymentException(ServiceType, GPayHelper.GetTapAndPayStatusCodesMessage(e.ErrorCode), false) {ErrorCode = e.ErrorCode};
            }
            catch (ApiException e)
            {
                throw new GeneralPaymentException(ServiceType, GPayHelper.GetTapAndPayStatusCodesMessage(e.StatusCode), false) {ErrorCode = e.StatusCode};
            }
        }

        public async Task<string> GetWalletIdAsync(CancellationToken cancellationToken)
        {
            // The awaitable listener bridges the Java task of the active-wallet query into an
            // awaitable .NET task.
            var onCompleteListener = new AwaitableTaskCompleteListener<Java.Lang.String>();
            _tapAndPayClient.ActiveWalletId.AddOnCompleteListener(onCompleteListener);
            try
            {
                // ApiExceptions with other status codes propagate, and CreateOrGetWalletIdAsync
                // converts them.
                var walletId = await onCompleteListener.AwaitAsync();

                return walletId?.ToString();
            }
            catch (ApiException e) when (e.StatusCode == 15002)
            {
                // TAP_AND_PAY_NO_ACTIVE_WALLET: no wallet on the device yet, so null lets the
                // caller create one.
                return null;
            }
        }

        public async Task<DigitalCardStatus> GetDigitalCardStatusAsync(string dpan, CancellationToken cancellationToken)
        {
            var onCompleteListener = new AwaitableTaskCompleteListener<TokenStatus>();
            // The query starts before the cancellation check, and that check runs once, so a
            // cancellation after it does not stop the await.
            _tapAndPayClient.GetTokenStatus(TokenServiceProvider, dpan).AddOnCompleteListener(onCompleteListener);

            cancellationToken.ThrowIfCancellationRequested();

            try
            {

                var tokenStatus = await onCompleteListener.AwaitAsync();

                // Token states without a mapping here fall to NotDigitalized.
                switch (tokenStatus.TokenState)
                {
                    case 5:
                        return DigitalCardStatus.Activated;
                    case 1:
                        return DigitalCardStatus.NotDigitalized;
                    case 4:
                        return DigitalCardStatus.Suspended;
                    default:
                        return DigitalCardStatus.NotDigitalized;
                }

            }
            catch (AndroidTapAndPayGenericException ex) when (ex.ErrorCode == 15003)
            {
                return DigitalCardStatus.NotDigitalized;
            }
            catch (ApiException)
            {
                return DigitalCardStatus.NotDigitalized;
            }
        }

        public async Task<bool> IsDefaultPaymentCardAsync(string dPanId, CancellationToken cancellationToken)
        {
            analyticsService.TrackEvent(AnalyticsStrings.TapAndPayIsDefaultPaymentCard);
            if (_tapAndPayClient == null)
            {
                analyticsService.TrackEvent(AnalyticsStrings.TapAndPayClientNull);
                throw new NotSupportedException("Unable to start GPay app");
            }

            var onCompleteListener = new AwaitableTaskCompleteListener<TokenStatus>();
            _tapAndPayClient.GetTokenStatus(TokenServiceProvider, dPanId)
                .AddOnCompleteListener(onCompleteListener);
            try
            {

                var tokenStatus = await onCompleteListener.AwaitAsync();
                // IsSelected from the token status decides the answer, and an ApiException gives
                // false, the same as a card that is not default.
                return tokenStatus.IsSelected;
            }
            catch (ApiException)
            {
                return false;
            }
        }

        public async Task<bool> SetAsDefaultCardAsync(ActivityBase activity, string dPanId, CancellationToken cancellationToken)
        {
            analyticsService.TrackEvent(AnalyticsStrings.TapAndPaySettingDefaultCard);
            if (_tapAndPayClient == null)
            {
                analyticsService.TrackEvent(AnalyticsStrings.TapAndPayClientNull);
                throw new NotSupportedException("Unable to start GPay app");
            }

            var taskCompletionSource = new TaskCompletionSource<ActivityResultValue>();
            activity.SetActivityResultTaskCompletion(RequestCodeDefault, taskCompletionSource);
            // As with push tokenization, the source is registered before the selection screen
            // opens.
            _tapAndPayClient.RequestSelectToken(activity, dPanId, TokenServiceProvider, RequestCodeDefault);

            var result = await taskCompletionSource.Task;
            // Cancellation is checked only after the screen returns, so a canceled token still
            // waits for the user and then throws OperationCanceledException instead of returning
            // the result.
            cancellationToken.ThrowIfCancellationRequested();
            return result.IsOk;
        }

        public async Task<DigitalizationDeletionStatus> DeletePaymentCardAsync(ActivityBase activity, string dPanId, CancellationToken cancellationToken)
        {
            analyticsService.TrackEvent(AnalyticsStrings.TapAndPayDeletePaymentCard);
            if (_tapAndPayClient == null)
            {
                analyticsService.TrackEvent(AnalyticsStrings.TapAndPayClientNull);
                throw new NotSupportedException("Unable to start GPay app");
            }

            try
            {
                var taskCompletionSource = new TaskCompletionSource<ActivityResultValue>();
                activity.SetActivityResultTaskCompletion(RequestCodeDeleteTokenize, taskCompletionSource);
                _tapAndPayClient.RequestDeleteToken(activity, dPanId, TokenServiceProvider, RequestCodeDeleteTokenize);
                var result = await taskCompletionSource.Task;
                cancellationToken.ThrowIfCancellationRequested();

                // Any non-OK screen result, such as the user backing out, counts as Canceled.
                return result.IsOk ? DigitalizationDeletionStatus.Completed : DigitalizationDeletionStatus.Canceled;
            }
            catch (AndroidTapAndPayGenericException ex) when (ex.ErrorCode == 15003 || ex.ErrorCode == 15002)
            {
                // These two codes are reported as Completed, the same as a successful deletion.
                return DigitalizationDeletionStatus.Completed;
            }
            catch (ApiException)
            {
                // Other API failures mean no deletion took place, which is kept distinct from the
                // user declining (Canceled).
                return DigitalizationDeletionStatus.Failed;
            }
        }

        public void OnDataChanged()
        {
            // The null-conditional call drops notifications that arrive before any callback is
            // registered.
            _dataChangesCallback?.Invoke();
        }

        private static string GetAddress(UserProfile userProfile)
        {
            // Concatenation with null pieces never throws; for example, StreetNumber "12" and
            // StreetName "Main St" give "12 Main St", and a null HomeAddress gives " ".
            return userProfile.HomeAddress?.StreetNumber + " " + userProfile.HomeAddress?.StreetName;
        }

        private static string GetPanSuffix(string maskedPan)
        {
            // A null maskedPan makes the lifted comparison false, so both null and lengths 0 to 3
            // return null.
            if (!(maskedPan?.Length > 3))
            {
                return null;
            }
            
            // For example, "**** 4321" has length 9, so Substring(5, 4) returns "4321".
            return maskedPan.Substring(maskedPan.Length - 4, 4);
        }

        private async Task<ActivityResultValue> CreateWalletAsync(ActivityBase activity, CancellationToken cancellationToken)
        {
            analyticsService.TrackEvent(AnalyticsStrings.TapAndPayEnteredCreateWallet);
            if (_tapAndPayClient == null)
            {
                analyticsService.TrackEvent(AnalyticsStrings.TapAndPayClientNull);
                throw new NotSupportedException("Unable to start GPay app");
            }

            var taskCompletionSource = new TaskCompletionSource<ActivityResultValue>();
            try
            {
                // Registration sits inside the try, so an error raised while registering or
                // starting the screen gets the same mapping as a failed result.
                activity.SetActivityResultTaskCompletion(RequestCodeCreateWallet, taskCompletionSource);
                _tapAndPayClient.CreateWallet(activity, RequestCodeCreateWallet);

                var result = await taskCompletionSource.Task;
                return result;
            }
            catch (AndroidTapAndPayGenericException e)
            {
                var exceptionMessage = GPayHelper.GetTapAndPayStatusCodesMessage(e.ErrorCode);
                analyticsService.TrackEvent(AnalyticsStrings.TapAndPayCreateWalletFailed(exceptionMessage));
                GeneralPaymentErrorMessage tapAndPayErrorMessageName = GeneralPaymentErrorMessage.GPayCommonError;

                // Codes 17 and 15009 map to the address or terms message, and code 8 maps to the
                // wrong-account message. Any other code keeps the common error, and the status
                // text from GPayHelper is tracked before the throw.
                if (e.ErrorCode == 17 || e.ErrorCode == 15009)
                {
                    tapAndPayErrorMessageName = GeneralPaymentErrorMessage.UserAddressMissingOrTermsError;
                }
                else if (e.ErrorCode == 8)
                {
                    tapAndPayErrorMessageName = GeneralPaymentErrorMessage.ActiveDeviceWrongAccount;
                }

                throw new GeneralPaymentException(ServiceType, exceptionMessage, false)
                    {ErrorCode = e.ErrorCode, ErrorMessage = tapAndPayErrorMessageName};
            }
        }
    }
}
