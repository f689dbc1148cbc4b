/*
 * Shows one product category: its icon, title, description and tips, a two-column product grid and
 * the user's balance, styled from the view model. OnCreate wires the view-model PropertyChanged
 * handler, finds the controls, loads a JSON asset into the view model and sets the localized
 * labels. Property changes then fill the matching views one at a time. When loading ends, category
 * localization is requested, and OnViewModelLoaded fills the balance texts and applies colors and
 * header images. Back navigation, from the button or the system key, finishes the activity, while
 * the continue button runs the filters command.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Category;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Listeners;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Category;
using Math = System.Math;
namespace Veltalix.Mobile.TalviDor.Android.Views.Activities
{
    [Activity(Label = "CategoryContentIntermediateActivity", ScreenOrientation = ScreenOrientation.Portrait)]

    public class CategoryContentIntermediateActivity : ActivityBase<CategoryContentIntermediateViewModel>
    {
        protected override int ActivityLayoutId => Resource.Layout.category_content_intermediate_layout;

        ImageButton _backButton;
        private CategoryContentProductAdapter _categoryContentProductAdapter;
        private RecyclerView _categoryContentProductRecyclerView;
        private CustomTextView _validityLabel;
        private CustomTextView _balanceLabel;
        private CustomTextView _categoryTitle;
        private CustomTextView _categoryDescription;
        private CustomTextView _categoryProductsSubTitle;
        private CustomTextView _tipsTextView;
        private CustomTextView _categoryProductTipsTitle;
        private ImageView _universeHeaderImageView;
        private ImageView _categoryIcon;
        private CardView _balanceCardView;
        private CustomButton _continueBtn;
        private ImageView _productLogo;
        private CustomTextView _balanceSold;


        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // This runs after base.OnCreate because it looks up views and assigns the asset JSON
            // to ViewModel, so both must be available at this point.
            ManuallySubscribeToEvents();
        }

        protected override void OnViewModelLoaded(object sender, EventArgs args)
        {
            base.OnViewModelLoaded(sender, args);
            SetupBalanceControls();
            SetupStyle();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ManuallyUnsubscribeFromEvents();
        }
        /// <summary>
        /// Back is not passed to the base; it goes through GoBackToHome, which finishes the
        /// activity.
        /// </summary>
        public override void OnBackPressed()
        {
            GoBackToHome();
        }
        /// <summary>
        /// The name is lowercased and looked up among this package's drawables; Android returns 0
        /// when no drawable matches.
        /// </summary>
        private static int GetDrawableIdByName(Context context, string resourceName)
        {
            return context.Resources.GetIdentifier(resourceName.ToLower(), "drawable", context.PackageName);
        }

        private void ContinueBtnOnClick(object sender, EventArgs e)
        {
            ViewModel.ShowFiltersClickCommand.Execute();
        }
        private void BackButtonOnClick(object sender, EventArgs e)
        {
            GoBackToHome();
        }

        void SetLocalization()
        {
            // Localize view
            _categoryProductsSubTitle.Text = Strings.CCP_ProductsKey;
            _categoryProductTipsTitle.Text = Strings.OurTipsKey;
            _continueBtn.Text = Strings.Button_Continue;
        }

        private void ManuallySubscribeToEvents()
        {
            // The base subscription is called here by hand, and the view-model handler is attached
            // before ReadParameters assigns the JSON, so any property change raised from that
            // assignment onward reaches the views.
            base.SubscribeToEvents();

            ViewModel.PropertyChanged += ViewModelOnPropertyChanged;
            FindControls();

            if (_categoryContentProductRecyclerView != null)
            {
                // With focus disabled, the grid cannot take focus inside the page.
                _categoryContentProductRecyclerView.Focusable = false;
            }
            ReadParameters();
            SetLocalization();
            if (_backButton != null)
            {
                _backButton.Click += BackButtonOnClick;
            }
            _continueBtn.Click += ContinueBtnOnClick;
        }
        private void ManuallyUnsubscribeFromEvents()
        {
            ViewModel.PropertyChanged -= ViewModelOnPropertyChanged;

            if (_backButton != null)
            {
                _backButton.Click -= BackButtonOnClick;
            }

            base.UnsubscribeFromEvents();
        }

        /// <summary>
        /// Each recognised property updates one view, and others are ignored. Localization is
        /// requested only when IsLoading changes to false, not when it becomes true; that command
        /// is not awaited, and its errors go to ErrorHandler.
        /// </summary>
        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.Categories))
            {
                LoadProductCategory(ViewModel.Categories);
            }
            else if (e.PropertyName == nameof(ViewModel.CategoryRef))
            {
                // On formate le nom pour accéder facilement à la resource
                var formattedString = ViewModel.CategoryRef.Replace(".", "_").ToLower();
                // For example, a ref "food.meal" becomes the field name "food_meal" in
                // Resource.Drawable.
                SetImageFromResource(_categoryIcon, formattedString);
            }
            else if (e.PropertyName == nameof(ViewModel.CategoryTitle))
            {
                // A null or empty title leaves the previous title text in place instead of
                // blanking it.
                if (String.IsNullOrEmpty(ViewModel.CategoryTitle))
                {
                    return;
                }
                _categoryTitle.Text = ViewModel.CategoryTitle;
            }
            else if (e.PropertyName == nameof(ViewModel.CategoryText))
            {
                _categoryDescription.Text = ViewModel.CategoryText;
            }
            else if (e.PropertyName == nameof(ViewModel.TipsText))
            {
                _tipsTextView.Text = ViewModel.TipsText;
            }
            else if (e.PropertyName == nameof(ViewModel.IsLoading) && !ViewModel.IsLoading)
            {
                // Get localization
                ViewModel.GetLocalizationFromCategory.ExecuteAsync().FireAndForgetSafeAsync(ErrorHandler);
            }
        }
        private void SetImageFromResource(ImageView imageView, string imageResource)
        {
            try
            {
                string resourceName = imageResource;
                // The drawable is found by reflecting over the generated Resource.Drawable fields.
                // For an unknown name, GetField returns null and the GetValue call below throws;
                // the exception is written to the console and the image stays unchanged.
                var res = typeof(Resource.Drawable).GetField(resourceName);
                // The static field is read with a null target; a value that is not an int leaves
                // drawableId null and the image untouched.
                int? drawableId = res.GetValue(null) as int?;
                if (drawableId != null)
                {
                    imageView.SetImageResource((int)drawableId);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        private void LoadProductCategory(System.Collections.Generic.IEnumerable<ViewModels.ViewModels.Items.CategoryContentProductItemViewModel> items)
        {
            // A new adapter is built on every Categories change, so earlier items are replaced
            // rather than merged.
            _categoryContentProductAdapter = new CategoryContentProductAdapter();
            if (_categoryContentProductRecyclerView != null)
            {
                _categoryContentProductRecyclerView.SetAdapter(_categoryContentProductAdapter);
                _categoryContentProductAdapter.UpdateItems(items);
                var layoutManager = new GridLayoutManager(_categoryContentProductRecyclerView.Context, 2);
                layoutManager.Orientation = RecyclerView.Vertical;
                _categoryContentProductRecyclerView.SetLayoutManager(layoutManager);
                ViewGroup.LayoutParams layoutParams = _categoryContentProductRecyclerView.LayoutParameters;
                if (layoutParams != null)
                {
                    // The grid height is calculated from the item count instead of measured: rows
                    // are the count halved and rounded up, at 146 dp each, then converted to
                    // pixels. For example, 5 items give 2.5, so 3 rows and 438 dp; 0 items give a
                    // height of 0.
                    double dataCount = items.Count();
                    double numberOfRows = dataCount / 2;
                    int numRows = (int)Math.Ceiling(numberOfRows);
                    int estimatedHeight = numRows * 146;
                    int heightPxValue = UIHelper.DpToPx(estimatedHeight);
                    layoutParams.Height = heightPxValue;
                    _categoryContentProductRecyclerView.LayoutParameters = layoutParams;
                }
                _categoryContentProductRecyclerView.AddOnItemTouchListener(new SwipeScrollListener());
            }
        }

        private void ReadParameters()
        {
            // The whole asset named by Strings.ece_products plus ".json" is read and handed to the
            // view model as text; the using block closes the stream, and a missing asset makes
            // Assets.Open throw out of OnCreate.
            using (var streamReader = new StreamReader(Assets.Open(Strings.ece_products + ".json")))
            {
                string jsonData = streamReader.ReadToEnd();
                ViewModel.CategoryJsonContent = jsonData;
            }
        }

        private void GoBackToHome()
        {
            Finish();
        }

        private void FindControls()
        {
            _backButton = FindViewById<ImageButton>(Resource.Id.BackButton);
            _validityLabel = FindViewById<CustomTextView>(Resource.Id.validityTextView);
            _balanceLabel = FindViewById<CustomTextView>(Resource.Id.Balance);
            _balanceCardView = FindViewById<CardView>(Resource.Id.balanceCardView);
            _universeHeaderImageView = FindViewById<ImageView>(Resource.Id.imageLogo);
            _productLogo = FindViewById<ImageView>(Resource.Id.imageView_Logo_Product);
            _balanceSold = FindViewById<CustomTextView>(Resource.Id.balanceSold);
            _categoryContentProductRecyclerView = FindViewById<RecyclerView>(Resource.Id.categoryContentProductRecyclerView);
            _categoryIcon = FindViewById<ImageView>(Resource.Id.category_icon);
            _categoryTitle = FindViewById<CustomTextView>(Resource.Id.category_title);
            _categoryDescription = FindViewById<CustomTextView>(Resource.Id.category_description);
            _categoryProductsSubTitle = FindViewById<CustomTextView>(Resource.Id.category_content_category_title_products);
            _categoryProductTipsTitle = FindViewById<CustomTextView>(Resource.Id.category_content_category_title_tips);
            _tipsTextView = FindViewById<CustomTextView>(Resource.Id.tipsTextView);
            _continueBtn = FindViewById<CustomButton>(Resource.Id.continue_btn);
        }

        /// <summary>
        /// Each balance view is optional in the layout and skipped when absent, but
        /// ViewModel.Balance and its Info are read without checks, so they must be set by the time
        /// the view model reports it has loaded.
        /// </summary>
        private void SetupBalanceControls()
        {
            if (_balanceSold != null)
            {
                _balanceSold.Text = Strings.Home_Products_Balance;
            }
            if (_validityLabel != null)
            {
                _validityLabel.Text = ViewModel.Balance.Info.BalanceValidityText;
            }
            if (_balanceLabel != null)
            {
                _balanceLabel.Text = ViewModel.Balance.Info.RemainingAmount;
            }
        }

        /// <summary>
        /// The card color and both image names come from ViewModel.Style; the header image and logo
        /// are resolved through GetDrawableIdByName, and each view is skipped when the layout lacks
        /// it.
        /// </summary>
        private void SetupStyle()
        {
            _balanceCardView?.SetCardBackgroundColor(ViewModel.Style.ProductColor.ToArgb());
            _universeHeaderImageView?.SetImageResource(GetDrawableIdByName(this, ViewModel.Style.HeaderImage));
            _productLogo?.SetImageResource(GetDrawableIdByName(this, ViewModel.Style.HeaderLogo));
        }
    }
}
