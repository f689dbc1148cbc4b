/*
 * Hosts the partner search screen, which can show partners either on a map or in a list. OnCreate
 * adds a map fragment and a list fragment to the same container, then shows the one that matches
 * the view model's ViewType. The switch button flips the ViewType, shows one fragment and hides
 * the other, and sets the button icon to the view it would switch to. Bind fills the balance text
 * and the merchant-name field. The header image, logo and card colour are applied after each view
 * model load. The location button re-runs the load and broadcasts the current location through the
 * default messenger. On destroy, ViewModel.ViewType is set back to Map.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using Veltalix.Mobile.Framework;
using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Partners;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels;
using Veltalix.Mobile.TalviDor.ViewModels.Messages;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Partner;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Partners
{
    /// <summary>
    /// Locked to portrait.
    /// </summary>
    [Activity(Label = "PartnersActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PartnersActivity : ActivityBaseBE<PartnerViewModel>
    {
        protected override int ActivityLayoutId => Resource.Layout.PartnersActivity;

        protected override void GetComponents()
        {
            validityLabel = FindViewById<CustomTextView>(Resource.Id.partner_balance_validity);
            balanceLabel = FindViewById<CustomTextView>(Resource.Id.partners_balance_label);
            balanceCardView = FindViewById<CardView>(Resource.Id.partners_balanceCardView);
            universeHeaderImageView = FindViewById<ImageView>(Resource.Id.partners_universeHeadband);
            productLogo = FindViewById<ImageView>(Resource.Id.partners_product_logo);
            balanceSold = FindViewById<CustomTextView>(Resource.Id.partners_balance_sold);
            backButton = FindViewById<ImageButton>(Resource.Id.partners_back);
            switchViewButton = FindViewById<ImageButton>(Resource.Id.switchView);
            ivArrow = FindViewById<ImageView>(Resource.Id.iv_arrow);

            addressEditText = FindViewById<EditText>(Resource.Id.partners_address_edit);
            // The address field is disabled, so it only displays the filter's merchant name and
            // cannot be edited.
            addressEditText.Enabled = false;

            useMyLocalisationButton = FindViewById<ImageView>(Resource.Id.partners_my_location);

            // Invisible, unlike Gone, keeps the button's space in the layout, and its click
            // handler is still attached.
            useMyLocalisationButton.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// Balance and Info are read through null-conditionals, so a missing balance leaves the
        /// validity and amount labels with null text.
        /// </summary>
        protected override void Bind()
        {
            if (balanceSold != null)
            {
                balanceSold.Text = Strings.Home_Products_Balance;
            }

            if (validityLabel != null)
            {
                validityLabel.Text = ViewModel.Balance?.Info?.BalanceValidityText;
            }

            if (balanceLabel != null)
            {
                balanceLabel.Text = ViewModel.Balance?.Info?.RemainingAmount;
            }

            addressEditText.Text = ViewModel.Filter.MerchantName;
        }

        /// <summary>
        /// Each show or hide is a separate transaction with a plain Commit, which the fragment
        /// manager runs later, not during this call.
        /// </summary>
        private void ShowFragment(int resourceLayoutId, FragmentBase fragment)
        {
            using (var transaction = SupportFragmentManager.BeginTransaction())
            {
                transaction.Show(fragment).Commit();
            }
        }

        private void HideFragment(int resourceLayoutId, FragmentBase fragment)
        {
            using (var transaction = SupportFragmentManager.BeginTransaction())
            {
                transaction.Hide(fragment).Commit();
            }
        }

        /// <summary>
        /// Both fragments go into the same container and each is recorded on the back stack, so
        /// popping that stack removes the most recently added fragment. CommitAllowingStateLoss
        /// lets the add go through even after state has been saved.
        /// </summary>
        private void AddFragment(int resourceLayoutId, FragmentBase fragment)
        {
            using (var transaction = SupportFragmentManager.BeginTransaction())
            {
                transaction.Add(resourceLayoutId, fragment)
                    .AddToBackStack(null)
                    .CommitAllowingStateLoss();
            }
        }


        /// <summary>
        /// Applied from OnViewModelLoaded, so the header image, logo and card colour follow the
        /// style of the most recent load.
        /// </summary>
        private void SetUI()
        {
            balanceCardView?.SetCardBackgroundColor(ViewModel.Style.ProductColor.ToArgb());

            universeHeaderImageView?.SetImageResource(UIHelper.GetDrawableIdByName(this,
                                                                      ViewModel.Style.HeaderImage));

            productLogo?.SetImageResource(UIHelper.GetDrawableIdByName(this, ViewModel.Style.HeaderLogo));

            ivArrow.Visibility = ViewStates.Gone;
        }

        #region Lifecycle

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Both fragments are added to the same container up front, once the view model and its
            // filter are set; switching views only shows and hides them, so each keeps its state
            // across switches.
            AddMapFragment();
            AddListFragment();

            // Right after both adds, this shows whichever fragment the current ViewType selects.
            UpdateViewFragment(true);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Every resume starts a fresh load without awaiting it; errors go to ErrorHandler.
            // When the load finishes, OnViewModelLoaded applies the style.
            TaskUtilities.FireAndForgetSafeAsync(ViewModel.LoadAsync(), ViewModel.ErrorHandler);
        }

        protected override void OnViewModelLoaded(object sender, EventArgs args)
        {
            base.OnViewModelLoaded(sender, args);

            SetUI();
        }

        #endregion

        #region Subscribe/Unsubscribe to events 

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            backButton.Click += OnBack;
            switchViewButton.Click += OnSwitchView;
            useMyLocalisationButton.Click += OnUseMyLocalisation;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        /// <summary>
        /// Only ShouldDisplayExpiration is handled here. Invisible keeps the validity label's
        /// space, so the header does not shift when the label toggles.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.ShouldDisplayExpiration):
                    validityLabel.Visibility = ViewModel.ShouldDisplayExpiration ? ViewStates.Visible : ViewStates.Invisible;
                    break;
            }
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            backButton.Click -= OnBack;
            switchViewButton.Click -= OnSwitchView;
            useMyLocalisationButton.Click -= OnUseMyLocalisation;
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// The view model changes ViewType first; UpdateViewFragment then reads the new value to
        /// pick the fragment and the icon.
        /// </summary>
        void OnSwitchView(object sender, EventArgs e)
        {
            ViewModel.SwitchViewType();
            UpdateViewFragment(false);
        }

        /// <summary>
        /// The load is awaited before reading Location.Current. The location is then sent as a
        /// GeolocationUpdatedMessage, with true as the second argument, to every subscriber of
        /// Messenger.Default.
        /// </summary>
        private async void OnUseMyLocalisation(object sender, EventArgs e)
        {
            await ViewModel.LoadAsync();
            GeolocationUpdatedMessage message = new GeolocationUpdatedMessage(ViewModel.Location.Current, true);
            Messenger.Default.Send(message);
        }
        #endregion

        #region Fragment Logic
        /// <summary>
        /// Created once in OnCreate and kept for the life of the activity. Switching views only
        /// shows or hides these same instances.
        /// </summary>
        private FragmentBase mapFragment;
        private FragmentBase listFragment;
        /// <summary>
        /// The icon names the other view. List shows the Map icon, while both Map and Unlocalized
        /// show the List icon. Any other type gives an empty name, which GetIdentifier turns into
        /// 0. In Unlocalized no fragment is shown or hidden, so both keep their visibility.
        /// </summary>
        private void UpdateViewFragment(bool animated = true)
        {
            ViewModel.ApplyCategory();
            string iconName = ViewModel.ViewType.Match()
                                                      .With(v => v == PartnerViewType.List, v => PartnerViewType.Map.DisplayName)
                                                      .With(v => v == PartnerViewType.Map, v => PartnerViewType.List.DisplayName)
                                                      .With(v => v == PartnerViewType.Unlocalized, v => PartnerViewType.Map.DisplayName)
                                                      .Else(x => string.Empty)
                                                      .Do();

            int iconResourceId = Resources.GetIdentifier(iconName, "drawable",
                PackageName);

            // The button image is set through MainThread.BeginInvokeOnMainThread, so the UI update
            // always runs on the main thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                switchViewButton.SetImageResource(iconResourceId);
            });

            if (ViewModel.ViewType == PartnerViewType.List)
            {
                HideFragment(Resource.Id.partner_content, mapFragment);
                ShowFragment(Resource.Id.partner_content, listFragment);
            }
            else if (ViewModel.ViewType == PartnerViewType.Map)
            {
                ShowFragment(Resource.Id.partner_content, mapFragment);
                HideFragment(Resource.Id.partner_content, listFragment);
            }
        }

        private void AddMapFragment()
        {
            mapFragment = new PartnersMapFragment();
            AddFragment(Resource.Id.partner_content, mapFragment);
        }

        private void AddListFragment()
        {
            // The list fragment receives the view model's Filter at creation; the map fragment
            // receives nothing.
            listFragment = new PartnersListFragment
            {
                Filter = ViewModel.Filter
            };

            AddFragment(Resource.Id.partner_content, listFragment);
        }
        #endregion

        /// <summary>
        /// ViewType is set back to Map before base teardown. Any later use of this same view model
        /// instance therefore starts in map view.
        /// </summary>
        protected override void OnDestroy()
        {
            ViewModel.ViewType = PartnerViewType.Map;
            base.OnDestroy();
        }

        #region Component

        /// <summary>
        /// View references filled by GetComponents and then used by Bind, SetUI, the fragment logic
        /// and the subscribe and unsubscribe methods.
        /// </summary>
        private CustomTextView validityLabel;
        private CustomTextView balanceLabel;
        private ImageView universeHeaderImageView;
        private CardView balanceCardView;
        private ImageView productLogo;
        private CustomTextView balanceSold;
        private ImageButton backButton;
        private ImageButton switchViewButton;
        private ImageView ivArrow;
        private ImageView useMyLocalisationButton;
        private EditText addressEditText;
        #endregion
    }
}
