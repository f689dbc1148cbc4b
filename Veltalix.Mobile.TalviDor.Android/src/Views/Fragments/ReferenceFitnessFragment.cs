/*
 * Shows a single reference-fitness card whose button raises ItemClick for whoever listens.
 * OnCreateView inflates the layout and looks up the button and description; each OnResume fills
 * their text and shows or removes the whole view according to IsVeltalixFitEnabled, which is set
 * from outside the fragment.
 */
using System;

using Android.OS;
using Android.Views;

using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments
{
    public class ReferenceFitnessFragment : FragmentBase
    {
        /// <summary>
        /// Read only in OnResume; false removes the whole view from layout.
        /// </summary>
        public bool IsVeltalixFitEnabled { get; set; }
        private CustomTextView mainButton;
        private CustomTextView descriptionTextView;

        /// <summary>
        /// Raised with 0 on each button click; no other value is ever passed.
        /// </summary>
        public event EventHandler<int> ItemClick;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.fragment_item_refernece_fitness, container, false);
            FindControls(rootView);
            return rootView;
        }

        public override void OnResume()
        {
            base.OnResume();
            SetupControls();
            // Runs on every resume, so a change to IsVeltalixFitEnabled made while the fragment is
            // paused takes effect the next time it is shown.
            MakeVisible(IsVeltalixFitEnabled);
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // A button missing from the layout is skipped here and in UnsubscribeFromEvents, so no
            // click can be raised.
            if (mainButton != null)
            {
                mainButton.Click += OnClick;
            }
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            if (mainButton != null)
            {
                mainButton.Click -= OnClick;
            }
        }

        void FindControls(View view)
        {
            if (view == null)
            {
                return;
            }

            mainButton = view.FindViewById<CustomTextView>(Resource.Id.refFitButton);
            descriptionTextView = view.FindViewById<CustomTextView>(Resource.Id.reffitDescription);
        }

        void OnClick(object sender, EventArgs e)
        {
            ItemClick?.Invoke(this, 0);
        }

        void SetupControls()
        {
            if (descriptionTextView != null)
            {
                descriptionTextView.Text = Strings.Ref_Fit_Desc;
            }

            if (mainButton != null)
            {
                mainButton.Text = Strings.Ref_Fit_Main_Btn;
            }
        }

        void MakeVisible(bool isVisible)
        {
            // Uses the root view returned by OnCreateView; Gone also frees its layout space,
            // unlike Invisible.
            View.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
