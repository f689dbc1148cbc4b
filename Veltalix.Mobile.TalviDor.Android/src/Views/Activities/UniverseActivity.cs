/*
 * Shows the screen for one wallet product: a balance card, a header image and logo, and a set of
 * fragments that depends on the product code. OnCreate sets fixed texts and hands a bundled
 * categories JSON file to the ViewModel. When the ViewModel reports it has loaded,
 * AdaptUIToUniverse attaches the product's fragments into their containers and applies the product
 * style. Clicks from widgets and fragments are forwarded to ViewModel commands, and ViewModel
 * property changes are pushed back into labels and carousels. Three flags hold back carousel
 * updates until each carousel's view exists, and SubscribeToEvents and UnsubscribeFromEvents must
 * stay exact mirrors of each other.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Fragment.App;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Carousel.TemplateFragments;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Home;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities
{
    /// <summary>
    /// The activity is locked to portrait. The balance and style data come from a
    /// UniverseViewModel, whose ProductCode decides which sections are built.
    /// </summary>
    [Activity(
        Label = "UniverseActivity",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class UniverseActivity : ActivityBase<UniverseViewModel>
    {
        #region Fragments

        /// <summary>
        /// None of the fragment fields below is added in GetComponents. Each one is attached to a
        /// container only if AdaptUIToUniverse picks it for the current product.
        /// </summary>
        private HomeProductsFragment               _homeProductsFragment;
        private AroundMeTemplateFragment           _aroundMeTemplateFragment;
        private OnlinePaymentsTemplateFragment     _onlinePaymentsTemplateFragment;
        private BlogTemplateFragment               _blogTemplateFragment;
        /// <summary>
        /// Created for every product, but only TCE, ECE and lunch vouchers attach it. It shares its
        /// container with the SCE filter, which is used only for SCE.
        /// </summary>
        private UniverseCategoryFilterFragment     _universeCategoryFilterFragment;
        private EShopFragment                      _eShopFragment;
        private EcoShopFragment                    _ecoShopFragment;
        private ReferenceFitnessFragment           _referenceFitnessFragment;
        private HomeSCEFilterFragment              _sceFilterFragment;

        #endregion

        #region Widgets

        private ImageView                   _universeHeaderImageView;
        private CardView                    _balanceCardView;
        private CustomTextView              _validityLabel;
        private CustomTextView              _balanceLabel;
        /// <summary>
        /// Rebuilt each time AdaptUIToUniverse runs, from the ViewModel balance's amount and
        /// validity texts.
        /// </summary>
        private BalanceInfosModel           _balanceInfosModel;
        private ImageButton                 _backButton;
        private CustomTextView              _soldeTextView;
        private ImageView                   _productLogo;
        private CustomButton                _aroundMeSeeMoreCustomButton;

        #endregion

        #region Fields

        /// <summary>
        /// These are set to true when the matching carousel raises OnViewCreated. While a flag is
        /// false, the matching ChangeState method returns at once, so nothing is pushed into a
        /// carousel that has no view yet. This class only ever sets them to true.
        /// </summary>
        private bool                        _aroundMeCarouselFragmentViewCreated;
        private bool                        _onlinePaymentsCarouselFragmentViewCreated;
        private bool                        _blogCarouselFragmentViewCreated;

        #endregion

        #region Properties

        /// <summary>
        /// Layout resource for this activity. Every id passed to FindViewById in this class must
        /// exist in it, or the lookup returns null.
        /// </summary>
        protected override int              ActivityLayoutId => Resource.Layout.layout_universe;

        #endregion

        #region Private Methods

        /// <summary>
        /// Disposes and nulls the carousel template fragments. Afterwards the null checks in the
        /// subscribe and unsubscribe methods skip those fragments.
        /// </summary>
        private void ReleaseFragmentsResources ()
        {
            _homeProductsFragment?.Dispose ();
            _homeProductsFragment = null;

            _aroundMeTemplateFragment?.Dispose ();
            _aroundMeTemplateFragment = null;

            _onlinePaymentsTemplateFragment?.Dispose();
            _onlinePaymentsTemplateFragment = null;

            _blogTemplateFragment?.Dispose();
            _blogTemplateFragment = null;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// SetupControls and LoadActivity run after base.OnCreate because they use widgets and the
        /// ViewModel. SetupControls writes to the see-more button without a null check, so
        /// GetComponents must have run by this point.
        /// </summary>
        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            SetupControls();
            LoadActivity();
        }

        /// <summary>
        /// Widgets come from the layout, but the fragments are created here for every product,
        /// whether or not they are attached later. As a result, the null checks in the subscribe
        /// methods find instances, and the fragments' events are wired even for sections the
        /// product never shows.
        /// </summary>
        protected override void GetComponents ()
        {
            _universeHeaderImageView               = FindViewById<ImageView>         (Resource.Id.activity_universe_headerImageView);
            _balanceCardView                       = FindViewById<CardView>          (Resource.Id.activity_universe_cardview);
            _validityLabel                         = FindViewById<CustomTextView>    (Resource.Id.activity_universe_validityLabel);
            _balanceLabel                          = FindViewById<CustomTextView>    (Resource.Id.activity_univers_balanceLabel);
            _backButton                            = FindViewById<ImageButton>       (Resource.Id.universe_prev_img_button);
            _soldeTextView                         = FindViewById<CustomTextView>    (Resource.Id.activity_universe_soldeTextView);
            _productLogo                           = FindViewById<ImageView>         (Resource.Id.activity_universe_productLogo);

            _referenceFitnessFragment              = new ReferenceFitnessFragment();
            _sceFilterFragment                     = new HomeSCEFilterFragment ();
            _eShopFragment                         = new EShopFragment();
            _ecoShopFragment                       = new EcoShopFragment();
            _universeCategoryFilterFragment        = new UniverseCategoryFilterFragment ();
            _aroundMeTemplateFragment              = new AroundMeTemplateFragment ();
            _aroundMeSeeMoreCustomButton           = FindViewById<CustomButton> (Resource.Id.activity_universe_seeMoreButton);
            _onlinePaymentsTemplateFragment        = new OnlinePaymentsTemplateFragment ();
            _blogTemplateFragment                  = new BlogTemplateFragment ();
        }

        /// <summary>
        /// Shared handler. Both the balance label and the whole balance card open the transactions
        /// list.
        /// </summary>
        private void BalanceLabelOnClick(object sender, EventArgs e)
        {
            ViewModel.NavigateToTransactionsCommand.Execute();
        }

        private void AroundMeSeeMoreCustomButtonOnClick (object sender, EventArgs e)
        {
            ViewModel.SeeMoreOutletCommand.Execute();
        }

        /// <summary>
        /// The balance caption is guarded because the layout may lack it. The see-more button is
        /// not guarded and must be present.
        /// </summary>
        private void SetupControls()
        {
            if (_soldeTextView != null)
            {
                _soldeTextView.Text = Strings.Home_Products_Balance;
            }
            _aroundMeSeeMoreCustomButton.Text = Strings.SeeMore_Key;
        }

        /// <summary>
        /// The asset name is a localized strings entry with ".json" appended, and Assets.Open
        /// throws if no asset has that name. The whole file is read as text and handed over
        /// unparsed. The using block closes the reader and the asset stream.
        /// </summary>
        private void LoadActivity()
        {
            using (StreamReader reader = new StreamReader (Assets.Open (Strings.Json_Local_Categories + ".json")))
            {
                string                                  content = reader.ReadToEnd ();
                ViewModel.CategoryJsonContent = content;
            }
        }

        /// <summary>
        /// The UI is adapted first so that the fragments are attached before the labels are filled.
        /// The validity text is set here only when FirstLoadToExpireIsVisible is true. A later
        /// Balance notification sets it without that check.
        /// </summary>
        protected override void OnViewModelLoaded(object sender, EventArgs args)
        {
            AdaptUIToUniverse();

            if (ViewModel.Balance.FirstLoadToExpireIsVisible)
            {
                _validityLabel.Text     = ViewModel.Balance.BalanceValidityText;
            }
            _balanceLabel.Text = ViewModel.Balance.RemainingAmount;
        }

        /// <summary>
        /// base.OnBackPressed is not called, so the default finish does not happen here. Leaving
        /// the screen relies on CloseCommand, the same path as the header back button.
        /// </summary>
        public override void OnBackPressed()
        {
            GoBackToHome();
        }

        private void GoBackToHome ()
        {
            ViewModel.CloseCommand.Execute();
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnsubscribeFromEvents. If one is added
        /// here without its removal, its handler runs twice after the activity subscribes again.
        /// </summary>
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            ViewModel.PropertyChanged                                    += OnViewModelPropertyChanged;
            _balanceLabel.Click                                          += BalanceLabelOnClick;
            _balanceCardView.Click                                       += BalanceLabelOnClick;
            _aroundMeSeeMoreCustomButton.Click                           += AroundMeSeeMoreCustomButtonOnClick;

            if (_aroundMeTemplateFragment != null)
            {
                // The carousel views are created asynchronously by their fragments. These events
                // set the flags that unblock state updates.
                _aroundMeTemplateFragment.AroundMeCarouselFragment.OnViewCreated     += OnAroundMeCarouselFragmentViewCreated;
            }

            if (_onlinePaymentsTemplateFragment != null)
            {
                _onlinePaymentsTemplateFragment.OnlinePaymentsCarouselFragment.OnViewCreated    += OnOnlinePaymentsCarouselFragmentViewCreated;
            }

            if (_blogTemplateFragment != null)
            {
                _blogTemplateFragment.BlogCarouselFragment.OnViewCreated             += OnBlogCarouselFragmentViewCreated;
                // After a pause the carousel's view still exists but its children were unwired:
                // wire them again, as its creation did.
                if (_blogTemplateFragment.BlogCarouselFragment.CarouselRecyclerScrollListener != null)
                {
                    // The direct call also sets the blog flag and pushes the current blog state
                    // into the carousel.
                    OnBlogCarouselFragmentViewCreated(this, EventArgs.Empty);
                }
            }

            if (_backButton != null)
            {
                _backButton.Click += BackButtonOnClick;
            }

            if (_universeCategoryFilterFragment != null)
            {
                _universeCategoryFilterFragment.ControlsLoaded                       += CategoryFilterFragmentLoaded;
                _universeCategoryFilterFragment.SeeMoreCategoriesClicked             += CategoryFilterFragmentOnSeeMoreCategoriesClicked;
                _universeCategoryFilterFragment.ItemClicked                          += CategoryFilterFragmentOnItemClicked;
            }

            if (_referenceFitnessFragment != null)
            {
                _referenceFitnessFragment.ItemClick += RefFitItemOnClick;
            }

            if (_eShopFragment != null)
            {
                _eShopFragment.ItemClick += EShopItemOnClick;
            }

            if (_ecoShopFragment != null)
            {
                _ecoShopFragment.ItemClick += EcoShopItemOnClick;
            }

            if (_sceFilterFragment != null)
            {
                _sceFilterFragment.CategoryItemClick                                += SceFilterFragmentOnCategoryItemClick;
                _sceFilterFragment.OnSeeMoreBtnClick                                += SceFilterFragmentOnSeeMoreBtnClick;
            }
        }

        /// <summary>
        /// This mirrors SubscribeToEvents in the same order, calling base last where the subscribe
        /// method calls it first.
        /// </summary>
        protected override void UnsubscribeFromEvents()
        {
            ViewModel.PropertyChanged                                   -= OnViewModelPropertyChanged;
            _balanceLabel.Click                                         -= BalanceLabelOnClick;
            _balanceCardView.Click                                      -= BalanceLabelOnClick;
            _aroundMeSeeMoreCustomButton.Click                          -= AroundMeSeeMoreCustomButtonOnClick;

            if (_aroundMeTemplateFragment != null)
            {
                _aroundMeTemplateFragment.AroundMeCarouselFragment.OnViewCreated     -= OnAroundMeCarouselFragmentViewCreated;
            }

            if (_onlinePaymentsTemplateFragment != null)
            {
                _onlinePaymentsTemplateFragment.OnlinePaymentsCarouselFragment.OnViewCreated     -= OnOnlinePaymentsCarouselFragmentViewCreated;
            }

            if (_blogTemplateFragment != null)
            {
                _blogTemplateFragment.BlogCarouselFragment.OnViewCreated            -= OnBlogCarouselFragmentViewCreated;
                // The scroll listener and see-more button handlers were added in
                // OnBlogCarouselFragmentViewCreated, not in SubscribeToEvents, so they are removed
                // through this helper. The helper does nothing if that view was never created.
                UnsubscribeBlogCarouselFragmentViewChildEvents();
            }

            if (_backButton != null)
            {
                _backButton.Click -= BackButtonOnClick;
            }

            if (_universeCategoryFilterFragment != null)
            {
                _universeCategoryFilterFragment.ControlsLoaded          -= CategoryFilterFragmentLoaded;
                _universeCategoryFilterFragment.SeeMoreCategoriesClicked-= CategoryFilterFragmentOnSeeMoreCategoriesClicked;
                _universeCategoryFilterFragment.ItemClicked             -= CategoryFilterFragmentOnItemClicked;
            }

            if (_referenceFitnessFragment != null)
            {
                _referenceFitnessFragment.ItemClick -= RefFitItemOnClick;
            }

            if (_eShopFragment != null)
            {
                _eShopFragment.ItemClick -= EShopItemOnClick;
            }

            if (_ecoShopFragment != null)
            {
                _ecoShopFragment.ItemClick -= EcoShopItemOnClick;
            }

            if (_sceFilterFragment != null)
            {
                _sceFilterFragment.CategoryItemClick -= SceFilterFragmentOnCategoryItemClick;
                _sceFilterFragment.OnSeeMoreBtnClick -= SceFilterFragmentOnSeeMoreBtnClick;
            }

            base.UnsubscribeFromEvents();
        }

        #region Event handlers

        /// <summary>
        /// SCE's see-more leads to the same outlet list as the around-me and category see-more
        /// buttons.
        /// </summary>
        private void SceFilterFragmentOnSeeMoreBtnClick(object sender, EventArgs e)
        {
            ViewModel.SeeMoreOutletCommand.Execute();
        }

        /// <summary>
        /// Here the string argument is the category ref itself, not an index.
        /// </summary>
        private void SceFilterFragmentOnCategoryItemClick(object sender, string e)
        {
            // The SCE filter passes only the category ref, with no category name.
            FilterOutletsParameter                      parameter     = new FilterOutletsParameter()
            {
                CategoryRefs                              = new System.Collections.Generic.List<string>()
                {
                    e
                },
            };

            // Unlike the universe category filter, this path always runs the filter command and
            // does not branch on the product code.
            ViewModel.ShowFilterFragmentOnCategoryClickCommand.Execute(parameter);
        }

        /// <summary>
        /// The fragment raises ControlsLoaded once its icons exist. The forced notification reaches
        /// the Categories branch of OnViewModelPropertyChanged, which calls UpdateData with the
        /// current list.
        /// </summary>
        private void CategoryFilterFragmentLoaded(object sender, EventArgs args)
        {
            // Raise this so that the fragment can be updated with the ViewModel data
            ViewModel.RaisePropertyChanged(nameof(UniverseViewModel.Categories));
        }

        private void CategoryFilterFragmentOnSeeMoreCategoriesClicked(object sender, EventArgs e)
        {
            ViewModel.SeeMoreOutletCommand.Execute();
        }

        /// <summary>
        /// The argument is the index of the tapped icon. ElementAtOrDefault returns null for an
        /// index past the end, where the indexer would throw. For example, with four categories,
        /// index 2 reads Categories[2], while index 5 throws the IndexOutOfRangeException below.
        /// </summary>
        private void CategoryFilterFragmentOnItemClicked(object sender, int e)
        {
            if (ViewModel.Categories.ElementAtOrDefault(e) == null)
            {
                // This means than the icons of the fragment do not match the data from the ViewModel
                throw new IndexOutOfRangeException("When taping on a category icon, the category could not be found in the memory");
            }

            string categoryRef                          = ViewModel.Categories[e].CatRef;
            string categoryName                         = ViewModel.Categories[e].Category;

            FilterOutletsParameter                      parameter     = new FilterOutletsParameter()
            {
                CategoryRefs                             = new System.Collections.Generic.List<string>()
                {
                    categoryRef
                },
                CategoryNames                           = new System.Collections.Generic.List<string>()
                {
                    categoryName
                },
            };

            // The same parameter, carrying one ref and its matching name, goes to category detail
            // for ECE and to the map for every other product.
            if(ViewModel.ProductCode == WalletProductCode.ECE)
            {
                ViewModel.ShowCategoryDetailCommand.Execute(parameter);
            }

            else
            {
                ViewModel.OpenMapCommand.Execute(parameter);
            }
        }

        /// <summary>
        /// The tapped position is not passed on, so any item runs the same command. The async
        /// command is handed to FireAndForgetSafeAsync with the ViewModel's ErrorHandler, and the
        /// click handler returns without awaiting it.
        /// </summary>
        private void RefFitItemOnClick(object sender, int position)
        {
            TaskUtilities.FireAndForgetSafeAsync(this.ViewModel.ShowReferenceFitnessCommand.ExecuteAsync(), this.ViewModel.ErrorHandler);
        }

        private void EShopItemOnClick(object sender, int position)
        {
            TaskUtilities.FireAndForgetSafeAsync(this.ViewModel.EshopButtonCommand.ExecuteAsync(), this.ViewModel.ErrorHandler);
        }

        private void EcoShopItemOnClick(object sender, int position)
        {
            TaskUtilities.FireAndForgetSafeAsync(this.ViewModel.EcoShopButtonCommand.ExecuteAsync(), this.ViewModel.ErrorHandler);
        }

        private void BackButtonOnClick(object sender, EventArgs e)
        {
            GoBackToHome();
        }

        /// <summary>
        /// The flag is set before the state push so that ChangeState passes its guard. This shows
        /// any around-me data that loaded before the view existed.
        /// </summary>
        private void OnAroundMeCarouselFragmentViewCreated (object sender, EventArgs e)
        {
            _aroundMeCarouselFragmentViewCreated = true;
            AroundMeCarouselFragmentChangeState ();
        }

        private void OnOnlinePaymentsCarouselFragmentViewCreated(object sender, EventArgs e)
        {
            _onlinePaymentsCarouselFragmentViewCreated = true;
            OnlinePaymentsCarouselFragmentChangeState();
        }

        /// <summary>
        /// The scroll listener and the see-more button exist only once the carousel view does, so
        /// they are wired here rather than in SubscribeToEvents. This runs both from the event and
        /// from the direct call after a pause.
        /// </summary>
        private void OnBlogCarouselFragmentViewCreated(object sender, EventArgs e)
        {
            _blogCarouselFragmentViewCreated = true;
            _blogTemplateFragment.BlogCarouselFragment.CarouselRecyclerScrollListener.OnCurrentIndexSet            += BlogCarouselFragmentOnCurrentIndexSet;
            _blogTemplateFragment.SeeMoreCustomButton.Click                                                        += BlogSeeMoreCustomButtonOnClick;
            BlogCarouselFragmentChangeState();
        }

        /// <summary>
        /// If the view was never created, these children were never wired. The scroll listener is
        /// null-checked, but the see-more button is assumed present.
        /// </summary>
        private void UnsubscribeBlogCarouselFragmentViewChildEvents()
        {
            if (!_blogCarouselFragmentViewCreated)
            {
                return;
            }
            if (_blogTemplateFragment.BlogCarouselFragment.CarouselRecyclerScrollListener != null)
            {
                _blogTemplateFragment.BlogCarouselFragment.CarouselRecyclerScrollListener.OnCurrentIndexSet        -= BlogCarouselFragmentOnCurrentIndexSet;
            }
            _blogTemplateFragment.SeeMoreCustomButton.Click                                                        -= BlogSeeMoreCustomButtonOnClick;
        }

        /// <summary>
        /// Keeps ViewModel.CurrentBlogIndex equal to the item the carousel last settled on.
        /// </summary>
        private void BlogCarouselFragmentOnCurrentIndexSet(object sender, int index)
        {
            ViewModel.CurrentBlogIndex = index;
        }

        private void BlogSeeMoreCustomButtonOnClick(object sender, EventArgs e)
        {
            ViewModel.OpenBlogWebPageCommand.Execute();
        }

        /// <summary>
        /// The first three checks are independent ifs. From IsVeltalixFitVisible on, the checks form
        /// an else-if chain, so only one branch of that chain runs for each notification.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Update the behavior of the local widgets depending on the ViewModel Properties
            if (e.PropertyName == nameof(UniverseViewModel.IsLoading))
            {
                // Handle the waiting dialog
                if (ViewModel.IsLoading)
                {
                    // Note: we pass false so that the dialog cannot be canceled
                    ShowProgressDialog(cancelable: false);
                }
                else
                {
                    // Hidden on every IsLoading change to false, whichever request was running.
                    HideProgressDialog();
                }
            }
            // Only the validity label is refreshed on a Balance change. The amount label keeps the
            // value set in OnViewModelLoaded.
            if (e.PropertyName == nameof(UniverseViewModel.Balance))
            {
                _validityLabel.Text = ViewModel.Balance.BalanceValidityText;
            }
            // Runs only after the around-me view exists, because
            // AroundMeCarouselFragmentChangeState checks its flag first.
            if (e.PropertyName == nameof(UniverseViewModel.IsAroundMeLoading))
            {
                AroundMeCarouselFragmentChangeState();
            }
            // The fragment gets the new flag even if it was never attached to a container.
            if (e.PropertyName == nameof(UniverseViewModel.IsVeltalixFitVisible))
            {
                if (_referenceFitnessFragment != null)
                {
                    _referenceFitnessFragment.IsVeltalixFitEnabled = ViewModel.IsVeltalixFitVisible;
                }
            }
            else if (e.PropertyName == nameof(UniverseViewModel.IsVeltalixEshopVisible))
            {
                if (_eShopFragment != null)
                {
                    _eShopFragment.IsShopEnabled = ViewModel.IsVeltalixEshopVisible;
                }
            }
            else if (e.PropertyName == nameof(UniverseViewModel.IsVeltalixEcoShopVisible))
            {
                if (_ecoShopFragment != null)
                {
                    _ecoShopFragment.IsShopEnabled = ViewModel.IsVeltalixEcoShopVisible;
                }
            }
            else if (e.PropertyName == nameof(UniverseViewModel.IsOnlinePaymentsLoading))
            {
                OnlinePaymentsCarouselFragmentChangeState();
            }
            else if (e.PropertyName == nameof(UniverseViewModel.IsBlogLoading))
            {
                BlogCarouselFragmentChangeState();
            }
            // Handle the category update
            else if (e.PropertyName == nameof(ViewModel.Categories))
            {
                // nameof(ViewModel.Categories) gives the same string, "Categories", as the
                // UniverseViewModel form used in the other branches.
                _universeCategoryFilterFragment?.UpdateData(ViewModel.Categories);
            }
        }

        /// <summary>
        /// The see-more button is shown only when loading has finished and there is at least one
        /// item. For example, not loading with three items shows it, while loading with three
        /// items, or not loading with zero, hides it. The carousel gets the loading flag and the
        /// items in both cases.
        /// </summary>
        private void AroundMeCarouselFragmentChangeState()
        {
            if (!_aroundMeCarouselFragmentViewCreated)
            {
                return;
            }
            if (ViewModel.IsAroundMeLoading || ViewModel.AroundMeItemViewModels.Count == 0)
            {
                _aroundMeSeeMoreCustomButton.Visibility = ViewStates.Gone;
            }
            else
            {
                _aroundMeSeeMoreCustomButton.Visibility = ViewStates.Visible;
            }
            _aroundMeTemplateFragment?.AroundMeCarouselFragment.ChangeState (ViewModel.IsAroundMeLoading, ViewModel.AroundMeItemViewModels);
        }

        private void OnlinePaymentsCarouselFragmentChangeState()
        {
            if (!_onlinePaymentsCarouselFragmentViewCreated)
            {
                return;
            }
            // The carousel receives the loading flag and the OnlinePayments data together, so it
            // can switch between its loading and loaded display.
            _onlinePaymentsTemplateFragment?.OnlinePaymentsCarouselFragment.ChangeState(ViewModel.IsOnlinePaymentsLoading, ViewModel.OnlinePayments);
        }

        private void BlogCarouselFragmentChangeState()
        {
            if (!_blogCarouselFragmentViewCreated)
            {
                return;
            }
            // The blog template fragment, not the carousel directly, receives the state.
            _blogTemplateFragment?.ChangeCarouselState (ViewModel.IsBlogLoading, ViewModel.Blog);
        }

        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// This container id is also used by AddSceFilterFragment. No product in AdaptUIToUniverse
        /// adds both fragments, so each product has at most one filter in that container.
        /// </summary>
        private void AddUniverseCategoryFilterFragment()
        {
            FragmentContainerView                   materialFragmentContainerView = FindViewById<FragmentContainerView>(Resource.Id.activity_universe_categories_filters_container);

            if (materialFragmentContainerView == null)
            {
                // A missing container is treated as a layout error and ends the adapt step with an
                // exception.
                throw new Exception("Filter fragment container not found");
            }

            // Each container is made visible only when its fragment is added. Sections for other
            // products keep the visibility the layout gives them.
            materialFragmentContainerView.Visibility = ViewStates.Visible;

            AddFragment (Resource.Id.activity_universe_categories_filters_container, _universeCategoryFilterFragment);
        }

        private void AddEshopFragment()
        {
            // The enabled flag is set before attaching, so the fragment starts from the current
            // ViewModel value. Later changes arrive through IsVeltalixEshopVisible notifications.
            _eShopFragment.IsShopEnabled = ViewModel.IsVeltalixEshopVisible;

            FragmentContainerView materialFragmentContainerView = FindViewById<FragmentContainerView>(Resource.Id.activity_universe_eshop_fragmentContainerView);

            if (materialFragmentContainerView == null)
            {
                throw new Exception("eShop fragment container not found");
            }

            materialFragmentContainerView.Visibility = ViewStates.Visible;

            AddFragment(Resource.Id.activity_universe_eshop_fragmentContainerView, _eShopFragment);
        }

        private void AddEcoShopFragment()
        {
            // Same pattern as the eShop, driven by IsVeltalixEcoShopVisible.
            _ecoShopFragment.IsShopEnabled = ViewModel.IsVeltalixEcoShopVisible;

            FragmentContainerView materialFragmentContainerView = FindViewById<FragmentContainerView>(Resource.Id.activity_universe_ecoshop_fragment_container);

            if (materialFragmentContainerView == null)
            {
                throw new Exception("ecoShop fragment container not found");
            }

            materialFragmentContainerView.Visibility = ViewStates.Visible;

            AddFragment(Resource.Id.activity_universe_ecoshop_fragment_container, _ecoShopFragment);
        }

        private void AddSceFilterFragment()
        {
            FragmentContainerView                   materialFragmentContainerView = FindViewById<FragmentContainerView>(Resource.Id.activity_universe_categories_filters_container);

            if (materialFragmentContainerView == null)
            {
                throw new Exception("Filter fragment container not found");
            }

            materialFragmentContainerView.Visibility    = ViewStates.Visible;

            AddFragment(Resource.Id.activity_universe_categories_filters_container, _sceFilterFragment);
        }

        private void AddReferenceFitnessFragment()
        {
            // The fitness enabled flag is set before attaching. Later changes arrive through
            // IsVeltalixFitVisible notifications.
            _referenceFitnessFragment.IsVeltalixFitEnabled = ViewModel.IsVeltalixFitVisible;

            FragmentContainerView                   materialFragmentContainerView = FindViewById<FragmentContainerView>(Resource.Id.activity_universe_reference_fitness_fragmentContainerView);

            if (materialFragmentContainerView == null)
            {
                throw new Exception("Reference fitness fragment container not found");
            }

            materialFragmentContainerView.Visibility    = ViewStates.Visible;

            AddFragment(Resource.Id.activity_universe_reference_fitness_fragmentContainerView, _referenceFitnessFragment);
        }

        private void AddAroundMeFragment()
        {
            // The carousel's OnViewCreated was already subscribed, so attaching here is what
            // eventually sets the around-me flag.
            FragmentContainerView materialFragmentContainerView = FindViewById<FragmentContainerView>(Resource.Id.activity_universe_seecarouselfragmentview_test);

            if (materialFragmentContainerView == null)
            {
                throw new Exception("around me fragment container not found");
            }

            materialFragmentContainerView.Visibility = ViewStates.Visible;

            AddFragment(Resource.Id.activity_universe_seecarouselfragmentview_test, _aroundMeTemplateFragment);
        }

        private void AddOnlinePaymentsFragment()
        {
            FragmentContainerView       onlinePaymentsFragmentContainer = FindViewById<FragmentContainerView>(Resource.Id.activity_universe_seeonlinepaymentsview);

            if (onlinePaymentsFragmentContainer == null)
            {
                throw new Exception("online payments container not found");
            }

            onlinePaymentsFragmentContainer.Visibility = ViewStates.Visible;

            AddFragment(Resource.Id.activity_universe_seeonlinepaymentsview, _onlinePaymentsTemplateFragment);
        }

        private void AddBlogFragment()
        {
            // The footer image name from the product style is handed to the blog fragment before
            // it is attached.
            _blogTemplateFragment.BackgroundImageName = ViewModel.Style.FooterImage;

            FragmentContainerView           blogFragmentContainer = FindViewById<FragmentContainerView>(Resource.Id.activity_universe_productview);

            if (blogFragmentContainer == null)
            {
                throw new Exception("blog paymeent container not found");
            }

            blogFragmentContainer.Visibility = ViewStates.Visible;

            AddFragment (Resource.Id.activity_universe_productview, _blogTemplateFragment);
        }

        /// <summary>
        /// Only the fragment adds in the switch depend on the product code. A code not listed, like
        /// gift card and wellness, adds none in the switch. The blog fragment and the styling after
        /// the switch apply to every product.
        /// </summary>
        private void AdaptUIToUniverse()
        {
            _balanceInfosModel                              = new BalanceInfosModel();
            _balanceInfosModel.BalanceAmountText            = ViewModel.Balance.RemainingAmount;
            _balanceInfosModel.BalanceValidityText          = ViewModel.Balance.BalanceValidityText;

            switch (ViewModel.ProductCode)
            {
                // TCE: eShop, category filter, around me, online payments.
                case WalletProductCode.TCE:
                    AddEshopFragment                ();
                    AddUniverseCategoryFilterFragment();
                    AddAroundMeFragment             ();
                    AddOnlinePaymentsFragment       ();
                    break;
                case WalletProductCode.ECE:
                    AddEcoShopFragment              ();
                    AddUniverseCategoryFilterFragment();
                    AddAroundMeFragment             ();
                    AddOnlinePaymentsFragment       ();
                    break;
                case WalletProductCode.TRE:
                    AddAroundMeFragment             ();
                    AddOnlinePaymentsFragment       ();
                    break;
                // SCE uses its own filter and adds reference fitness, but has no universe category
                // filter.
                case WalletProductCode.SCE:
                    AddEshopFragment                ();
                    AddSceFilterFragment            ();
                    AddAroundMeFragment             ();
                    AddReferenceFitnessFragment     ();
                    AddOnlinePaymentsFragment       ();
                    break;
                // Lunch vouchers get the filter and around me, but no online payments section.
                case WalletProductCode.WalletVeltalixLunchVouchers:
                    AddUniverseCategoryFilterFragment();
                    AddAroundMeFragment             ();
                    break;
                case WalletProductCode.WalletVeltalixGiftCard:
                    break;
                case WalletProductCode.WalletVeltalixWellness:
                    break;
            }

            // Added for every product, even when the RSS URL is blank. In that case its container
            // is hidden again at the end of this method.
            AddBlogFragment                         ();

            // The style color is converted to a packed ARGB int, the form SetCardBackgroundColor
            // takes.
            _balanceCardView.SetCardBackgroundColor(ViewModel.Style.ProductColor.ToArgb());
            // The style holds image names, and these are turned into drawable resource ids through
            // UIHelper before being set.
            _universeHeaderImageView.SetImageResource       (UIHelper.GetDrawableIdByName (this, ViewModel.Style.HeaderImage));
            _productLogo.SetImageResource                   (UIHelper.GetDrawableIdByName (this, ViewModel.Style.HeaderLogo));

            // This check must come after the Add calls, because AddOnlinePaymentsFragment makes
            // the same container visible. With a blank webshop URI, the fragment stays attached
            // but hidden.
            if (string.IsNullOrWhiteSpace (ViewModel.OnlinePaymentsWebshopUri))
            {
                FindViewById<ViewGroup> (Resource.Id.activity_universe_seeonlinepaymentsview).Visibility = ViewStates.Gone;
            }

            // The same ordering applies here: AddBlogFragment has already shown this container,
            // and a blank RSS URL hides it again.
            if (string.IsNullOrWhiteSpace (ViewModel.RssBlogUrl))
            {
                FindViewById<ViewGroup>(Resource.Id.activity_universe_productview).Visibility = ViewStates.Gone;
            }
        }

        #endregion
    }
}
