/*
 * Shows one product category chosen on a previous page, with the products that belong to it.
 * SetNavigationData takes the category reference and name from a FilterOutletsParameter.
 * LoadDataAsync logs the page view, runs the base load, and then keeps only the products in
 * CategoryJsonContent whose category matches that reference, putting them in Categories.
 * GetLocalizationFromCategory sets the description and tips text for the reference.
 * ShowFiltersClickCommand opens the filters page with the current reference. SetNavigationData
 * must run before loading, because every later step reads CategoryRef.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO.Product;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Category
{
    public class CategoryContentIntermediateViewModel : SoldeViewModelBase
    {
        /// <summary>
        /// Hands every service to the base class and keeps the analytics service, which is used for
        /// the page-view and filter-click events.
        /// </summary>
        public CategoryContentIntermediateViewModel(ILogoutService logoutService, IUniverseManager universeManager,
                                                    IWalletManager walletManager,
                                                    ReferentialRepository referentialRepository,
                                                    CacheRepository cacheRepository, IErrorHandler errorHandler,
                                                    IAnalyticsService analyticsService)
            : base(logoutService, universeManager, walletManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// The same list instance is cleared and refilled, never replaced. It is a plain List, so
        /// the view only learns of new contents through the explicit Categories change notification
        /// raised in GetProductsCategoryFromJSON.
        /// </summary>
        public List<CategoryContentProductItemViewModel> Categories { get; } = new List<CategoryContentProductItemViewModel>();

        public string CategoryRef
        {
            get => _categoryRef;
            set => Set(ref _categoryRef, value);
        }

        public string CategoryTitle
        {
            get => _categoryTitle;
            set => Set(ref _categoryTitle, value);
        }

        public string CategoryText
        {
            get => _categoryText;
            set => Set(ref _categoryText, value);
        }

        public string TipsText
        {
            get => _tipsText;
            set => Set(ref _tipsText, value);
        }

        /// <summary>
        /// Holds the raw JSON that GetProductsCategoryFromJSON parses. The setter raises a change
        /// notification on every assignment without comparing the old and new values.
        /// </summary>
        public string CategoryJsonContent
        {
            get { return _categoryJsonContent; }
            set
            {
                _categoryJsonContent = value;
                RaisePropertyChanged("CategoryJsonContent");
            }
        }
        

        private readonly IAnalyticsService _analyticsService;
        private AsyncCommand _getLocalizationFromCategory;
        /// <summary>
        /// The backing fields start as empty strings, not null, so reading the properties before
        /// navigation data arrives gives empty text.
        /// </summary>
        private string _categoryRef = string.Empty;
        private string _categoryTitle = string.Empty;
        private string _categoryText = string.Empty;
        private string _tipsText = string.Empty;
        private string _categoryJsonContent = string.Empty;
        

        /// <summary>
        /// Built once and cached, so the command object and its CanGetLocalizationFromCategory
        /// predicate stay the same for the life of the view model.
        /// </summary>
        public AsyncCommand GetLocalizationFromCategory
            => _getLocalizationFromCategory ?? (_getLocalizationFromCategory =
                   new AsyncCommand(SafeExecuteGetLocalizationFromCategoryAsync, CanGetLocalizationFromCategory));

        public SyncCommand ShowFiltersClickCommand => new SyncCommand(ShowFiltersClick);

        /// <summary>
        /// The direct cast throws if the parameter is another type, and a null parameter fails when
        /// CategoryRefs is read. If CategoryRefs is empty, the reference and title keep their
        /// earlier values. If CategoryNames is null, the title becomes null.
        /// </summary>
        public override void SetNavigationData(object parameter)
        {
            var filterOutletParemeter = (FilterOutletsParameter) parameter;

            if (filterOutletParemeter.CategoryRefs.Any())
            {
                CategoryRef = filterOutletParemeter.CategoryRefs.FirstOrDefault(); // Just first, whatever the case
                // Names are matched to references by position, so the first name becomes the title
                // of the first reference.
                CategoryTitle = filterOutletParemeter.CategoryNames?.FirstOrDefault();
            }
        }

        /// <summary>
        /// The page view is tracked with the CategoryRef from SetNavigationData. The loading flag
        /// is cleared before the JSON is parsed, and the parsing runs synchronously.
        /// </summary>
        protected override async Task LoadDataAsync()
        {
            _analyticsService.TrackEvent(AnalyticsStrings.PageViewDetailsEce(CategoryRef));

            await base.LoadDataAsync();

            IsLoading = false;

            GetProductsCategoryFromJSON();
        }

        /// <summary>
        /// Reads the backing field, so the command stays disabled until a non-empty reference has
        /// been set.
        /// </summary>
        private bool CanGetLocalizationFromCategory()
        {
            return !_categoryRef.IsNullOrEmpty();
        }

        private Task SafeExecuteGetLocalizationFromCategoryAsync()
        {
            return SafeExecute(GetLocalizationFromCategoryAsync);
        }

        /// <summary>
        /// Exact, case-sensitive match on the reference. An unknown or null reference falls to the
        /// default branch, which clears both texts. The method finishes synchronously, and the
        /// awaited completed task only meets the async signature.
        /// </summary>
        private async Task GetLocalizationFromCategoryAsync()
        {
            switch (CategoryRef)
            {
                case "CAT.BE.ECE.SEA.001":
                    CategoryText = Strings.CAT_BE_ECE_SEA_001_Description_text;
                    TipsText = Strings.CAT_BE_ECE_SEA_001_Tips_Text;
                    break;
                case "CAT.BE.ECE.SEA.002":
                    CategoryText = Strings.CAT_BE_ECE_SEA_002_Description_text;
                    TipsText = Strings.CAT_BE_ECE_SEA_002_Tips_Text;
                    break;
                case "CAT.BE.ECE.SEA.003":
                    CategoryText = Strings.CAT_BE_ECE_SEA_003_Description_text;
                    TipsText = Strings.CAT_BE_ECE_SEA_003_Tips_Text;
                    break;
                case "CAT.BE.ECE.SEA.004":
                    CategoryText = Strings.CAT_BE_ECE_SEA_004_Description_text;
                    TipsText = Strings.CAT_BE_ECE_SEA_004_Tips_Text;
                    break;
                default:
                    CategoryText = string.Empty;
                    TipsText = string.Empty;
                    break;
            }

            RaisePropertyChanged("CategoryText");
            RaisePropertyChanged("TipsText");
            await Task.CompletedTask;
        }

        /// <summary>
        /// Does nothing when either the JSON or the reference is blank, and Categories keeps its
        /// current items. Otherwise each parsed product whose Category equals CategoryRef (plain
        /// string equality) becomes an item, in parse order. For example, five products with two
        /// matching give two items.
        /// </summary>
        private void GetProductsCategoryFromJSON()
        {
            if (!CategoryJsonContent.IsNullOrWhiteSpace() && !CategoryRef.IsNullOrWhiteSpace())
            {
                var products = UniverseProducts.FromJson(CategoryJsonContent);
                var productsByCategory = new List<CategoryContentProductItemViewModel>();

                foreach (var item in products)
                {
                    if (item.Category == CategoryRef)
                    {
                        productsByCategory.Add(new CategoryContentProductItemViewModel(
                            item.Title, item.Icon));
                    }
                }

                // The list is cleared only after parsing and filtering succeed, so an exception
                // from FromJson leaves the old items in place.
                Categories.Clear();
                Categories.AddRange(productsByCategory);

                RaisePropertyChanged("Categories");
                RaisePropertyChanged("CategoryRef");
                RaisePropertyChanged("CategoryTitle");
            }
        }

        /// <summary>
        /// The click is tracked before navigating. The filters page receives a list holding only
        /// the current reference.
        /// </summary>
        private void ShowFiltersClick()
        {
            _analyticsService.TrackEvent(AnalyticsStrings.ClickDetailsEce(CategoryRef));

            Navigate<FiltersViewModel, FilterOutletsParameter>(new FilterOutletsParameter
            {
                CategoryRefs = new List<string> { CategoryRef }
            });
        }
    }
}
