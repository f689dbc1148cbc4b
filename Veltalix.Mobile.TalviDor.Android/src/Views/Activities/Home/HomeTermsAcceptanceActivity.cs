/*
 * Shows a terms screen with two buttons, one opening a data protection page and one opening a
 * legal page through HomeTermsAcceptanceViewModel, plus a back button that closes the screen.
 * OnCreate looks up the views before filling in their texts, so the lookup must come first. Every
 * step null-checks each view, so a view missing from the layout is skipped rather than failing.
 */
using System;
using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Home
{
    [Activity(Label = "Conditions générales", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class HomeTermsAcceptanceActivity : ActivityBase<HomeTermsAcceptanceViewModel>
    {
        private CustomButton _dataProtectionBtn;
        private CustomButton _legalBtn;
        private TextView _titleTextView;
        private ImageButton _backButton;
        protected override int ActivityLayoutId => Resource.Layout.activity_home_terms_acceptance;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            FindControls();
            SetupControls();
        }

        /// <summary>
        /// Sets localized texts from Strings and gives both buttons a white background. The white
        /// comes from System.Drawing's ARGB value, converted to an Android color.
        /// </summary>
        private void SetupControls()
        {
            if (_titleTextView != null)
            {
                _titleTextView.Text = Strings.GC_ViewTitle;
            }
            if (_dataProtectionBtn != null)
            {
                _dataProtectionBtn.Text = Strings.UA_Data_Protection;
                _dataProtectionBtn.SetBackgroundColor(new global::Android.Graphics.Color(System.Drawing.Color.White.ToArgb()));
            }
            if (_legalBtn != null)
            {
                _legalBtn.Text = Strings.UA_legal;
                _legalBtn.SetBackgroundColor(new global::Android.Graphics.Color(System.Drawing.Color.White.ToArgb()));
            }
        }

        /// <summary>
        /// Each lookup yields null when its id is absent from the layout, which is why the other
        /// methods check every field.
        /// </summary>
        private void FindControls()
        {
            _dataProtectionBtn = FindViewById<CustomButton>(Resource.Id.dataProtectionBtn);
            _legalBtn = FindViewById<CustomButton>(Resource.Id.legalBtn);
            _titleTextView = FindViewById<TextView>(Resource.Id.ucmi_title);
            _backButton = FindViewById<ImageButton>(Resource.Id.backButton);
        }

        /// <summary>
        /// Handlers are attached only to the views that FindControls found; UnsubscribeFromEvents
        /// removes the same set.
        /// </summary>
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            if (_dataProtectionBtn != null)
            {
                _dataProtectionBtn.Click += OpenDataProtectionPage;
            }
            if (_legalBtn != null)
            {
                _legalBtn.Click += OpenLegalPage;
            }
            if (_backButton != null)
            {
                _backButton.Click += BackButtonOnClick;
            }
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();
            if (_dataProtectionBtn != null)
            {
                _dataProtectionBtn.Click -= OpenDataProtectionPage;
            }
            if (_legalBtn != null)
            {
                _legalBtn.Click -= OpenLegalPage;
            }
            if (_backButton != null)
            {
                _backButton.Click -= BackButtonOnClick;
            }
        }

        private void BackButtonOnClick(object sender, EventArgs e)
        {
            // Closes only this activity, returning to the screen that opened it.
            this.Finish();
        }

        /// <summary>
        /// Both buttons share one command and differ only in the Code set just before it runs:
        /// "gdpr" here and "legal" in OpenLegalPage. The command is not awaited, and failures go to
        /// the view model's error handler.
        /// </summary>
        private void OpenDataProtectionPage(object sender, EventArgs args)
        {
            ViewModel.Code = "gdpr";
            ViewModel.ShowWebPageFromTermsAndConditionsCommand.ExecuteAsync().FireAndForgetSafeAsync(ViewModel.ErrorHandler);
        }

        private void OpenLegalPage(object sender, EventArgs args)
        {
            ViewModel.Code = "legal";
            ViewModel.ShowWebPageFromTermsAndConditionsCommand.ExecuteAsync().FireAndForgetSafeAsync(ViewModel.ErrorHandler);
        }
    }
}
