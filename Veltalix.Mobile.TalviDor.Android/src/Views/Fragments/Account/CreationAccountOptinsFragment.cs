/*
 * Runs the terms-and-conditions step of account creation: the user ticks a checkbox, may open the
 * data-protection and legal pages, and validates, which runs CreateAccountCommand. The checkbox is
 * bound two ways to AreTermsAndConditionsAccepted, with view-side changes picked up on the
 * checkbox's OnViewTapped event, and the reverse command's Executed event copies the view model's
 * flag back onto the checkbox. Each resume calls Prepare, which clears both the box and the flag.
 * While the view model's IsLoading is true a progress dialog is shown; it is hidden when IsLoading
 * turns false or when the view model raises an error.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Veltalix.Mobile.Framework.Error;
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
    public class CreationAccountOptinsFragment : FragmentBase<CreationAccountOptinsViewModel>, IPreparable, IBackButtonListener
    {
        private CustomTextView _termsAndConditionsTitleTextView;
        private CircularCheckbox _termsAndConditionsCheckbox;
        private CustomButton _dataProtectionPolicyButton;
        private CustomButton _legalNoticeButton;
        private CustomButton _optinsValidationButton;

        public void Prepare()
        {
            // Returns early when the view has not been created or the layout lacks the checkbox;
            // the view model flag is then left as it was.
            if (_termsAndConditionsCheckbox == null)
            {
                return;
            }

            // Clears the box and the acceptance on every resume, so returning to this step always
            // asks for acceptance again.
            _termsAndConditionsCheckbox.IsChecked = false;
            // The binding reads the checkbox only on OnViewTapped, so setting IsChecked in code
            // does not reach the view model; the flag must be cleared here as well.
            ViewModel.AreTermsAndConditionsAccepted = false;
        }

        public void OnBackPressed()
        {
            ViewModel.CloseCommand.Execute();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_creation_acocunt_optins, container, false);
            FindControls(view);
            SetupControls();
            SetLocalization();
            // Set once per view: SetCommand adds a handler that no unsubscription removes, so doing it on
            // every resume would open a page once more each time the user comes back from one.
            _dataProtectionPolicyButton?.SetCommand("Click", ViewModel.ShowGdprWebPageCommand);
            _legalNoticeButton?.SetCommand("Click", ViewModel.ShowLegalWebPageCommand);
            _optinsValidationButton?.SetCommand("Click", ViewModel.CreateAccountCommand);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Prepare runs after the base resume, so each return to this step starts with the box
            // unticked.
            Prepare();
        }

        protected override CreationAccountOptinsViewModel GetViewModel()
        {
            return SimpleIoc.Default.GetInstance<CreationAccountViewModel>().CreationAccountOptinsViewModel;
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            // Without the checkbox, none of the bindings or handlers below are wired.
            if (_termsAndConditionsCheckbox == null)
            {
                return;
            }

            // Two-way: view model changes flow to IsChecked, and a tap on the checkbox writes
            // IsChecked back to AreTermsAndConditionsAccepted.
            Bindings.Add(this.SetBinding(
                () => ViewModel.AreTermsAndConditionsAccepted,
                () => _termsAndConditionsCheckbox.IsChecked,
                BindingMode.TwoWay)
                .ObserveTargetEvent(nameof(CircularCheckbox.OnViewTapped)));

            // After the reverse command runs, the handler pushes the view model's current flag
            // onto the checkbox.
            ViewModel.CheckTermsAndConditionsReverseCommand.Executed += CheckTermsAndConditionsReverseCommand_Executed;
            ViewModel.PropertyChanged += OnPropertyChanged;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();
            // Removing a handler that was never added, as when the checkbox was missing and
            // SubscribeToEvents returned early, does nothing for C# events, so no check is needed
            // here.
            ViewModel.CheckTermsAndConditionsReverseCommand.Executed -= CheckTermsAndConditionsReverseCommand_Executed;
            ViewModel.PropertyChanged -= OnPropertyChanged;
        }

        protected override void OnViewModelErrorRaised(object sender, ErrorRaisedEventArgs args)
        {
            base.OnViewModelErrorRaised(sender, args);
            // An error hides the dialog even if IsLoading is not set back to false, so a failed
            // creation leaves no progress dialog on screen.
            HideProgressDialog();
        }

        private void FindControls(View view)
        {
            if (view == null)
            {
                return;
            }

            _termsAndConditionsTitleTextView = view.FindViewById<CustomTextView>(Resource.Id.creationAccountOptins_termsAndConditionsTitleTextView);
            _termsAndConditionsCheckbox = view.FindViewById<CircularCheckbox>(Resource.Id.creationAccountOptins_termsAndConditionsCheckbox);
            _dataProtectionPolicyButton = view.FindViewById<CustomButton>(Resource.Id.creationAccountOptins_dataProtectionPolicyButton);
            _legalNoticeButton = view.FindViewById<CustomButton>(Resource.Id.creationAccountOptins_legalNoticeButton);
            _optinsValidationButton = view.FindViewById<CustomButton>(Resource.Id.creationAccountOptins_optinsValidationButton);
        }

        /// <summary>
        /// Only the two link buttons get the white background with accent-coloured text; the
        /// validation button keeps its layout styling.
        /// </summary>
        private void SetupControls()
        {
            _dataProtectionPolicyButton?.SetBackgroundColor(global::Android.Graphics.Color.White);
            _dataProtectionPolicyButton?.SetTextColor(ResourcesHelper.GetColorFromResources(Context, Resource.Color.colorAccent));
            _legalNoticeButton?.SetBackgroundColor(global::Android.Graphics.Color.White);
            _legalNoticeButton?.SetTextColor(ResourcesHelper.GetColorFromResources(Context, Resource.Color.colorAccent));
        }

        private void SetLocalization()
        {
            _termsAndConditionsTitleTextView?.SetText(Strings.AC_Conditions_Title);
            _termsAndConditionsCheckbox?.SetLabelText(Strings.AC_Terms_acceptance);
            _dataProtectionPolicyButton?.SetText(Strings.GC_DataProtection);
            _legalNoticeButton?.SetText(Strings.GC_Legal);
            _optinsValidationButton?.SetText(Strings.Button_Validate);
        }

        private void CheckTermsAndConditionsReverseCommand_Executed(object sender, EventArgs e)
        {
            // The checkbox can be null if the layout lacks it, hence the guard.
            if (_termsAndConditionsCheckbox != null) _termsAndConditionsCheckbox.IsChecked = ViewModel.AreTermsAndConditionsAccepted;
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsLoading is handled; every other property change is ignored. For example,
            // IsLoading going true shows the loading dialog, and going back to false hides it.
            if (e.PropertyName == nameof(ViewModel.IsLoading))
            {
                if (ViewModel.IsLoading)
                {
                    ShowProgressDialog(Strings.LoadingInProgressKey);
                }
                else
                {
                    HideProgressDialog();
                }
            }
        }
    }
}
