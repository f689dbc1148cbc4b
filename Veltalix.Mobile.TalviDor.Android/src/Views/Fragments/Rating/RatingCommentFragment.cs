/*
 * Collects the optional comment and reason for a satisfaction rating. OnCreate asks the view model
 * to set its initial values, OnCreateView builds the reason spinner from ViewModel.Reasons and
 * localizes the labels, and OnResume picks the mood image and prompt from ViewModel.SelectedMood.
 * User input flows into the view model: the spinner sets SelectedReason, the comment box sets
 * Comment on each edit and focus change, and the buttons run CancelCommand or ValidationCommand.
 * The view model answers by changing ValidationIsEnable, which enables the submit button, and by
 * raising BeforeNavigationReverseCommand, which hides the view until the next resume.
 */
using System;

using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;

using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Interfaces;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Spinners.Adapters;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Rating;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Rating
{
    public class RatingCommentFragment : FragmentBase<RatingCommentViewModel>, IBackButtonListener
    {
        #region Controls
        View _rootView;
        Spinner _ratingReasonSpinner;
        ImageView _moodImageView;

        Button _ratingAbandonBtn;
        CustomButton _ratingSubmitBtn;
        EditText _ratingCommentText;
        CustomTextView _ratingRequest;
        #endregion

        #region Fields
        SatisfactionMood _mood = SatisfactionMood.Blah;
        #endregion

        #region Fragment lifecycle
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _rootView = inflater.Inflate(Resource.Layout.fragment_rating_comment, container, false);
            if (Arguments != null)
            {
                var mood = Arguments.GetString("Sasisfaction");
                // On failure TryParse writes default(SatisfactionMood) into _mood, so the Blah
                // initializer holds only when there are no Arguments.
                Enum.TryParse(mood, out _mood);
            }
            _ratingReasonSpinner = _rootView.FindViewById<Spinner>(Resource.Id.ratingReasonSpinner);
            var reasons = ViewModel.Reasons.ToArray();
            // The reason strings fill a plain adapter that NothingSelectedSpinnerAdapter wraps,
            // with the same row layout given for its nothing-selected row.
            ArrayAdapter<string> dataAdapter = new ArrayAdapter<string>(Activity, Resource.Layout.support_signin_spinner_row_nothing_selected, reasons);
            _ratingReasonSpinner.Adapter = new NothingSelectedSpinnerAdapter(dataAdapter, Resource.Layout.support_signin_spinner_row_nothing_selected, Context);

            _moodImageView = _rootView.FindViewById<ImageView>(Resource.Id.moodImageView);

            _ratingAbandonBtn = _rootView.FindViewById<Button>(Resource.Id.ratingAbandonBtn);
            _ratingSubmitBtn = _rootView.FindViewById<CustomButton>(Resource.Id.ratingSubmitBtn);
            _ratingCommentText = _rootView.FindViewById<EditText>(Resource.Id.ratingCommentText);
            _ratingRequest = _rootView.FindViewById<CustomTextView>(Resource.Id.ratingRequest);
            // SetLocalization uses the controls found above, so it runs last.
            SetLocalization();
            return _rootView;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // OnCreate precedes OnCreateView in the fragment lifecycle, so the initial values are
            // set before the view is built.
            ViewModel.SetInitialValues();
        }

        public override void OnResume()
        {
            base.OnResume();

            // Reverses the Invisible set in BeforeNavigationReverseCommandExecuted, so coming back
            // to this screen shows it again.
            _rootView.Visibility = ViewStates.Visible;

            switch (ViewModel.SelectedMood)
            {
                // Happy sets only the image and leaves the request text as it was; Blah and Bad
                // also set a mood-specific prompt, and a mood outside these cases changes nothing.
                case SatisfactionMood.Happy:
                    UIHelper.SetImageFromResource(_moodImageView, "rating_happy");
                    break;
                case SatisfactionMood.Blah:
                    UIHelper.SetImageFromResource(_moodImageView, "rating_bof");
                    _ratingRequest.Text = Strings.HelpCommentTitleBofMood;
                    break;
                case SatisfactionMood.Bad:
                    UIHelper.SetImageFromResource(_moodImageView, "rating_bad");
                    _ratingRequest.Text = Strings.HelpCommentTitleBadMood;
                    break;
            }
        }

        public void OnBackPressed()
        {
            // Back is handled exactly like the abandon button; OnAbandon ignores its arguments, so
            // nulls are fine.
            OnAbandon(null, null);
        }
        #endregion

        #region BaseFragment

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            if (_rootView != null)
            {
                _rootView.Touch += OnRootViewTouched;
            }
            // Unlike _rootView, these controls are used without a null check, so OnCreateView must
            // have found them before this runs.
            _ratingReasonSpinner.ItemSelected += OnReasonSelected;
            _ratingAbandonBtn.Click += OnAbandon;
            _ratingSubmitBtn.Click += OnSubmit;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            ViewModel.BeforeNavigationReverseCommand.Executed += BeforeNavigationReverseCommandExecuted;

            _ratingCommentText.FocusChange += CommentTextView_Ended;
            _ratingCommentText.TextChanged += RatingCommentText_TextChanged;
        }

        protected override void UnsubscribeFromEvents()
        {

            if (_rootView != null)
            {
                _rootView.Touch -= OnRootViewTouched;
            }
            _ratingReasonSpinner.ItemSelected -= OnReasonSelected;
            _ratingAbandonBtn.Click -= OnAbandon;
            _ratingSubmitBtn.Click -= OnSubmit;
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.BeforeNavigationReverseCommand.Executed -= BeforeNavigationReverseCommandExecuted;

            _ratingCommentText.FocusChange -= CommentTextView_Ended;
            _ratingCommentText.TextChanged -= RatingCommentText_TextChanged;

            // The base unsubscribe runs last here, mirroring SubscribeToEvents where it runs
            // first.
            base.UnsubscribeFromEvents();
        }
        #endregion

        #region Initialization methods
        void SetLocalization()
        {
            // The prompt starts empty; OnResume fills it for the Blah and Bad moods.
            _ratingRequest.Text = string.Empty;
            _ratingCommentText.Hint = Strings.HelpCommentPlaceholder;
            _ratingAbandonBtn.Text = Strings.HelpBtnCancel;
            _ratingSubmitBtn.Text = Strings.HelpBtnSend;
        }
        #endregion

        #region Events
        void BeforeNavigationReverseCommandExecuted(object sender, EventArgs e)
        {
            // Hides the screen while the view model navigates away; OnResume makes it visible
            // again.
            _rootView.Visibility = ViewStates.Invisible;
        }

        void OnRootViewTouched(object sender, View.TouchEventArgs e)
        {
            // Any touch on the background drops the comment focus and closes the keyboard.
            HideKeyboardAndLostFocus();
        }

        void HideKeyboardAndLostFocus()
        {
            _ratingCommentText?.ClearFocus();
            CloseKeyboard();
        }

        void CommentTextView_Ended(object sender, EventArgs e)
        {
            SetRatingCommentText();
        }

        void RatingCommentText_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetRatingCommentText();
        }

        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.ValidationIsEnable))
            {
                // Only ValidationIsEnable is mirrored, and the button changes only when this
                // property changes after subscription.
                _ratingSubmitBtn.Enabled = ViewModel.ValidationIsEnable;
            }
        }

        // Event for spinner item click
        void OnReasonSelected(object sender, AdapterView.ItemSelectedEventArgs args)
        {
            // Picking a reason ends comment editing first, as a background touch does.
            _ratingCommentText.ClearFocus();
            CloseKeyboard();
            var position = args.Position;

            // The position is lowered by one before it reaches the view model: position 1 becomes
            // 0 and position 0 becomes -1.
            ViewModel.SelectedReason = position - 1;
        }


        // On abandon button tapped
        void OnAbandon(object sender, EventArgs args)
        {
            ViewModel.CancelCommand.Execute();
        }

        void OnSubmit(object sender, EventArgs args)
        {
            ViewModel.ValidationCommand.Execute();
        }

        void SetRatingCommentText()
        {
            // Whitespace-only text counts as no comment, so "   " is stored as an empty string,
            // while any other text is stored unchanged, spaces included; this runs on every edit
            // and focus change, so Comment follows the box.
            if (!string.IsNullOrWhiteSpace(_ratingCommentText.Text))
            {
                ViewModel.Comment = _ratingCommentText.Text;
            }
            else
            {
                ViewModel.Comment = string.Empty;
            }
        }
        #endregion
    }
}
