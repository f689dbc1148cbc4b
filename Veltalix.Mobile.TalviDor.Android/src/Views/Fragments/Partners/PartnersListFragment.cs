/*
 * Shows a vertically scrolling list of partners for the current Filter and keeps it in step with a
 * partner view model. OnCreateView builds the list and starts the view model. The view model
 * reports back through PartnersPageLoadedReverseCommand, loading events and property changes, and
 * the item updates end in LoadPartnerCollection, which changes the adapter on the main thread.
 * Scrolling to the end, pulling to refresh and title changes pass from the view back to the view
 * model or the adapter. Handlers attached in SubscribeToEvents must be removed with the same
 * handlers in UnsubscribeFromEvents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.OS;
using AndroidX.Core.View;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Enums;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Partners.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ItemDecorations;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Partner;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Partners
{
    /// <inheritdoc />
    public class PartnersListFragment : FilteredPartnersFragmentBase<PartnerViewModel>
    {
        /// <summary>
        /// Set to false after every collection load; while it is true, a finished view model load
        /// does not scroll the list back to the top.
        /// </summary>
        private bool _detailShown;
        private CustomSwipeRefreshLayout _refreshLayout;
        private RecyclerView _aroundMeRecyclerView;
        private PartnerAdapter _partnerAdapter;
        private MarginItemDecoration _marginItemDecoration;
        private LinearLayoutManager _linearLayout;
        private CustomTextView _resultLabel;

        protected override bool CleanViewModel => false;

        public PartnersListFragment()
        {
            // Keeps this fragment instance, and so its fields, across configuration changes; the
            // views themselves are inflated again in OnCreateView.
            RetainInstance = true;
        }

        /// <inheritdoc />
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var v = inflater.Inflate(Resource.Layout.Partner_List_Fragment, container, false);
            _aroundMeRecyclerView = v.FindViewById<RecyclerView>(Resource.Id.LPRecyclerView);
            _refreshLayout = v.FindViewById<CustomSwipeRefreshLayout>(Resource.Id.refreshLayout);
            _resultLabel = v.FindViewById<CustomTextView>(Resource.Id.resultLabel);
            _linearLayout = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            _partnerAdapter = new PartnerAdapter(_aroundMeRecyclerView, Activity);
            _aroundMeRecyclerView.SetAdapter(_partnerAdapter);
            _aroundMeRecyclerView.SetLayoutManager(_linearLayout);
            // The list scrolls on its own instead of taking part in nested scrolling with a
            // parent.
            ViewCompat.SetNestedScrollingEnabled(_aroundMeRecyclerView, false);
            _marginItemDecoration = new MarginItemDecoration(0, 0, 30, 10, MarginDirection.Vertical);
            _aroundMeRecyclerView.AddItemDecoration(_marginItemDecoration);
            // Runs on each view creation: the reset comes first and then the Filter is read, so
            // the new view starts from the reset state with the current filter.
            ViewModel.ResetCommand.Execute();
            ViewModel.ReadParameterCommand.Execute(Filter);
            return v;
        }

        /// <inheritdoc />
        public override void OnResume()
        {
            base.OnResume();
            // Shows the partners the view model already holds, as when a load ended before this
            // fragment resumed.
            LoadPartnerCollection(ViewModel.AroundMeItemViewModels, false);
        }

        /// <inheritdoc />
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            ViewModel.TitleChangeReverseCommand.Executed += OnTitleChange;
            ViewModel.PartnersPageLoadedReverseCommand.Executed += PartnersPageLoadedReverseCommandExecuted;
            ViewModel.PropertyChanged += OnPropertyChanged;
            _partnerAdapter.ScrollListener.LoadMoreRequested += OnLoadMorePartner;
            _refreshLayout.Refresh += OnRefresh;
        }

        /// <inheritdoc />
        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();
            ViewModel.TitleChangeReverseCommand.Executed -= OnTitleChange;
            ViewModel.PartnersPageLoadedReverseCommand.Executed -= PartnersPageLoadedReverseCommandExecuted;
            ViewModel.PropertyChanged -= OnPropertyChanged;
            // These fields may already be null, for example after ReleaseResources has cleared the
            // adapter, so the removal is guarded.
            if (_partnerAdapter != null) _partnerAdapter.ScrollListener.LoadMoreRequested -= OnLoadMorePartner;
            if (_refreshLayout != null) _refreshLayout.Refresh -= OnRefresh;
            // Removes every MvvmLight messenger registration held for this fragment.
            Messenger.Default.Unregister(this);
        }

        /// <inheritdoc />
        protected override void ReleaseResources()
        {
            base.ReleaseResources();
            _partnerAdapter?.Dispose();
            // Set to null after disposal so the guarded unsubscribe and any later release skip it.
            _partnerAdapter = null;
            _marginItemDecoration?.Dispose();
            _marginItemDecoration = null;
            _linearLayout?.Dispose();
            _linearLayout = null;
        }

        /// <inheritdoc />
        protected override void OnViewModelLoaded(object sender, EventArgs args)
        {
            base.OnViewModelLoaded(sender, args);
            // Ends any pull-to-refresh spinner once the view model has finished loading.
            _refreshLayout.Refreshing = false;
            if (!_detailShown) _linearLayout.ScrollToPosition(0);
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsLoading is handled: true shows the progress dialog and false hides it; all
            // other properties are ignored.
            if (e.PropertyName == nameof(ViewModel.IsLoading))
            {
                if (ViewModel.IsLoading)
                {
                    ShowProgressDialog(Strings.PleaseWayKey, null, false);
                }
                else
                {
                    HideProgressDialog();
                }
            }
        }

        /// <inheritdoc />
        protected override void OnViewModelLoading(object sender, EventArgs e)
        {
            base.OnViewModelLoading(sender, e);
            // A load of the first page (CurrentPage 0) first empties the list. An empty list with
            // clearItems true clears the adapter, rewrites the count label and scrolls to the top
            // before the new items arrive. Loads of later pages leave the shown items in place.
            if (ViewModel.CurrentPage == 0) LoadPartnerCollection(new List<AroundMeItemViewModel>(), true);
        }

        /// <summary>
        /// Called when [refresh].
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void OnRefresh(object sender, EventArgs e)
        {
            // A reload starts only while the layout reports that it is refreshing. The command
            // goes to FireAndForgetSafeAsync with the view model's ErrorHandler, so this handler
            // returns without awaiting it.
            if (_refreshLayout.Refreshing)
                TaskUtilities.FireAndForgetSafeAsync(ViewModel.RefreshAsyncCommand.ExecuteAsync(), ViewModel.ErrorHandler);
        }

        private void OnTitleChange(object sender, string title) => _partnerAdapter.UpdateHeader(title);

        private void PartnersPageLoadedReverseCommandExecuted(object sender, (List<AroundMeItemViewModel> Items, bool ClearItems) e) => LoadPartnerCollection(e);

        /// <summary>
        /// Raised by the adapter's scroll listener; asks the view model for the next page without
        /// awaiting it.
        /// </summary>
        private void OnLoadMorePartner(object sender, EventArgs e) => TaskUtilities.FireAndForgetSafeAsync(ViewModel.LoadNextPartnersAsyncCommand.ExecuteAsync(), ViewModel.ErrorHandler);

        private void LoadPartnerCollection((List<AroundMeItemViewModel> Items, bool ClearItems) e) => LoadPartnerCollection(e.Items, e.ClearItems);

        private void LoadPartnerCollection(List<AroundMeItemViewModel> aroundMeItemViewModels, bool clearItems)
        {
            // The adapter and the label are changed only inside this main-thread block. Example: a
            // page of 20 items that is not the last gives SetLoaded(true), while an empty list or
            // the last page gives SetLoaded(false).
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Loading stays enabled while more pages remain. An empty list counts as loaded,
                // so the footer does not hang.
                _partnerAdapter.SetLoaded(aroundMeItemViewModels.Any() && !ViewModel.IsLastPartnersPage);

                // An empty next page changes neither the items nor the count label, so the last
                // shown count stays; an empty first page empties the list.
                if (aroundMeItemViewModels.Count > 0 || clearItems)
                {
                    _partnerAdapter.UpdateItems(aroundMeItemViewModels, true);
                    // The count comes from ViewModel.AroundMeItemViewModels, not from the list
                    // passed in.
                    _resultLabel.Text = string.Format(Strings.SE_ResultsView_List_Title, ViewModel.AroundMeItemViewModels.Count.ToString());
                }

                if (clearItems) _linearLayout.ScrollToPosition(0);
            });
            // These two lines run at once on the calling thread, possibly before the main-thread
            // block above has run.
            _detailShown = false;
            _refreshLayout.Refreshing = false;
        }
    }
}
