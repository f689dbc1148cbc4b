/*
 * Runs a paged onboarding carousel over ViewModel.OnBoardingViewModels, with previous and next
 * arrows, a finish label and page indicators. OnCreate builds the horizontal recycler, the snap
 * helper and the scroll listener, and OnResume loads the pages. ViewModel.CurrentIndex is the
 * shared position: swipes reported by the scroll listener and the arrow buttons both update it,
 * and RefreshVisibilityButtons derives the controls from it. Moving past the phone-location page
 * can remove or insert the app-location page, depending on whether phone location is on. Page
 * buttons report through the MvvmLight messenger, and exiting marks onboarding complete and goes
 * home.
 */
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.OnBoarding;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ItemDecorations;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Listeners;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding;

using GalaSoft.MvvmLight.Messaging;

using System;
using System.Diagnostics;
using GalaSoft.MvvmLight.Ioc;
using Veltalix.Mobile.TalviDor.Android.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.DTO.OnBoarding;
using Veltalix.Mobile.TalviDor.Models.Constants;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class GenericOnBoardingActivity : ActivityBase<OnBoardingMainViewModel>
    {
        private RecyclerView _onBoardingRecyclerView;

        private ImageButton _previousButton;
        private ImageButton _nextButton;
        private CustomTextView _finishTextview;

        private OnBoardingAdapter _onBoardingAdapter;

        private LinearLayout _onBoardingIndicatorsLayout;

        private CustomPageControlItemDecoration _customPageControlItemDecoration;

        private PagerSnapHelper _boardingLinearSnapHelper;

        private SwipeScrollListener _swipeScrollListener;
        private CarouselRecyclerScrollListener _carouselRecyclerScrollListener;

        protected override int ActivityLayoutId => Resource.Layout.generic_onboarding;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Finish does not stop this method, so the views and listeners below are still set up
            // when finishing.
            FinishIfRequested();
            // PagerSnapHelper makes each fling settle on exactly one page.
            _boardingLinearSnapHelper = new PagerSnapHelper();
            _onBoardingRecyclerView = FindViewById<RecyclerView>(Resource.Id.onboarding_recycler_view);
            _previousButton = FindViewById<ImageButton>(Resource.Id.previous_button);
            _nextButton = FindViewById<ImageButton>(Resource.Id.next_button);
            _finishTextview = FindViewById<CustomTextView>(Resource.Id.finish_textView);
            _onBoardingIndicatorsLayout = FindViewById<LinearLayout>(Resource.Id.boarding_indicators);
            _swipeScrollListener = new SwipeScrollListener();
            _onBoardingAdapter = new OnBoardingAdapter();
            _onBoardingRecyclerView.SetAdapter(_onBoardingAdapter);
            _onBoardingRecyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));
            _onBoardingRecyclerView.AddOnItemTouchListener(_swipeScrollListener);
            // The listener raises OnCurrentIndexSet with the page that a swipe settles on, which
            // feeds OnBoardingPagesOnCurrentIndexSet.
            _carouselRecyclerScrollListener = new CarouselRecyclerScrollListener(GeneralConstants.SingleSpanCount, _onBoardingRecyclerView);
            _onBoardingRecyclerView.AddOnScrollListener(_carouselRecyclerScrollListener);
            _boardingLinearSnapHelper.AttachToRecyclerView(_onBoardingRecyclerView);
            ViewModel.CurrentIndex = 0;
            // The indicator decoration is only created here. It is attached to the recycler in
            // AddItemDecoratorIfNeeded, once the pages are loaded.
            SetIndicatorDecoration();
            _nextButton.Visibility = ViewStates.Visible;
            _finishTextview.Text = Strings.FinishKeyValue;
            _finishTextview.Visibility = ViewStates.Invisible;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Pages are loaded in OnResume rather than OnCreate, so list changes made while the
            // activity was paused show up on return.
            _onBoardingAdapter.UpdateItems(ViewModel.OnBoardingViewModels);
            AddItemDecoratorIfNeeded();
            RefreshVisibilityButtons();
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            _nextButton.Click += NextButtonClicked;
            _finishTextview.Click += NextButtonClicked;
            _previousButton.Click += PreviousButtonClicked;
            _carouselRecyclerScrollListener.OnCurrentIndexSet += OnBoardingPagesOnCurrentIndexSet;
            // Messenger registrations are keyed by this activity, so the Unregister(this) call
            // below removes every one of them.
            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.GenericMessage<OnBoardingElementModel>>(this, OnButtonBoardingClicked);
        }

        protected override void UnsubscribeFromEvents()
        {
            _nextButton.Click -= NextButtonClicked;
            _finishTextview.Click -= NextButtonClicked;
            _previousButton.Click -= PreviousButtonClicked;
            _carouselRecyclerScrollListener.OnCurrentIndexSet -= OnBoardingPagesOnCurrentIndexSet;
            Messenger.Default.Unregister(this);
            base.UnsubscribeFromEvents();
        }

        protected override void ReleaseResources()
        {
            // The adapter and snap helper are disposed and nulled. The indicator decoration is
            // left as it is.
            _onBoardingAdapter?.Dispose();
            _onBoardingAdapter = null;
            
            _boardingLinearSnapHelper?.Dispose();
            _boardingLinearSnapHelper = null;
            base.ReleaseResources();
        }

        private void FinishIfRequested()
        {
            if (ViewModel.ShouldFinish)
            {
                Finish();
            }
        }

        /// <summary>
        /// Handles arrival on a page, whether by swipe or by the next button. Example with pages
        /// [A, PhoneLoc, AppLoc, B] and index 2. If phone location is off, AppLoc is removed, and
        /// index 2 then shows B. If phone location is on, app location was initially off and no
        /// AppLoc page exists, one is inserted at index 2. IsAssignableFrom also matches subclasses
        /// of these page types.
        /// </summary>
        private void OnBoardingPagesOnCurrentIndexSet(object sender, int index)
        {
            if (index > 0 &&
                typeof(OnBoardingAndroidPhoneLocationDisabledViewModel).IsAssignableFrom(ViewModel.OnBoardingViewModels[index - 1].GetType()))
            {
                if (!ViewModel.IsPhoneLocationEnabledOnPhone())
                {
                    if (typeof(OnBoardingAppLocationDisabledViewModel).IsAssignableFrom(ViewModel.OnBoardingViewModels[index].GetType()))
                    {
                        ViewModel.OnBoardingViewModels.RemoveAt(index);
                        _onBoardingAdapter.UpdateItems(ViewModel.OnBoardingViewModels);
                        AddItemDecoratorIfNeeded();
                        RefreshVisibilityButtons();
                    }
                }
                else
                {
                    if (ViewModel.AppLocationInitiallyDisabled)
                    {
                        if (!ViewModel.OnBoardingViewModels.Any(obvm => typeof(OnBoardingAppLocationDisabledViewModel).IsAssignableFrom(obvm.GetType())))
                        {
                            ViewModel.OnBoardingViewModels.Insert(index, SimpleIoc.Default.GetInstance<OnBoardingAppLocationDisabledViewModel>());
                            _onBoardingAdapter.UpdateItems(ViewModel.OnBoardingViewModels);
                            AddItemDecoratorIfNeeded();
                            RefreshVisibilityButtons();
                        }
                    }
                }
            }

            // The index is stored after any insert or removal, so it refers to the updated list.
            ViewModel.CurrentIndex = index;
            RefreshVisibilityButtons();
        }

        private void NextButtonClicked(object sender, EventArgs e)
        {
            // On the last page the button exits instead. For example, with 4 pages, CurrentIndex 3
            // >= 3 ends onboarding.
            if (ViewModel.CurrentIndex >= ViewModel.OnBoardingViewModels.Count - 1)
                ExitOnBoarding();
            else
            {
                // Going through the swipe handler runs the same page insert or remove logic before
                // the scroll, which uses the CurrentIndex that handler just set.
                OnBoardingPagesOnCurrentIndexSet(null, ViewModel.CurrentIndex + 1);
                _onBoardingRecyclerView.SmoothScrollToPosition(ViewModel.CurrentIndex);
            }
        }

        private void PreviousButtonClicked(object sender, EventArgs e)
        {
            // There is no lower bound here; RefreshVisibilityButtons hides this button on page 0.
            ViewModel.CurrentIndex--;
            _onBoardingRecyclerView.SmoothScrollToPosition(ViewModel.CurrentIndex);
            RefreshVisibilityButtons();
        }

        private void RefreshVisibilityButtons()
        {
            // On the last page the finish label takes the next arrow's place. Invisible keeps both
            // in the layout, so nothing shifts.
            if (ViewModel.CurrentIndex >= ViewModel.OnBoardingViewModels.Count - 1)
            {
                _nextButton.Visibility = ViewStates.Invisible;
                _finishTextview.Visibility = ViewStates.Visible;
            }
            else
            {
                _nextButton.Visibility = ViewStates.Visible;
                _finishTextview.Visibility = ViewStates.Invisible;
            }

            _previousButton.Visibility = ViewModel.CurrentIndex == 0 ? ViewStates.Invisible : ViewStates.Visible;
        }

        /// <summary>
        /// Any earlier decoration is disposed before it is replaced.
        /// </summary>
        private void SetIndicatorDecoration()
        {
            _customPageControlItemDecoration?.Dispose();
            _customPageControlItemDecoration = null;
            _customPageControlItemDecoration = new CustomPageControlItemDecoration(this, _onBoardingIndicatorsLayout);
        }

        private void AddItemDecoratorIfNeeded()
        {
            if (_customPageControlItemDecoration != null)
            {
                _onBoardingRecyclerView.AddItemDecoration(_customPageControlItemDecoration);
            }
            else
            {
                _onBoardingRecyclerView.RemoveItemDecoration(_customPageControlItemDecoration);
                _onBoardingRecyclerView.NestedScrollingEnabled = false;
            }
        }

        /// <summary>
        /// Page buttons report their action through the messenger; Item3 of the element selects the
        /// action, and the in-app provisioning row adds the card found for it to Google Pay.
        /// </summary>
        private void OnButtonBoardingClicked(GenericMessage<OnBoardingElementModel> message)
        {
            // Item1 is checked before Item3, so an in-app provisioning row takes this path
            // whatever its Item3 is. The card number stored on the view model is passed along.
            if (message.Content.Element.Item1 == ControlType.Inappprov)
            {
                ViewModel.GoFromOnBoardingToInAppProvisioningCommand.Execute(ViewModel.InAppCsnToAddToWallet);
                return;
            }

            // Only Exit, Notification and Geolocation have actions; other element types are
            // ignored.
            if (message.Content.Element.Item3 == OnBoardingElementType.Exit)
            {
                ExitOnBoarding();
                return;
            }

            if (message.Content.Element.Item3 == OnBoardingElementType.Notification)
            {
                RequestNotificationAuthorization();
                return;
            }

            if (message.Content.Element.Item3 == OnBoardingElementType.Geolocation)
            {
                RequestLocalizationAuthorization();
                return;
            }
        }

        private void RequestLocalizationAuthorization()
        {
            // Opens the system location settings screen; no result is read back here.
            StartActivity(new Intent(global::Android.Provider.Settings.ActionLocationSourceSettings));
        }
        
        private void RequestNotificationAuthorization()
        {
            PackageManager pm = this.PackageManager;
            // The package info is read for this app's own package, so the URI below points at this
            // app's details page.
            PackageInfo appInfo = pm.GetPackageInfo(this.PackageName, 0);

            //Open the specific App Info page:
            try
            {
                Intent intent = new Intent(global::Android.Provider.Settings.ActionApplicationDetailsSettings);
                intent.SetData(global::Android.Net.Uri.Parse("package:" + appInfo.PackageName));
                StartActivityForResult(intent, 101);
            }
            catch (ActivityNotFoundException e)
            {
                // Fallback for devices without an app details screen: the general list of
                // applications opens instead.
                e.PrintStackTrace();

                //Open the generic Apps page:
                Intent intent = new Intent(global::Android.Provider.Settings.ActionManageApplicationsSettings);
                StartActivityForResult(intent, 101);
            }
        }
        
        /// <summary>
        /// First-run suppression and the completion command run before going home. Resetting
        /// CurrentIndex makes a later onboarding start on its first page.
        /// </summary>
        private void ExitOnBoarding()
        {
            SupressFirstRun();
            ViewModel.RegisterGeneralOnBoardingAsCompleteCommand.Execute();
            ViewModel.CurrentIndex = 0;
            ViewModel.GoToHomeCommand.Execute();
        }
    }
}
