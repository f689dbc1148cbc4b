/*
 * Shows the outlet filter screen: a search box, horizontal category and subcategory lists, and a
 * balance card styled from the view model. SubscribeToEvents looks up the views and attaches
 * handlers, and OnViewModelLoaded then fills texts, adapters and styling through SetupControls.
 * Search text and category taps go to view-model commands, and view-model property changes refresh
 * the two adapters. The view model uses reverse commands to ask the activity to read a bundled
 * asset file, open the partners screen or close. SetupControls and the handlers read fields that
 * only FindControls sets, so the view lookup has to happen first.
 */
using Android.App;
using Android.Content.PM;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using Veltalix.Mobile.TalviDor.Android.Enums;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Outlet;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ItemDecorations;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages;
using System;
using AndroidX.RecyclerView.Widget;
using System.IO;
using Android.Content;
using AndroidApp = Android.App.Application;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities
{
    [Activity(Label = "FilterOutletsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FilterOutletsActivity : ActivityBase<FiltersViewModel>
    {
        /// <summary>
        /// Passed as the fourth margin of the shared item decoration, with the other three margins
        /// at zero.
        /// </summary>
        private const int CellSpecialityMargin = 20;
        private CustomButton _validateButton;

        private RelativeLayout _rootView;
        private CustomTextView _validityLabel;
        private CustomTextView _balanceLabel;
        private ImageView _universeHeaderImageView;

        private CardView _balanceCardView;
        private ImageView _productLogo;
        private CustomTextView _balanceSold;
        private OutletCategoryAdapter _outletCategoryAdapter;
        private OutletSubCategoryAdapter _outletSubCategoryAdapter;

        private TextView _queryText;

        private RecyclerView _outletTypeRecyclerView;
        private RecyclerView _outletSubTypeRecyclerView;
        private MarginItemDecoration _itemOutletTypesDecoration;

        private CustomTextView _filterText;
        private CustomTextView _categoriesText;
        private CustomTextView _subCategoriesText;
        private ImageView _ivArrow;
        private ImageButton _backButton;

        protected override int ActivityLayoutId => Resource.Layout.OutletFilter;

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _outletCategoryAdapter = new OutletCategoryAdapter();
            _outletSubCategoryAdapter = new OutletSubCategoryAdapter(true);
            // The same decoration instance is used by both recyclers, so each of them gets
            // identical spacing.
            _itemOutletTypesDecoration = new MarginItemDecoration(0, 0, 0, CellSpecialityMargin, MarginDirection.Horizontal);
        }

        protected override void OnViewModelLoaded(object sender, EventArgs args)
        {
            base.OnViewModelLoaded(sender, args);
            SetupControls();
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            // The lookup runs before any handler is attached, so the null checks below see the
            // real views. A view missing from the layout leaves its field null, and its handler is
            // simply not attached.
            FindControls();
            if (_rootView != null)
                _rootView.Touch += OnRootViewTouched;
            if (_validateButton != null) _validateButton.Click += ValidateButtonOnClick;
            if (_outletCategoryAdapter != null) _outletCategoryAdapter.ItemClick += OutletCategoryAdapterOnItemClick;
            if (_outletSubCategoryAdapter != null) _outletSubCategoryAdapter.ItemClick += OutletSubCategoryAdapterOnItemClick;

            if (_queryText != null) _queryText.TextChanged += QueryTextOnTextChanged;

            if (_backButton != null) _backButton.Click += BackButtonClicked;

            // The reverse commands are how the view model asks for platform work. It raises
            // Executed, and the activity does the Android-side step.
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged += OnViewModelPropertyChanged;
                ViewModel.NavigateToMapReverseCommand.Executed += ExecuteNavigateToMap;
                ViewModel.NavigationBackReverseCommand.Executed += ExecuteNavigationBack;
                ViewModel.GetCategoriesFileContentReverseCommand.Executed += GetCategoriesFileContentOnExecuted;
            }
        }

        protected override void UnsubscribeFromEvents()
        {
            base.UnsubscribeFromEvents();

            // This mirrors SubscribeToEvents handler for handler. Any handler left attached would
            // run twice after the next subscribe.
            if (_rootView != null)
                _rootView.Touch -= OnRootViewTouched;
            if (_validateButton != null) _validateButton.Click -= ValidateButtonOnClick;
            if (_outletCategoryAdapter != null) _outletCategoryAdapter.ItemClick -= OutletCategoryAdapterOnItemClick;
            if (_outletSubCategoryAdapter != null) _outletSubCategoryAdapter.ItemClick -= OutletSubCategoryAdapterOnItemClick;

            if (_queryText != null) _queryText.TextChanged -= QueryTextOnTextChanged;

            if (_backButton != null) _backButton.Click -= BackButtonClicked;

            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
                ViewModel.NavigateToMapReverseCommand.Executed -= ExecuteNavigateToMap;
                ViewModel.NavigationBackReverseCommand.Executed -= ExecuteNavigationBack;
                ViewModel.GetCategoriesFileContentReverseCommand.Executed -= GetCategoriesFileContentOnExecuted;
            }
        }

        /// <summary>
        /// Drawable resource names are lower case, so a style value like "HeaderLogo" is looked up
        /// as "headerlogo". GetIdentifier returns 0 when no drawable of that name exists in the
        /// package.
        /// </summary>
        private static int GetDrawableIdByName(Context context, string resourcesName)
        {
            int rId = context.Resources.GetIdentifier(resourcesName.ToLower(), "drawable", context.PackageName);

            return rId;
        }

        /// <summary>
        /// The view model supplies an asset file name, and the file's text comes back to it through
        /// LoadOfflineCategories.
        /// </summary>
        private void GetCategoriesFileContentOnExecuted(object sender, string fileName)
        {
            LoadOfflineCategories(fileName);
        }

        /// <summary>
        /// Fills labels from localized strings and the view model. The balance texts use
        /// null-conditional access, so a missing Balance or Info leaves the label text null.
        /// </summary>
        private void SetupControls()
        {
            if (_balanceSold != null)
                _balanceSold.Text = Strings.Home_Products_Balance;
            if (_validityLabel != null)
                _validityLabel.Text = ViewModel.Balance?.Info?.BalanceValidityText;
            if(_balanceLabel != null)
                _balanceLabel.Text = ViewModel.Balance?.Info?.RemainingAmount;
            if (_validateButton != null)
                _validateButton.Text = Strings.Button_Validate;
            if (_queryText != null)
            {
                _queryText.Hint = Strings.SE_Search_Hint;
                // Shows the query kept in the view model. If the TextChanged handler is already
                // attached, this assignment sends the same text back through
                // SetOutletFilterQueryCommand.
                _queryText.Text = ViewModel.OutletFilterQuery;
            }
            if (_filterText != null)
                _filterText.Text = Strings.SE_filters_label;
            if (_categoriesText != null)
                _categoriesText.Text = Strings.SE_Level_One_Bloc_Title;
            if (_subCategoriesText != null)
                _subCategoriesText.Text = Strings.SE_Level_Two_Block_Title;

            if (_outletTypeRecyclerView != null)
            {
                _outletTypeRecyclerView.SetAdapter(_outletCategoryAdapter);
                _outletTypeRecyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));
                // Removing before adding keeps a single copy of the decoration if SetupControls
                // runs again. Without it, RecyclerView would stack the margins once per call.
                _outletTypeRecyclerView.RemoveItemDecoration(_itemOutletTypesDecoration);
                _outletTypeRecyclerView.AddItemDecoration(_itemOutletTypesDecoration);
            }

            if (_outletSubTypeRecyclerView != null)
            {
                _outletSubTypeRecyclerView.SetAdapter(_outletSubCategoryAdapter);
                _outletSubTypeRecyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));
                _outletSubTypeRecyclerView.RemoveItemDecoration(_itemOutletTypesDecoration);
                _outletSubTypeRecyclerView.AddItemDecoration(_itemOutletTypesDecoration);
            }

            if (ViewModel.Style != null)
            {
                // ToArgb turns the style colour into the packed int that CardView expects.
                _balanceCardView?.SetCardBackgroundColor(ViewModel.Style.ProductColor.ToArgb());
                _universeHeaderImageView?.SetImageResource(GetDrawableIdByName(this,ViewModel.Style.HeaderImage));
                _productLogo?.SetImageResource(GetDrawableIdByName(this, ViewModel.Style.HeaderLogo));
            }

            _ivArrow.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// FindViewById returns null for ids not present in the inflated OutletFilter layout. Every
        /// later use of these fields depends on this lookup.
        /// </summary>
        private void FindControls()
        {
            _rootView = FindViewById<RelativeLayout>(Resource.Id.root_view);
            _validityLabel = FindViewById<CustomTextView>(Resource.Id.validityLabel);
            _balanceLabel = FindViewById<CustomTextView>(Resource.Id.BalanceLabel);
            _balanceCardView = FindViewById<CardView>(Resource.Id.balance_card_view);
            _universeHeaderImageView = FindViewById<ImageView>(Resource.Id.universe_header_icon);
            _queryText = FindViewById<TextView>(Resource.Id.query_text);
            _validateButton = FindViewById<CustomButton>(Resource.Id.validate_button);

            _outletTypeRecyclerView = FindViewById<RecyclerView>(Resource.Id.outlet_recycler_types);
            _outletSubTypeRecyclerView = FindViewById<RecyclerView>(Resource.Id.outlet_subtype_recycler);
            _productLogo = FindViewById<ImageView>(Resource.Id.product_logo_imageview);
            _balanceSold = FindViewById<CustomTextView>(Resource.Id.balance_sold);

            _filterText = FindViewById<CustomTextView>(Resource.Id.textViewFilter);
            _categoriesText = FindViewById<CustomTextView>(Resource.Id.textViewCategory);
            _subCategoriesText = FindViewById<CustomTextView>(Resource.Id.textViewSubCategory);
            _ivArrow = FindViewById<ImageView>(Resource.Id.iv_arrow);
            _backButton = FindViewById<ImageButton>(Resource.Id.back_button);
        }

        /// <summary>
        /// Validate only triggers the view model's navigation command; the navigation itself is
        /// left to the view model.
        /// </summary>
        private void ValidateButtonOnClick(object sender, EventArgs e)
        {
            ViewModel.NavigateToMapCommand.Execute();
        }

        /// <summary>
        /// Reads the whole asset as one string and hands it to the view model. The null check
        /// covers only a missing asset manager. Disposing the StreamReader also closes the asset
        /// stream.
        /// </summary>
        private void LoadOfflineCategories(string fileName)
        {
            Stream PlainContentStream = Assets?.Open(fileName);
            if (PlainContentStream == null)
                return;

            using (StreamReader sr = new StreamReader(PlainContentStream))
            {
                string s = sr.ReadToEnd();
                ViewModel.SetCategoriesFileContentCommand.Execute(s);
            }
        }

        /// <summary>
        /// Any touch on the root layout drops focus from the search box and closes the keyboard.
        /// </summary>
        private void OnRootViewTouched(object sender, View.TouchEventArgs e)
        {
            HideKeyboardAndLostFocus();
        }

        private void HideKeyboardAndLostFocus()
        {
            _queryText?.ClearFocus();
            CloseKeyboard();
        }

        private void BackButtonClicked(object sender, EventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// The view model's back request and the back button have the same effect, since both just
        /// finish the activity.
        /// </summary>
        private void ExecuteNavigationBack(object sender, EventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// The parameter built by the view model is passed on unchanged to OpenPartnersCommand.
        /// </summary>
        private void ExecuteNavigateToMap(object sender, FilterOutletsParameter filterOutletsParameter)
        {
            ViewModel.OpenPartnersCommand.Execute(filterOutletsParameter);
        }

        /// <summary>
        /// Each text change sends the whole current text, not the changed fragment, so the view
        /// model always holds the full query.
        /// </summary>
        private void QueryTextOnTextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.SetOutletFilterQueryCommand.Execute(_queryText?.Text);
        }

        private void OutletSubCategoryAdapterOnItemClick(object sender, AdapterPositionEventArgsBase<SelectableSubCategoryFilterItemViewModel> e)
        {
        }

        /// <summary>
        /// Category and subcategory changes rebuild the adapters from the view-model lists, and
        /// counter changes are deliberately ignored. nameof yields only the last identifier, so any
        /// change named FirstLoadToExpireIsVisible on this view model toggles the validity label.
        /// Invisible, unlike Gone, keeps the label's space in the layout.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.Categories):
                    _outletCategoryAdapter.UpdateItems(ViewModel.Categories);
                    break;
                case nameof(ViewModel.SubCategories):
                    _outletSubCategoryAdapter.UpdateItems(ViewModel.SubCategories);
                    break;
                case nameof(ViewModel.CategoriesCounter):
                case nameof(ViewModel.SubCategoriesCounter):
                    break;
                case nameof(ViewModel.Balance.Info.FirstLoadToExpireIsVisible):
                    _validityLabel.Visibility = ViewModel.Balance.Info.FirstLoadToExpireIsVisible ? ViewStates.Visible : ViewStates.Invisible;
                    break;
            }
        }

        /// <summary>
        /// Without the category list view the tap is dropped and nothing reaches the view model.
        /// </summary>
        private void OutletCategoryAdapterOnItemClick(object sender, AdapterPositionEventArgsBase<SelectableCategoryFilterItemViewModel> selectedItem)
        {
            if (_outletTypeRecyclerView == null)
                return;

            ViewModel.SelectOutletCategoryCommand.Execute(selectedItem.ItemViewModel);
        }
    }
}
