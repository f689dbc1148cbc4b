/*
 * Shows the screen reached when an account has been created: a success message and a finish
 * button, with texts from localized strings. Both the finish button and the hardware back key run
 * the view model's CloseCommand, so either one leaves the flow the same way. The view model is the
 * success-screen child of the CreationAccountViewModel instance returned by the IoC container. The
 * controls are reached through null-conditional calls, so a control missing from the layout is
 * skipped.
 */
using Android.Views;
using Veltalix.Mobile.TalviDor.Android.Interfaces;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Ioc;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Account
{
    public class CreationAccountSuccessScreenFragment : FragmentBase<CreationAccountSuccessScreenViewModel>, IPreparable, IBackButtonListener
    {
        private global::Android.Widget.TextView _successMessageTextView;
        private CustomButton _finishButton;

        public void Prepare()
        {
        }

        public void OnBackPressed()
        {
            ViewModel.CloseCommand.Execute();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_creation_account_success_screen, container, false);
            FindControls(view);
            // FindControls must run first, since SetLocalization reads the fields it fills.
            SetLocalization();

            return view;
        }

        protected override CreationAccountSuccessScreenViewModel GetViewModel()
        {
            return SimpleIoc.Default.GetInstance<CreationAccountViewModel>().CreationAccountSuccessScreenViewModel;
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            // Unlike the other account screens, the finish button is bound here rather than in
            // OnCreateView, and it is bound to the same CloseCommand as the back key.
            _finishButton?.SetCommand("Click", ViewModel.CloseCommand);
        }

        private void FindControls(View view)
        {
            // With no view the fields stay null, and the later null-conditional calls skip them.
            if (view == null)
            {
                return;
            }

            _successMessageTextView = view.FindViewById<global::Android.Widget.TextView>(Resource.Id.creationAccountSuccess_successMessageTextView);
            _finishButton = view.FindViewById<CustomButton>(Resource.Id.creationAccountSuccess_finishButton);
        }

        private void SetLocalization()
        {
            _successMessageTextView?.SetText(Strings.AC_SuccessText, null);
            _finishButton?.SetText(Strings.FinishKeyValue);
        }
    }
}
