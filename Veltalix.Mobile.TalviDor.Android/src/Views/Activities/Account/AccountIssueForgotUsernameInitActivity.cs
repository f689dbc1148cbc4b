/*
 * Runs the first step of recovering a forgotten username: the user enters a Csn and a Niss, and
 * the view model validates and submits them. OnCreate looks up the views and sets their limits and
 * texts. SubscribeToEvents binds both fields two-way to the view model and hooks up buttons,
 * keyboard actions and view model commands. Results come back through those commands' events:
 * per-field validation states, the enabled state of the submit button, a bad-request message, and
 * the step that opens the result screen and closes this one. UnsubscribeFromEvents must remove
 * exactly what SubscribeToEvents added.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Validation;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account;
using GalaSoft.MvvmLight.Helpers;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Account
{
    [Activity(Label = nameof(AccountIssueForgotUsernameInitActivity),
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class AccountIssueForgotUsernameInitActivity : ActivityBase<AccountIssueForgotUsernameInitViewModel>
    {
        private CustomEditControlLayout _csnEditText;
        private CustomEditControlLayout _nissEditText;
        private CustomButton _validButton;
        private RelativeLayout _rootView;
        private ImageButton _backButton;
        private CustomTextView _screenTitle;
        private CustomTextView _forgotUsernameTitle;
        private CustomTextView _forgotUsernameDescription;
        private CustomTextView _badRequestMessageTextView;

        /// <summary>
        /// FindControls looks up every id in this layout, and a missing id leaves the matching
        /// field null.
        /// </summary>
        protected override int ActivityLayoutId => Resource.Layout.activity_account_issue_forgot_username_init;

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Views are looked up only after base.OnCreate has run, and SetupControls needs the
            // fields that FindControls fills.
            FindControls();
            SetupControls();
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // Two-way binding pushes typed text into ViewModel.Csn and pushes view model changes
            // back into the field.
            Bindings.Add(this.SetBinding(() => _csnEditText.CustomEditText.Text, () => ViewModel.Csn, BindingMode.TwoWay));
            Bindings.Add(this.SetBinding(() => _nissEditText.CustomEditText.Text, () => ViewModel.Niss, BindingMode.TwoWay));

            // Each view may be null if its id is absent from the layout, so each subscription is
            // guarded.
            if (_rootView != null)
            {
                _rootView.Touch += OnTopLayoutTouched;
            }

            if (_csnEditText != null)
            {
                _csnEditText.OnEditorAction += HandleEditorAction;
            }

            if (_nissEditText != null)
            {
                _nissEditText.OnEditorAction += HandleEditorAction;
            }

            if (_validButton != null)
            {
                _validButton.Click += ValidButtonOnClick;
            }

            if (_backButton != null)
            {
                _backButton.Click += BackButtonOnClick;
            }

            if (ViewModel != null)
            {
                // The submit button's enabled state follows this command's CanExecute.
                ViewModel.CsnAndNissValidationCommand.CanExecuteChanged += OnCsnAndNissValidationCanExecuteChanged;
                // Validation commands are keyed by nameof of the view model property, so the keys
                // stay in step with the property names.
                ViewModel.ValidationReverseCommands[nameof(ViewModel.Csn)].Executed += OnCsnValidated;
                ViewModel.ValidationReverseCommands[nameof(ViewModel.Niss)].Executed += OnNissValidated;

                ViewModel.NextStepReverseCommand.Executed += NextStepReverseCommandOnExecuted;

                ViewModel.DisplayBadRequestCommand.Executed += DisplayBadRequestCommandOnExecuted;

                ViewModel.PropertyChanged += OnPropertyChanged;
            }
        }

        protected override void UnsubscribeFromEvents()
        {
            if (_rootView != null)
            {
                _rootView.Touch -= OnTopLayoutTouched;
            }

            if (_csnEditText != null)
            {
                _csnEditText.OnEditorAction -= HandleEditorAction;
            }

            if (_nissEditText != null)
            {
                _nissEditText.OnEditorAction -= HandleEditorAction;
            }

            if (_validButton != null)
            {
                _validButton.Click -= ValidButtonOnClick;
            }

            if (_backButton != null)
            {
                _backButton.Click -= BackButtonOnClick;
            }

            if (ViewModel != null)
            {
                // Every handler added in SubscribeToEvents is removed here, so the view model
                // holds no reference back to this activity after unsubscribing.
                ViewModel.CsnAndNissValidationCommand.CanExecuteChanged -= OnCsnAndNissValidationCanExecuteChanged;
                ViewModel.ValidationReverseCommands[nameof(ViewModel.Csn)].Executed -= OnCsnValidated;
                ViewModel.ValidationReverseCommands[nameof(ViewModel.Niss)].Executed -= OnNissValidated;

                ViewModel.NextStepReverseCommand.Executed -= NextStepReverseCommandOnExecuted;

                ViewModel.DisplayBadRequestCommand.Executed -= DisplayBadRequestCommandOnExecuted;

                ViewModel.PropertyChanged -= OnPropertyChanged;
            }
            // The base call comes last here, the reverse of SubscribeToEvents, where it comes
            // first.
            base.UnsubscribeFromEvents();
        }

        protected override void OnViewModelErrorRaised(object sender, ErrorRaisedEventArgs args)
        {
            base.OnViewModelErrorRaised(sender, args);

            // A failed request would otherwise leave the progress dialog shown by the IsWaiting
            // handler on screen.
            HideProgressDialog();
        }


        /// <summary>
        /// Always call this once at the beginning of OnCreate
        /// </summary>
        void FindControls()
        {
            _csnEditText = FindViewById<CustomEditControlLayout>(Resource.Id.InitForgotUsernameCsnCustomEditText);
            _nissEditText = FindViewById<CustomEditControlLayout>(Resource.Id.InitForgotUsernameNissCustomEditText);
            _validButton = FindViewById<CustomButton>(Resource.Id.InitForgotUsernameSendInfoCustomButton);
            _rootView = FindViewById<RelativeLayout>(Resource.Id.RootView);
            _backButton = FindViewById<ImageButton>(Resource.Id.HeaderBackButton);
            _screenTitle = FindViewById<CustomTextView>(Resource.Id.HeaderTitleTextView);
            _forgotUsernameTitle = FindViewById<CustomTextView>(Resource.Id.InitForgotUsernameTitleTextView);
            _forgotUsernameDescription = FindViewById<CustomTextView>(Resource.Id.InitForgotUsernameDescriptionTextView);
            _badRequestMessageTextView = FindViewById<CustomTextView>(Resource.Id.InitForgotUsernameBadRequestErrorTextView);
        }

        void SetupControls()
        {
            if (_csnEditText != null)
            {
                // Next moves the keyboard from Csn to Niss, and Done on Niss ends input; both
                // raise HandleEditorAction.
                _csnEditText.ImeOptions = ImeAction.Next;
                // Length caps of 12 and 11 only limit typing; the view model's validation judges
                // whether the values are correct.
                _csnEditText.MaxLength = 12;
                // Changes are raised by hand through RaiseFormChange when an editor action fires.
                _csnEditText.ManualyRaisePropertyChanged = true;
                _csnEditText.Title = Strings.FU_Csn_Field_Title;
                _csnEditText.ErrorMessage = Strings.EM_Invalid_Csn;
            }

            if (_nissEditText != null)
            {
                _nissEditText.ImeOptions = ImeAction.Done;
                _nissEditText.MaxLength = 11;
                _nissEditText.ManualyRaisePropertyChanged = true;
                _nissEditText.Title = Strings.FU_Niss_Field_Title;
                _nissEditText.ErrorMessage = Strings.EM_Invalid_Niss;
            }

            if (_validButton != null)
            {
                // The button stays disabled until CanExecuteChanged reports that the command can
                // run.
                _validButton.Enabled = false;
            }

            if (_screenTitle != null)
            {
                _screenTitle.Text = Strings.FU_TitleView;
            }

            if (_forgotUsernameTitle != null)
            {
                _forgotUsernameTitle.Text = Strings.EmailAddressKey;
            }

            if (_forgotUsernameDescription != null)
            {
                _forgotUsernameDescription.Text = Strings.FU_Init_Desc;
            }

            if (_validButton != null)
            {
                _validButton.Text = Strings.Button_Reinit_Username;
            }

            if (_badRequestMessageTextView != null)
            {
                // Gone hides the message without reserving layout space until
                // DisplayBadRequestCommand executes.
                _badRequestMessageTextView.Visibility = ViewStates.Gone;
                _badRequestMessageTextView.Text = Strings.EM_FU_Failed;
            }
        }

        private void DisplayBadRequestCommandOnExecuted(object sender, EventArgs e)
        {
            // Nothing on this screen hides the message again once it is shown.
            _badRequestMessageTextView.Visibility = ViewStates.Visible;
        }

        private void BackButtonOnClick(object sender, System.EventArgs e)
        {
            Finish();
        }

        private void NextStepReverseCommandOnExecuted(object sender, System.EventArgs e)
        {
            // The email is handed to the result screen's command, and Finish then removes this
            // screen from the back stack.
            ViewModel.GoToForgotUsernameResultCommand.Execute(ViewModel.Email);

            Finish();
        }

        private void OnCsnAndNissValidationCanExecuteChanged(object sender, System.EventArgs e)
        {
            // CanExecute is queried each time the event fires, because the event carries no value.
            _validButton.Enabled = ViewModel.CsnAndNissValidationCommand.CanExecute();
        }

        private void ValidButtonOnClick(object sender, System.EventArgs e)
        {
            ViewModel.CsnAndNissValidationCommand.Execute();
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsWaiting matters here; every other property change is ignored.
            if (e.PropertyName == nameof(ViewModel.IsWaiting))
            {
                if (ViewModel.IsWaiting)
                {
                    ShowProgressDialog(Strings.SendingInProgressKey, null, false);
                }
                else
                {
                    HideProgressDialog();
                }
            }
        }

        private void OnCsnValidated(object sender, ValidationResult e)
        {
            // The validation result's GlobalState sets how the Csn field displays itself.
            _csnEditText.SetState(e.GlobalState);
        }

        private void OnNissValidated(object sender, ValidationResult e)
        {
            _nissEditText.SetState(e.GlobalState);
        }

        private void OnTopLayoutTouched(object sender, EventArgs e)
        {
            // A tap outside the fields only hides the keyboard; unlike EndEditing, it neither
            // raises a form change nor clears focus.
            GlobalEndEditing(sender);
        }

        private void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            EndEditing(sender);
        }

        /// <summary>
        /// Ends editing in three steps: hide the keyboard, push the field's text through a manual
        /// property change, then drop focus.
        /// </summary>
        private void EndEditing(object sender)
        {
            CloseKeyboard();
            RaiseFormChange(sender);
            ClearFocus(sender);
        }

        private void GlobalEndEditing(object sender)
        {
            CloseKeyboard();
        }

        private void RaiseFormChange(object sender)
        {
            // The cast holds because HandleEditorAction is attached only to the two
            // CustomEditControlLayout fields.
            var userControl = (CustomEditControlLayout)sender;

            if (userControl.Equals(_csnEditText))
            {
                // nameof here gives the string "Text", which is the property name raised on the
                // control.
                _csnEditText.RaisePropertyChanged(nameof(_csnEditText.CustomEditText.Text));
            }
            else if (userControl.Equals(_nissEditText))
            {
                _nissEditText.RaisePropertyChanged(nameof(_nissEditText.CustomEditText.Text));
            }
        }

        private void ClearFocus(object sender)
        {
            var userControl = (CustomEditControlLayout)sender;

            // Focus is cleared only on the field that sent the action.
            if (userControl.Equals(_csnEditText))
            {
                _csnEditText.ClearFocus();
            }
            else if (userControl.Equals(_nissEditText))
            {
                _nissEditText.ClearFocus();
            }
        }
    }
}
