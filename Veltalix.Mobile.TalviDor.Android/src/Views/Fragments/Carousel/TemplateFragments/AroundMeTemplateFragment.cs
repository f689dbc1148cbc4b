/*
 * Shows the home "around you" section, which either hosts the around-me carousel or, when location
 * cannot be used, shows a card that explains why, with a button leading to the matching settings
 * page. On every resume, AdaptViews asks ILocationService whether location is on for the device
 * and what the app's permission state is. The carousel shows only when both hold. When the device
 * setting is off, that message wins over the permission message. When only the permission is
 * missing, it also asks the system for location-when-in-use permission through Xamarin.Essentials.
 * The button click reuses the two flags saved by the last check.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Veltalix.Mobile.TalviDor.Android.Extentions;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using GalaSoft.MvvmLight.Ioc;
using System;
using AndroidX.CardView.Widget;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Carousel.TemplateFragments
{
    public class AroundMeTemplateFragment : FragmentBase
    {
        private ILocationService _locationService;
        private FragmentContainerView _aroundMeFragmentContainerView;
        private CardView _gpsDisabledCardView;
        private CustomTextView _titleCustomTextView;
        private CustomTextView _gpsDisabledDescriptionCustomTextView;
        private CustomButton _gpsDisabledTurnGpsOnCustomButton;

        /// <summary>
        /// Written by AdaptViews and read by the button click handler, so the click acts on the
        /// result of the most recent check.
        /// </summary>
        private bool _geolocationIsEnabledOnTheDevice;
        private bool _geolocationIsAllowedForTheApp;
        /// <summary>
        /// Starts at the enum's default value; once a request returns Denied, this fragment
        /// instance stops asking again.
        /// </summary>
        private PermissionStatus _previousRequestPermissionStatus;

        public AroundMeTemplateFragment()
        {
            // Created in the constructor so the property is usable before OnCreateView, which adds
            // this child into the container view.
            AroundMeCarouselFragment = new AroundMeCarouselFragment();
        }

        public AroundMeCarouselFragment AroundMeCarouselFragment { get; private set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_home_carousel_template, container, false);

            _locationService = SimpleIoc.Default.GetInstance<ILocationService>();
            _titleCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.carouselFragmentTemplate_titleCustomTextView);
            _aroundMeFragmentContainerView = view.FindViewById<FragmentContainerView>(Resource.Id.homeTemplate_carouselFragment);
            _gpsDisabledCardView = view.FindViewById<CardView>(Resource.Id.homeTemplate_gpsDisabledCardView);
            _gpsDisabledDescriptionCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.carouselItemAroundMe_distanceCustomTextView);
            _gpsDisabledTurnGpsOnCustomButton = view.FindViewById<CustomButton>(Resource.Id.homeTemplate_gpsDisabledTurnGpsOnCustomButton);

            ((ActivityBase)Activity).AddFragment(Resource.Id.homeTemplate_carouselFragment, AroundMeCarouselFragment);

            // Called once for each created view, so the click handler is attached once per view.
            Subscribe();

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // AdaptViews is async void: OnResume returns before the permission check finishes, and
            // the views change once the awaited state arrives.
            AdaptViews();
        }

        private void Subscribe()
        {
            _gpsDisabledTurnGpsOnCustomButton.Click += TurnGpsOnCustomButtonOnClick;
        }

        private async void AdaptViews()
        {
            // The texts are set again on every resume, so they follow the current localized
            // strings.
            _titleCustomTextView.Text = Strings.Home_Around_you;
            _gpsDisabledTurnGpsOnCustomButton.Text = Strings.NoGpsButton;

            _geolocationIsEnabledOnTheDevice = _locationService.IsLocationEnabledOnTheDevice();

            var gpsStatus = await _locationService.GetLocationPermissionState();
            // Only Active counts as allowed; every other state shows the
            // explanation card.
            _geolocationIsAllowedForTheApp = gpsStatus == LocationState.Active;

            // For example, device on and state Active shows the carousel; device off shows the
            // device message whatever the permission; device on with any non-Active state shows
            // the permission message.
            if (_geolocationIsEnabledOnTheDevice && _geolocationIsAllowedForTheApp)
            {
                AdaptViewsWhenGpsIsEnabled();
            }
            else if (!_geolocationIsEnabledOnTheDevice)
            {
                _gpsDisabledDescriptionCustomTextView.Text = Strings.GpsDisabledOnTheDeviceMessage;
                AdaptViewsWhenGpsIsDisabled();
            }
            else if (!_geolocationIsAllowedForTheApp)
            {
                _gpsDisabledDescriptionCustomTextView.Text = Strings.NoLocationPermissionForTheAppMessage;
                AdaptViewsWhenGpsIsDisabled();

                // After a Denied answer the prompt is not shown again; the card and its settings
                // button stay as the only path.
                if (_previousRequestPermissionStatus != PermissionStatus.Denied)
                {
                    // The result is only stored; the views are not refreshed here, and the next
                    // resume re-checks and updates them.
                    _previousRequestPermissionStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                }
            }
        }

        private void AdaptViewsWhenGpsIsEnabled()
        {
            _aroundMeFragmentContainerView.Visibility = ViewStates.Visible;
            _gpsDisabledCardView.Visibility = ViewStates.Gone;
        }

        private void AdaptViewsWhenGpsIsDisabled()
        {
            _aroundMeFragmentContainerView.Visibility = ViewStates.Gone;
            _gpsDisabledCardView.Visibility = ViewStates.Visible;
        }

        private void TurnGpsOnCustomButtonOnClick(object sender, EventArgs e)
        {
            // Opens location settings when the device setting is off, and otherwise the app
            // settings when permission is missing; when both flags are true the card is hidden and
            // the click does nothing.
            if (!_geolocationIsEnabledOnTheDevice)
            {
                Activity.OpenGeoLocationSettings();
            }
            else if (!_geolocationIsAllowedForTheApp)
            {
                Activity.OpenAppSettings();
            }
        }
    }
}
