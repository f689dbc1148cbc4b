/*
 * Builds the universe page for the wallet's current product. LoadDataAsync captures the product
 * from the wallet manager and passes through the base load. It then sets the remote-config
 * visibility flags and derives balance, page style and the product's outlet categories before
 * starting the partner, webshop and RSS loads. GetBlogUrl, GetPartnerItemsCore and
 * WebshopToViewModel override base hooks and read the product field, so that field must be
 * assigned first. CategoryJsonContent has to be set before LoadDataAsync for categories to appear.
 * Commands navigate to category, filter and partner pages and log analytics events that depend on
 * the product code.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Helpers;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories.Partners;
using static Veltalix.Mobile.TalviDor.Services.ExpiringInstances;
using static Veltalix.Mobile.TalviDor.Services.Instances;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Category;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Partner;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages
{
    public class UniverseViewModel : HomeAndUniverseViewModelBase
    {
        #region fields

        private readonly IAnalyticsService analyticsService;

        /// <summary>
        /// Raw category JSON, parsed by LoadCategoriesFromJSON; blank content leaves Categories
        /// unchanged.
        /// </summary>
        private string categoryJsonContent;
        #endregion fields

        #region ctor

        public UniverseViewModel(
            IDeviceInformations deviceInfoService,
            IAuthenticationService authenticationService,
            ILocationService locationService,
            ILogoutService logoutService,
            IWalletManager walletManager,
            IUniverseManager universeManager,
            PartnersRepository partnersRepository,
            ReferentialRepository referentialRepository,
            CacheRepository cacheRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService
            ) :
            base(locationService, logoutService, universeManager, walletManager, cacheRepository, partnersRepository, referentialRepository, errorHandler, analyticsService)
        {
            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));

            this.DeviceInfoService = deviceInfoService ?? throw new ArgumentNullException(nameof(deviceInfoService));

            this.AuthenticationService = authenticationService ?? throw new ArgumentNullException(nameof(authenticationService));
        }

        #endregion

        #region properties

        public event EventHandler<string> OnIOSVersionBelow11Detected;

        public IDeviceInformations DeviceInfoService { get; }

        public IAuthenticationService AuthenticationService { get; }

        /// <summary>
        /// Assigned in LoadDataAsync. The overrides, the loaders and CanShowReferenceFitness all
        /// read it without a null check.
        /// </summary>
        private WalletProduct product;

        public WalletProductCode ProductCode { get; private set; }

        public BalanceModel Balance { get; private set; }

        /// <summary>
        /// Kept as one list instance that is cleared and refilled in place, with a property change
        /// raised afterwards.
        /// </summary>
        public List<CategoriesFilterItemViewModel> Categories { get; } = new List<CategoriesFilterItemViewModel>();

        private bool isVeltalixFitVisible;
        public bool IsVeltalixFitVisible
        {
            get { return isVeltalixFitVisible; }
            private set
            {
                isVeltalixFitVisible = value;
                RaisePropertyChanged(nameof(IsVeltalixFitVisible));
            }
        }
        private bool _isVeltalixEshopVisible;

        public bool IsVeltalixEshopVisible
        {
            get { return _isVeltalixEshopVisible; }
            private set
            {
                _isVeltalixEshopVisible = value;
                RaisePropertyChanged(nameof(IsVeltalixEshopVisible));
            }
        }
        private bool _isVeltalixEcoShopVisible;
        public bool IsVeltalixEcoShopVisible
        {
            get { return _isVeltalixEcoShopVisible; }
            private set
            {
                _isVeltalixEcoShopVisible = value;
                RaisePropertyChanged(nameof(IsVeltalixEcoShopVisible));
            }
        }
        public string CategoryJsonContent
        {
            get => categoryJsonContent;
            set => Set(ref categoryJsonContent, value);
        }

        public override bool LoadPositionOnStart => true;
        #endregion properties

        #region commands

        /// <summary>
        /// Each of these getters builds a new command instance on every access.
        /// </summary>
        public SyncCommand SeeMoreOutletCommand => new SyncCommand(SeeMoreOutlet);

        public SyncCommand<FilterOutletsParameter> OpenMapCommand => new SyncCommand<FilterOutletsParameter>(OpenMap);

        public SyncCommand<FilterOutletsParameter> ShowCategoryDetailCommand => new SyncCommand<FilterOutletsParameter>((e) =>
        {
            Navigate<CategoryContentIntermediateViewModel, FilterOutletsParameter>(e);
        });

        public SyncCommand<FilterOutletsParameter> ShowFilterFragmentOnCategoryClickCommand => new SyncCommand<FilterOutletsParameter>(ShowFilterFragmentOnCategoryClick);

        /// <summary>
        /// CanShowReferenceFitness limits this command to the SCE product.
        /// </summary>
        public AsyncCommand ShowReferenceFitnessCommand => new AsyncCommand(ShowReferenceFitnessSafeAsync, CanShowReferenceFitness);

        #endregion commands

        protected override async Task<string> GetBlogUrl()
        {
            // Picks the RSS feed for the product. CveWeb and EceWeb both use the CVE feed, and any
            // other code falls back to the first-page feed.
            switch (product.Code)
            {
                case WalletProductCode.ECE: return InAppConfig.EceRss;
                case WalletProductCode.SCE: return InAppConfig.SceRss;
                case WalletProductCode.TCE: return InAppConfig.TceRss;
                case WalletProductCode.TRE: return InAppConfig.TreRss;
                case WalletProductCode.CVE: return InAppConfig.CveRss;
                case WalletProductCode.CveWeb: return InAppConfig.CveRss;
                case WalletProductCode.EceWeb: return InAppConfig.CveRss;
                default: return InAppConfig.FirstPageRss;
            }
        }
        #region Methods

        protected override async Task<List<AroundMeItemViewModel>> GetPartnerItemsCore()
        {
            // Returns an empty list when there is no known location or location is not active. A
            // partner response that has an error or no data returns null instead.
            if (CurrentUserLocation == null)
                return new List<AroundMeItemViewModel>();

            if (LocationState != LocationState.Active || CurrentUserLocation == null)
                return new List<AroundMeItemViewModel>();
            var partnersResponse = await partnersRepository.GetUniversePartners(ProductCode, CurrentUserLocation);

            if (!partnersResponse.HasError && partnersResponse.Data != null)
            {
                var aroundMeItemViews = new List<AroundMeItemViewModel>();
                // Each partner gets its own item view model, tied to the current product code.
                for (int i = 0, count = partnersResponse.Data.Count; i < count; i++)
                {
                    var aroundMeItemViewModel = new AroundMeItemViewModel(partnersResponse.Data.ElementAt(i), walletManager, NavigationService, product.Code);
                    aroundMeItemViews.Add(aroundMeItemViewModel);
                }
                return aroundMeItemViews;
            }
            return null;
        }

        protected override List<OnlinePaymentsItemViewModel> WebshopToViewModel(IEnumerable<Webshop> webshops, string localization)
        {
            var result = new List<OnlinePaymentsItemViewModel>();
            foreach (var shop in webshops)
            {
                // Keeps only webshops whose Products list contains the product code as a string.
                // Localization "nl-BE" selects the Dutch site, name and picture; any other value
                // selects the French ones.
                if (shop.Products.Contains(product.Code.ToString()))
                {
                    result.Add(localization == "nl-BE" ? new OnlinePaymentsItemViewModel(walletManager, shop.Websites.Nl, shop.Name.Nl, shop.Picture.Nl) : new OnlinePaymentsItemViewModel(walletManager, shop.Websites.Fr, shop.Name.Fr, shop.Picture.Fr));
                }
            }
            return result;
        }
        protected override async Task LoadDataAsync()
        {
            // The page-view event reads the wallet's current product directly, because the product
            // field is only assigned on the next line.
            analyticsService.TrackEvent(AnalyticsStrings.PageViewHome(walletManager.CurrentProduct.Code.ToString()));

            // Assigned before the base load, so any of this class's overrides that the base load
            // calls see the current product.
            product = walletManager.CurrentProduct;

            await base.LoadDataAsync();

            // Each flag is set only for its matching product; for other products it keeps its
            // previous value. The e-shop flag comes from a different remote-config key for SCE
            // than for TCE.
            if (product.Code == WalletProductCode.SCE)
            {
                IsVeltalixFitVisible = RemoteConfigInstance.IsVeltalixFitVisible;
                IsVeltalixEshopVisible = RemoteConfigInstance.IsVeltalixEshopVisibleOnSCE;
            }

            if (product.Code == WalletProductCode.TCE)
            {
                IsVeltalixEshopVisible = RemoteConfigInstance.IsVeltalixEshopVisible;
            }
            if (product.Code == WalletProductCode.ECE)
            {
                IsVeltalixEcoShopVisible = RemoteConfigInstance.IsVeltalixEcoShopVisible;
            }

            // Product data and categories are built synchronously, before the partner, webshop and
            // RSS loads start.
            LoadProductData();

            LoadCategoriesFromJSON();

            LoadPartnersAsync();

            LoadWebshopAsync();

            LoadRssBlogItemsAsync();
        }

        private void LoadProductData()
        {
            ProductCode = product.Code;

            // Amounts are held in hundredths and converted to decimal units, e.g. 1250 becomes
            // 12.50. A missing amount, or a missing first-to-expire load, gives zero.
            var remainingAmount = product.Balance.RemainingAmount.HasValue ? product.Balance.RemainingAmount.Value / (decimal)100 : decimal.Zero;
            var firstToExpireAmount = product.Balance.FirstLoadToExpire?.RemainingAmount.HasValue == true ? product.Balance.FirstLoadToExpire.RemainingAmount.Value / (decimal)100 : decimal.Zero;

            // The expiration date stays null when no load is due to expire.
            Balance = new BalanceModel(remainingAmount, firstToExpireAmount, product.Balance.FirstLoadToExpire?.ExpirationDate);
            // The main colour is looked up by ColorTint.Main in the product's colour map.
            Style = new PageStyleModel(
                product.Assets.Header,
                product.Assets.Logo,
                product.Assets.Footer,
                product.Assets.Colors[ColorTint.Main]);
        }

        private void LoadCategoriesFromJSON()
        {
            if (!string.IsNullOrWhiteSpace(CategoryJsonContent))
            {
                var categories = OutletCategories.FromJson(CategoryJsonContent);
                var categoriesList = new List<CategoriesFilterItemViewModel>();
                foreach (var cat in categories)
                {
                    // Keeps only categories whose product-group label converts to the current
                    // product code.
                    if (cat.ProductGroupLabel.ToEnum() == product.Code)
                    {
                        categoriesList.Add(new CategoriesFilterItemViewModel(cat.Ref, cat.Label, cat.Ref));
                    }
                }

                // The list is cleared only after parsing and filtering finish, so an exception
                // from OutletCategories.FromJson leaves the previous categories in place.
                Categories.Clear();
                Categories.AddRange(categoriesList);
                RaisePropertyChanged(nameof(Categories));
            }
        }
        private Task ShowReferenceFitnessSafeAsync()
        {
            return ShowReferenceFitnessAsync();
        }
        private async Task ShowReferenceFitnessAsync(CancellationToken? ct = null)
        {
            ct ??= GetCancellationToken();

            // Takes the first two characters of the stored language, defaulting to "fr-BE". For
            // example, "nl-BE" gives "nl", which then replaces {lang} in the reference URL.
            var locale = Preferences.Get(
                "language", "fr-BE")[..2];

            if (!locale.IsNullOrWhiteSpace() && locale.Length == 2)
            {
                // Opens the URL with the system-preferred browser launch mode.
                await Browser.OpenAsync(InAppConfig.ReferenceFitness.Replace("{lang}", locale), BrowserLaunchMode.SystemPreferred);
            }
        }
        #endregion Methods

        #region CommandsMethods

        private void SeeMoreOutlet()
        {
            // All four events are tracked on every call, whatever the current product, before
            // navigating to the filters page.
            analyticsService.TrackEvent(AnalyticsStrings.ClickAroundMeMoreOutlet(ProductCode.ToString()));
            analyticsService.TrackEvent(AnalyticsStrings.ClickHomeEceFilterMore);
            analyticsService.TrackEvent(AnalyticsStrings.ClickHomeTceFilterMore);
            analyticsService.TrackEvent(AnalyticsStrings.ClickHomeSceFilterMore);

            Navigate<FiltersViewModel>();
        }

        private void OpenMap(FilterOutletsParameter e)
        {
            if (walletManager.CurrentProduct.Code == WalletProductCode.TCE)
            {
                // Only the TCE product logs this click, using the first category reference, so the
                // parameter must carry at least one reference.
                analyticsService.TrackEvent(AnalyticsStrings.ClickHomeTce(e.CategoryRefs[0]));
            }
            Navigate<PartnerViewModel, FilterOutletsParameter>(e);
        }

        private void ShowFilterFragmentOnCategoryClick(FilterOutletsParameter e)
        {
            // Same navigation as OpenMap, but here the analytics event is logged only for SCE.
            if (walletManager.CurrentProduct.Code == WalletProductCode.SCE)
            {
                analyticsService.TrackEvent(AnalyticsStrings.ClickHomeSce(e.CategoryRefs[0]));
            }
            Navigate<PartnerViewModel, FilterOutletsParameter>(e);
        }

        #endregion CommandsMethods

        #region Validate Command

        /// <summary>
        /// Reads the product field, so this check relies on LoadDataAsync having already run.
        /// </summary>
        private bool CanShowReferenceFitness() => product.Code == WalletProductCode.SCE;
        #endregion Validate Command
    }
}
