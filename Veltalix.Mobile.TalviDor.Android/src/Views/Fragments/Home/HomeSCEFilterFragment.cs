/*
 * Shows a block with a title, two category icons and a see-all button, and reports taps to its
 * owner through two events instead of acting on them. OnCreateView inflates the layout, caches the
 * controls and fills their texts from localized strings. SubscribeToEvents then wires both icons
 * to one shared handler and the button to another. Tapping an icon raises CategoryItemClick with a
 * fixed category code chosen by which icon was tapped. Tapping the button raises
 * OnSeeMoreBtnClick.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Home
{
    public class HomeSCEFilterFragment : FragmentBase
    {
        private CustomTextView _titleTextView;
        private CustomTextView _cultureTextView;
        private CustomTextView _sportTextView;
        private CustomButton _allActivitiesButton;
        private ImageView _cultureIcon;
        private ImageView _sportIcon;

        /// <summary>
        /// Carries the category code of the tapped icon and is raised only by IconOnClick.
        /// </summary>
        public event EventHandler<string> CategoryItemClick;
        public event EventHandler OnSeeMoreBtnClick;

        public HomeSCEFilterFragment()
        {
            RetainInstance = true;
        }

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.layout_sce_filter, container, false);

            FindControls(view);
            SetupControls();

            return view;
        }

        /// <summary>
        /// A null view leaves every field as it was; with the retained instance, those fields may
        /// still point at controls from an earlier view.
        /// </summary>
        private void FindControls(View view)
        {
            if (view == null)
            {
                return;
            }

            _titleTextView = view.FindViewById<CustomTextView>(Resource.Id.filter_title);
            _cultureTextView = view.FindViewById<CustomTextView>(Resource.Id.sce_filter_culture_txt);
            _sportTextView = view.FindViewById<CustomTextView>(Resource.Id.sce_filter_sport_txt);
            _allActivitiesButton = view.FindViewById<CustomButton>(Resource.Id.filter_see_more);
            _cultureIcon = view.FindViewById<ImageView>(Resource.Id.sce_filter_culture_icon);
            _sportIcon = view.FindViewById<ImageView>(Resource.Id.sce_filter_sport_icon);
        }

        private void SetupControls()
        {
            if (_titleTextView != null)
            {
                _titleTextView.Text = Strings.SCE_Block_Prefilter_Title;
            }

            if (_cultureTextView != null)
            {
                _cultureTextView.Text = Strings.SCE_Culture;
            }

            if (_sportTextView != null)
            {
                _sportTextView.Text = Strings.SCE_Sport;
            }

            if (_allActivitiesButton != null)
            {
                _allActivitiesButton.Text = Strings.SCE_Filters_See_All_Btn;
            }
        }

        /// <summary>
        /// Unlike SetupControls, this method has no null checks: both icons and the button must
        /// have been found in OnCreateView, or subscribing throws.
        /// </summary>
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            _cultureIcon.Click += IconOnClick;
            _sportIcon.Click += IconOnClick;
            _allActivitiesButton.Click += AllActivitiesButtonOnClick;
        }

        private void AllActivitiesButtonOnClick(object sender, EventArgs e)
        {
            // Re-raised with this fragment as the sender and the button's original event args.
            OnSeeMoreBtnClick?.Invoke(this, e);
        }

        private void IconOnClick(object sender, EventArgs e)
        {
            // The cast relies on this handler being attached only to the two ImageViews, as
            // SubscribeToEvents does. The sender is then matched by reference against the cached
            // icons, and any other sender raises nothing.
            ImageView iconSelected = (ImageView)sender;

            if (iconSelected == _cultureIcon)
            {
                CategoryItemClick?.Invoke(this, "CAT.BE.TCE.SEA.002");
            }
            else if (iconSelected == _sportIcon)
            {
                CategoryItemClick?.Invoke(this, "CAT.BE.TCE.SEA.001");
            }
        }

        protected override void UnsubscribeFromEvents()
        {
            // Removes exactly the handlers added in SubscribeToEvents, so it needs the same three
            // controls to be non-null.
            _cultureIcon.Click -= IconOnClick;
            _sportIcon.Click -= IconOnClick;
            _allActivitiesButton.Click -= AllActivitiesButtonOnClick;
            base.UnsubscribeFromEvents();
        }

        #endregion
    }
}
