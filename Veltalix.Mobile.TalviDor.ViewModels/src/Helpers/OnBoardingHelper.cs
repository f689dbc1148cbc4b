/*
 * Decides whether onboarding screens must be shown and hands them to the UI through an
 * OnBoardingMessage, and resolves the view model for a given onboarding screen. Every method pulls
 * its services from SimpleIoc.Default at call time, so nothing is kept between calls. Both request
 * methods read the manager's flags and preference keys, ask ExamineAppProvisioningState for the
 * first card that can be provisioned in-app, fetch the screen list and send the message only when
 * that list is non-empty; their bool result tells the caller whether a message went out.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Models.Helpers;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.ViewModels.Messages;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding.Base;

using GalaSoft.MvvmLight.Ioc;

namespace Veltalix.Mobile.TalviDor.ViewModels.Helpers
{
    public static class OnBoardingHelper
    {
        /// <summary>
        /// Picks the view model type by comparing Code values against the listed ScreenName entries
        /// and throws ArgumentException when none matches. The resolved type must be registered in
        /// SimpleIoc.Default and derive from OnBoardingViewModelBase for the cast to succeed.
        /// </summary>
        public static OnBoardingViewModelBase GetOnBoardingViewModel(this ScreenName screenName)
        {
            if (screenName == null)
            {
                throw new ArgumentNullException(nameof(screenName));
            }

            var value = screenName
                .Match()
                .With(x => x.Code == ScreenName.OnBoardingInappprovIos.Code, x => typeof(OnBoardingIosInappprovViewModel))
                .With(x => x.Code == ScreenName.OnBoardingInappprovDroid.Code, x => typeof(OnBoardingAndroidInappprovViewModel))
                .With(x => x.Code == ScreenName.OnBoardingIosPhoneLocationDisabled.Code, x => typeof(OnBoardingIosPhoneLocationDisabledViewModel))
                .With(x => x.Code == ScreenName.OnBoardingAndroidPhoneLocationDisabled.Code, x => typeof(OnBoardingAndroidPhoneLocationDisabledViewModel))
                .With(x => x.Code == ScreenName.OnBoardingAppLocationDisabled.Code, x => typeof(OnBoardingAppLocationDisabledViewModel))
                .With(x => x.Code == ScreenName.OnBoardingHomeStep2TR.Code, x => typeof(OnBoardingStep2TRViewModel))
                .With(x => x.Code == ScreenName.OnBoardingHomeStep3TR.Code, x => typeof(OnBoardingStep3TRViewModel))
                .Else(x => throw new ArgumentException($"No value match with screenName {screenName.Label}"))
                .Do();

            return (OnBoardingViewModelBase)SimpleIoc.Default.GetInstance(value);
        }

        /// <summary>
        /// True once HasToShowInAppAsync returns false.
        /// </summary>
        public static async Task<bool> WasInAppOnBoardingSplashScreenShown()
        {
            var onBoardingManager = SimpleIoc.Default.GetInstance<IOnBoardingManager>();
            return await onBoardingManager.HasToShowInAppAsync() == false;
        }

        /// <summary>
        /// Handles only the in-app part. Both preference keys are read up front even when nothing
        /// is shown, and the message marks the general onboarding as not to be shown.
        /// </summary>
        public static async Task<bool> RequestInAppOnBoardingAsync()
        {
            var onBoardingManager = SimpleIoc.Default.GetInstance<IOnBoardingManager>();

            var inAppCsnToAddToWallet = string.Empty;
            var isInAppProvisioningAvailable = false;
            var hasToShowInApp = await onBoardingManager.HasToShowInAppAsync();
            var generalOnBoardingKey = await onBoardingManager.GetShowGeneralPreferencesKeyAsync();
            var inAppOnBoardingKey = await onBoardingManager.GetShowInAppPreferencesKeyAsync();

            if (hasToShowInApp)
            {
                (isInAppProvisioningAvailable, inAppCsnToAddToWallet) = await ExamineAppProvisioningState();

                // True is passed for both location arguments and false for the general flag, where
                // RequestOnBoardingAsync passes the device's actual location state, permission and
                // general flag.
                var onBoardingScreens = await onBoardingManager.GetOnBoardingScreens(true, true, isInAppProvisioningAvailable, false, hasToShowInApp);
                if (onBoardingScreens.Count == 0)
                {
                    return false;
                }

                // Inside this branch hasToShowInApp is true, so the in-app preference value equals
                // isInAppProvisioningAvailable; the CSN stays empty when no card qualified.
                OnBoardingMessage
                    .SetPreferenceValues(
                        false,
                        generalOnBoardingKey,
                        hasToShowInApp && isInAppProvisioningAvailable,
                        inAppOnBoardingKey,
                        inAppCsnToAddToWallet)
                    .SetScreens(onBoardingScreens)
                    .Send();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Covers general and in-app onboarding together and returns false without touching cards
        /// or location when neither is pending.
        /// </summary>
        public static async Task<bool> RequestOnBoardingAsync()
        {
            var onBoardingManager = SimpleIoc.Default.GetInstance<IOnBoardingManager>();
            var locationService = SimpleIoc.Default.GetInstance<ILocationService>();

            var inAppCsnToAddToWallet = string.Empty;
            var isInAppProvisioningAvailable = false;
            var hasToShowGeneral = await onBoardingManager.HasToShowGeneralAsync();
            var hasToShowInApp = await onBoardingManager.HasToShowInAppAsync();
            var generalOnBoardingKey = await onBoardingManager.GetShowGeneralPreferencesKeyAsync();
            var inAppOnBoardingKey = await onBoardingManager.GetShowInAppPreferencesKeyAsync();

            if (hasToShowGeneral || hasToShowInApp)
            {
                (isInAppProvisioningAvailable, inAppCsnToAddToWallet) = await ExamineAppProvisioningState();

                var deviceLocationEnabled = locationService.IsLocationEnabledOnTheDevice();
                // Location counts as authorized only for LocationState.Active; any other
                // permission state is passed on as false.
                var isLocationAuthorized = await locationService.GetLocationPermissionState() == LocationState.Active;

                var onBoardingScreens = await onBoardingManager.GetOnBoardingScreens(deviceLocationEnabled, isLocationAuthorized, isInAppProvisioningAvailable, hasToShowGeneral, hasToShowInApp);
                if (onBoardingScreens.Count == 0)
                {
                    return false;
                }

                // The in-app flag is true only when in-app onboarding is pending and a card
                // qualified, so a pending in-app onboarding with no eligible card is sent as
                // false.
                OnBoardingMessage
                    .SetPreferenceValues(
                        hasToShowGeneral,
                        generalOnBoardingKey,
                        hasToShowInApp && isInAppProvisioningAvailable,
                        inAppOnBoardingKey,
                        inAppCsnToAddToWallet)
                    .SetScreens(onBoardingScreens)
                    .Send();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false and an empty CSN when the card list fails to load or no card qualifies.
        /// Otherwise the first qualifying card in list order wins and the loop stops. The payment
        /// facade is queried card by card, one await at a time.
        /// </summary>
        private static async Task<(bool isInAppProvisioningAvailable, string inAppCsnToAddToWallet)> ExamineAppProvisioningState()
        {
            var isInAppProvisioningAvailable = false;
            var inAppCsnToAddToWallet = string.Empty;

            var cardRepository = SimpleIoc.Default.GetInstance<CardRepository>();
            var paymentFacade = SimpleIoc.Default.GetInstance<IPaymentFacade>();

            var cardsResponse = await cardRepository.GetUserCards(true);
            if (cardsResponse.HasError)
            {
                return (isInAppProvisioningAvailable, inAppCsnToAddToWallet);
            }

            foreach (var card in cardsResponse.Data)
            {
                // Null cards and cards whose CSN CardHelper rejects for payment are skipped
                // without any facade call.
                if (card != null && CardHelper.IsCsnSupportedForPayment(card.Csn))
                {
                    var paymentCardVisual = await paymentFacade.GetPaymentCardVisualAsync(card, CancellationToken.None);
                    // A missing visual or a None button rules the card out.
                    if (paymentCardVisual != null && paymentCardVisual.PaymentButton != PaymentButtonType.None)
                    {
                        // For AddToWallet, the card qualifies only if its digital status is
                        // NotDigitalized; any other status moves the search on to the next card.
                        if (paymentCardVisual.PaymentButton == PaymentButtonType.AddToWallet)
                        {
                            var status = await paymentFacade.GetDigitalCardStatusAsync(card, CancellationToken.None);
                            if (status != DigitalCardStatus.NotDigitalized)
                            {
                                continue;
                            }
                            else
                            {
                                isInAppProvisioningAvailable = true;
                                inAppCsnToAddToWallet = card.Csn;
                                break;
                            }
                        }
                        else if (paymentCardVisual.PaymentButton != PaymentButtonType.ProlongPeriod &&
                                 paymentCardVisual.PaymentButton != PaymentButtonType.CardReordered)
                        {
                            // Any other button except ProlongPeriod and CardReordered qualifies
                            // the card at once, without the digital status check.
                            isInAppProvisioningAvailable = true;
                            inAppCsnToAddToWallet = card.Csn;
                            break;
                        }
                    }
                }
            }

            return (isInAppProvisioningAvailable, inAppCsnToAddToWallet);
        }
    }
}
