/*
 * Shows a popup-themed interstitial whose content depends on a screen name read from the
 * activity's view model. OnCreate finds the views, copies the screen name and the X-button flag,
 * and sets the X button's visibility. Each OnResume asks InterstitialHelper for a screen-specific
 * view model and fills the labels, buttons and logo from it. The click handlers use the same
 * screen name to pick a command on that view model, or otherwise broadcast an
 * InterstitialClosedMessage, and then finish the activity. _screenName and LocalViewModel are the
 * state shared between the lifecycle methods and the handlers.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Enums;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.Helpers;
using Veltalix.Mobile.TalviDor.ViewModels.Messages;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Interstitial
{
    [Activity(Theme = "@style/PopUpTheme")]
    public class GenericInterstitialActivity : ActivityBase<GenericInterstitialViewModel>
    {
        #region Services

        /// <summary>
        /// Expression-bodied, so the handler is resolved from the SimpleIoc container on every
        /// access; virtual so a subclass can supply a different one.
        /// </summary>
        protected virtual IErrorHandler _errorHandler => SimpleIoc.Default.GetInstance<IErrorHandler>();

        #endregion

        #region Properties

        /// <summary>
        /// Holds the screen-specific view model; it is assigned only in SetScreenName and may be
        /// null, which SetScreenName handles with null-conditional reads.
        /// </summary>
        InterstitialViewModelBase _localViewModel;
        public InterstitialViewModelBase LocalViewModel
        {
            get => _localViewModel;
            private set => _localViewModel = value;
        }
        #endregion

        #region Private members

        /// <summary>
        /// Stays Unknown only until OnCreate copies the real screen name from the activity's view
        /// model.
        /// </summary>
        ScreenName _screenName = ScreenName.Unknown;
        CustomTextView _titleLabel;
        ImageView _logoPopin;
        CustomTextView _interactionTextView;
        CustomTextView _descriptionLabel;
        CustomButton _interactionButton;
        CustomButton _ordinaryCloseBtn;
        ImageButton _xCloseBtn;
        bool _displayXCloseButton;

        #endregion

        #region LifeCycle

        protected override int ActivityLayoutId => Resource.Layout.activity_generic_interstitial;

        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

            _titleLabel = FindViewById<CustomTextView>(Resource.Id.titleTextView);
            _logoPopin = FindViewById<ImageView>(Resource.Id.logoPopin);
            _interactionTextView = FindViewById<CustomTextView>(Resource.Id.interactionLabel);
            _descriptionLabel = FindViewById<CustomTextView>(Resource.Id.descriptionLabel);

            _interactionButton = FindViewById<CustomButton>(Resource.Id.interactionButton);
            _ordinaryCloseBtn = FindViewById<CustomButton>(Resource.Id.closeBtn);

            _xCloseBtn = FindViewById<ImageButton>(Resource.Id.xCloseBtn);

            // Copied here so that OnResume has a screen name to pass to SetScreenName, which
            // writes the same value back.
            _screenName = ViewModel.ScreenName;

            _displayXCloseButton = ViewModel.ShowXCloseButton;
            // Gone, rather than Invisible, also removes the button from the layout so it takes no
            // space.
            _xCloseBtn.Visibility = _displayXCloseButton ? ViewStates.Visible : ViewStates.Gone;
        }

        protected override void OnResume()
        {

            base.OnResume();
            // Runs on every resume, so LocalViewModel is fetched again and every view is refreshed
            // whenever the activity returns to the foreground.
            SetScreenName(_screenName);

        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // These three subscriptions mirror the three removals in UnsubscribeFromEvents; keep
            // the two lists matched or a handler can fire twice or stay attached.
            _ordinaryCloseBtn.Click += OnOrdinaryCloseBtnClicked;
            _interactionButton.Click += OnInteractionButtonClicked;
            _xCloseBtn.Click += OnInterstitialCloseButtonClicked;
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            _ordinaryCloseBtn.Click -= OnOrdinaryCloseBtnClicked;
            _interactionButton.Click -= OnInteractionButtonClicked;
            _xCloseBtn.Click -= OnInterstitialCloseButtonClicked;
        }

        protected override void AdaptActivityToUniverse()
        {
            base.AdaptActivityToUniverse();

            // Uses the current universe's light tint when universe assets exist and falls back to
            // the blueCardColor resource otherwise; GetCurrentAssets is called twice, once to test
            // and once to read.
            UIHelper.ChangeStatusBarColor(this, UniverseManager.GetCurrentAssets() != null ? UIHelper.ToNativeColor(UniverseManager.GetCurrentAssets().GetColor(ColorTint.Light)) : ResourcesHelper.GetColorFromResources(this, Resource.Color.blueCardColor), StatusBarStyle.Normal);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// The X button only finishes the activity; unlike the fallback close path, it sends no
        /// InterstitialClosedMessage.
        /// </summary>
        private void OnInterstitialCloseButtonClicked(object sender, EventArgs e) => Finish();
        private void OnInteractionButtonClicked(object sender, EventArgs e)
        {
            // The integer form of the screen name is compared with the Code of each known screen.
            if ((int)_screenName == ScreenName.ProlongDecisionPrompt.Code)
            {
                // The click does nothing when the helper returned another view model type, and
                // this handler never calls Finish.
                var viewModel = LocalViewModel as InterstitialProlongDecisionViewModel;
                if (viewModel != null)
                {
                    // The yes answer carries true plus the targeted object taken from the
                    // activity's own view model, not from LocalViewModel.
                    YesNoParameter yesNoParameter = new YesNoParameter(true, ViewModel.TargetedObjectModel);
                    viewModel.ProlongDecisionYesCommand.Execute(yesNoParameter);
                }
            }
        }

        private void OnOrdinaryCloseBtnClicked(object sender, EventArgs e)
        {
            // The branches are tried in order; each listed screen runs its own command in place of
            // the closed message, and only the final else broadcasts it.
            if ((int)_screenName == ScreenName.ErrorSessionExpired.Code)
            {
                LocalViewModel.GoToPreConnectCommand.Execute();
            }
            else if ((int)_screenName == ScreenName.ForceUpdate.Code)
            {
                // The async store command is started without being awaited, with failures passed
                // to _errorHandler, so Finish below runs before it completes.
                TaskUtilities.FireAndForgetSafeAsync(LocalViewModel.GoToStoreCommand.ExecuteAsync(), _errorHandler);
            }
            else if ((int)_screenName == ScreenName.RootJailbreakWarning.Code && LocalViewModel is InterstitialRootJailbreakWarningViewModel viewModel)
            {
                // If the screen is RootJailbreakWarning but LocalViewModel has another type, the
                // pattern match fails and control falls through to the else branch.
                viewModel.AcknowledgeRootOrJailbreakCommand.Execute();
            }
            else
            {
                // This handler is only attached to the close button, so in practice sender is
                // never the interaction button and the method is always Close.
                CloseMethod closeMethod = sender.Equals(_interactionButton) ? CloseMethod.Interaction : CloseMethod.Close;
                // Sent through the default messenger so that any registered recipient learns which
                // screen closed and how.
                Messenger.Default.Send(new InterstitialClosedMessage(_screenName, closeMethod));
            }

            // Reached on every branch, so a close-button click always ends the activity.
            Finish();
        }


        #endregion

        #region Methods

        void SetScreenName(ScreenName screenName)
        {
            // Maps the screen name to its interstitial view model; the result replaces whatever
            // the previous resume stored.
            LocalViewModel = InterstitialHelper.GetIntersitialViewModel(screenName);
            _screenName = screenName;

            // Set title label
            _titleLabel.Visibility = string.IsNullOrEmpty(LocalViewModel?.TitleLabel) ? ViewStates.Gone : ViewStates.Visible;
            _titleLabel.Text = LocalViewModel?.TitleLabel;

            // Set close Interaction Label
            _interactionTextView.Visibility = string.IsNullOrEmpty(LocalViewModel?.InteractionLabel) ? ViewStates.Gone : ViewStates.Visible;
            _interactionTextView.Text = LocalViewModel?.InteractionLabel;

            if (LocalViewModel != null)
            {
                // Set description label
                if (!string.IsNullOrEmpty(LocalViewModel?.DescriptionHtmlLabel))
                {
                    TextHelper.SetHtmlString(_descriptionLabel, LocalViewModel.DescriptionHtmlLabel);
                }
            }

            // Centred only when InteractionLabelCenter is true; a null view model or a false flag
            // gives left alignment.
            _descriptionLabel.Gravity = (LocalViewModel?.InteractionLabelCenter ?? false) ? GravityFlags.Center : GravityFlags.Left;
            if (LocalViewModel?.IsRegularDescriptionLabel ?? false)
            {
                // The regular font is applied only when the flag is set and is never reset if a
                // later resume clears it.
                _descriptionLabel.SetCustomFont("Montserrat-Regular");
            }



            // Set interaction button label
            _interactionButton.Visibility = string.IsNullOrEmpty(LocalViewModel?.InteractionButtonLabel) ? ViewStates.Gone : ViewStates.Visible;
            _interactionButton.Text = LocalViewModel?.InteractionButtonLabel;

            // Set the close button label
            _ordinaryCloseBtn.Visibility = string.IsNullOrEmpty(LocalViewModel?.CloseButtonLabel) ? ViewStates.Gone : ViewStates.Visible;
            _ordinaryCloseBtn.Text = LocalViewModel?.CloseButtonLabel;

            // "!= true" treats a null view model like a false flag: the close button is hidden
            // even when it has a label, and the interaction button is restyled with a white
            // background and the theme colour.
            if (LocalViewModel?.IsCloseButtonVisible != true)
            {
                _ordinaryCloseBtn.Visibility = ViewStates.Gone;
                _interactionButton.SetTextColor(ResourcesHelper.GetColorFromResources(this, Resource.Color.discountDetailThemeColor));
                _interactionButton.SetBackgroundResource(Resource.Drawable.mec_button_with_white_background);
            }

            // Render interstitial logo
            _logoPopin.Visibility = string.IsNullOrEmpty(LocalViewModel?.BundleImage) ? ViewStates.Gone : ViewStates.Visible;
            if (LocalViewModel != null && !string.IsNullOrEmpty(LocalViewModel.BundleImage))
            {
                // Converts the requested height from dp to pixels by multiplying by the screen
                // density, then truncates; for example 80 dp at a density of 2.0 gives 160 px.
                var pxHeightRequested = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, LocalViewModel.BundleImageHeightRequested, ApplicationContext?.Resources?.DisplayMetrics);
                UIHelper.UpdateHeightView(_logoPopin, pxHeightRequested);
                // The drawable is looked up by its resource name taken from BundleImage.
                _logoPopin.SetImageDrawable(ResourcesHelper.GetDrawableByName(this, LocalViewModel.BundleImage));
            }
        }

        #endregion
    }
}
