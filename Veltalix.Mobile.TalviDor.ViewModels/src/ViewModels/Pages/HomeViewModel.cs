/*
 * Drives the home page. A load logs analytics, releases the wallet's product, runs in-app
 * onboarding and the base load, then rebuilds the page content and may open the rating page.
 * Content loads only when secure storage holds a username. In that case it builds product cards
 * from the wallet in a fixed order, then sets the TCE and card-activation flags. It then starts
 * the blog, webshop and partner loads without awaiting them. The overrides feed the base class the
 * first-page blog feed, the partners near the user and the webshops that match the user's product
 * cards. Refresh runs the same content load again.
 */
using System;
using Veltalix.Mobile.TalviDor.Localization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Models;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Models.Helpers;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories.Partners;
using static Veltalix.Mobile.TalviDor.Services.Instances;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.Helpers;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Rating;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages
{
    public class HomeViewModel : HomeAndUniverseViewModelBase
    {
        private readonly IRatingService ratingService;

        private readonly IAnalyticsService analyticsService;

        #region Private Properties

        /// <summary>
        /// Rebuilt in place by LoadUserProducts rather than replaced, so the change notification
        /// for it has to be raised by hand.
        /// </summary>
        public List<ProductCardViewModel> Products { get; } = new List<ProductCardViewModel>();

        private bool userHasACardToActivate;
        private BalanceState _productsBalanceState;
        private bool _hasUniverseTCE;

        private ReverseCommand<List<AroundMeItemViewModel>> _partnersPageLoadedReverseCommand;
        private ReverseCommand<ScreenName> _showInterstitialReverseCommand;
        private AsyncCommand _loadPartnersCommand;
        #endregion

        #region Lifecycle

        public HomeViewModel(ILocationService locationService,
                             ILogoutService logoutService,
                             IRatingService ratingService,
                             IWalletManager walletManager,
                             IUniverseManager universeManager,
                             PartnersRepository partnersRepository,
                             ReferentialRepository referentialRepository,
                             CacheRepository cacheRepository,
                             IErrorHandler errorHandler,
                             IAnalyticsService analyticsService) : base(locationService, logoutService, universeManager, walletManager, cacheRepository, partnersRepository, referentialRepository, errorHandler, analyticsService)
        {
            this.analyticsService = analyticsService;
            this.ratingService = ratingService;
        }

       
        #endregion

        #region Public Properties

        public bool UserHasACardToActivate
        {
            get { return userHasACardToActivate; }
            set { Set(ref userHasACardToActivate, value); }
        }


        public BalanceState ProductsBalanceState
        {
            get { return _productsBalanceState; }
            // Copied from walletManager after each product rebuild.
            private set { Set(ref _productsBalanceState, value); }
        }

        public bool IsLastPartnersPage { get; private set; }

        public bool HasUniverseTCE
        {
            get { return _hasUniverseTCE; }
            set { Set(ref _hasUniverseTCE, value); }
        }
        #endregion

        #region Commands
        /// <summary>
        /// This command and the next three getters build a new command on every read; the reverse
        /// commands and the partner paging command are cached instead.
        /// </summary>
        public SyncCommand OpenCardManagementCommand
        {
            get { return new SyncCommand(() => { Navigate<CardsListManagerViewModel, string>(CardManagementStartPoint.Home.ToString()); }); }
        }
        
        public SyncCommand OpenRating
        {
            get { return new SyncCommand(() => { Navigate<InterstitialFragmentContainerViewModel, string>("RatingMain"); }); }
        }

        public SyncCommand<WalletProductCode> OpenUniverseCommand
        {
            get { return new SyncCommand<WalletProductCode>(OpenUniverse); }
        }

        public override bool LoadPositionOnStart
        {
            get
            {
                return true;
            }
        }

        public AsyncCommand<RefreshMode> RefreshAsyncCommand
        {
            // Cannot run while IsLoading is true, so a refresh is refused during a content load.
            get { return new AsyncCommand<RefreshMode>(x => RefreshSafeAsync(x), x => !IsLoading); }
        }

        public ReverseCommand<List<AroundMeItemViewModel>> PartnersPageLoadedReverseCommand
        {
            get { return _partnersPageLoadedReverseCommand ?? (_partnersPageLoadedReverseCommand = new ReverseCommand<List<AroundMeItemViewModel>>()); }
        }

        public ReverseCommand<ScreenName> ShowInterstitialReverseCommand
        {
            get { return _showInterstitialReverseCommand ?? (_showInterstitialReverseCommand = new ReverseCommand<ScreenName>()); }
        }

        public AsyncCommand LoadNextPartnersAsyncCommand
        {
            // Cached; cannot run once IsLastPartnersPage is true.
            get { return _loadPartnersCommand ?? (_loadPartnersCommand = new AsyncCommand(LoadNextPartnerSafeAsync, () => !IsLastPartnersPage)); }
        }


        #endregion

        #region Actions

        #region Override

        protected override async Task<string> GetBlogUrl()
        {
            // Home always uses the fixed first-page RSS feed.
            return InAppConfig.FirstPageRss;
        }

        protected override async Task<List<AroundMeItemViewModel>> GetPartnerItemsCore()
        {
            // Returns an empty list when there are no product cards, or when location is not
            // active or the user's position is unknown. It returns null when the wallet supports
            // no product refs. Otherwise it builds one item for each outlet that accepts a
            // supported product.
            if (Products == null || !Products.Any())
            {
                return new List<AroundMeItemViewModel>();
            }
            if (LocationState != Models.Enums.LocationState.Active ||
                CurrentUserLocation == null)
            {
                return new List<AroundMeItemViewModel>();
            }

            if (walletManager.SupportedProductRefs.Count == 0)
            {
                return null;
            }
            List<AroundMeItemViewModel> aroundMeItemViewModels = new List<AroundMeItemViewModel>();
            ResponseContainer<ICollection<OutletBE>> outlettListResponse =
                await
                    partnersRepository.GetHomePartners(walletManager.SupportedProductRefs, CurrentUserLocation);

            if (!outlettListResponse.HasError && outlettListResponse.Data != null)
            {
                int count = outlettListResponse.Data.Count;
                for (int i = 0; i < count; i++)
                {
                    OutletBE currentOutlet = outlettListResponse.Data.ElementAt(i);
                    if (currentOutlet.SupportedProducts.Count() > 0)
                    {
                        // The first product in the outlet's own order that the wallet supports
                        // decides the product type given to the item; outlets with no such product
                        // are skipped.
                        OutletProduct supportedProduct = currentOutlet.SupportedProducts.FirstOrDefault(p => walletManager.SupportedProductRefs.Contains(p.ProductRef));

                        if (supportedProduct != null && supportedProduct.ProductRef != null)
                        {
                            aroundMeItemViewModels.Add(new AroundMeItemViewModel(currentOutlet, walletManager, NavigationService, ProductHelper.ToEnum(supportedProduct.ProductRef)));
                        }
                    }
                }
            }
            return aroundMeItemViewModels;
        }

        protected override List<OnlinePaymentsItemViewModel> WebshopToViewModel(IEnumerable<Webshop> webshops, string localization)
        {
            List<OnlinePaymentsItemViewModel> onlinePaymentsItemViewModel = new List<OnlinePaymentsItemViewModel>();
            if (Products != null)
            {
                foreach (Webshop webshop in webshops)
                {
                    // Keeps a webshop when any of its product refs matches a product card. For
                    // example, webshop products {A, B} with cards {B} keeps it, and cards {C}
                    // drops it.
                    if (webshop.Products.Any(s => Products.Any(c => c.ProductRef == s)))
                    {
                        // Exactly "nl-BE" picks the Dutch site, name and picture; any other
                        // localization picks the French ones.
                        onlinePaymentsItemViewModel.Add(localization == "nl-BE"
                        ? new OnlinePaymentsItemViewModel(walletManager, webshop.Websites.Nl, webshop.Name.Nl, webshop.Picture.Nl)
                        : new OnlinePaymentsItemViewModel(walletManager, webshop.Websites.Fr, webshop.Name.Fr, webshop.Picture.Fr));
                    }
                }
            }

            return onlinePaymentsItemViewModel;
        }

        private bool isFirstLoad = true;

        /// <summary>
        /// Base loading finishes before the page's own content loads, and the rating check runs
        /// only after both.
        /// </summary>
        protected override async Task LoadDataAsync()
        {
            analyticsService.TrackEvent(AnalyticsStrings.PageViewHomeMw);
            walletManager.ReleaseProduct();

            await OnBoardingHelper.RequestInAppOnBoardingAsync();
            await base.LoadDataAsync();

            await LoadDataCoreAsync();

            if (ratingService.ShouldAskForRating())
            {
                Navigate<RatingViewModel>();
            }
        }

        private Task RefreshSafeAsync(RefreshMode mode)
        {
            // The mode is passed on to RefreshAsync.
            return SafeExecute(() => RefreshAsync(mode));
        }


        private async Task RefreshAsync(RefreshMode mode = RefreshMode.BalanceAndPartners)
        {
            // Hands the reload to FireAndForgetSafeAsync with ErrorHandler and does not await it
            // itself.
            TaskUtilities.FireAndForgetSafeAsync(LoadDataCoreAsync(), ErrorHandler);
        }

        private async Task LoadDataCoreAsync()
        {
            // Set first so the refresh command is disabled while this load runs.
            IsLoading = true;

            isFirstLoad = false;


            // Without a non-empty "Username" in secure storage, none of the content loads; only
            // IsLoading is reset below.
            if (!(await _secureStorage.GetAsync("Username")).IsNullOrEmpty())
            {
                // Called without await, like the webshop and partner loads below, so these loads
                // may still be running after IsLoading turns false.
                LoadRssBlogItemsAsync();
                IsOnlinePaymentsLoading = true;
                IsAroundMeLoading = true;

                // Awaited before the rest, because the TCE flag, the webshop filter and the
                // partner filter all read the wallet products or the Products list.
                await LoadUserProducts();

                HasUniverseTCE = walletManager.Products.ContainsKey(WalletProductCode.TCE);

                LoadCardStatusAsync();
                LoadWebshopAsync();
                LoadPartnersAsync(false);

                IsLoading = false;
            }

            // Covers the path without a username, so IsLoading is not left true.
            if (IsLoading)
            {
                IsLoading = false;
            }
        }


        /// <summary>
        /// Rebuilds Products from the wallet and tells the view, with the wallet's balance state.
        /// </summary>
        private async Task LoadUserProducts()
        {
            // Cleared first so repeated loads and refreshes do not add duplicate cards.
            Products.Clear();
            // Sort products in following order
            var productOrder = new[] { WalletProductCode.SCE,
                                   WalletProductCode.TRE,
                                   WalletProductCode.TCE,
                                   WalletProductCode.ECE,
                                   WalletProductCode.SENIOR,
                                   WalletProductCode.TCE,
                                   WalletProductCode.COUPONS};

            if (walletManager.Products != null && walletManager.Products.Count > 0)
            {
                // The order follows the array above. A code missing from the array gets index -1
                // and sorts before all listed ones, and OrderBy keeps ties in their original
                // order. Example: {TCE, TRE} shows TRE (index 1) before TCE (index 2).
                var sortedProducts = walletManager.Products
                    .OrderBy(item => Array.IndexOf(productOrder, item.Key));

                foreach (var product in sortedProducts)
                {
                    // Each card is awaited in turn, so Products keeps the sorted order.
                    ProductCardViewModel productCardViewModel = await ProductCardViewModel.FromProductTypeCode(product.Key, walletManager);
                    // Support comes from the wallet and has no effect on the card's position.
                    productCardViewModel.IsSupported = walletManager.IsProductSupported(product.Key);
                    Products.Add(productCardViewModel);
                }
            }

            // Set even when the wallet has no products, so the balance state always follows the
            // wallet after a rebuild.
            ProductsBalanceState = walletManager.ProductsBalanceState;
            // Clear and Add on a List raise no notification, so the view learns of the new cards
            // only here.
            RaisePropertyChanged(nameof(Products));
        }


        private void LoadCardStatusAsync()
        {
            UserHasACardToActivate = walletManager.UserHasACardToActivate;
        }

        private void OpenUniverse(WalletProductCode code)
        {
            // The product is stored in walletManager before navigation starts.
            walletManager.SelectProduct(code);
            Navigate<UniverseViewModel>();
        }

        /// <summary>
        /// Resolved from SimpleIoc on each access rather than injected through the constructor.
        /// </summary>
        private ISecureStorage _secureStorage => SimpleIoc.Default.GetInstance<ISecureStorage>();

        #endregion

        #region Partners

        private Task LoadNextPartnerSafeAsync()
        {
            // Passes true, where the first partner load in LoadDataCoreAsync passes false.
            return LoadPartnersAsync(true);
        }

        #endregion

        #endregion
    }
}
