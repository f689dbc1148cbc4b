/*
 * Shows the screen reached when account creation fails: it inflates its layout, finds the message
 * text and two buttons, styles the help button, fills all texts from localized strings and binds
 * the buttons to the view model's help and go-back commands. The view model is the failed-screen
 * child of the CreationAccountViewModel instance returned by the IoC container, so it belongs to
 * the same parent as the other account-creation steps. Every control access is null-conditional,
 * so a control missing from the layout is skipped rather than failing.
 */
using Android.Views;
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
    /// <summary>
    /// Both interface methods are public entry points; Prepare has no work on this screen.
    /// </summary>
    public class CreationAccountFailedScreenFragment : FragmentBase<CreationAccountFailedScreenViewModel>, IPreparable, IBackButtonListener
    {
        private global::Android.Widget.TextView _failureMessageTextView;
        private CustomButton _backButton;
        private CustomButton _helpButton;

        public void Prepare()
        {
        }

        /// <summary>
        /// The hardware back key runs CloseCommand, while the on-screen back button is bound to
        /// GoBackCommand, so the two backs can behave differently.
        /// </summary>
        public void OnBackPressed()
        {
            ViewModel.CloseCommand.Execute();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_creation_account_failed_screen, container, false);
            // FindControls must run first: SetupControls, SetLocalization and the command bindings
            // below read the fields it fills, and while they are null those calls are skipped.
            FindControls(view);
            SetupControls();
            SetLocalization();
            // Set once per view: SetCommand adds a handler that no unsubscription removes, so doing it on
            // every resume would run the command once more each time the user comes back from the help page.
            _helpButton?.SetCommand("Click", ViewModel.GoToHelpCommand);
            _backButton?.SetCommand("Click", ViewModel.GoBackCommand);

            return view;
        }

        protected override CreationAccountFailedScreenViewModel GetViewModel()
        {
            // Returns a child of the CreationAccountViewModel instance that the container gives
            // back, not a separately registered view model.
            return SimpleIoc.Default.GetInstance<CreationAccountViewModel>().CreationAccountFailedScreenViewModel;
        }

        private void FindControls(View view)
        {
            // With no view the fields stay null, and every later step skips them through its
            // null-conditional calls.
            if (view == null)
            {
                return;
            }

            _failureMessageTextView = view.FindViewById<global::Android.Widget.TextView>(Resource.Id.createAccountFailed_failureMessageTextView);
            _backButton = view.FindViewById<CustomButton>(Resource.Id.createAccountFailed_backButton);
            _helpButton = view.FindViewById<CustomButton>(Resource.Id.createAccountFailed_helpButton);
        }

        private void SetupControls()
        {
            // Only the help button gets the white background with accent-coloured text; the back
            // button keeps its layout styling.
            _helpButton?.SetBackgroundColor(global::Android.Graphics.Color.White);
            _helpButton?.SetTextColor(ResourcesHelper.GetColorFromResources(Context, Resource.Color.colorAccent));
        }

        private void SetLocalization()
        {
            _failureMessageTextView?.SetText(Strings.AC_Failed_text, null);
            _helpButton?.SetText(Strings.HelpKeyValue);
            _backButton?.SetText(Strings.Button_Back);
        }
    }
}
