/*
 * Runs the account-creation step where the user enters an email, its confirmation, a new password
 * and its confirmation. OnCreateView inflates the layout, looks up the controls and sets their
 * texts. SubscribeToEvents then binds the four fields two-way to the view model and wires the
 * continue button to the validation command. It also listens to per-property validation commands,
 * whose results set each field's state and the four password-rule check labels. Keyboard Next
 * actions move focus through the fields in order. The back button runs the view model's close
 * command.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Enums;
using Veltalix.Mobile.TalviDor.Android.Interfaces;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Ioc;
using Veltalix.Mobile.TalviDor.Models.Validation;
using GalaSoft.MvvmLight.Views;
using Veltalix.Mobile.TalviDor.Models.Enums;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Account
{
    /// <summary>
    /// Acts as the view for the form view model and handles the back button itself.
    /// </summary>
    public class CreationAccountEmailAndPasswordFormFragment : FragmentBase<CreationAccountEmailAndPasswordFormViewModel>, IPreparable, IBackButtonListener
    {
        #region Views

        /// <summary>
        /// Each of the four input fields is bound two-way to a view model property and sends its
        /// keyboard actions to OnEditorAction.
        /// </summary>
        private CustomEditControlLayout _emailEditText,
            _confirmEmailEditText,
            _passwordEditText,
            _confirmPasswordEditText;

        /// <summary>
        /// These labels show one result each from the NewPassword validation: length, uppercase,
        /// lowercase and digit.
        /// </summary>
        private CheckLabelLayout _lengthCheckLabel,
            _uppercaseCheckLabel,
            _lowercaseCheckLabel,
            _numberCheckLabel;

        private CustomTextView _emailTitleTextView,
            _passwordTitleTextView,
            _passwordRulesTextView;

        private CustomButton _emailAndPasswordValidationButton;
        #endregion

        #region IPreparable

        /// <summary>
        /// Clears focus, then passes each control its own current State, so that state is applied
        /// again without being changed. Controls that were never found are skipped by the
        /// null-conditional calls.
        /// </summary>
        public void Prepare()
        {
            ResetFocus();

            _emailEditText?.SetState(_emailEditText.State);
            _confirmEmailEditText?.SetState(_confirmEmailEditText.State);
            _passwordEditText?.SetState(_passwordEditText.State);
            _confirmPasswordEditText?.SetState(_confirmPasswordEditText.State);
            _lengthCheckLabel?.SetState(_lengthCheckLabel.State);
            _uppercaseCheckLabel?.SetState(_uppercaseCheckLabel.State);
            _numberCheckLabel?.SetState(_numberCheckLabel.State);
            _lowercaseCheckLabel?.SetState(_lowercaseCheckLabel.State);
        }

        #endregion IPreparable

        #region IBackButtonListener

        /// <summary>
        /// Only executes the close command; nothing else is checked or reset here.
        /// </summary>
        public void OnBackPressed()
        {
            ViewModel.CloseCommand.Execute();
        }

        #endregion IBackButtonListener

        #region Constructor

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the framework attaches the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.Fragment_CreationAccountEmailAndPasswordForm, container, false);

            // FindControls must run before SetupControls, which configures the fields it assigns;
            // any field not found stays null and is skipped.
            FindControls(view);
            SetupControls();

            return view;
        }

        protected override CreationAccountEmailAndPasswordFormViewModel GetViewModel()
        {
            // The form view model is not resolved directly; it is read as a property of the
            // CreationAccountViewModel instance held by SimpleIoc.Default.
            return SimpleIoc.Default.GetInstance<CreationAccountViewModel>().CreationAccountEmailAndPasswordFormViewModel;
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // If any of the four edit controls is missing, nothing in this method is bound or
            // subscribed, including the button command. The base subscriptions have already run at
            // this point.
            if (_emailEditText == null ||
                _confirmEmailEditText == null ||
                _passwordEditText == null ||
                _confirmPasswordEditText == null)
            {
                return;
            }

            // ObserveTargetEvent on OnTextChanged makes each text change in the control update the
            // view model property. Each binding is kept in Bindings.
            Bindings.Add(this.SetBinding(() => ViewModel.Email, () => _emailEditText.Text, BindingMode.TwoWay).ObserveTargetEvent<global::Android.Text.TextChangedEventArgs>(nameof(_emailEditText.OnTextChanged)));
            Bindings.Add(this.SetBinding(() => ViewModel.ConfirmEmail, () => _confirmEmailEditText.Text, BindingMode.TwoWay).ObserveTargetEvent<global::Android.Text.TextChangedEventArgs>(nameof(_confirmEmailEditText.OnTextChanged)));
            Bindings.Add(this.SetBinding(() => ViewModel.NewPassword, () => _passwordEditText.Text, BindingMode.TwoWay).ObserveTargetEvent<global::Android.Text.TextChangedEventArgs>(nameof(_passwordEditText.OnTextChanged)));
            Bindings.Add(this.SetBinding(() => ViewModel.ConfirmNewPassword, () => _confirmPasswordEditText.Text, BindingMode.TwoWay).ObserveTargetEvent<global::Android.Text.TextChangedEventArgs>(nameof(_confirmPasswordEditText.OnTextChanged)));

            // Clicking the continue button executes the email-and-password validation command.
            _emailAndPasswordValidationButton?.SetCommand(nameof(_emailAndPasswordValidationButton.Click), ViewModel.EmailAndPasswordValidationCommand);

            _emailEditText.OnEditorAction += OnEditorAction;
            _confirmEmailEditText.OnEditorAction += OnEditorAction;
            _passwordEditText.OnEditorAction += OnEditorAction;
            _confirmPasswordEditText.OnEditorAction += OnEditorAction;
            // The dictionary keys are view model property names. Each handler updates the field,
            // or the password rule labels, that matches its key.
            ViewModel.ValidationReverseCommands["Email"].Executed += OnEmailReverseCommandeChanged;
            ViewModel.ValidationReverseCommands["ConfirmEmail"].Executed += OnConfirmEmailReverseCommandeChanged;
            ViewModel.ValidationReverseCommands["NewPassword"].Executed += OnNewPasswordReverseExecuteChanged;
            ViewModel.ValidationReverseCommands["ConfirmNewPassword"].Executed += OnConfirmPasswordReverseExecuteChanged;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            // This guard matches the one in SubscribeToEvents, so the handlers are removed exactly
            // when they were added.
            if (_emailEditText == null ||
                _confirmEmailEditText == null ||
                _passwordEditText == null ||
                _confirmPasswordEditText == null)
            {
                return;
            }

            _emailEditText.OnEditorAction -= OnEditorAction;
            _confirmEmailEditText.OnEditorAction -= OnEditorAction;
            _passwordEditText.OnEditorAction -= OnEditorAction;
            _confirmPasswordEditText.OnEditorAction -= OnEditorAction;
            // Without these removals, the view model's commands would keep calling into this
            // fragment's controls after unsubscription.
            ViewModel.ValidationReverseCommands["Email"].Executed -= OnEmailReverseCommandeChanged;
            ViewModel.ValidationReverseCommands["ConfirmEmail"].Executed -= OnConfirmEmailReverseCommandeChanged;
            ViewModel.ValidationReverseCommands["NewPassword"].Executed -= OnNewPasswordReverseExecuteChanged;
            ViewModel.ValidationReverseCommands["ConfirmNewPassword"].Executed -= OnConfirmPasswordReverseExecuteChanged;
        }
        #endregion Constructor

        #region Private methods

        void FindControls(View view)
        {
            // With a null view, every control field stays null, so setup, Prepare and subscription
            // all skip them.
            if (view == null)
            {
                return;
            }
            _emailTitleTextView = view.FindViewById<CustomTextView>(Resource.Id.fragment_creationaccountemailandpasswordform_email_title);
            _passwordTitleTextView = view.FindViewById<CustomTextView>(Resource.Id.fragment_creationaccountemailandpasswordform_password_title);
            _emailEditText = view.FindViewById<CustomEditControlLayout>(Resource.Id.fragment_creationaccountemailandpasswordform_email_edittext);
            _confirmEmailEditText = view.FindViewById<CustomEditControlLayout>(Resource.Id.fragment_creationaccountemailandpasswordform_confirmemail_edittext);
            _passwordEditText = view.FindViewById<CustomEditControlLayout>(Resource.Id.fragment_creationaccountemailandpasswordform_password_edittext);
            _confirmPasswordEditText = view.FindViewById<CustomEditControlLayout>(Resource.Id.fragment_creationaccountemailandpasswordform_confirmpassword_edittext);
            _emailAndPasswordValidationButton = view.FindViewById<CustomButton>(Resource.Id.fragment_creationaccountemailandpasswordform_validation_button);
            _lengthCheckLabel = view.FindViewById<CheckLabelLayout>(Resource.Id.fragment_creationaccountemailandpasswordform_length_checklabel);
            _uppercaseCheckLabel = view.FindViewById<CheckLabelLayout>(Resource.Id.fragment_creationaccountemailandpasswordform_uppercase_checklabel);
            _lowercaseCheckLabel = view.FindViewById<CheckLabelLayout>(Resource.Id.fragment_creationaccountemailandpasswordform_lowercase_checklabel);
            _numberCheckLabel = view.FindViewById<CheckLabelLayout>(Resource.Id.fragment_creationaccountemailandpasswordform_number_checklabel);
            _passwordRulesTextView = view.FindViewById<CustomTextView>(Resource.Id.fragment_creationaccountemailandpasswordform_passwordrules_textview);
        }

        void SetupControls()
        {
            _emailTitleTextView?.SetText(Strings.AC_Cred_Step_EmailBlock_Title);
            _passwordTitleTextView?.SetText(Strings.AC_Cred_Step_PasswordBlock_Title);
            _emailEditText?.SetTitle(Strings.AC_Cred_Step_EmailField_Desc);
            // Both email fields ask the keyboard for a Next action, which OnEditorAction turns
            // into a focus move. The password fields get no IME option here.
            _emailEditText?.SetImeOptions(ImeAction.Next);
            _emailEditText?.SetErrorMessage(Strings.EM_Invalid_Email);
            _confirmEmailEditText?.SetTitle(Strings.AC_Cred_Step_ConfirmEmailField_Desc);
            _confirmEmailEditText?.SetImeOptions(ImeAction.Next);
            _confirmEmailEditText?.SetErrorMessage(Strings.EM_Different_Email);
            _passwordEditText?.SetTitle(Strings.AC_Cred_Step_PwdField_desc);
            _confirmPasswordEditText?.SetTitle(Strings.AC_Cred_Step_ConfirmPwdField_Desc);
            // The confirm-password field starts in the Mandatory state.
            // OnNewPasswordReverseExecuteChanged sets it back to Default when the password has an
            // error.
            _confirmPasswordEditText?.SetState(InputState.Mandatory);
            _passwordRulesTextView?.SetText(Strings.AC_Cred_Step_Validation_Title);
            _lengthCheckLabel?.SetLabel(Strings.AC_Cred_Step_Validation_MinChars);
            _uppercaseCheckLabel?.SetLabel(Strings.AC_Cred_Step_Validation_MinCaps);
            _lowercaseCheckLabel?.SetLabel(Strings.AC_Cred_Step_Validation_MinLowChars);
            _numberCheckLabel?.SetLabel(Strings.AC_Cred_Step_Validation_MinDigits);
            _emailAndPasswordValidationButton?.SetText(Strings.Button_Continue);
        }

        void OnEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // The lambda is built and invoked at once, so this behaves the same as running the
            // switch inline.
            Action action = () =>
            {
                switch (e.ActionId)
                {
                    // Next moves focus from email to confirm email, then to password, then to
                    // confirm password. Next from the confirm-password field, or from any other
                    // sender, ends editing.
                    case ImeAction.Next:
                        if (sender == _emailEditText)
                        {
                            _confirmEmailEditText?.RequestFocus();
                        }
                        else if (sender == _confirmEmailEditText)
                        {
                            _passwordEditText?.RequestFocus();
                        }
                        else if (sender == _passwordEditText)
                        {
                            _confirmPasswordEditText?.RequestFocus();
                        }
                        else
                        {
                            EndEditing();
                        }
                        break;
                    // Any other action id, such as Done, closes the keyboard and clears focus.
                    default:
                        EndEditing();
                        break;
                }
            };
            action.Invoke();
        }

        /// <summary>
        /// The email field shows the overall state of the email validation result.
        /// </summary>
        void OnEmailReverseCommandeChanged(object sender, ValidationResult e)
        {
            _emailEditText?.SetState(e.GlobalState);
        }

        /// <summary>
        /// The confirm-email field shows the overall state of its own validation, separate from the
        /// email field.
        /// </summary>
        void OnConfirmEmailReverseCommandeChanged(object sender, ValidationResult e)
        {
            _confirmEmailEditText?.SetState(e.GlobalState);
        }

        void OnNewPasswordReverseExecuteChanged(object sender, ValidationResult e)
        {
            _passwordEditText?.SetState(e.GlobalState);

            // When the password result is Error, the confirm field goes back to Default and drops
            // whatever state it showed.
            if (e.GlobalState == InputState.Error)
            {
                _confirmPasswordEditText?.SetState(InputState.Default);
            }

            // Each label takes the IsValid of the first RulesState entry for its rule. IsValid is
            // read directly on the Find result, so all four rules are expected in the list. For
            // example, an entry for PasswordUpperCase with IsValid false turns the uppercase label
            // Invalid, while the other labels follow their own entries.
            _lengthCheckLabel?.SetState(e.RulesState.Find(x => x.Rule == ValidationRule.PasswordLength).IsValid
                ? CheckLabelState.Valid
                : CheckLabelState.Invalid);
            _uppercaseCheckLabel?.SetState(e.RulesState.Find(x => x.Rule == ValidationRule.PasswordUpperCase).IsValid
                ? CheckLabelState.Valid
                : CheckLabelState.Invalid);
            _numberCheckLabel?.SetState(e.RulesState.Find(x => x.Rule == ValidationRule.PasswordNumber).IsValid
                ? CheckLabelState.Valid
                : CheckLabelState.Invalid);
            _lowercaseCheckLabel?.SetState(e.RulesState.Find(x => x.Rule == ValidationRule.PasswordLowerCase).IsValid
                ? CheckLabelState.Valid
                : CheckLabelState.Invalid);
        }

        /// <summary>
        /// The confirm-password field takes its overall validation state here, unless a later
        /// password Error resets it to Default.
        /// </summary>
        void OnConfirmPasswordReverseExecuteChanged(object sender, ValidationResult e)
        {
            _confirmPasswordEditText?.SetState(e.GlobalState);
        }

        /// <summary>
        /// Closes the keyboard first, then clears focus from all four fields.
        /// </summary>
        void EndEditing()
        {
            CloseKeyboard();
            ResetFocus();
        }

        /// <summary>
        /// Used by Prepare and EndEditing, so no field keeps focus when the step is shown again or
        /// editing ends.
        /// </summary>
        void ResetFocus()
        {
            _emailEditText?.ClearFocus();
            _confirmEmailEditText?.ClearFocus();
            _passwordEditText?.ClearFocus();
            _confirmPasswordEditText?.ClearFocus();
        }
        #endregion Privates methods
    }
}
