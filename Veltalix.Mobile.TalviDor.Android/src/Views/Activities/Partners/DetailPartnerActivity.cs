/*
 * Shows the detail screen for one partner: header image, logo and card colour from the view
 * model's style, the balance card, and the partner's name, category, address, phone, website and
 * description. Any field with no text is hidden. GetComponents fills the view fields, and Bind and
 * the event subscriptions read them, so GetComponents has to run first. Each resume starts an
 * async view model load unless the activity already has an error, in which case it closes. A
 * progress dialog covers the load until it finishes or fails. Taps on the phone, address and
 * website blocks run view model commands.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using Veltalix.Mobile.Framework;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Partner;
using Veltalix.Mobile.TalviDor.ViewModels;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Partners
{
    /// <summary>
    /// Locked to portrait and drawn with the full-screen theme.
    /// </summary>
    [Activity(Theme = "@style/MyThemeFullScreen", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DetailPartnerActivity : ActivityBaseBE<PartnerDetailViewModel>
    {
        #region Component

        private CustomTextView validityLabel;
        private CustomTextView balanceLabel;
        private ImageView universeHeaderImageView;
        private CardView balanceCardView;
        private ImageView productLogo;
        private CustomTextView balanceSold;
        private ImageButton backButton;
        private TextView phoneLabel;
        private TextView addressLine1Label;
        private TextView addressLine2Label;
        private TextView webLabel;
        private TextView scheduleLabel;
        private TextView partnerNameLabel;
        private TextView distanceLabel;
        private TextView descriptionLabel;
        private View phoneBloc;
        private View webBloc;
        private View scheduleBloc;
        private View addressBloc;
        private TextView partnerCategory;
        private ImageView ivArrow;

        protected override int ActivityLayoutId => Resource.Layout.DetailPartnerActivity;

        protected override bool CleanViewModel => false;

        /// <summary>
        /// Every handler added here is removed again in UnsubscribeFromEvents. Keep the two lists
        /// matched: a C# event handler added twice runs twice on each click.
        /// </summary>
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            phoneBloc.Click += OnPhoneClicked;
            addressBloc.Click += OnLocationClicked;
            webBloc.Click += OnWebClicked;
            backButton.Click += OnBack;

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            phoneBloc.Click -= OnPhoneClicked;
            addressBloc.Click -= OnLocationClicked;
            webBloc.Click -= OnWebClicked;
            backButton.Click -= OnBack;

            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// The view model reloads on every resume, so the data is fetched again when the user comes
        /// back to this screen.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (!HasError)
            {
                // The load is not awaited, so the activity keeps running. Any exception goes to
                // the view model's ErrorHandler and is not thrown here.
                TaskUtilities.FireAndForgetSafeAsync(ViewModel.LoadAsync(), ViewModel.ErrorHandler);
            }
            else
            {
                // If an error is already recorded, the screen closes instead of loading again.
                Finish();
            }
        }

        protected override void OnViewModelLoading(object sender, EventArgs e)
        {
            base.OnViewModelLoading(sender, e);

            ShowProgressDialog();
        }

        /// <summary>
        /// The dialog is hidden before the base error handling runs. A load that fails therefore
        /// closes the dialog opened in OnViewModelLoading, just as a load that succeeds does.
        /// </summary>
        protected override void OnViewModelErrorRaised(object sender, Framework.Error.ErrorRaisedEventArgs args)
        {
            HideProgressDialog();
            base.OnViewModelErrorRaised(sender, args);
        }

        protected override void OnViewModelLoaded(object sender, EventArgs args)
        {
            base.OnViewModelLoaded(sender, args);

            HideProgressDialog();
        }

        #endregion

        #region Bindings/Setup UI

        /// <summary>
        /// FindViewById returns null when an id is missing from the layout. This is why Bind
        /// null-checks the balance and header views; the other views are used directly.
        /// </summary>
        protected override void GetComponents()
        {
            balanceLabel = FindViewById<CustomTextView>(Resource.Id.detail_partner_balance_label);
            balanceSold = FindViewById<CustomTextView>(Resource.Id.detail_partner_balance_sold);
            balanceCardView = FindViewById<CardView>(Resource.Id.detail_partner_balanceCardView);
            universeHeaderImageView = FindViewById<ImageView>(Resource.Id.detail_partner_universeHeadband);
            productLogo = FindViewById<ImageView>(Resource.Id.detail_partner_product_logo);
            backButton = FindViewById<ImageButton>(Resource.Id.detail_partner_back);
            phoneLabel = FindViewById<TextView>(Resource.Id.detail_partner_phone);
            addressLine1Label = FindViewById<TextView>(Resource.Id.detail_partner_address1_label);
            addressLine2Label = FindViewById<TextView>(Resource.Id.detail_partner_address2_label);
            webLabel = FindViewById<TextView>(Resource.Id.detail_partner_website);
            partnerNameLabel = FindViewById<TextView>(Resource.Id.detail_partner_name_partner);
            distanceLabel = FindViewById<TextView>(Resource.Id.detail_partner_distance);
            descriptionLabel = FindViewById<TextView>(Resource.Id.detail_partner_description);
            scheduleLabel = FindViewById<TextView>(Resource.Id.detail_partner_schedule);
            validityLabel = FindViewById<CustomTextView>(Resource.Id.detail_partner_balance_validity);
            phoneBloc = FindViewById<View>(Resource.Id.detail_partner_phone_bloc);
            webBloc = FindViewById<View>(Resource.Id.detail_partner_websiteBLoc);
            addressBloc = FindViewById<View>(Resource.Id.detail_partner_addressBloc);
            scheduleBloc = FindViewById<View>(Resource.Id.detail_partner_schedule_bloc);
            partnerCategory = FindViewById<TextView>(Resource.Id.detail_partner_category);
            ivArrow = FindViewById<ImageView>(Resource.Id.iv_arrow);
        }

        /// <summary>
        /// Drawable names from the view model's style become resource ids through
        /// UIHelper.GetDrawableIdByName. The product colour becomes the ARGB int the card expects.
        /// </summary>
        protected override void Bind()
        {
            universeHeaderImageView?.SetImageResource(UIHelper.GetDrawableIdByName(this,
                                                                  ViewModel.Style.HeaderImage));

            productLogo?.SetImageResource(UIHelper.GetDrawableIdByName(this, ViewModel.Style.HeaderLogo));
            balanceCardView?.SetCardBackgroundColor(ViewModel.Style.ProductColor.ToArgb());

            if (balanceSold != null)
            {
                balanceSold.Text = Strings.Home_Products_Balance;
            }

            if (balanceLabel != null)
            {
                balanceLabel.Text = ViewModel.Balance.Info.RemainingAmount;
            }


            // The validity text is set only when the first expiring load is flagged visible.
            // Otherwise the label keeps its text from the layout. The format string receives the
            // amount and then the date.
            if (validityLabel != null && ViewModel.Balance.Info.FirstLoadToExpireIsVisible)
            {
                validityLabel.Text = string.Format(Strings.Balance_Headband_validity_text,
                    ViewModel.Balance.Info.FirstLoadToExpireAmount, ViewModel.Balance.Info.FirstLoadToExpireDate);
            }

            // Distance is shown with a leading space: "1.2 km" becomes " 1.2 km". A null distance
            // leaves a single space in the label.
            distanceLabel.Text = " " + (ViewModel.Distance ?? string.Empty);

            SetTextOrHide(partnerNameLabel, ViewModel.Name);
            SetTextOrHide(webLabel, ViewModel.WebSite, webBloc);
            SetTextOrHide(descriptionLabel, ViewModel.AdditionalInformationsText);
            SetTextOrHide(phoneLabel, ViewModel.PhoneNumber, phoneBloc);

            // The schedule gets an empty string, so its whole block is always hidden.
            SetTextOrHide(scheduleLabel, "", scheduleBloc);
            SetTextOrHide(partnerCategory, ViewModel.CategoryPartner);
            SetTextOrHide(addressLine1Label, ViewModel.AddressLine1);
            SetTextOrHide(addressLine2Label, ViewModel.AddressLine2);
            // The arrow is hidden on every bind.
            ivArrow.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// If the text is non-blank, it is written to the view. If it is null, empty or whitespace,
        /// the optional block is hidden, or else the text view itself. This method only hides views
        /// and never makes one visible again. A block hidden by an earlier Bind stays hidden even
        /// when a later value has text.
        /// </summary>
        private void SetTextOrHide(TextView textView, string text, View blocToHide = null)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                textView.Text = text;
            }
            else if (blocToHide != null)
            {
                blocToHide.Visibility = ViewStates.Gone;
            }
            else
            {
                textView.Visibility = ViewStates.Gone;
            }
        }

        #endregion

        #region Event Handlers

        private void OnLocationClicked(object sender, EventArgs e)
        {
            // The directions command runs without being awaited, and its failures go to
            // ErrorHandler.
            TaskUtilities.FireAndForgetSafeAsync(ViewModel.ShowDirectionAsyncCommand.ExecuteAsync(), ViewModel.ErrorHandler);
        }

        private void OnPhoneClicked(object sender, EventArgs e)
        {
            // Calling the partner uses the synchronous command.
            ViewModel.CallPartnerCommand.Execute();
        }

        private void OnWebClicked(object sender, EventArgs e)
        {
            // Opening the website is handled like directions: not awaited, with errors sent to
            // ErrorHandler.
            TaskUtilities.FireAndForgetSafeAsync(ViewModel.OpenWebSiteAsyncCommand.ExecuteAsync(), ViewModel.ErrorHandler);
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        #endregion
    }
}
