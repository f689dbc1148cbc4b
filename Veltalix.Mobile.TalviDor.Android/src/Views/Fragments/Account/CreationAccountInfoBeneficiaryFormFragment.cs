/*
 * Runs the account-creation step where the beneficiary's last name, first name, title and language
 * are entered. OnCreateView inflates the layout, looks up the controls, sets their localized texts
 * and registers the checkbox pairs under their group ids. SubscribeToEvents then binds the two
 * name fields two-way to the view model. It pushes checkbox taps one-way into the Title and
 * Language strings and wires the validate button to its command. It also listens to view model
 * reverse commands so field validation states and checkbox groups are updated from the view model
 * side. The view model is owned by the shared CreationAccountViewModel, so the entered values
 * outlive this fragment.
 */
using System.Linq.Expressions;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Interfaces;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Ioc;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Account
{
    public class CreationAccountInfoBeneficiaryFormFragment : FragmentBase<CreationAccountInfoBeneficiaryFormViewModel>,
                                                              IPreparable,
                                                              IBackButtonListener
    {
        #region Constants

        /// <summary>
        /// Group ids used both to register the checkbox pairs and to remove them on cleanup; both
        /// places must use the same constants or the cleanup leaves the groups registered.
        /// </summary>
        private const string TitleCheckboxesGroupId = "title";
        private const string LanguageCheckboxesGroupId = "language";

        #endregion

        #region Variables

        /// <summary>
        /// All control fields stay null until FindControls runs from OnCreateView, which is why
        /// most methods below guard them with null checks.
        /// </summary>
        private CustomEditControlLayout _firstNameEditText;              // Prénom
        private CustomEditControlLayout _lastNameEditText;               // Nom
        private CircularCheckbox _misterCircularCheckbox;                // Mr.
        private CircularCheckbox _madamCircularCheckbox;                 // Mme
        private CircularCheckbox _frenchCircularCheckbox;                // Français
        private CircularCheckbox _dutchCircularCheckbox;                 // Néerlandais

        /// <summary>
        /// These text views are only written once, in SetLocalization.
        /// </summary>
        private CustomTextView _titleTextView;                           // Msg "AC_Infos_Step_BlockTitle"
        private CustomTextView _descriptionTextView;
        private CustomTextView _userTitleTextView;                       // Msg "AC_Infos_Step_TitleField_Desc"
        private CustomTextView _languageTextView;                        // Msg "AC_Infos_Step_Lang"
        private CustomButton _informationsValidationButton;              // Msg "Button_Validate"

        #endregion

        #region Public Methods

        /// <summary>
        /// Clears focus from both name fields, then re-applies each field's own current State
        /// through SetState so the control redraws it without changing the value.
        /// </summary>
        public void Prepare()
        {
            ResetFocus();

            _firstNameEditText?.SetState(_firstNameEditText.State);
            _lastNameEditText?.SetState(_lastNameEditText.State);
        }

        /// <summary>
        /// The back key is handed to the view model's CloseCommand.
        /// </summary>
        public void OnBackPressed()
        {
            ViewModel.CloseCommand.Execute();
        }

        #endregion

        #region Base Class Methods

        /// <summary>
        /// FindControls must run first, because SetLocalization and PrepareCheckboxes read the
        /// fields it assigns. The layout is inflated with attachToRoot false, so the returned view
        /// is not yet added to the container.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View root = inflater.Inflate(Resource.Layout.fragment_creationaccount_infobeneficiaryform, container, false);

            FindControls(root);
            SetLocalization();

            PrepareCheckboxes();

            return root;
        }

        /// <summary>
        /// The view model is not created here but taken from the CreationAccountViewModel instance
        /// held by SimpleIoc, so every fragment of the flow shares the same data.
        /// </summary>
        protected override CreationAccountInfoBeneficiaryFormViewModel GetViewModel()
        {
            return SimpleIoc.Default.GetInstance<CreationAccountViewModel>().CreationAccountInfoBeneficiaryFormViewModel;
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // If any name field or checkbox is missing, nothing below is wired: no bindings, no
            // button command and no reverse command handlers. The validate button is not part of
            // this check.
            if (_firstNameEditText == null || _lastNameEditText == null || _misterCircularCheckbox == null || _madamCircularCheckbox == null || _frenchCircularCheckbox == null || _dutchCircularCheckbox == null)
                return;

            // TwoWay with ObserveTargetEvent on OnTextChanged makes each keystroke update
            // ViewModel.FirstName, while changes made in the view model appear in the field.
            Bindings.Add(this.SetBinding(() => ViewModel.FirstName, () => _firstNameEditText.Text, BindingMode.TwoWay).ObserveTargetEvent<TextChangedEventArgs>(nameof(_firstNameEditText.OnTextChanged)));
            Bindings.Add(this.SetBinding(() => ViewModel.LastName, () => _lastNameEditText.Text, BindingMode.TwoWay).ObserveTargetEvent<TextChangedEventArgs>(nameof(_lastNameEditText.OnTextChanged)));

            // Both title checkboxes write the same Title property, each only when its own
            // OnViewTapped fires. Tapping Mme so it becomes checked sets Title to "mrs"; a tap
            // that leaves a box unchecked sets Title to an empty string.
            Bindings.Add(this.SetBinding(() => _misterCircularCheckbox.IsChecked, () => ViewModel.Title)
                            .ConvertSourceToTarget(isChecked => isChecked ? "mr" : string.Empty)
                            .ObserveSourceEvent(nameof(_misterCircularCheckbox.OnViewTapped)));

            Bindings.Add(this.SetBinding(() => _madamCircularCheckbox.IsChecked, () => ViewModel.Title)
                            .ConvertSourceToTarget(isChecked => isChecked ? "mrs" : string.Empty)
                            .ObserveSourceEvent(nameof(_madamCircularCheckbox.OnViewTapped)));

            // Language follows the same pattern, with "fr" and "nl" as values and an empty string
            // when the tapped box ends up unchecked.
            Bindings.Add(this.SetBinding(() => _frenchCircularCheckbox.IsChecked, () => ViewModel.Language)
                            .ConvertSourceToTarget(isChecked => isChecked ? "fr" : string.Empty)
                            .ObserveSourceEvent(nameof(_frenchCircularCheckbox.OnViewTapped)));

            Bindings.Add(this.SetBinding(() => _dutchCircularCheckbox.IsChecked, () => ViewModel.Language)
                            .ConvertSourceToTarget(isChecked => isChecked ? "nl" : string.Empty)
                            .ObserveSourceEvent(nameof(_dutchCircularCheckbox.OnViewTapped)));

            _informationsValidationButton?.SetCommand(nameof(_informationsValidationButton.Click), ViewModel.InformationsValidationCommand);

            // When the view model raises its cleanup command, the checkbox groups are removed (see
            // CleanUpReverseCommand_Executed).
            ViewModel.CleanUpReverseCommand.Executed += CleanUpReverseCommand_Executed;

            // Reverse commands are looked up by property name, so nameof keeps the keys in step
            // with the view model's FirstName and LastName properties.
            ViewModel.ValidationReverseCommands[nameof(CreationAccountInfoBeneficiaryFormViewModel.FirstName)].Executed += OnFirstNameReverseCommandeChanged;
            ViewModel.ValidationReverseCommands[nameof(CreationAccountInfoBeneficiaryFormViewModel.LastName)].Executed += OnLastNameReverseCommandeChanged;

            // Both fields share one editor action handler, which tells them apart by sender.
            _firstNameEditText.OnEditorAction += OnEditorAction;
            _lastNameEditText.OnEditorAction += OnEditorAction;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            // This guard only checks the name fields, unlike the one in SubscribeToEvents.
            if (_firstNameEditText == null || _lastNameEditText == null)
                return;

            ViewModel.CleanUpReverseCommand.Executed -= CleanUpReverseCommand_Executed;

            ViewModel.ValidationReverseCommands[nameof(CreationAccountInfoBeneficiaryFormViewModel.FirstName)].Executed -= OnFirstNameReverseCommandeChanged;
            ViewModel.ValidationReverseCommands[nameof(CreationAccountInfoBeneficiaryFormViewModel.LastName)].Executed -= OnLastNameReverseCommandeChanged;

            _firstNameEditText.OnEditorAction -= OnEditorAction;
            _lastNameEditText.OnEditorAction -= OnEditorAction;
        }

        #endregion

        #region Controls

        /// <summary>
        /// FindViewById returns null for an id missing from the layout, which leaves that field
        /// null.
        /// </summary>
        private void FindControls(View view)
        {
            if (view == null)
                return;

            _titleTextView = view.FindViewById<CustomTextView>(Resource.Id.creationaccount_infobeneficiaryform_titletextview);
            _descriptionTextView = view.FindViewById<CustomTextView>(Resource.Id.creationaccount_infobeneficiaryform_descriptiontextview);
            _userTitleTextView = view.FindViewById<CustomTextView>(Resource.Id.creationaccount_infobeneficiaryform_usertitletextview);
            _languageTextView = view.FindViewById<CustomTextView>(Resource.Id.creationaccount_infobeneficiaryform_languagetextview);

            _firstNameEditText = view.FindViewById<CustomEditControlLayout>(Resource.Id.creationaccount_infobeneficiaryform_firstnameedittext);
            _lastNameEditText = view.FindViewById<CustomEditControlLayout>(Resource.Id.creationaccount_infobeneficiaryform_lastnameedittext);

            _misterCircularCheckbox = view.FindViewById<CircularCheckbox>(Resource.Id.creationaccount_infobeneficiaryform_mistercheckbox);
            _madamCircularCheckbox = view.FindViewById<CircularCheckbox>(Resource.Id.creationaccount_infobeneficiaryform_madamcheckbox);
            _frenchCircularCheckbox = view.FindViewById<CircularCheckbox>(Resource.Id.creationaccount_infobeneficiaryform_frenchcheckbox);
            _dutchCircularCheckbox = view.FindViewById<CircularCheckbox>(Resource.Id.creationaccount_infobeneficiaryform_dutchcheckbox);

            _informationsValidationButton = view.FindViewById<CustomButton>(Resource.Id.creationaccount_infobeneficiaryform_validationbutton);
        }

        private void SetLocalization()
        {
            _titleTextView?.SetText(Strings.AC_Infos_Step_BlockTitle);
            _userTitleTextView?.SetText(Strings.AC_Infos_Step_TitleField_Desc);
            _languageTextView?.SetText(Strings.AC_Infos_Step_Lang);

            // The description comes from the view model as an HTML string rather than from the
            // Strings resources.
            _descriptionTextView?.SetHtmlString(ViewModel.DescriptionInformations);

            _lastNameEditText?.SetTitle(Strings.AC_Infos_Step_LastName);
            _firstNameEditText?.SetTitle(Strings.AC_Infos_Step_FirstName);

            _misterCircularCheckbox?.SetLabelText(Strings.AC_Infos_Step_radio_TitleMr);
            _madamCircularCheckbox?.SetLabelText(Strings.AC_Infos_Step_radio_TitleMme);
            _frenchCircularCheckbox?.SetLabelText(Strings.AC_Infos_Step_LangFR);
            _dutchCircularCheckbox?.SetLabelText(Strings.AC_Infos_Step_LangNL);

            _informationsValidationButton?.SetText(Strings.Button_Validate);
        }

        /// <summary>
        /// Each pair is registered under its group id with CircularCheckbox; nothing is grouped
        /// unless all four checkboxes were found.
        /// </summary>
        private void PrepareCheckboxes()
        {
            if (_misterCircularCheckbox == null || _madamCircularCheckbox == null || _frenchCircularCheckbox == null || _dutchCircularCheckbox == null)
                return;

            CircularCheckbox.GroupCheckboxes(TitleCheckboxesGroupId, _misterCircularCheckbox, _madamCircularCheckbox);
            CircularCheckbox.GroupCheckboxes(LanguageCheckboxesGroupId, _frenchCircularCheckbox, _dutchCircularCheckbox);
        }

        #endregion

        #region Events

        /// <summary>
        /// Removes both groups registered in PrepareCheckboxes in a single call.
        /// </summary>
        private void CleanUpReverseCommand_Executed(object sender, System.EventArgs e)
        {
            CircularCheckbox.RemoveGroupedCheckboxes(new[] { TitleCheckboxesGroupId, LanguageCheckboxesGroupId });
        }

        /// <summary>
        /// Shows the field's validation result by applying its GlobalState to the last-name or
        /// first-name control.
        /// </summary>
        private void OnFirstNameReverseCommandeChanged(object sender, Models.Validation.ValidationResult e)
        {
            _firstNameEditText?.SetState(e.GlobalState);
        }

        private void OnLastNameReverseCommandeChanged(object sender, Models.Validation.ValidationResult e)
        {
            _lastNameEditText?.SetState(e.GlobalState);
        }

        /// <summary>
        /// Next pressed in the last-name field moves focus to the first-name field. Any other
        /// action, including Next from the first-name field, closes the keyboard and clears focus.
        /// For example, Done in the last-name field ends editing.
        /// </summary>
        private void OnEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == global::Android.Views.InputMethods.ImeAction.Next && sender == _lastNameEditText)
            {
                _firstNameEditText?.RequestFocus();
                return;
            }

            EndEditing();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Closes the keyboard before clearing focus on both name fields.
        /// </summary>
        private void EndEditing()
        {
            CloseKeyboard();
            ResetFocus();
        }

        /// <summary>
        /// Used by Prepare and EndEditing. It clears focus on both name fields whether or not
        /// either one holds it.
        /// </summary>
        private void ResetFocus()
        {
            _firstNameEditText?.ClearFocus();
            _lastNameEditText?.ClearFocus();
        }

        #endregion
    }
}
