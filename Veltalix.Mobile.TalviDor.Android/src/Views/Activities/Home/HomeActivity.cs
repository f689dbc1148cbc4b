/*
 * Builds the home screen out of fragments and keeps it in step with HomeViewModel. GetComponents
 * creates the fragments and finds the header views, and OnCreate places the fragments into their
 * layout containers. OnCreate also attaches a property-changed handler that pushes each view model
 * change to the matching fragment, or resizes the layout for the activation popup.
 * SubscribeToEvents and UnsubscribeFromEvents wire the buttons, view model events, fragment events
 * and messenger messages; SubscribeToEvents clears old handlers first, so repeated calls leave one
 * of each. Blog carousel child events are wired only once the carousel's view exists, and a flag
 * records that.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Carousel.TemplateFragments;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using AndroidX.Fragment.App;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Home;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.Messages;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages;
using GalaSoft.MvvmLight.Messaging;
using CardView = AndroidX.CardView.Widget.CardView;
using Messenger = GalaSoft.MvvmLight.Messaging.Messenger;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities.Home
{
	[Activity(Label = "HomeActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	public class HomeActivity : ActivityBase<HomeViewModel>
	{
		private ImageButton menuButton;

		private HomeProductsFragment homeProductsFragment;
		private AroundMeTemplateFragment _aroundMeTemplateFragment;
		private OnlinePaymentsTemplateFragment _onlinePaymentsTemplateFragment;
		private BlogTemplateFragment _blogTemplateFragment;
		private EShopFragment _eShopFragment;
		/// <summary>
		/// Set once the blog carousel's view has been created and its child events wired. It guards
		/// both the unwiring and the state updates, which would otherwise touch carousel views that
		/// may not exist yet.
		/// </summary>
		private bool _blogCarouselFragmentViewCreated = false;
		private FragmentContainerView eShopFragmentContainerView;
		protected override int ActivityLayoutId => Resource.Layout.activity_home;

		protected override async void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Both flags start false on each creation. AddEshopFragment reads HasUniverseTCE at
			// once, so the eShop container starts collapsed.
			ViewModel.UserHasACardToActivate = false;
			ViewModel.HasUniverseTCE = false;

			BuildHomeAsTicketRestaurant();

			// Removing before adding keeps a single handler attached, even if this runs again on
			// the same view model instance.
			ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
			ViewModel.PropertyChanged += OnViewModelPropertyChanged;
		}

		/// <summary>
		/// Creates the fragment instances the activity keeps and looks up the menu button and eShop
		/// container. BuildHomeAsTicketRestaurant and SubscribeToEvents read these fields, so they
		/// must be set before either runs.
		/// </summary>
		protected override void GetComponents()
		{
			_eShopFragment = new EShopFragment();

			menuButton = FindViewById<ImageButton>(Resource.Id.htc_header_menu_burger);
			homeProductsFragment = new HomeProductsFragment();
			_aroundMeTemplateFragment = new AroundMeTemplateFragment();
			_onlinePaymentsTemplateFragment = new OnlinePaymentsTemplateFragment();
			_blogTemplateFragment = new BlogTemplateFragment();
			eShopFragmentContainerView = FindViewById<FragmentContainerView>(Resource.Id.eshops_container);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
		}

		/// <summary>
		/// Applies the current HasUniverseTCE value right after adding the fragment, because the
		/// property-changed handler only reacts to later changes.
		/// </summary>
		private void AddEshopFragment()
		{
			AddFragment(Resource.Id.eshops_container, _eShopFragment);
			ToggleEshopFragment(ViewModel.HasUniverseTCE);
		}

		/// <summary>
		/// Keeps the fragment's enabled flag and its container's visibility in step. For example,
		/// false sets Gone, so the container takes no space in the layout.
		/// </summary>
		private void ToggleEshopFragment(bool show)
		{
			if (_eShopFragment != null)
				_eShopFragment.IsShopEnabled = show;

			eShopFragmentContainerView.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// HasUniverseTCE is checked on its own. The other names form one chain, so a single
		/// property name triggers at most one of those branches.
		/// </summary>
		private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ViewModel.HasUniverseTCE))
			{
				ToggleEshopFragment(ViewModel.HasUniverseTCE);
			}
			if (e.PropertyName == nameof(ViewModel.UserHasACardToActivate))
			{
				// A change to true shows the popup; a change to false hides it.
				if (ViewModel.UserHasACardToActivate)
					DisplayActivationPopup();
				else
					HideActivationPopup();
			}
			else if (e.PropertyName == nameof(ViewModel.Products))
			{
				homeProductsFragment?.UpdateData(ViewModel.Products, ViewModel.ProductsBalanceState);
			}
			else if (e.PropertyName == nameof(ViewModel.IsAroundMeLoading))
			{
				// The loading flag and the items go together, so the carousel can switch between
				// its loading state and its content.
				_aroundMeTemplateFragment.AroundMeCarouselFragment.ChangeState(ViewModel.IsAroundMeLoading, ViewModel.AroundMeItemViewModels);
			}
			else if (e.PropertyName == nameof(ViewModel.IsOnlinePaymentsLoading))
			{
				_onlinePaymentsTemplateFragment.OnlinePaymentsCarouselFragment.ChangeState(ViewModel.IsOnlinePaymentsLoading, ViewModel.OnlinePayments);
			}
			else if (e.PropertyName == nameof(ViewModel.IsBlogLoading))
			{
				_blogTemplateFragment.ChangeCarouselState(ViewModel.IsBlogLoading, ViewModel.Blog);
			}
		}

		/// <summary>
		/// Moves the scroll view down to a 230 dp top margin and grows the products container to
		/// 400 dp, then adds a new HomeNotificationFragment into the profile menu container.
		/// </summary>
		private void DisplayActivationPopup()
		{
			var scrollView = FindViewById<ScrollView>(Resource.Id.htc_scroll_view);

			if (scrollView != null)
			{
				// The margin is only set when the scroll view's parameters are RelativeLayout
				// ones; otherwise the cast yields null and the margin stays as it was.
				var scrollViewParams = scrollView.LayoutParameters as RelativeLayout.LayoutParams;
				if (scrollViewParams != null)
				{
					var marginTop = UIHelper.DpToPx(230);
					scrollViewParams.SetMargins(0, marginTop, 0, 0);
					// Assigning the parameters back is what makes the view take the new margin.
					scrollView.LayoutParameters = scrollViewParams;
				}
			}

			var container = FindViewById<FrameLayout>(Resource.Id.products_container);

			if (container != null)
			{
				var containerParams = container.LayoutParameters;
				if (containerParams != null)
				{
					containerParams.Height = UIHelper.DpToPx(400);
					container.LayoutParameters = containerParams;
				}
			}

			AddFragment(Resource.Id.profile_menu_fragment_container, new HomeNotificationFragment());
		}

		/// <summary>
		/// Reverses DisplayActivationPopup with the smaller sizes, a 120 dp top margin and a 280 dp
		/// products height. It then detaches the notification card from its parent if the card is
		/// present.
		/// </summary>
		private void HideActivationPopup()
		{
			var scrollView = FindViewById<ScrollView>(Resource.Id.htc_scroll_view);

			if (scrollView != null)
			{
				var scrollViewParams = scrollView.LayoutParameters as RelativeLayout.LayoutParams;
				if (scrollViewParams != null)
				{
					var marginTop = UIHelper.DpToPx(120);
					scrollViewParams.SetMargins(0, marginTop, 0, 0);
					scrollView.LayoutParameters = scrollViewParams;
				}
			}

			var container = FindViewById<FrameLayout>(Resource.Id.products_container);

			if (container != null)
			{
				var containerParams = container.LayoutParameters;
				if (containerParams != null)
				{
					containerParams.Height = UIHelper.DpToPx(280);
					container.LayoutParameters = containerParams;
				}
			}

			var notification_container = FindViewById<CardView>(Resource.Id.notification_container);

			if (notification_container != null)
			{
				((ViewGroup)notification_container.Parent).RemoveView(notification_container);
			}
		}

		protected override void OnResume()
		{
			base.OnResume();

			// A resume caused by returning from a permission request skips the reload, and clears
			// the flag for the next resume.
			if (PermissionWasRequested)
			{
				PermissionWasRequested = false;
				return;
			}

			// Every other resume reloads the data unless the activity is in an error state. The
			// load is not awaited, and failures go to the view model's error handler.
			if (!HasError)
			{
				ViewModel.LoadAsync().FireAndForgetSafeAsync(ViewModel.ErrorHandler);
			}
		}

		/// <summary>
		/// Registered for CleanUpAfterBurgerMenuClosedMessage in SubscribeToEvents; receiving that
		/// message does nothing in this activity.
		/// </summary>
		public void BurgerMenuClosed(CleanUpAfterBurgerMenuClosedMessage e)
		{
		}

		/// <summary>
		/// Reruns the view model refresh in Reload mode when the language-change message arrives,
		/// without awaiting it.
		/// </summary>
		public void ReloadData(ReloadDataWithNewLangMessage e)
		{
			ViewModel.RefreshAsyncCommand.ExecuteAsync(RefreshMode.Reload).FireAndForgetSafeAsync(ViewModel.ErrorHandler);
		}

		/// <summary>
		/// Unwiring everything first means that calling this again leaves each handler attached
		/// only once.
		/// </summary>
		protected override void SubscribeToEvents()
		{
			UnsubscribeFromEvents();

			base.SubscribeToEvents();

			menuButton.Click += OnMenuButtonTouched;
			ViewModel.OnStringIsNullOrWhiteSpaceWebshopUriSet += OnStringIsNullOrWhiteSpaceWebshopUriSet;
			ViewModel.OnStringIsNullOrWhiteSpaceRssBlogUrlSet += OnStringIsNullOrWhiteSpaceRssBlogUrlSet;

			if (_eShopFragment != null)
			{
				_eShopFragment.ItemClick += EShopItemOnClick;
			}

			if (_blogTemplateFragment != null)
			{
				_blogTemplateFragment.BlogCarouselFragment.OnViewCreated += OnBlogCarouselFragmentViewCreated;
				// The carousel's view may already exist (made while the activity started, or before a
				// pause that unwired its children): wire it now, as its creation would.
				if (_blogTemplateFragment.BlogCarouselFragment.CarouselRecyclerScrollListener != null)
					OnBlogCarouselFragmentViewCreated(this, EventArgs.Empty);
			}

			// Unregistering before registering keeps one messenger registration per message type
			// for this activity.
			Messenger.Default.Unregister<ReloadDataWithNewLangMessage>(this, ReloadData);
			Messenger.Default.Register<ReloadDataWithNewLangMessage>(this, ReloadData);

			Messenger.Default.Unregister<CleanUpAfterBurgerMenuClosedMessage>(this, BurgerMenuClosed);
			Messenger.Default.Register<CleanUpAfterBurgerMenuClosedMessage>(this, BurgerMenuClosed);
		}

		/// <summary>
		/// Undoes SubscribeToEvents. The blog carousel's child events are removed only if they were
		/// wired, as checked in UnsubscribeBlogCarouselFragmentViewChildEvents.
		/// </summary>
		protected override void UnsubscribeFromEvents()
		{
			menuButton.Click -= OnMenuButtonTouched;
			ViewModel.OnStringIsNullOrWhiteSpaceWebshopUriSet -= OnStringIsNullOrWhiteSpaceWebshopUriSet;
			ViewModel.OnStringIsNullOrWhiteSpaceRssBlogUrlSet -= OnStringIsNullOrWhiteSpaceRssBlogUrlSet;

			if (_eShopFragment != null)
			{
				_eShopFragment.ItemClick -= EShopItemOnClick;
			}

			if (_blogTemplateFragment != null)
			{
				_blogTemplateFragment.BlogCarouselFragment.OnViewCreated -= OnBlogCarouselFragmentViewCreated;
				UnsubscribeBlogCarouselFragmentViewChildEvents();
			}

			base.UnsubscribeFromEvents();

		}

		/// <summary>
		/// Hides any progress dialog before the base class handles the error, so the dialog is not
		/// left on screen.
		/// </summary>
		protected override void OnViewModelErrorRaised(object sender, ErrorRaisedEventArgs args)
		{
			HideProgressDialog();
			base.OnViewModelErrorRaised(sender, args);
		}

		protected override void OnViewModelLoading(object sender, EventArgs e)
		{
			base.OnViewModelLoading(sender, e);
		}

		/// <summary>
		/// Returns early when the child events were never wired, and null-checks the scroll
		/// listener before detaching from it.
		/// </summary>
		private void UnsubscribeBlogCarouselFragmentViewChildEvents()
		{
			if (!_blogCarouselFragmentViewCreated)
				return;

			if (_blogTemplateFragment.BlogCarouselFragment.CarouselRecyclerScrollListener != null)
			{
				_blogTemplateFragment.BlogCarouselFragment.CarouselRecyclerScrollListener.OnCurrentIndexSet -= BlogCarouselFragmentOnCurrentIndexSet;
			}

			_blogTemplateFragment.SeeMoreCustomButton.Click -= BlogSeeMoreCustomButtonOnClick;
		}

		/// <summary>
		/// Runs when the blog carousel's view is created, or directly from SubscribeToEvents when
		/// the view already exists. It sets the flag, hooks the listener's index event and the
		/// see-more button, then applies the current blog state.
		/// </summary>
		private void OnBlogCarouselFragmentViewCreated(object sender, EventArgs e)
		{
			_blogCarouselFragmentViewCreated = true;
			_blogTemplateFragment.BlogCarouselFragment.CarouselRecyclerScrollListener.OnCurrentIndexSet += BlogCarouselFragmentOnCurrentIndexSet;
			_blogTemplateFragment.SeeMoreCustomButton.Click += BlogSeeMoreCustomButtonOnClick;
			BlogCarouselFragmentChangeState();
		}

		private void BlogCarouselFragmentChangeState()
		{
			if (!_blogCarouselFragmentViewCreated)
				return;

			_blogTemplateFragment
				?.ChangeCarouselState(ViewModel.IsBlogLoading,
							ViewModel.Blog);
		}

		private void OnMenuButtonTouched(object sender, EventArgs args)
		{
			ViewModel.OpenMenuCommand.Execute();
			// Sets the enter and exit animations for the screen change that the menu command
			// starts.
			OverridePendingTransition(Resource.Animation.enterAnimationLeftRight, Resource.Animation.exitAnimationLeftRight);
		}

		public override void OnBackPressed()
		{
			// Back closes this activity and the ones below it in the task that share its affinity,
			// instead of returning to an earlier screen.
			FinishAffinity();
		}

		/// <summary>
		/// Any item click opens the eShop through the view model; the clicked position is not used.
		/// </summary>
		private void EShopItemOnClick(object sender, int position)
		{
			ViewModel.EshopButtonCommand.ExecuteAsync().FireAndForgetSafeAsync(ViewModel.ErrorHandler);
		}

		/// <summary>
		/// Adds the products, eShop, around-me, online-payments and blog fragments in that order.
		/// Each carousel container is made visible first, and a missing container throws, which
		/// stops OnCreate.
		/// </summary>
		private void BuildHomeAsTicketRestaurant()
		{
			// Selecting a card in the products fragment runs the view model's OpenUniverseCommand.
			homeProductsFragment.ViewModel.SelectCardAsyncCommand = ViewModel.OpenUniverseCommand;

			AddFragment(Resource.Id.products_container, homeProductsFragment);

			AddEshopFragment();

			var aroundMeContainer = FindViewById<FragmentContainerView>(Resource.Id.aroundme_container);
			if (aroundMeContainer == null)
			{
				throw new Exception("Around me container not found");
			}

			aroundMeContainer.Visibility = ViewStates.Visible;
			AddFragment(Resource.Id.aroundme_container, _aroundMeTemplateFragment);

			var onlinePaymentsContainer = FindViewById<FragmentContainerView>(Resource.Id.online_payments_container);
			if (onlinePaymentsContainer == null)
			{
				throw new Exception("Online payments container not found");
			}

			onlinePaymentsContainer.Visibility = ViewStates.Visible;
			AddFragment(Resource.Id.online_payments_container, _onlinePaymentsTemplateFragment);

			var blogContainer = FindViewById<FragmentContainerView>(Resource.Id.blog_container);
			if (blogContainer == null)
			{
				throw new Exception("Blog container not found");
			}

			blogContainer.Visibility = ViewStates.Visible;
			AddFragment(Resource.Id.blog_container, _blogTemplateFragment);
		}

		/// <summary>
		/// Collapses the online payments container, which BuildHomeAsTicketRestaurant made visible,
		/// when the view model raises this event.
		/// </summary>
		private void OnStringIsNullOrWhiteSpaceWebshopUriSet(object sender, EventArgs e)
		{
			var onlinePaymentsContainer = FindViewById<ViewGroup>(Resource.Id.online_payments_container);

			onlinePaymentsContainer.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Collapses the blog container in the same way when the view model raises this event.
		/// </summary>
		private void OnStringIsNullOrWhiteSpaceRssBlogUrlSet(object sender, EventArgs e)
		{
			var blogContainer = FindViewById<ViewGroup>(Resource.Id.blog_container);

			blogContainer.Visibility = ViewStates.Gone;
		}

		private void BlogCarouselFragmentOnCurrentIndexSet(object sender, int index)
		{
			// Keeps CurrentBlogIndex equal to the index the carousel reports as current.
			ViewModel.CurrentBlogIndex = index;
		}

		private void BlogSeeMoreCustomButtonOnClick(object sender, EventArgs e)
		{
			ViewModel.OpenBlogWebPageCommand.Execute();
		}
	}
}
