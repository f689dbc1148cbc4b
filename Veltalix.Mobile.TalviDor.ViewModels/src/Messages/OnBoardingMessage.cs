/*
 * Builds an onboarding message through a chain of calls and publishes it on the default MVVM Light
 * messenger. The private constructor means each chain starts from SetPreferenceValues, which sets
 * the general and in-app preference fields and leaves OnBoardings null. SetScreens and SetScreen
 * each return a new message through With, which copies every field and replaces only the values
 * given. Only InAppCsnToAddToWallet can be changed after a message is built. Send publishes the
 * instance it is called on, and earlier instances in the chain are left unchanged, so call it on
 * the last result.
 */
namespace Veltalix.Mobile.TalviDor.ViewModels.Messages
{
    using System;
    using System.Collections.Generic;
    using Veltalix.Mobile.TalviDor.Models.Enums;

    public class OnBoardingMessage
    {
        public List<ScreenName> OnBoardings { get; private set; }

        public string GeneralPreferenceValue { get; private set; }

        public string InAppPreferenceValue { get; private set; }

        public bool ShowGeneral { get; private set; }

        public bool ShowInApp { get; private set; }

        /// <summary>
        /// This is the only property with a public setter, so unlike the others it can change after
        /// the message is built.
        /// </summary>
        public string InAppCsnToAddToWallet { get; set; }

        /// <summary>
        /// Copies this message into a new one, where each non-null argument replaces the matching
        /// value and a null argument keeps the current one. With therefore can never clear a field
        /// to null or reset a flag. A list given here is stored by reference.
        /// </summary>
        private OnBoardingMessage With(
            bool? showGeneral = null,
            string generalPreferenceValue = null,
            bool? showInApp = null,
            string inAppPreferenceValue = null,
            List<ScreenName> screenNames = null,
            string inAppCsnToAddToWallet = null)
        {
            return new OnBoardingMessage()
            {
                ShowGeneral = showGeneral ?? ShowGeneral,
                GeneralPreferenceValue = generalPreferenceValue ?? GeneralPreferenceValue,
                ShowInApp = showInApp ?? ShowInApp,
                InAppPreferenceValue = inAppPreferenceValue ?? InAppPreferenceValue,
                OnBoardings = screenNames ?? OnBoardings,
                InAppCsnToAddToWallet = inAppCsnToAddToWallet ?? InAppCsnToAddToWallet
            };
        }

        /// <summary>
        /// Starts a chain by setting the five values directly, so nulls passed here are stored as
        /// given. OnBoardings stays null until SetScreens or SetScreen runs.
        /// </summary>
        public static OnBoardingMessage SetPreferenceValues(
            bool showGeneral,
            string generalPreferenceValue,
            bool showInApp,
            string inAppPreferenceValue,
            string inAppCsnToAddToWallet)
        {
            return new OnBoardingMessage()
            {
                ShowGeneral = showGeneral,
                GeneralPreferenceValue = generalPreferenceValue,
                ShowInApp = showInApp,
                InAppPreferenceValue = inAppPreferenceValue,
                InAppCsnToAddToWallet = inAppCsnToAddToWallet
            };
        }

        public OnBoardingMessage SetScreens(List<ScreenName> screenNames)
        {
            // A null list is rejected because With would read null as "keep the current list" and
            // silently return an unchanged copy.
            if (screenNames == null)
            {
                throw new ArgumentNullException(nameof(screenNames));
            }

            // The caller's list is stored as it is, so later changes to that list show up in the
            // new message.
            return With(screenNames: screenNames);
        }

        public OnBoardingMessage SetScreen(ScreenName screen)
        {
            if (screen == null)
            {
                throw new ArgumentNullException(nameof(screen));
            }

            // Copies the current list, or starts an empty one when none is set, so adding a screen
            // never alters this message's list. Example: SetScreen(A) then SetScreen(B) gives [A,
            // B], while the first result still holds [A].
            var newList = new List<ScreenName>((this.OnBoardings ?? new List<ScreenName>()));
            newList.Add(screen);

            return With(screenNames: newList);
        }

        public void Send()
        {
            // Publishes this instance on the default messenger to recipients registered for
            // OnBoardingMessage.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(this);
        }

        /// <summary>
        /// Private, so instances come only from SetPreferenceValues and the copying methods.
        /// </summary>
        private OnBoardingMessage()
        {

        }
    }
}
