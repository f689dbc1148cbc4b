/*
 * Shows a home-screen card whose title and text come from localized strings. Tapping anywhere on
 * its root layout records an analytics event and asks the home view model to open card management.
 * OnCreateView inflates the layout and caches the root and the two text views. OnResume fills in
 * the texts. SubscribeToEvents attaches the click handler to the cached root, so OnCreateView must
 * have run before it.
 */
using System;
using Android.OS;
using Android.Text;
using Android.Net;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages;
using GalaSoft.MvvmLight.Ioc;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Home
{
    public class HomeNotificationFragment : FragmentBase
    {
        IAnalyticsService analyticsService;
        private RelativeLayout _rootLayout;
        private CustomTextView title;
        private CustomTextView description;

        /// <summary>
        /// Retaining the instance keeps this object and its fields when the activity is recreated;
        /// OnCreateView still runs again and replaces the cached views.
        /// </summary>
        public HomeNotificationFragment()
        {
            RetainInstance = true;
        }

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {    
            // The service is resolved only once per instance, and the retained instance reuses it
            // for every later view.
            if (analyticsService == null)
                analyticsService = SimpleIoc.Default.GetInstance<IAnalyticsService>();

            View view = inflater.Inflate(Resource.Layout.layout_home_notification, container, false);

            _rootLayout = view.FindViewById<RelativeLayout>(Resource.Id.notification_root_layout);
            title = view.FindViewById<CustomTextView>(Resource.Id.notification_title);
            description = view.FindViewById<CustomTextView>(Resource.Id.notification_description);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Set on every resume: the fragment stays on Home, whose language may have changed.
            if (title != null)
            {
                title.Text = Strings.Home_Card_Activation_Title;
            }
            if (description != null)
            {
                description.Text = Strings.Home_Card_Activation_Text;
            }
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            // _rootLayout is set only in OnCreateView; if the root view was not found there, this
            // line throws.
            _rootLayout.Click += RootLayoutOnClick;
        }

        protected override void UnsubscribeFromEvents()
        {
            _rootLayout.Click -= RootLayoutOnClick;
            base.UnsubscribeFromEvents();
        }

        #endregion

        #region Functions

        /// <summary>
        /// The analytics event is sent before navigation, so it is recorded even when the
        /// null-conditional call below skips the command.
        /// </summary>
        private void RootLayoutOnClick(object sender, EventArgs e)
        {
            //track event
            analyticsService.TrackEvent(AnalyticsStrings.ClickHomeActivateCard);

            HomeViewModel hvm = SimpleIoc.Default.GetInstance<HomeViewModel>();
            hvm?.OpenCardManagementCommand.Execute();
        }
        #endregion
    }
}
