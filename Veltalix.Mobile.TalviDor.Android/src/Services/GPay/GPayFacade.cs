/*
 * Connects the app's user cards to Google Pay through ITapAndPayService, and keeps a local
 * wallet-card cache (couchbaseWalletCardRepository) in step with the wallet's tokens. Adding a
 * card asks the backend for encrypted pass data, runs tap-and-pay provisioning on the current
 * activity and records the new token as Pending in the cache. Status queries then compare wallet
 * tokens against that cache and prune cache entries the wallet no longer has. Subscribing to
 * DigitalCardStatusChanged registers a wallet change callback. Each callback starts a delayed,
 * cancellable resync of all user cards, and a newer callback replaces the previous run. Status
 * changes found during a resync, or by setting a default card, reach subscribers on the UI thread.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Com.Google.Android.Gms.Tapandpay;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.CacheEntities;
using Veltalix.Mobile.TalviDor.Models.Constants;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Models.Exceptions;
using Veltalix.Mobile.TalviDor.Models.Helpers;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Helpers;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using GalaSoft.MvvmLight.Ioc;
using Plugin.CurrentActivity;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Android.Services.GPay
{
    public class GPayFacade : IPaymentFacade
    {
        /// <summary>
        /// Upper bound, in seconds, for one whole resync run started by ChangesCallback, including
        /// the initial delay and every per-card status lookup.
        /// </summary>
        private const int ChangesCallbackTimeout = 60;
        /// <summary>
        /// Wait before a resync starts. If another wallet change arrives within these 500 ms, the
        /// pending run is cancelled during its delay, so a burst of callbacks leads to a single
        /// resync.
        /// </summary>
        private const int ChangesCallbackDelayMs = 500;

        private readonly IAnalyticsService analyticsService;
        private readonly ITapAndPayService tapAndPayService;
        private readonly UserRepository userRepository;
        private readonly CardRepository cardRepository;
        private readonly ICouchbaseWalletCardRepository couchbaseWalletCardRepository;

        /// <summary>
        /// Token source of the resync run in flight, or null when none is running. ChangesCallback
        /// replaces it, CancelTokenSource cancels and clears it, and a run that completes releases
        /// it.
        /// </summary>
        private CancellationTokenSource _ctsChangesCallbackTaskHandler;
        /// <summary>
        /// Caches the result of CheckDeviceCompatible. Every branch of that method sets it, so the
        /// platform checks run at most once per instance.
        /// </summary>
        private bool? _isDeviceCompatible;

        public GPayFacade(
            ITapAndPayService tapAndPayService,
            UserRepository userRepository,
            CardRepository cardRepository,
            ICouchbaseWalletCardRepository couchbaseWalletCardRepository,
            IAnalyticsService analyticsService)
        {
            this.analyticsService = analyticsService;
            this.tapAndPayService = tapAndPayService;
            this.userRepository = userRepository;
            this.cardRepository = cardRepository;
            this.couchbaseWalletCardRepository = couchbaseWalletCardRepository;
        }

        /// <summary>
        /// The backing delegate is static, so every instance of this facade shares the same
        /// subscribers, and any instance that raises the event reaches all of them.
        /// </summary>
        private static event EventHandler<PaymentDigitalizationEventArgs> DigitalCardStatusChangedLocal;
        public event EventHandler<PaymentDigitalizationEventArgs> DigitalCardStatusChanged
        {
            add
            {
                DigitalCardStatusChangedLocal += value;
                // Both add and remove re-evaluate the subscriber count, so the wallet callback is
                // registered while anyone listens and unregistered when the last subscriber
                // leaves.
                RegisterForCallback();
            }

            remove
            {
                DigitalCardStatusChangedLocal -= value;
                RegisterForCallback();
            }
        }

        public ContactLessPayment ServiceType => ContactLessPayment.GooglePay;
        /// <summary>
        /// The first read runs the platform checks; later reads return the stored result.
        /// </summary>
        public bool IsDeviceCompatible => _isDeviceCompatible ?? CheckDeviceCompatible();

        /// <summary>
        /// Null when there is no current activity or when it is not an ActivityBase; callers that
        /// need an activity return early or throw in that case.
        /// </summary>
        private ActivityBase CurrentActivity => CrossCurrentActivity.Current?.Activity as ActivityBase;

        public async Task NavigateToPaymentAsync(string cardRef, CancellationToken cancellationToken)
        {
            analyticsService.TrackEvent(AnalyticsStrings.NavigateToGoogleWallet(cardRef));
            // The card reference is tracked before the lookup, so the analytics event is recorded
            // even when no card matches and the method throws.
            UserCard card = await cardRepository.GetUserCardByCardReferenceAsync(cardRef);

            if (card == null)
            {
                throw new ArgumentNullException(nameof(card));
            }

            try
            {
                analyticsService.TrackEvent(AnalyticsStrings.ClickWalletButton(
                    card.Csn, Enum.GetName(typeof(PaymentButtonType), PaymentButtonType.AddToWallet)));
                // A null token from provisioning surfaces as a GeneralPaymentException with the
                // user-cancelled code, which the second catch below tracks and does not rethrow.
                await NavigateToPaymentInternalAsync(card, cancellationToken)
                    .ConfigureAwait(true);
            }
            catch (GeneralPaymentException ex) when (ex.ErrorCode == 15005) // Could not finish Tap and Pay
            {
                // Usually because backend couldn't finish digitalization (role or certificate issues)
                // and backup token is showing
                // No callback to refresh is invoked (in android), so wallet token needs to be refreshed (by user)
                ex.RequestUserAction = RequestUserActions.ShowWalletCardsIncorrect;
                // The same exception is rethrown with RequestUserAction set, so callers can see
                // that the user has to act.
                throw;
            }
            catch (GeneralPaymentException ex) when (ex.ErrorCode == (int)GeneralPaymentErrorMessage.WalletVcnUserCancelledProvisioning)
            {
                // A user cancel ends the method normally: the wallet flow is left without an error
                // reaching the caller.
                analyticsService.TrackEvent(AnalyticsStrings.WalletGPayDigitalizationCanceled);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the first known status among the card's DigitalizationDetails tokens. If no
        /// detail token is known, it falls back to the token stored in the cache. If that is also
        /// NotDigitalized, the cached entry is removed and listeners get NotDigitalized.
        /// </summary>
        public async Task<DigitalCardStatus> GetDigitalCardStatusAsync(UserCard card, CancellationToken cancellationToken)
        {
            // This also covers a null card. GetDigitalStatusForSqlTokenAsync returns NotDigitalized for
            // null, and that leads to RemoveCardIfExistsFromDbAsync, which dereferences card.Csn.
            if ((card?.DigitalizationDetails?.Count ?? 0) == 0)
            {
                // No detail tokens to check, so only the cached token decides. A
                // non-NotDigitalized status from it is returned as is.
                var digitalCardStatus = await GetDigitalStatusForSqlTokenAsync(card, cancellationToken).ConfigureAwait(false);

                if (digitalCardStatus != DigitalCardStatus.NotDigitalized)
                {
                    return digitalCardStatus;
                }

                await RemoveCardIfExistsFromDbAsync(card, cancellationToken).ConfigureAwait(false);
                return DigitalCardStatus.NotDigitalized;
            }

            // Cards with 1 or more GPay tokens - We get the first not deleted
            foreach (var cardDigitalizationDetail in card.DigitalizationDetails)
            {
                // Example: details [A, B], where A reports NotDigitalized and B reports Active. A
                // is skipped and Active is returned for B, so later details are not queried.
                var digitalCardStatus = await InternalGetDigitalCardStatusAsync(card, cardDigitalizationDetail, cancellationToken).ConfigureAwait(false);

                if (digitalCardStatus != DigitalCardStatus.NotDigitalized)
                {
                    return digitalCardStatus;
                }
            }

            // Every detail token reported NotDigitalized, so the cached token is checked as the
            // last source before the card is treated as gone from the wallet.
            var sqlTokenStatus = await GetDigitalStatusForSqlTokenAsync(card, cancellationToken).ConfigureAwait(false);

            if (sqlTokenStatus != DigitalCardStatus.NotDigitalized)
            {
                return sqlTokenStatus;
            }

            await RemoveCardIfExistsFromDbAsync(card, cancellationToken).ConfigureAwait(false);

            return DigitalCardStatus.NotDigitalized;
        }

        public async Task<bool> IsDefaultCardAsync(string cardReference, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(cardReference))
            {
                throw new ArgumentNullException(nameof(cardReference));
            }

            // The lookup uses the cache entry, not the card itself, because only the cache holds
            // the TokenizedCardId the wallet knows.
            var googleDigitalizedCard = await couchbaseWalletCardRepository
                .GetWalletCardByReferenceAsync(ServiceType, cardReference, cancellationToken).ConfigureAwait(false);

            cancellationToken.ThrowIfCancellationRequested();

            if (googleDigitalizedCard == null)
            {
                // A card with no cache entry is reported as not default, and the tap-and-pay
                // service is not called.
                return false;
            }

            var isDefaultCard = await tapAndPayService.IsDefaultPaymentCardAsync(
                googleDigitalizedCard.TokenizedCardId, cancellationToken).ConfigureAwait(false);
            await couchbaseWalletCardRepository.SetDefaultWalletCardAsync(ServiceType, cardReference, cancellationToken);
            return isDefaultCard;
        }

        public async Task SetAsDefaultCardAsync(string cardRef, bool isDefault, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(cardRef))
            {
                throw new ArgumentNullException(nameof(cardRef));
            }

            if (!isDefault)
            {
                // Only true is accepted: this facade can make a card the default but cannot clear
                // that flag.
                throw new ArgumentException("Default can't be false", nameof(isDefault));
            }

            var googleDigitalizedCard = await couchbaseWalletCardRepository.GetWalletCardByReferenceAsync(ServiceType, cardRef, cancellationToken)
                                                                           .ConfigureAwait(true);

            cancellationToken.ThrowIfCancellationRequested();

            if (googleDigitalizedCard == null)
            {
                // A reference with no cache entry, or no current activity to host the wallet UI,
                // returns without doing anything or raising an error.
                return;
            }

            var activity = CurrentActivity;

            if (activity == null)
            {
                return;
            }

            var changed = await tapAndPayService.SetAsDefaultCardAsync(activity, googleDigitalizedCard.TokenizedCardId, cancellationToken);

            cancellationToken.ThrowIfCancellationRequested();

            if (changed)
            {
                // Listeners get the status stored in the cache with isDefault true. They are
                // notified only when the wallet reports that the default actually changed.
                InvokeChangesListeners(cardRef, (DigitalCardStatus)googleDigitalizedCard.CardStatus, true);
            }
        }

        public async Task DeleteCardAsync(string cardReference, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(cardReference))
            {
                throw new ArgumentNullException(nameof(cardReference));
            }

            var cacheWalletCardEntity = await couchbaseWalletCardRepository.GetWalletCardByReferenceAsync(ServiceType, cardReference, cancellationToken).ConfigureAwait(true);

            cancellationToken.ThrowIfCancellationRequested();

            if (cacheWalletCardEntity == null)
            {
                return;
            }

            var activity = CurrentActivity;

            if (activity == null)
            {
                return;
            }

            var deletionStatus = await tapAndPayService.DeletePaymentCardAsync(activity, cacheWalletCardEntity.TokenizedCardId, cancellationToken).ConfigureAwait(true);

            cancellationToken.ThrowIfCancellationRequested();

            // The cache entry is removed only when the wallet confirms a completed deletion, so
            // any other deletion status leaves the entry, and the card still shows as digitalized
            // in the cache.
            if (deletionStatus == DigitalizationDeletionStatus.Completed)
            {
                await couchbaseWalletCardRepository.DeleteWalletCardByReferenceAsync(ServiceType, cardReference, cancellationToken).ConfigureAwait(true);
            }
        }

        public async Task<PaymentCardVisual> GetPaymentCardVisualAsync(UserCard card, CancellationToken cancellationToken)
        {
            if (card == null)
            {
                throw new ArgumentNullException(nameof(card));
            }

            // An empty visual is returned for unsupported cards or when the Google API is not
            // connected, so no Google Pay button, splash screen or logo is shown in those cases.
            var visual = new PaymentCardVisual();

            if (!IsCardSupport(card))
            {
                return visual;
            }

            if (!tapAndPayService.IsGoogleApiConnected())
            {
                return visual;
            }

            // Example: an Issued, supported card on a connected API gets AddToWallet and
            // ProviderLogo true, and Splashscreen is true unless the cache holds an entry for it
            // with a nonzero CardStatus.
            visual.PaymentButton = card.Status == UserCardStatus.Issued || card.Status == UserCardStatus.StockPending || card.Status == UserCardStatus.ReplacePending
                ? PaymentButtonType.AddToWallet
                : PaymentButtonType.None;

            visual.Splashscreen = await ShouldShowSplashScreenAsync(card, cancellationToken);
            visual.ProviderLogo = true;
            return visual;
        }

        public string ObtainPrimaryAccountIdentifier(UserCard card)
        {
            // This implementation throws for every card.
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            CancelTokenSource();
        }

        public Task WhenUserLoginAsync(CancellationToken cancellationToken)
        {
            // Login triggers a full resync of all user cards against the wallet, which can raise
            // status events and remove stale cache entries.
            return SyncDigitalizedCardWithGooglePay(cancellationToken);
        }

        public Task WhenUserLogoutAsync(CancellationToken cancellationToken)
        {
            // Logout does nothing here; the cache and the callback registration are left
            // unchanged.
            return Task.CompletedTask;
        }

        private async Task<bool> ShouldShowSplashScreenAsync(UserCard card, CancellationToken cancellationToken)
        {
            if (card == null)
            {
                throw new ArgumentNullException(nameof(card));
            }

            // Only Issued cards can show the splash screen. StockPending and ReplacePending cards
            // may still get the AddToWallet button without it.
            if (card.Status != UserCardStatus.Issued)
            {
                return false;
            }

            var googleDigitalizedCard = await couchbaseWalletCardRepository
                .GetWalletCardByReferenceAsync(ServiceType, card.Csn, cancellationToken);

            // A cache entry whose CardStatus is nonzero hides the splash screen, and a missing
            // entry or a zero status shows it. NavigateToPaymentInternalAsync applies the same
            // test before it provisions.
            if (googleDigitalizedCard != null && googleDigitalizedCard.CardStatus != 0)
            {
                return false;
            }

            return true;
        }

        private bool CheckDeviceCompatible()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                _isDeviceCompatible = false;
                return false;
            }

            var context = Application.Context;

            // A null PackageManager counts as missing the host card emulation feature.
            var hasNfcFeature = context.PackageManager?.HasSystemFeature(PackageManager.FeatureNfcHostCardEmulation) ?? false;

            // NFC is not available
            if (!hasNfcFeature)
            {
                _isDeviceCompatible = false;
                return false;
            }

            var tapAndPayClient = TapAndPay.GetClient(context);

            if (tapAndPayClient == null)
            {
                _isDeviceCompatible = false;
                return false;
            }

            // The client is created only to prove that the tap-and-pay API can be reached on this
            // device; it is disposed at once because no call is made on it.
            tapAndPayClient.Dispose();
            _isDeviceCompatible = true;

            return true;
        }


        private void InvokeChangesListeners(string cardReference, DigitalCardStatus digitalCardStatus, bool isDefault)
        {
            // The event is raised on the UI thread of the current activity, and nothing is raised
            // if there is no activity. Every event reports digitalization status Completed,
            // whatever the card status.
            CurrentActivity?.RunOnUiThread(() =>
                    DigitalCardStatusChangedLocal?.Invoke(this, new PaymentDigitalizationEventArgs(cardReference, digitalCardStatus, isDefault, CardDigitalizationStatus.Completed)));
        }


        private void ChangesCallback()
        {
            // Cancelling the previous source makes a run still waiting in Task.Delay throw, so
            // only the newest callback continues to the resync.
            CancelTokenSource();

            _ctsChangesCallbackTaskHandler = new CancellationTokenSource(TimeSpan.FromSeconds(ChangesCallbackTimeout));
            // The run is not awaited. Its exceptions, including cancellation by a newer callback
            // or by the 60 s timeout, go to the IErrorHandler resolved from SimpleIoc.
            TaskUtilities.FireAndForgetSafeAsync(ChangesCallbackAsync(_ctsChangesCallbackTaskHandler.Token), SimpleIoc.Default.GetInstance<IErrorHandler>());
        }

        private async Task ChangesCallbackAsync(CancellationToken cancellationToken)
        {
            await Task.Delay(ChangesCallbackDelayMs, cancellationToken);

            cancellationToken.ThrowIfCancellationRequested();
            analyticsService.TrackEvent(AnalyticsStrings.WalletChangesInTheWallet);

            // Each card goes through GetDigitalCardStatusAsync only for its side effects: updating
            // the cache, removing stale entries and notifying listeners. The returned statuses are
            // discarded.
            var cards = await cardRepository.GetUserCards(true).ConfigureAwait(false);

            cancellationToken.ThrowIfCancellationRequested();

            foreach (var card in cards.Data)
            {
                await GetDigitalCardStatusAsync(card, cancellationToken).ConfigureAwait(false);
            }

            // Finishing normally releases the token source, so a later Dispose has nothing pending
            // to cancel. A source that belongs to a newer run is left alone.
            var cts = _ctsChangesCallbackTaskHandler;
            if (cts != null && cts.Token == cancellationToken
                && Interlocked.CompareExchange(ref _ctsChangesCallbackTaskHandler, null, cts) == cts)
            {
                cts.TryCancel();
                cts.TryDispose();
            }
        }

        private void RegisterForCallback()
        {
            // Counts the subscribers left after the change that was just made to the event.
            var numberOfDelegates = DigitalCardStatusChangedLocal?.GetInvocationList().Length ?? 0;

            if (numberOfDelegates > 0)
            {
                // The service is told about this instance's ChangesCallback on every add while any
                // subscriber exists, and it is unregistered only when the count reaches zero.
                tapAndPayService.RegisterForChanges(ChangesCallback);
                return;
            }

            tapAndPayService.UnRegisterForChanges();
        }

        private async Task NavigateToPaymentInternalAsync(UserCard card, CancellationToken cancellationToken)
        {
            var activity = CurrentActivity;

            if (activity == null)
            {
                throw new ApplicationException("Application not initialized, Activity not found");
            }

            if (card == null)
            {
                throw new ArgumentNullException(nameof(card));
            }

            if (string.IsNullOrWhiteSpace(card.Csn))
            {
                throw new ArgumentNullException(nameof(card.Csn));
            }

            var existGoogleDigitalizedCard = await couchbaseWalletCardRepository
                .GetWalletCardByReferenceAsync(ServiceType, card.Csn, cancellationToken)
                .ConfigureAwait(true);

            // A cache entry with a nonzero CardStatus means the card is already in the wallet, so
            // provisioning is skipped without an error.
            if (existGoogleDigitalizedCard != null && existGoogleDigitalizedCard.CardStatus != 0)
            {
                return;
            }

            // These four calls start at once and run concurrently: the card fetch, the profile
            // fetch, the backend digitalization request and the wallet id lookup. A failure in any
            // of them surfaces from WhenAll.
            var currentUserCard = cardRepository.GetCardByCardReferenceAsync(card.Csn);
            var userProfile = userRepository.GetProfileAsync();
            var digitalizationRequest = new CardDigitalization { Wallet = ServiceType };
            var digitalizeCardResponse = cardRepository.DigitalizeCard(card.Csn, digitalizationRequest);
            var walletId = tapAndPayService.CreateOrGetWalletIdAsync(activity, cancellationToken);

            await Task.WhenAll(currentUserCard, userProfile, digitalizeCardResponse, walletId).ConfigureAwait(true);

            cancellationToken.ThrowIfCancellationRequested();
            // The tasks have all finished at this point, so these awaits only unwrap their
            // results.
            var userCard = await currentUserCard;

            ResponseContainer<UserProfile> userProfileResult = await userProfile;
            var cardDigitalizationData = await digitalizeCardResponse;
            var googlePayWalletId = await walletId;

            // An empty wallet id is reported as a temporary Google Pay outage, before any of the
            // other results are checked.
            if (string.IsNullOrWhiteSpace(googlePayWalletId))
            {
                throw new GeneralPaymentException(ServiceType, "Google pay is not available", true)
                {
                    ErrorMessage = GeneralPaymentErrorMessage.GooglePayUnavailableTemporarilyAtTheMoment,
                };
            }

            if (userCard == null)
            {
                throw new ArgumentNullException(nameof(UserCard));
            }

            if (cardDigitalizationData == null)
            {
                throw new ArgumentNullException(nameof(cardDigitalizationData));
            }

            if (userProfileResult == null)
            {
                throw new ArgumentNullException(nameof(userProfile));
            }

            // With a null DigitalizationDetails list the lifted comparison is false, so cards
            // without detail tokens never hit the limit.
            if (card.DigitalizationDetails?.Count >= WalletAppConstants.MaxNumberOfDigitalizationTokens)
            {
                throw new GeneralPaymentException(ContactLessPayment.GooglePay, "MaxNumberOfDigitalizations", false)
                {
                    ErrorMessage = GeneralPaymentErrorMessage.MaxNumberOfDigitalizations,
                };
            }

            var tokenized = await tapAndPayService.StartTapAndPayAsync(
                activity,
                userCard,
                userProfileResult.Data,
                cardDigitalizationData.Data?.EncryptedPassData,
                3,
                3).ConfigureAwait(true);

            // This error code is the one NavigateToPaymentAsync catches and handles as a user
            // cancel.
            if (tokenized == null)
            {
                throw new GeneralPaymentException(ServiceType, "Invalid token result", true)
                {
                    ErrorCode = (int)GeneralPaymentErrorMessage.WalletVcnUserCancelledProvisioning,
                };
            }
            // The returned token id fills both DigitalCardId and TokenizedCardId. Later lookups
            // read DigitalCardId for status and TokenizedCardId for default or delete calls.
            var googleDigitalizedCard = new WalletCard
            {
                CardReference = card.Csn,
                DigitalCardId = tokenized,
                TokenizedCardId = tokenized,
                IsPaymentDefaultCard = false,
                DigitalizationCardStatus = CardDigitalizationStatus.Completed,
                User = userRepository.UserIdentifier,
            };

            // The entry is stored as Pending, not with the wallet's live status. A later status
            // check replaces that value when InsertWalletCardStatusIfNeededAsync reports a change.
            await couchbaseWalletCardRepository.InsertWalletCardStatusAsync(
                ServiceType,
                googleDigitalizedCard.CardReference,
                googleDigitalizedCard.DigitalCardId,
                googleDigitalizedCard.TokenizedCardId,
                (short)DigitalCardStatus.Pending,
                (int)googleDigitalizedCard.DigitalizationCardStatus,
                googleDigitalizedCard.IsPaymentDefaultCard,
                cancellationToken).ConfigureAwait(true);
        }

        private async Task<DigitalCardStatus> InternalGetDigitalCardStatusAsync(
            UserCard card, DigitalizationDetail cardDigitalizationDetail, CancellationToken cancellationToken)
        {
            var result = await tapAndPayService.GetDigitalCardStatusAsync(
                cardDigitalizationDetail.DPanId, cancellationToken).ConfigureAwait(false);

            cancellationToken.ThrowIfCancellationRequested();

            // Card has been removed or never digitalized
            if (result == DigitalCardStatus.NotDigitalized)
            {
                // A NotDigitalized token returns early and leaves the cache unchanged. The caller
                // decides whether to remove the entry once no other token is active.
                return DigitalCardStatus.NotDigitalized;
            }

            bool isDefault;
            try
            {
                isDefault = await tapAndPayService.IsDefaultPaymentCardAsync(
                    cardDigitalizationDetail.DPanId, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // A failed default lookup does not fail the status check; the token is simply
                // recorded as not default.
                isDefault = false;
                // ignored
            }

            cancellationToken.ThrowIfCancellationRequested();

            // The DPanId goes in as both the digital and the tokenized id, matching how the
            // provisioning path stores a single id in both fields.
            var cacheChange = await couchbaseWalletCardRepository.InsertWalletCardStatusIfNeededAsync(
                ServiceType,
                card.Csn,
                cardDigitalizationDetail.DPanId,
                cardDigitalizationDetail.DPanId,
                (int)result,
                isDefault,
                cancellationToken).ConfigureAwait(false);

            cancellationToken.ThrowIfCancellationRequested();

            // Listeners are notified only when the cache reports a change, so repeated resyncs
            // with unchanged status raise no events.
            if (cacheChange)
            {
                InvokeChangesListeners(card.Csn, result, isDefault);
            }

            return result;
        }

        private async Task<DigitalCardStatus> GetDigitalStatusForSqlTokenAsync(UserCard card, CancellationToken cancellationToken)
        {
            if (card == null)
            {
                return DigitalCardStatus.NotDigitalized;
            }
            var googleDigitalizedCard = await couchbaseWalletCardRepository
                .GetWalletCardByReferenceAsync(
                    ServiceType,
                    card.Csn,
                    cancellationToken).ConfigureAwait(false);

            if (googleDigitalizedCard != null)
            {

                // A one-off detail built from the cached DigitalCardId sends the cached token
                // through the same check, cache update and event path as a backend detail token.
                return await InternalGetDigitalCardStatusAsync(
                    card,
                    new DigitalizationDetail
                    {
                        DPanId = googleDigitalizedCard.DigitalCardId,
                    },
                    cancellationToken).ConfigureAwait(false);
            }
            return DigitalCardStatus.NotDigitalized;
        }

        private async Task RemoveCardIfExistsFromDbAsync(UserCard card, CancellationToken cancellationToken)
        {
            // Listeners get NotDigitalized and not-default only when an entry was actually deleted.
            var cacheChange = await couchbaseWalletCardRepository.DeleteWalletCardByReferenceIfExistsAsync(
                ServiceType,
                card.Csn,
                cancellationToken).ConfigureAwait(false);

            if (cacheChange)
            {
                InvokeChangesListeners(card.Csn, DigitalCardStatus.NotDigitalized, false);
            }
        }

        private async Task SyncDigitalizedCardWithGooglePay(CancellationToken cancellationToken)
        {
            // The same full-card loop as ChangesCallbackAsync, but without the delay, the shared
            // token source or the 60 s timeout: only the caller's token can cancel it.
            analyticsService.TrackEvent(AnalyticsStrings.WalletSyncWithExternalWallet);

            var cards = await cardRepository.GetUserCards(true).ConfigureAwait(false);

            cancellationToken.ThrowIfCancellationRequested();

            foreach (var card in cards.Data)
            {
                await GetDigitalCardStatusAsync(card, cancellationToken).ConfigureAwait(false);
            }
        }

        private bool IsCardSupport(UserCard card)
        {
            return CardHelper.IsCardSupportedForPayment(card);
        }

        private void CancelTokenSource()
        {
            // Used by both Dispose and ChangesCallback, and it clears the field so a later call
            // finds nothing left to cancel.
            _ctsChangesCallbackTaskHandler?.TryCancel();
            _ctsChangesCallbackTaskHandler?.TryDispose();
            _ctsChangesCallbackTaskHandler = null;
        }
    }
}
