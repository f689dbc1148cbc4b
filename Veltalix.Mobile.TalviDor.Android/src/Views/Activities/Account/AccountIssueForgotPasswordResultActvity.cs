/*
 * Shows the outcome of the forgotten-password request. OnCreate looks up the controls and sets the
 * localized texts and the e-mail the view model received. The Continue button is hooked in
 * SubscribeToEvents, released in UnsubscribeFromEvents, and closes the screen.
 */
using Android.App;
using Android.Content.PM;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Account
{
    /// <summary>
    /// Result screen of the forgotten-password flow: shows the e-mail address the reset link was sent
    /// to; Continue closes it.
    /// </summary>
    [Activity(Label = nameof(AccountIssueForgotPasswordResultActvity),
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class AccountIssueForgotPasswordResultActvity : ActivityBase<AccountIssueForgotPasswordResultViewModel>
    {
        private CustomTextView _screenTitleTextView;
        private CustomTextView _resultTitleTextView;
        private CustomTextView _resultDescriptionTextView;
        private CustomTextView _emailTextView;
        private CustomButton _continueButton;

        protected override int ActivityLayoutId => Resource.Layout.activity_account_issue_forgot_password_result;

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _screenTitleTextView = FindViewById<CustomTextView>(Resource.Id.HeaderTitleTextView);
            _resultTitleTextView = FindViewById<CustomTextView>(Resource.Id.ForgotPasswordResultTitleTextView);
            _resultDescriptionTextView = FindViewById<CustomTextView>(Resource.Id.ForgotPasswordResultDescriptionTextView);
            _emailTextView = FindViewById<CustomTextView>(Resource.Id.ForgotPasswordResultEmailTextView);
            _continueButton = FindViewById<CustomButton>(Resource.Id.ForgotPasswordResultContinueCustomButton);

            _screenTitleTextView.Text = Strings.FP_TitleView;
            _resultTitleTextView.Text = Strings.FP_Result_SubTitle;
            _resultDescriptionTextView.Text = Strings.FP_Result_Desc;
            // The e-mail arrives as the navigation parameter, read in base.OnCreate.
            _emailTextView.Text = ViewModel.Email;
            // The label speaks of going home, but the button only finishes this activity; the
            // entry screen already finished itself, so no screen of the flow is left under this
            // one.
            _continueButton.Text = Strings.BackToHome_Button;
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            // Attached after the base subscriptions and detached before them in
            // UnsubscribeFromEvents, so the two methods stay mirrored.
            _continueButton.Click += ContinueButtonOnClick;
        }

        protected override void UnsubscribeFromEvents()
        {
            _continueButton.Click -= ContinueButtonOnClick;
            base.UnsubscribeFromEvents();
        }

        private void ContinueButtonOnClick(object sender, System.EventArgs e)
        {
            // No result is returned; the screen simply closes.
            Finish();
        }
    }
}
