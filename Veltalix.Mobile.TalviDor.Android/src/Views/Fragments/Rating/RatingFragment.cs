/*
 * Asks the user to rate with one of three mood zones and passes the answer to a rating view model.
 * Tapping a zone goes through ManageSatisfaction, which highlights that zone, stores the mood in
 * ViewModel.Satisfaction and enables the validate button, which starts out disabled when the view
 * is created. When the mood is Happy, validating runs ValidationCommand and closes the activity;
 * any other mood runs GoToRatingCommentCommand. The refuse link runs CancelCommand, and the back
 * button closes the activity. The view is hidden just before a view model navigation and shown
 * again on resume.
 */
using System;
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Enums;
using Veltalix.Mobile.TalviDor.Android.Interfaces;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Rating;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Helpers;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Rating
{
    public class RatingFragment : FragmentBase<RatingViewModel>, IBackButtonListener
    {
        private CustomTextView refuseAnswerLinkBtn;
        private CustomButton ratingValidationBtn;
        private View view;
        private LinearLayout happyRatingZone;
        private LinearLayout bofRatingZone;
        private LinearLayout sadRatingBad;
        private CustomTextView mainRatingQuestion;
        private CustomTextView ratingHappyText;
        private CustomTextView ratingBofText;
        private CustomTextView ratingSadText;
        private CustomTextView ratingAnswerRefuse;


        public override void OnResume()
        {
           base.OnResume();
            // Undoes the hiding done in BeforeNavigationReverseCommandExecuted, so the prompt
            // shows again when the user returns to it.
            view.Visibility = ViewStates.Visible;
        }

        public void OnBackPressed()
        {
            // Back closes the whole hosting activity without running any view model command.
            Activity.Finish();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.rating_fragment, container, false);
            refuseAnswerLinkBtn = view.FindViewById<CustomTextView>(Resource.Id.refuseAnswerRatingLink);
            ratingValidationBtn = view.FindViewById<CustomButton>(Resource.Id.ratingValidationBtn);
            // Stays disabled until a mood is picked; ManageSatisfaction enables it.
            ratingValidationBtn.Enabled = false;
            // Must run after view is assigned, since it searches that view.
            InitializeSatisfactionElements();
            mainRatingQuestion = view.FindViewById<CustomTextView>(Resource.Id.mainRatingQuestion);
            ratingHappyText = view.FindViewById<CustomTextView>(Resource.Id.happyRatingText);
            ratingBofText = view.FindViewById<CustomTextView>(Resource.Id.bofRatingText);
            ratingSadText = view.FindViewById<CustomTextView>(Resource.Id.sadRatingBadText);
            // Same resource id as refuseAnswerLinkBtn, so both fields hold the one link view: it
            // gets the HelpLater text and also handles the refusal click.
            ratingAnswerRefuse = view.FindViewById<CustomTextView>(Resource.Id.refuseAnswerRatingLink);
            SetLocalization();
            return view;
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            // These handlers use views found in OnCreateView, so those fields must already be set
            // when this runs.
            refuseAnswerLinkBtn.Click += OnRefuseAnswer;
            ratingValidationBtn.Click += OnValidation;
            happyRatingZone.Click += OnHappyMoodClicked;
            bofRatingZone.Click += OnBofMoodClicked;
            sadRatingBad.Click   += OnSadMoodClicked;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            ViewModel.BeforeNavigationReverseCommand.Executed += BeforeNavigationReverseCommandExecuted;

        }

        protected override void UnsubscribeFromEvents()
        {
            // Removes exactly the handlers added in SubscribeToEvents, and does so before the base
            // removal, which is the reverse of the subscribe order.
            refuseAnswerLinkBtn.Click-= OnRefuseAnswer;
            ratingValidationBtn.Click-= OnValidation;
            happyRatingZone.Click -= OnHappyMoodClicked;
            bofRatingZone.Click-= OnBofMoodClicked;
            sadRatingBad.Click  -= OnSadMoodClicked;
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.BeforeNavigationReverseCommand.Executed -= BeforeNavigationReverseCommandExecuted;

            base.UnsubscribeFromEvents();
        }
        private void SetLocalization()
        {
            mainRatingQuestion.Text   = Strings.HelpTitle;
            ratingHappyText.Text      = Strings.HelpMoodHappy;
            ratingBofText.Text        = Strings.HelpMoodBlah;
            ratingSadText.Text        = Strings.HelpMoodBad;
            ratingAnswerRefuse.Text   = Strings.HelpLater;
            ratingValidationBtn.Text  = Strings.Button_Validate;
        }
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }
        private void InitializeSatisfactionElements()
        {
            // Looked up in the view just inflated, so a re-created view gets its own zones.
            happyRatingZone = view.FindViewById<LinearLayout>(Resource.Id.happyRatingZone);
            bofRatingZone = view.FindViewById<LinearLayout>(Resource.Id.bofRatingZone);
            sadRatingBad = view.FindViewById<LinearLayout>(Resource.Id.sadRatingZone);
        }
        private void ManageSatisfaction(SatisfactionMood mood)
        { 
            // Dims all three zones to 40% opacity, then raises the chosen one to full opacity.
            // Example: Blah leaves the happy and sad zones at 0.4 and sets the bof zone to 1. A
            // mood other than these three leaves all zones dimmed, but it is still stored and
            // still enables validation.
            happyRatingZone.Alpha = (float)0.4;
            bofRatingZone.Alpha = (float)0.4;
            sadRatingBad.Alpha = (float)0.4;
            if (mood == SatisfactionMood.Happy) {
                happyRatingZone.Alpha = (float)1;
                bofRatingZone.Alpha = (float)0.4;
                sadRatingBad.Alpha = (float)0.4;
            }
            else if (mood == SatisfactionMood.Blah) {
                happyRatingZone.Alpha = (float)0.4;
                bofRatingZone.Alpha = (float)1;
                sadRatingBad.Alpha = (float)0.4;
            }
            else if (mood == SatisfactionMood.Bad)
            {
                happyRatingZone.Alpha = (float)0.4;
                bofRatingZone.Alpha = (float)0.4;
                sadRatingBad.Alpha = (float)1;
            }
            ViewModel.Satisfaction = mood;
            ratingValidationBtn.Enabled = true;
        }
        private void OnValidation(object sender, EventArgs args)
        {
            // Happy validates and closes the activity at once; any other mood, Blah or Bad, leaves
            // validation to a later step.
            if (ViewModel.Satisfaction == SatisfactionMood.Happy)
            {
                ViewModel.ValidationCommand.Execute();
                Activity.Finish();
            }
            else
            {
                // Next sreen to comment the rate
                ViewModel.GoToRatingCommentCommand.Execute();
            }
        }
        private void OnRefuseAnswer(object sender, EventArgs args)
        {
            ViewModel.CancelCommand.Execute();
        }
        private void OnHappyMoodClicked(object sender, EventArgs args)
        {
            ManageSatisfaction(SatisfactionMood.Happy);
        }
        private void OnBofMoodClicked(object sender, EventArgs args)
        {
            ManageSatisfaction(SatisfactionMood.Blah);
        }
        private void OnSadMoodClicked(object sender, EventArgs args)
        {
            ManageSatisfaction(SatisfactionMood.Bad);
        }
        private void BeforeNavigationReverseCommandExecuted(object sender, EventArgs e)
        {
            // Invisible keeps the layout space but draws nothing; OnResume makes the view visible
            // again.
            this.view.Visibility = ViewStates.Invisible;
        }
    }
}
