/*
 * Shows a title, a horizontal list of category filters and an advanced-search button, and relays
 * their taps to the owner through ItemClicked and SeeMoreCategoriesClicked. OnCreateView resets
 * the view model index, inflates the layout and caches the controls. SetupControls then builds the
 * list adapter and button handler and raises ControlsLoaded at the end. The owner supplies the
 * list content afterwards through UpdateData.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Category;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Listeners;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Category;
using GalaSoft.MvvmLight.Ioc;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Home
{
    public class UniverseCategoryFilterFragment : FragmentBase<CategoryFilterViewModel>
    {
        private CategoryFilterAdapter _adapter;
        private RecyclerView _recyclerView;
        private CustomTextView _titleTextView;
        private CustomButton _advancedSearchButton;
        /// <summary>
        /// Carries the integer the adapter reports for the tapped item, unchanged.
        /// </summary>
        public event EventHandler<int> ItemClicked;

        public event EventHandler SeeMoreCategoriesClicked;
        public event EventHandler ControlsLoaded;

        public UniverseCategoryFilterFragment()
        {
            RetainInstance = true;
        }

        #region Overrides

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ViewModel.CurrentIndex = 0;

            View view = inflater.Inflate(Resource.Layout.layout_universe_category_filter, container, false);
            FindControls(view);
            SetupControls();

            return view;
        }

        #endregion

        #region Functions

        private void FindControls(View view)
        {
            if (view == null)
            {
                return;
            }

            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);
            _titleTextView = view.FindViewById<CustomTextView>(Resource.Id.category_filter_title);
            _advancedSearchButton = view.FindViewById<CustomButton>(Resource.Id.category_filter_advanced_search_btn);
        }

        private void SetupControls()
        {
            if (_recyclerView != null)
            {
                // A new adapter is created for each view, and its ItemClick is subscribed here
                // rather than in SubscribeToEvents.
                _adapter = new CategoryFilterAdapter();

                _recyclerView.SetAdapter(_adapter);
                _recyclerView.SetLayoutManager(new LinearLayoutManager(_recyclerView.Context, LinearLayoutManager.Horizontal, false));
                _recyclerView.AddOnItemTouchListener(new SwipeScrollListener());

                _adapter.ItemClick += AdapterOnItemClick;
            }

            if (_titleTextView != null)
            {
                _titleTextView.Text = Strings.TCE_Block_Prefilter_Title;
            }

            if (_advancedSearchButton != null)
            {
                _advancedSearchButton.Text = Strings.Button_Advanced_Search;
                // Subscribed on each SetupControls call; each call attaches the handler to the
                // button from the layout inflated for that view.
                _advancedSearchButton.Click += AdvancedSearchButtonOnClick;
            }

            // Raised synchronously from inside OnCreateView with null event args, so only
            // listeners attached before the view is created see it.
            ControlsLoaded?.Invoke(this, null);
        }

        private void AdvancedSearchButtonOnClick(object sender, EventArgs e)
        {
            SeeMoreCategoriesClicked?.Invoke(this, e);
        }

        private void AdapterOnItemClick(object sender, int e)
        {
            ItemClicked?.Invoke(this, e);
        }

        public void UpdateData(IEnumerable<CategoriesFilterItemViewModel> items)
        {
            // Both calls are null-conditional, so calling this before OnCreateView does nothing;
            // once new items are loaded, the list scrolls back to its first position.
            _adapter?.UpdateItems(items, true);

            _recyclerView?.SmoothScrollToPosition(0);
        }
        #endregion
    }
}
