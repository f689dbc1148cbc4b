/*
 * Runs the first step of the forgotten-password flow on the Android side. OnCreate looks up the
 * controls and puts the localized texts on them. SubscribeToEvents binds the e-mail field two-way
 * to ViewModel.Email and hooks the buttons and the view model's reverse commands, and
 * UnsubscribeFromEvents detaches the same handlers. The view model drives the rest: it validates
 * the address, enables the send command, flips IsWaiting around the request, and fires
 * NextStepReverseCommand, which moves on to the result screen and closes this one.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Views.InputMethods;
using Android.Widget;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Validation;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account;
using GalaSoft.MvvmLight.Helpers;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Account
{
    /// <summary>
    /// Entry screen of the forgotten-password flow: collects the e-mail address, lets the view model
    /// validate it and ask for a reset, then opens the result screen and closes itself.
    /// </summary>
    [Activity(Label = nameof(AccountIssueForgotPasswordInitActivity),
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class AccountIssueForgotPasswordInitActivity : ActivityBase<AccountIssueForgotPasswordInitViewModel>
    {
        private CustomEditControlLayout _emailEditText;
        private CustomButton _sendButton;
        private ImageButton _backButton;
        private CustomTextView _screenTitle;
        private CustomTextView _description;

        protected override int ActivityLayoutId => Resource.Layout.activity_account_issue_forgot_password_init;

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _emailEditText = FindViewById<CustomEditControlLayout>(Resource.Id.InitForgotPasswordEmailCustomEditText);
            _sendButton = FindViewById<CustomButton>(Resource.Id.InitForgotPasswordSendCustomButton);
            _backButton = FindViewById<ImageButton>(Resource.Id.HeaderBackButton);
            _screenTitle = FindViewById<CustomTextView>(Resource.Id.HeaderTitleTextView);
            _description = FindViewById<CustomTextView>(Resource.Id.InitForgotPasswordDescriptionTextView);

            _screenTitle.Text = Strings.FP_TitleView;
            _description.Text = Strings.FP_Init_Desc;
            // Done makes the keyboard's action key raise OnEditorAction, which HandleEditorAction
            // uses to end the edit.
            _emailEditText.ImeOptions = ImeAction.Done;
            _emailEditText.Title = Strings.EmailAddressKey;
            _emailEditText.ErrorMessage = Strings.EM_Invalid_Email;
            _sendButton.Text = Strings.Button_Reinit;
            // Disabled until the reset command first reports it can run.
            _sendButton.Enabled = false;
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // Two-way: typing updates ViewModel.Email, and a value the view model sets shows in
            // the field. The binding is kept in Bindings so that it stays referenced for the life
            // of the screen.
            Bindings.Add(this.SetBinding(() => _emailEditText.CustomEditText.Text, () => ViewModel.Email, BindingMode.TwoWay));

            _emailEditText.OnEditorAction += HandleEditorAction;
            _sendButton.Click += SendButtonOnClick;
            _backButton.Click += BackButtonOnClick;

            ViewModel.ResetPasswordCommand.CanExecuteChanged += OnResetPasswordCanExecuteChanged;
            // The validation command is looked up by property name, so this relies on the view
            // model having an entry for Email; its result arrives in OnEmailValidated.
            ViewModel.ValidationReverseCommands[nameof(ViewModel.Email)].Executed += OnEmailValidated;
            ViewModel.NextStepReverseCommand.Executed += NextStepReverseCommandOnExecuted;
            ViewModel.GoToScreenReverseCommand.Executed += GoToScreenReverseCommandOnExecuted;
            ViewModel.PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Each handler attached in SubscribeToEvents is detached here with the same method, so a
        /// later subscribe does not attach it a second time. The base runs last, mirroring
        /// SubscribeToEvents, where it runs first.
        /// </summary>
        protected override void UnsubscribeFromEvents()
        {
            _emailEditText.OnEditorAction -= HandleEditorAction;
            _sendButton.Click -= SendButtonOnClick;
            _backButton.Click -= BackButtonOnClick;

            ViewModel.ResetPasswordCommand.CanExecuteChanged -= OnResetPasswordCanExecuteChanged;
            ViewModel.ValidationReverseCommands[nameof(ViewModel.Email)].Executed -= OnEmailValidated;
            ViewModel.NextStepReverseCommand.Executed -= NextStepReverseCommandOnExecuted;
            ViewModel.GoToScreenReverseCommand.Executed -= GoToScreenReverseCommandOnExecuted;
            ViewModel.PropertyChanged -= OnPropertyChanged;

            base.UnsubscribeFromEvents();
        }

        protected override void OnViewModelErrorRaised(object sender, ErrorRaisedEventArgs args)
        {
            base.OnViewModelErrorRaised(sender, args);

            // Closes the sending dialog on error as well, so the form is usable again whatever
            // IsWaiting reports.
            HideProgressDialog();
        }

        private void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Ending the edit reports the change, so the e-mail is validated.
            CloseKeyboard();
            _emailEditText.RaisePropertyChanged(nameof(_emailEditText.CustomEditText.Text));
            _emailEditText.ClearFocus();
        }

        private void OnResetPasswordCanExecuteChanged(object sender, EventArgs e)
        {
            // CanExecute is asked with null, the same parameter Execute gets in SendButtonOnClick,
            // so the button is enabled exactly when a click would run the command.
            _sendButton.Enabled = ViewModel.ResetPasswordCommand.CanExecute(null);
        }

        private void OnEmailValidated(object sender, ValidationResult e)
        {
            // The field's look follows the overall state of the e-mail's validation result.
            _emailEditText.SetState(e.GlobalState);
        }

        private void SendButtonOnClick(object sender, EventArgs e)
        {
            ViewModel.ResetPasswordCommand.Execute(null);
        }

        private void BackButtonOnClick(object sender, EventArgs e)
        {
            // Closes the form without sending; nothing is passed back.
            Finish();
        }

        private void NextStepReverseCommandOnExecuted(object sender, EventArgs e)
        {
            // The e-mail goes with the navigation before Finish, so Back does not return to this form.
            ViewModel.GoToForgotPasswordResultCommand.Execute();

            Finish();
        }

        private void GoToScreenReverseCommandOnExecuted(object sender, ScreenName screenName)
        {
            // A screen request from the view model is wrapped in an InterstitialParameter and
            // opened through ShowInterstitialCommand.
            ViewModel.ShowInterstitialCommand.Execute(new InterstitialParameter { ScreenName = screenName });
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsWaiting matters here; every other property change is ignored.
            if (e.PropertyName == nameof(ViewModel.IsWaiting))
            {
                if (ViewModel.IsWaiting)
                {
                    // Shown with the sending text for as long as IsWaiting stays true.
                    ShowProgressDialog(Strings.SendingInProgressKey, null, false);
                }
                else
                {
                    HideProgressDialog();
                }
            }
        }
    }
}
