/*
 * Shows the card step of account creation: a card-number field, a NISS or police matricule field
 * and a validate button, all backed by the CreationAccountCardFormViewModel held inside the shared
 * CreationAccountViewModel. OnCreateView finds and configures the controls, then SubscribeToEvents
 * binds both field texts two-way to the view model, wires the button to
 * CardAndNissValidationCommand and listens to the view model's reverse commands. Validation
 * results come back through ValidationReverseCommands and set each field's state, and a screen
 * request from GoToScreenReverseCommand is turned into an interstitial. Editor actions either move
 * focus from the card field to the NISS field or end editing.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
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
    public class CreationAccountCardFormFragment : FragmentBase<CreationAccountCardFormViewModel>, IPreparable, IBackButtonListener
    {
        #region Controls
        private CustomTextView _titleTextView;
        private CustomTextView _descriptionTextView;
        private CustomEditControlLayout _cardNumberEditText;
        private CustomEditControlLayout _nissOrPoliceMatriculeEditText;
        private CustomButton _cardValidationButton;
        #endregion

        #region Properties
        /// <summary>
        /// Set to false; the view model returned by GetViewModel is a child of the container-held
        /// CreationAccountViewModel rather than one made for this fragment.
        /// </summary>
        protected override bool CleanViewModel => false;
        #endregion

        #region IPrepare
        /// <summary>
        /// Clears focus from both fields, then passes each field's current State back into its own
        /// SetState; the null checks let this run even when the controls were not found.
        /// </summary>
        public void Prepare()
        {
            ResetFocus();

            _cardNumberEditText?.SetState(_cardNumberEditText.State);
            _nissOrPoliceMatriculeEditText?.SetState(_nissOrPoliceMatriculeEditText.State);
        }
        #endregion

        #region IBackButtonListener
        public void OnBackPressed()
        {
            ViewModel.CloseCommand.Execute();
        }
        #endregion

        #region BaseFragment
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View fragmentView = inflater.Inflate(Resource.Layout.fragment_creationaccountcardform, container, false);

            // Controls must be found before SetupControls, which reads every one of them.
            FindControls(fragmentView);
            SetupControls();
            return fragmentView;
        }
        #endregion

        #region BaseViewModelFragment
        protected override CreationAccountCardFormViewModel GetViewModel()
        {
            // Resolves the parent view model from SimpleIoc's default container and returns its
            // card-form child, so this screen reads and writes the same instance the parent
            // exposes.
            return SimpleIoc.Default.GetInstance<CreationAccountViewModel>().CreationAccountCardFormViewModel;
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // Without both fields nothing is bound or wired, not even the validate button;
            // UnsubscribeFromEvents uses the same test so subscribe and unsubscribe stay paired.
            if (_cardNumberEditText == null || _nissOrPoliceMatriculeEditText == null)
            {
                return;
            }

            // Two-way binding: view model changes are pushed into the field, and field edits flow
            // back when the control raises OnTextChanged, the event named for ObserveTargetEvent.
            Bindings.Add(
                    this.SetBinding(() => ViewModel.CardNumberFormated,
                        () => _cardNumberEditText.Text, BindingMode.TwoWay)
                           .ObserveTargetEvent<TextChangedEventArgs>(nameof(CustomEditControlLayout.OnTextChanged))
                );

            Bindings.Add(
                this.SetBinding(() => ViewModel.NissNumberFormated,
                    () => _nissOrPoliceMatriculeEditText.Text, BindingMode.TwoWay)
                       .ObserveTargetEvent<TextChangedEventArgs>(nameof(CustomEditControlLayout.OnTextChanged))
            );

            _cardValidationButton.SetCommand(nameof(CustomButton.Click), ViewModel.CardAndNissValidationCommand);

            // Only the card field gets this handler; it copies CardNumberFormated back into the
            // field after each change, so the field shows the view model's formatted value rather
            // than the raw keystrokes.
            _cardNumberEditText.OnTextChanged += OnCardNumberTextHasChanged;
            _cardNumberEditText.OnEditorAction += OnEditorAction;
            _nissOrPoliceMatriculeEditText.OnEditorAction += OnEditorAction;

            ViewModel.GoToScreenReverseCommand.Executed += GoToScreenReverseCommandExecuted;
            // Validation results arrive per property, keyed by the view model property names;
            // these keys must match the ones used when unsubscribing.
            ViewModel.ValidationReverseCommands["CardNumberFormated"].Executed += OnCardNumberFormatedReverseCommandExecuted;
            ViewModel.ValidationReverseCommands["NissNumberFormated"].Executed += OnNissOrPoliceMatriculeReverseCommandExecuted;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            if (_cardNumberEditText == null || _nissOrPoliceMatriculeEditText == null)
            {
                return;
            }

            _cardNumberEditText.OnTextChanged -= OnCardNumberTextHasChanged;
            _cardNumberEditText.OnEditorAction -= OnEditorAction;
            _nissOrPoliceMatriculeEditText.OnEditorAction -= OnEditorAction;

            ViewModel.GoToScreenReverseCommand.Executed -= GoToScreenReverseCommandExecuted;
            ViewModel.ValidationReverseCommands["CardNumberFormated"].Executed -= OnCardNumberFormatedReverseCommandExecuted;
            ViewModel.ValidationReverseCommands["NissNumberFormated"].Executed -= OnNissOrPoliceMatriculeReverseCommandExecuted;
        }

        void FindControls(View view)
        {
            if (view == null)
            {
                return;
            }

            _titleTextView = view.FindViewById<CustomTextView>(Resource.Id.titleTextView);
            _descriptionTextView = view.FindViewById<CustomTextView>(Resource.Id.descriptionTextView);
            _cardNumberEditText = view.FindViewById<CustomEditControlLayout>(Resource.Id.cardNumberEditText);
            _nissOrPoliceMatriculeEditText = view.FindViewById<CustomEditControlLayout>(Resource.Id.nissOrPoliceMatriculeEditText);
            _cardValidationButton = view.FindViewById<CustomButton>(Resource.Id.cardValidationButton);
        }

        void SetupControls()
        {
            _titleTextView?.SetText(Strings.AC_Card_Step_Title);

            _cardNumberEditText?.SetTitle(Strings.AC_Card_Step_CSN);
            // Card number is capped at 14 characters and NISS or matricule at 15; Next on the card
            // field and Done on the NISS field are the actions OnEditorAction tells apart.
            _cardNumberEditText?.SetImeOptions(ImeAction.Next);
            _cardNumberEditText?.SetMaxLength(14);
            _cardNumberEditText?.SetErrorMessage(Strings.EM_Invalid_Csn);

            _nissOrPoliceMatriculeEditText?.SetTitle(Strings.AC_Card_Step_Niss);
            _nissOrPoliceMatriculeEditText?.SetImeOptions(ImeAction.Done);
            _nissOrPoliceMatriculeEditText?.SetMaxLength(15);
            _nissOrPoliceMatriculeEditText?.SetErrorMessage(Strings.EM_Invalid_Niss);

            // The description is passed as an HTML string from the view model, so ViewModel must
            // already be available while OnCreateView runs.
            _descriptionTextView?.SetHtmlString(ViewModel.DescriptionCard);
            _cardValidationButton?.SetText(Strings.Button_Validate);
        }

        void GoToScreenReverseCommandExecuted(object sender, Models.Enums.ScreenName e)
        {
            // Wraps the requested screen name in an InterstitialParameter and lets the view model
            // show the interstitial.
            ViewModel.ShowInterstitialCommand.Execute(new ViewModels.Parameters.InterstitialParameter()
            {
                ScreenName = e
            });
        }

        void OnCardNumberFormatedReverseCommandExecuted(object sender, Models.Validation.ValidationResult result)
        {
            // The validation result's GlobalState is applied directly as the card field's state.
            _cardNumberEditText?.SetState(result.GlobalState);
        }

        void OnNissOrPoliceMatriculeReverseCommandExecuted(object sender, Models.Validation.ValidationResult result)
        {
            _nissOrPoliceMatriculeEditText?.SetState(result.GlobalState);
        }

        void OnCardNumberTextHasChanged(object sender, TextChangedEventArgs e)
        {
            _cardNumberEditText?.SetText(ViewModel.CardNumberFormated);
        }

        void OnEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Next from the card field moves focus to the NISS field; any other case, such as Done
            // on the NISS field or Next sent from the NISS field, closes the keyboard and clears
            // focus.
            if (e.ActionId == ImeAction.Next && sender == _cardNumberEditText)
            {
                _nissOrPoliceMatriculeEditText?.RequestFocus();
            }
            else
            {
                EndEditing();
            }
        }

        void EndEditing()
        {
            // The keyboard is closed first, then focus is cleared from both fields.
            CloseKeyboard();
            ResetFocus();
        }

        void ResetFocus()
        {
            _cardNumberEditText?.ClearFocus();
            _nissOrPoliceMatriculeEditText?.ClearFocus();
        }
        #endregion
    }
}
