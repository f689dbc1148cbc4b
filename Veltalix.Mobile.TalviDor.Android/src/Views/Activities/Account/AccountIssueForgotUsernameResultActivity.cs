/*
 * Shows the confirmation after a username request: the email held by the view model, titles, and a
 * continue button. It uses the same view model type as the input screen. Continue executes
 * NextStepReverseCommand, and that command's Executed event finishes this activity. That handler
 * is managed apart from SubscribeToEvents: it is attached in OnCreate and again in OnResume, and
 * removed in Cleanup. Each attach first detaches, so the handler stays attached once.
 */
using System;
using Android.App;
using Android.Content.PM;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Account
{
    [Activity(Label = nameof(AccountIssueForgotUsernameResultActivity),
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class AccountIssueForgotUsernameResultActivity : ActivityBase<AccountIssueForgotUsernameInitViewModel>
    {
        private CustomTextView _screenTitleTextView;
        private CustomTextView _resultTitleTextView;
        private CustomTextView _resultDescriptionTextView;
        private CustomTextView _emailTextView;
        private CustomButton _continueButton;

        protected override int ActivityLayoutId => Resource.Layout.activity_account_issue_forgot_username_result;

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The handler is attached before the views are looked up, and it does nothing when
            // ViewModel is null.
            SubscribeToViewModelEvents();

            FindControls();
            SetupControls();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Attaching again on resume cannot duplicate the handler, because
            // SubscribeToViewModelEvents detaches first.
            SubscribeToViewModelEvents();
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            if (_continueButton != null)
            {
                _continueButton.Click += ContinueButtonOnClick;
            }
        }

        protected override void UnsubscribeFromEvents()
        {
            // Here the base call comes first, unlike in the input screen's UnsubscribeFromEvents.
            base.UnsubscribeFromEvents();

            if (_continueButton != null)
            {
                _continueButton.Click -= ContinueButtonOnClick;
            }
        }

        protected override void Cleanup()
        {
            base.Cleanup();

            // Cleanup is where the view model handler is detached; UnsubscribeFromEvents leaves it
            // attached.
            UnsubscribeToViewModelEvents();
        }

        private void SubscribeToViewModelEvents()
        {
            if (ViewModel == null)
            {
                return;
            }

            // Removing a delegate that is not attached does nothing, so detaching first leaves
            // exactly one handler after any number of calls.
            UnsubscribeToViewModelEvents();

            ViewModel.NextStepReverseCommand.Executed += NextStepReverseCommandOnExecuted;
        }

        private void UnsubscribeToViewModelEvents()
        {
            if (ViewModel == null)
            {
                return;
            }

            ViewModel.NextStepReverseCommand.Executed -= NextStepReverseCommandOnExecuted;
        }


        private void NextStepReverseCommandOnExecuted(object sender, System.EventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// Always call this once at the beginning of OnCreate
        /// </summary>
        void FindControls()
        {
            _screenTitleTextView = FindViewById<CustomTextView>(Resource.Id.HeaderTitleTextView);
            _resultTitleTextView = FindViewById<CustomTextView>(Resource.Id.ForgotUsernameResultTitleTextView);
            _resultDescriptionTextView = FindViewById<CustomTextView>(Resource.Id.ForgotUsernameResultDescriptionTextView);
            _emailTextView = FindViewById<CustomTextView>(Resource.Id.ForgotUsernameResultEmailTextView);
            _continueButton = FindViewById<CustomButton>(Resource.Id.ForgotUsernameResultContinueCustomButton);
        }

        void SetupControls()
        {
            if (_screenTitleTextView != null)
            {
                _screenTitleTextView.Text = Strings.FU_TitleView;
            }

            if (_resultTitleTextView != null)
            {
                _resultTitleTextView.Text = Strings.EmailAddressKey;
            }

            if (_resultDescriptionTextView != null)
            {
                _resultDescriptionTextView.Text = Strings.FU_Result_Desc;
            }

            if (_emailTextView != null)
            {
                // The email is read once at setup, so later changes to Email do not update the
                // text; with no view model the text is null.
                _emailTextView.Text = ViewModel?.Email;
            }

            if (_continueButton != null)
            {
                _continueButton.Text = Strings.BackToHome_Button;
            }
        }

        private void ContinueButtonOnClick(object sender, System.EventArgs e)
        {
            // Executing the command raises its Executed event, which reaches
            // NextStepReverseCommandOnExecuted and finishes this screen.
            ViewModel.NextStepReverseCommand.Execute();
        }
    }
}
