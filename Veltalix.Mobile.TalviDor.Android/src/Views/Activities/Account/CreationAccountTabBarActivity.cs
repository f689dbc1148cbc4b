/*
 * Hosts every account-creation step in one activity. OnCreate pairs each step view model of
 * CreationAccountViewModel with its fragment, and a change of CurrentStep switches which fragment
 * is visible. The fragments are created once and kept, hidden rather than removed, so a step the
 * user returns to keeps its state. The header back button is forwarded to the visible step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Interfaces;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Account;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Account
{
    /// <summary>
    /// Account creation: shows the fragment of the view model's current step (card, beneficiary, e-mail and
    /// password, opt-ins, then success or failure) and prepares it each time it comes back.
    /// </summary>
    [Activity(Label = nameof(CreationAccountTabBarActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    public class CreationAccountTabBarActivity : ActivityBase<CreationAccountViewModel>
    {
        /// <summary>
        /// Keyed by the step view model instances themselves; ShowStep and the back button find the
        /// visible fragment by looking up ViewModel.CurrentStep here.
        /// </summary>
        private readonly Dictionary<ViewModelBase, FragmentBase> _steps = new Dictionary<ViewModelBase, FragmentBase>();
        private CustomTextView _screenTitle;
        private ImageButton _backButton;

        protected override int ActivityLayoutId => Resource.Layout.activity_creation_account_tab_bar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _screenTitle = FindViewById<CustomTextView>(Resource.Id.HeaderTitleTextView);
            _backButton = FindViewById<ImageButton>(Resource.Id.HeaderBackButton);
            _screenTitle.Text = Strings.AC_TitleView;

            _steps[ViewModel.CreationAccountCardFormViewModel] = new CreationAccountCardFormFragment();
            _steps[ViewModel.CreationAccountInfoBeneficiaryFormViewModel] = new CreationAccountInfoBeneficiaryFormFragment();
            _steps[ViewModel.CreationAccountEmailAndPasswordFormViewModel] = new CreationAccountEmailAndPasswordFormFragment();
            _steps[ViewModel.CreationAccountOptinsViewModel] = new CreationAccountOptinsFragment();
            _steps[ViewModel.CreationAccountSuccessScreenViewModel] = new CreationAccountSuccessScreenFragment();
            _steps[ViewModel.CreationAccountFailedScreenViewModel] = new CreationAccountFailedScreenFragment();
            // Shows whichever step is current when the screen opens; later changes come through
            // OnViewModelPropertyChanged.
            ShowStep();
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            ViewModel.PropertyChanged += OnViewModelPropertyChanged;
            _backButton.Click += BackButtonOnClick;
        }

        protected override void UnsubscribeFromEvents()
        {
            ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            _backButton.Click -= BackButtonOnClick;
            base.UnsubscribeFromEvents();
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.CurrentStep))
            {
                // ShowStep is run on the UI thread whatever thread raised the change, since it
                // changes fragments.
                RunOnUiThread(ShowStep);
            }
        }

        /// <summary>
        /// The current step's fragment is added the first time and shown; the others are hidden.
        /// </summary>
        private void ShowStep()
        {
            // A CurrentStep with no fragment registered leaves the screen as it is.
            if (!_steps.TryGetValue(ViewModel.CurrentStep, out var current))
            {
                return;
            }

            using (var transaction = SupportFragmentManager.BeginTransaction())
            {
                foreach (var step in _steps.Values)
                {
                    if (step == current)
                    {
                        if (!step.IsAdded)
                        {
                            // Added only on the first visit, tagged with its Java class name;
                            // later visits only show it.
                            transaction.Add(Resource.Id.fragment_container, step, step.Class.Name);
                        }
                        transaction.Show(step);
                    }
                    else if (step.IsAdded)
                    {
                        // Fragments never added are skipped; hiding keeps the others' views and
                        // state for a later return.
                        transaction.Hide(step);
                    }
                }
                // Allows the commit even after the activity has saved its state, where a plain
                // Commit would throw; the change may then be lost if the activity is restored.
                transaction.CommitAllowingStateLoss();
            }

            (current as IPreparable)?.Prepare();
        }

        /// <summary>
        /// Only a step fragment implementing IBackButtonListener reacts, and for any other step the
        /// header button does nothing. The indexer expects CurrentStep to be one of the six steps
        /// registered in OnCreate.
        /// </summary>
        private void BackButtonOnClick(object sender, EventArgs e)
        {
            (_steps[ViewModel.CurrentStep] as IBackButtonListener)?.OnBackPressed();
        }
    }
}
