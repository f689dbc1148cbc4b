/*
 * Turns a ScreenName into the interstitial view model that should be shown for it. The mapping is
 * a fixed chain of Code comparisons ending in an Else that throws, and the chosen type is then
 * looked up in the global SimpleIoc container. The container is the only state involved: every
 * mapped type has to be registered before the first call, or the lookup fails at run time.
 */
using System;

using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base;

using GalaSoft.MvvmLight.Ioc;

namespace Veltalix.Mobile.TalviDor.ViewModels.Helpers
{
    /// <summary>
    /// Holds no state of its own; its extension method is the single place that links screens to
    /// interstitial view models.
    /// </summary>
    public static class InterstitialHelper
    {
        /// <summary>
        /// Maps a screen to its interstitial view model type and resolves that type from the
        /// SimpleIoc container, so each type must be registered there.
        /// </summary>
        public static InterstitialViewModelBase GetIntersitialViewModel(this ScreenName screenName)
        {
            // Guards the later read of screenName.Code, which would otherwise fail with a
            // NullReferenceException instead of naming the argument.
            if (screenName == null)
            {
                // Null is rejected before matching, so the Else branch only ever sees a real
                // screen whose Code is not in the chain.
                throw new ArgumentNullException(nameof(screenName));
            }

            // Matching is by Code, not by instance. Both LoginError and ServiceError resolve to
            // the same no-service view model.
            var value = screenName.Code
                .Match()
                .With<Type>(x => x == ScreenName.Home.Code, x => typeof(InterstitialLeaveAppForWebStore))
                .With(x => x == ScreenName.TotalBalance.Code, x => typeof(InterstitialCardBalanceViewModel))
                .With(x => x == ScreenName.DayBalance.Code, x => typeof(InterstitialDayBalanceViewModel))
                .With(x => x == ScreenName.Preferences.Code, x => typeof(InterstitialNotificationsDisabled))
                .With(x => x == ScreenName.LoginIssueResetPasswordStep2.Code, x => typeof(InterstitialEmailNotRecievedViewModel))
                .With(x => x == ScreenName.ActivatingCard.Code, x => typeof(InterstitialCardActivatingViewModel))
                .With(x => x == ScreenName.InputData.Code, x => typeof(InterstitialInputDataViewModel))
                .With(x => x == ScreenName.ErrorSessionExpired.Code, x => typeof(InterstitialSessionExpiredViewModel))
                .With(x => x == ScreenName.ServiceError.Code, x => typeof(InterstitialServiceNoServiceViewModel))
                .With(x => x == ScreenName.UnknownError.Code, x => typeof(InterstitialUnknownErrorViewModel))
                .With(x => x == ScreenName.LoginError.Code, x => typeof(InterstitialServiceNoServiceViewModel))
                .With(x => x == ScreenName.LowNetwork.Code, x => typeof(InterstitialServiceLowNetworkViewModel))
                .With(x => x == ScreenName.NetworkError.Code, x => typeof(InterstitialServiceLowNetworkViewModel))
                .With(x => x == ScreenName.ForceUpdate.Code, x => typeof(InterstitialErrorForceUpdateViewModel))
                .With(x => x == ScreenName.MaxNrOfDigitalizationsError.Code, x => typeof(InterstitialErrorMaxNrOfDigitalizationsViewModel))
                .With(x => x == ScreenName.RootJailbreakWarning.Code, x => typeof(InterstitialRootJailbreakWarningViewModel))
                .With(x => x == ScreenName.ProlongDecisionPrompt.Code, x => typeof(InterstitialProlongDecisionViewModel))
                .With(x => x == ScreenName.ProlongDecisionSuccess.Code, x => typeof(InterstitialProlongSuccessViewModel))
                .Else(x => throw new ArgumentException($"No value match with screenName {screenName.Label}"))
                .Do();

            // The direct cast throws InvalidCastException if the instance the container returns is
            // not an InterstitialViewModelBase. For example, NetworkError and LowNetwork both map
            // to InterstitialServiceLowNetworkViewModel, so both screens resolve to the same
            // registered type.
            return (InterstitialViewModelBase)SimpleIoc.Default.GetInstance(value);
        }
    }
}
