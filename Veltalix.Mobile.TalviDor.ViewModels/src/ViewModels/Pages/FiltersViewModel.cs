/*
 * Drives an outlet filter page. It requests a language-specific categories file through a reverse
 * command, builds selectable categories for the current product once the content arrives through
 * SetCategoriesFileContentCommand, and rebuilds sub-categories whenever a category is tapped. The
 * map search packs the ticked sub-category codes, or the category code when none is ticked, with
 * the typed merchant name into a FilterOutletsParameter. Outlet-type and speciality selections
 * arrive through a FilterLoadMessage and are pushed into the partner manager's Categories and
 * Cuisines lists on validation. While the universe is TicketRestaurant those lists are also saved,
 * so a universe change can restore them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Localization.Helpers;
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Helpers;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Partners;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.Messages;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Filter;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Partner;
using Veltalix.Mobile.Tracking;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages
{
    public class FiltersViewModel : SoldeViewModelBase
    {
        #region Members

        /// <summary>
        /// Format pattern for the categories file name; GetCategoriesFileName fills {0} with the
        /// upper-cased language code.
        /// </summary>
        private const string FiltersFileName = "CAT_{0}_Correction_CODE.json";
        private readonly IWalletManager walletManager;
        private readonly IPartnerManager _partnerManager;
        private readonly IUniverseManager _universeManager;
        private readonly ITrackingService _trackingService;
        private readonly IAnalyticsService analyticsService;
        /// <summary>
        /// Backing field of SelectionCounter. A category tap sets it to 1 or 0, and each
        /// sub-category tap then moves it up or down by one.
        /// </summary>
        private int _selectionCounter;
        private ReverseCommand<ScreenName> _screenReverseCommand;
        private SyncCommand _validateFiltersCommand;
        private SyncCommand _clearFiltersCommand;
        private SyncCommand _indexCategoryCommand;
        private SyncCommand _resetFiltersCommand;
        private SyncCommand _loadSubCategoriesCommand;
        private ReverseCommand<int> _indexCategoryReverseCommand;
        /// <summary>
        /// Category ref taken from the navigation parameter. GetCategoriesFromJson reads it, then
        /// sets it back to null.
        /// </summary>
        private string _categoryRef;

        #endregion

        #region Constructors

        public FiltersViewModel(ILogoutService logoutService, ITrackingService trackingService, IWalletManager walletManager, IPartnerManager partnerManager, IUniverseManager universeManager, ReferentialRepository referentialRepository, CacheRepository cacheRepository, IErrorHandler errorHandler, IAnalyticsService analyticsService)
            : base(logoutService, universeManager, walletManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            this.walletManager = walletManager;
            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));

            _partnerManager = partnerManager ?? throw new ArgumentNullException(nameof(partnerManager));
            _universeManager = universeManager ?? throw new ArgumentNullException(nameof(universeManager));
            _trackingService = trackingService;

            // Universe changes and filter loads are registered on two messenger references, both
            // with this instance as recipient.
            MessengerInstance.Register<GalaSoft.MvvmLight.Messaging.GenericMessage<UniverseType>>(this, OnUniverseChange);

            Messenger.Default.Register<FilterLoadMessage>(this, InitializeFilter);

            GetCategoriesFileContentReverseCommand = new ReverseCommand<string>();
            SetCategoriesFileContentCommand = new SyncCommand<string>(ExecuteSetCategoriesFileContent);
            SelectOutletCategoryCommand = new SyncCommand<SelectableCategoryFilterItemViewModel>(ExecuteSelectOutletCategory);
            SelectSubCategoryCommand = new SyncCommand<SelectableSubCategoryFilterItemViewModel>(ExecuteSelectSubCategory);
            SetOutletFilterQueryCommand = new SyncCommand<string>(ExecuteSetOutletFilterQuery);
            NavigationBackCommand = new SyncCommand(ExecuteNavigationBack);
            NavigationBackReverseCommand = new ReverseCommand();
            NavigateToMapCommand = new SyncCommand(ExecuteNavigateToMap);
            NavigateToMapReverseCommand = new ReverseCommand<FilterOutletsParameter>();
        }

        #endregion

        #region Lists Views

        public List<SelectableCategoryFilterItemViewModel> Categories { get; } = new List<SelectableCategoryFilterItemViewModel>();

        /// <summary>
        /// LoadSubCategories refills this list in place each time the chosen category changes.
        /// </summary>
        public List<SelectableSubCategoryFilterItemViewModel> SubCategories { get; set; } = new List<SelectableSubCategoryFilterItemViewModel>();

        public List<FilterOutletTypeItemViewModel> OutletTypes { get; } = new List<FilterOutletTypeItemViewModel>();

        public List<FilterSpecialityItemViewModel> SpecialityTypes { get; } = new List<FilterSpecialityItemViewModel>();

        /// <summary>
        /// Filled only by ExecuteValidateFilters in the TicketRestaurant universe; OnUniverseChange
        /// refills the visible lists from them.
        /// </summary>
        private List<FilterOutletTypeItemViewModel> _outletTypesTRSave { get; } = new List<FilterOutletTypeItemViewModel>();

        private List<FilterSpecialityItemViewModel> _specialityTypesSave { get; } = new List<FilterSpecialityItemViewModel>();

        #endregion

        #region Public properties

        public SelectableCategoryFilterItemViewModel SelectedCategory { get; set; }


        public int CategoriesCounter { get; set; }

        public int SubCategoriesCounter { get; set; }

        public ReverseCommand<string> GetCategoriesFileContentReverseCommand { get; }

        public SyncCommand<string> SetCategoriesFileContentCommand { get; }

        public SyncCommand<SelectableCategoryFilterItemViewModel> SelectOutletCategoryCommand { get; }

        public SyncCommand<SelectableSubCategoryFilterItemViewModel> SelectSubCategoryCommand { get; }

        public SyncCommand<string> SetOutletFilterQueryCommand { get; }

        public SyncCommand NavigationBackCommand { get; }

        public ReverseCommand NavigationBackReverseCommand { get; }

        public SyncCommand NavigateToMapCommand { get; }

        public ReverseCommand<FilterOutletsParameter> NavigateToMapReverseCommand { get; }

        /// <summary>
        /// A new command object is built on every read of this property.
        /// </summary>
        public SyncCommand<FilterOutletsParameter> OpenPartnersCommand => new SyncCommand<FilterOutletsParameter>((p) => { Navigate<PartnerViewModel, FilterOutletsParameter>(p); });

        /// <summary>
        /// Counts outlet types and specialities only; chosen categories and sub-categories don't
        /// make this true.
        /// </summary>
        public bool HasFilter => HasOutletTypeFilter || HasSpecialityFilter;

        public bool HasSelectedFilters => SubCategories.Any(i => i.IsSelected);

        public bool HasOutletTypeFilter => OutletTypes.Any(i => i.IsSelected);

        public bool HasSpecialityFilter => SpecialityTypes.Any(i => i.IsSelected);

        public int SelectionCounter
        {
            get => _selectionCounter;
            set { Set(ref _selectionCounter, value); }
        }

        /// <summary>
        /// Example: two selected outlet types and one selected speciality give 3. Categories and
        /// sub-categories are not counted.
        /// </summary>
        public int FiltersCount => OutletTypes.Count(i => i.IsSelected) + SpecialityTypes.Count(i => i.IsSelected);

        public string OutletFilterQuery { get; private set; }

        /// <summary>
        /// These command properties create their command on first read and return that same object
        /// afterwards.
        /// </summary>
        public ReverseCommand<int> IndexCategoryReverseCommand => _indexCategoryReverseCommand ?? (_indexCategoryReverseCommand = new ReverseCommand<int>());

        public ReverseCommand<ScreenName> GotoScreenReverseCommand => _screenReverseCommand ?? (_screenReverseCommand = new ReverseCommand<ScreenName>());

        public SyncCommand ValidateFiltersCommand => _validateFiltersCommand ?? (_validateFiltersCommand = new SyncCommand(ExecuteValidateFilters));

        public SyncCommand IndexCategoryCommand
            => _indexCategoryCommand ?? (_indexCategoryCommand = new SyncCommand(GetIndexCategoryCommand));

        #endregion

        #region Public methods

        /// <summary>
        /// Outlet types and specialities are kept, so a later FilterLoadMessage takes the branch
        /// that clears and reselects them rather than loading first.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            Categories.Clear();
            SubCategories.Clear();
            OutletFilterQuery = null;
        }

        /// <summary>
        /// Keeps the first category ref handed on, to be chosen once the categories are loaded.
        /// </summary>
        public override void SetNavigationData(object parameter)
        {
            // The parameter must be a FilterOutletsParameter, or the cast throws. An empty
            // CategoryRefs list leaves the ref null, so no category is chosen on load.
            _categoryRef = ((FilterOutletsParameter)parameter).CategoryRefs.FirstOrDefault();
        }

        #endregion

        #region BaseViewModel

        protected override async Task LoadDataAsync()
        {
            // Records the page view, tagged with the current product code, before any loading
            // starts.
            analyticsService.TrackEvent(AnalyticsStrings.PageViewOutletFilter(walletManager.CurrentProduct.Code.ToString()));

            await base.LoadDataAsync();

            if (Categories != null && Categories.Count != 0)
            {
                await Task.CompletedTask;
            }

            // Starts at 0 on every load. A category chosen when the content comes back can set it
            // again.
            SelectionCounter = 0;

            var fileName = GetCategoriesFileName();

            // No content is read here. Categories are built only when
            // SetCategoriesFileContentCommand is run with the file content.
            GetCategoriesFileContentReverseCommand?.Execute(fileName);

            await Task.CompletedTask;
        }

        #endregion

        #region Actions

        /// <summary>
        /// Reads IsSelected as the item's new state: a tap that ticks adds one, and a tap that
        /// unticks takes one away. After a category tap sets 1, ticking two sub-categories gives 3.
        /// </summary>
        private void ExecuteSelectSubCategory(SelectableSubCategoryFilterItemViewModel subCategory)
        {
            SelectionCounter += subCategory.IsSelected ? 1 : -1;
            this.RaisePropertyChanged(nameof(SubCategories));
        }

        private void ExecuteNavigationBack()
        {
            NavigationBackReverseCommand.Execute();
        }

        private void ExecuteNavigateToMap()
        {
            analyticsService.TrackEvent(AnalyticsStrings.ClickOutletFilterSearchButton(walletManager.CurrentProduct.Code.ToString()));

            // With no category chosen the list stays empty, so only the merchant name filters.
            // Example: category X with nothing ticked sends [X's code], while ticking two of its
            // sub-categories sends those two codes instead.
            var subCategoryFilters = new List<string>();

            if (SelectedCategory != null)
            {
                subCategoryFilters = SubCategories.Where(i => i.IsSelected).Select(i => i.Code).ToList();
                if (subCategoryFilters.Count == 0)
                {
                    subCategoryFilters.Add(SelectedCategory.Code);
                }
            }

            var filterParameters = new FilterOutletsParameter()
            {
                MerchantName = OutletFilterQuery,
                CategoryRefs = subCategoryFilters
            };

            NavigateToMapReverseCommand.Execute(filterParameters);
        }

        private void ExecuteSetOutletFilterQuery(string query)
        {
            OutletFilterQuery = query;
        }

        /// <summary>
        /// IsSelected is read as the item's new state. Choosing resets the counter to 1 because
        /// LoadSubCategories rebuilds every sub-category unselected, which drops earlier ticks.
        /// </summary>
        private void ExecuteSelectOutletCategory(SelectableCategoryFilterItemViewModel selectedItem)
        {
            if (selectedItem.IsSelected)
            {
            SelectedCategory = selectedItem;
            SelectionCounter = 1;
            }
            else
            {
                SelectedCategory = null;
                SelectionCounter = 0;
            }
            LoadSubCategories();
           
            // The name is sent as the type_food user property on both choosing and unchoosing.
            SendTypeFood(selectedItem.Name);
        }

        private void ExecuteSetCategoriesFileContent(string fileContent)
        {
            GetCategoriesFromJson(fileContent);
        }

        private static string GetCategoriesFileName()
        {         
            // Reads the stored "language" preference, or an empty string if it is unset. If the
            // helper returns "fr", the name becomes CAT_FR_Correction_CODE.json.
            var cultureCode = CultureHelper.GetLangCodeFromCulture(Preferences.Get("language", string.Empty));
            var categoriesFileName = string.Format(FiltersFileName, cultureCode.ToUpper());
            return categoriesFileName;
        }

        #endregion

        #region Load datas

        private void InitializeFilter(FilterLoadMessage message)
        {
            // With no outlet types yet, the page loads first and selects afterwards, without
            // waiting; failures go to the ErrorHandler. Otherwise every outlet type and speciality
            // is cleared first, so the message's filters replace the selection rather than add to
            // it.
            if (!OutletTypes.Any())
                TaskUtilities.FireAndForgetSafeAsync(LoadThenSelectOutletTypesAsync(message.Filters), ErrorHandler);
            else
            {
                ClearFilters();
                SelectOutletTypes(message.Filters);
            }
        }

        private async Task LoadThenSelectOutletTypesAsync(List<FilterItemViewModelBase> filters)
        {
            await LoadDataAsync();
            // The selection is posted to the main thread once loading has finished.
            MainThread.BeginInvokeOnMainThread(() => SelectOutletTypes(filters));
        }

        private Task SelectOutletTypes(List<FilterItemViewModelBase> filters)
        {
            foreach (var filter in filters)
            {
                // Selection only grows: an item stays selected once any filter code matches it.
                // Example: filters A and B select both A and B, and a filter matching no item
                // changes nothing.
                OutletTypes.ForEach(x => x.IsSelected = x.Code == filter.Code || x.IsSelected);
            }

            // Runs a single validation after all the filters have been applied.
            ExecuteValidateFilters();

            // Nothing is awaited; the returned task is already complete.
            return Task.FromResult(0);
        }

        #endregion

        #region Events

        private void ExecuteValidateFilters()
        {
            // Broadcasts the number of selected outlet types plus specialities.
            Messenger.Default.Send(new FiltersCountMessage(FiltersCount));

            // Both lists are cleared before refilling so Refs from earlier validations don't pile
            // up. Each selected item adds all its Refs, so two selected types with two refs each
            // give four entries.
            _partnerManager.Categories.Clear();
            _partnerManager.Cuisines.Clear();
            _partnerManager.Categories.AddRange(OutletTypes.Where(x => x.IsSelected).SelectMany(x => x.Refs).ToList());
            _partnerManager.Cuisines.AddRange(SpecialityTypes.Where(x => x.IsSelected).SelectMany(x => x.Refs).ToList());

            // Only the TicketRestaurant universe saves its lists; OnUniverseChange later restores
            // from these saves.
            if (_universeManager.GetCurrentAssets().Universe == UniverseType.TicketRestaurant)
            {
                _outletTypesTRSave.Clear();
                _specialityTypesSave.Clear();
                _outletTypesTRSave.AddRange(OutletTypes);
                _specialityTypesSave.AddRange(SpecialityTypes);
            }

            GotoScreenReverseCommand.Execute(ScreenName.Unknown);
        }

        private void LoadSubCategories()
        {
            // Rebuilt from the chosen category's data, all unselected. With no category chosen the
            // list stays empty and the counter drops to 0.
            SubCategories.Clear();
            if (SelectedCategory != null)
            {
                var subItems = new List<SelectableSubCategoryFilterItemViewModel>();
                foreach (var c in SelectedCategory.OutletCategory.SubCategories)
                {
                    subItems.Add(new SelectableSubCategoryFilterItemViewModel(c, _universeManager, false));
                }

                SubCategories.AddRange(subItems);
            }

            SubCategoriesCounter = SubCategories.Count;

            this.RaisePropertyChanged(nameof(SubCategories));
            this.RaisePropertyChanged(nameof(SubCategoriesCounter));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Keeps only categories that have a Ref and whose product group maps to the current
        /// product. If there is no current product, nothing is added and Categories ends up empty.
        /// A category whose Ref matches the one handed on by the navigation, or else the previously
        /// selected one, is created already selected, which keeps the choice across reloads; the one
        /// handed on is then chosen as a tap on it would. A chosen category that the loaded ones
        /// don't hold (another product's) no longer counts as chosen. Null or blank content leaves
        /// the current categories untouched.
        /// </summary>
        private void GetCategoriesFromJson(string jsonContent)
        {
            if (!jsonContent.IsNullOrWhiteSpace())
            {
                var jsonCategories = OutletCategories.FromJson(jsonContent);
                var categories = new List<SelectableCategoryFilterItemViewModel>();
                foreach (var c in jsonCategories)
                {
                    if (walletManager.CurrentProduct != null && c?.Ref != null
                        && ProductHelper.ToEnum(c.ProductGroupLabel) == walletManager.CurrentProduct.Code)
                    {
                        categories.Add(new SelectableCategoryFilterItemViewModel(c, _universeManager,
                            c.Ref == (_categoryRef ?? SelectedCategory?.OutletCategory?.Ref)));
                    }
                }

                Categories.Clear();
                Categories.AddRange(categories);

                this.RaisePropertyChanged(nameof(Categories));

                CategoriesCounter = Categories.Count;
                this.RaisePropertyChanged(nameof(CategoriesCounter));

                if (!Categories.Any(x => x.IsSelected)) SelectedCategory = null;
                // Matched on Code against the ref handed on. Choosing it then sets the counter,
                // loads the sub-categories and reports the type_food property.
                var chosen = Categories.FirstOrDefault(x => x.Code == _categoryRef);
                if (chosen != null) ExecuteSelectOutletCategory(chosen);
                // Cleared so that later reloads select by SelectedCategory instead of the
                // navigation ref.
                _categoryRef = null;
            }
        }

        private void ClearFilters()
        {
            // Only empties the selections and the partner manager's lists; no count is broadcast
            // and nothing is saved.
            OutletTypes?.ForEach(x => x.IsSelected = false);
            SpecialityTypes?.ForEach(x => x.IsSelected = false);
            ValidateFiltersCommand.RaiseCanExecuteChanged();

            _partnerManager.Categories.Clear();
            _partnerManager.Cuisines.Clear();
        }

        private void GetIndexCategoryCommand()
        {
            // Index of the first selected outlet type; with none selected nothing is sent.
            // Example: selections at positions 2 and 4 send 2.
            var index = OutletTypes
                .Select((x, i) => new { Item = x, Index = i})
                .FirstOrDefault(x => x.Item.IsSelected)?.Index;

            if (index.HasValue)
            {
                IndexCategoryReverseCommand.Execute(index.Value);
            }
        }

        private void SendTypeFood(string typeFood)
        {
            _trackingService.SetUserProperty("type_food", typeFood);
        }

        private void OnUniverseChange(GalaSoft.MvvmLight.Messaging.GenericMessage<UniverseType> message)
        {
            // Outlet types always come from the TicketRestaurant save, but specialities only when
            // switching to TicketRestaurant; any other universe gets an empty speciality list.
            // With no earlier TicketRestaurant validation, the saves are empty, so outlet types
            // end up empty too.
            OutletTypes.Clear();
            OutletTypes.AddRange(_outletTypesTRSave);
            SpecialityTypes.Clear();

            if (message.Content == UniverseType.TicketRestaurant)
                SpecialityTypes.AddRange(_specialityTypesSave);

            // The count and the partner manager's lists are rebuilt from the restored selection,
            // as in ExecuteValidateFilters, but nothing is saved and no screen request is sent.
            Messenger.Default.Send(new FiltersCountMessage(FiltersCount));

            _partnerManager.Categories.Clear();
            _partnerManager.Cuisines.Clear();
            _partnerManager.Categories.AddRange(OutletTypes.Where(x => x.IsSelected).SelectMany(x => x.Refs).ToList());
            _partnerManager.Cuisines.AddRange(SpecialityTypes.Where(x => x.IsSelected).SelectMany(x => x.Refs).ToList());
        }

        #endregion
    }
}
