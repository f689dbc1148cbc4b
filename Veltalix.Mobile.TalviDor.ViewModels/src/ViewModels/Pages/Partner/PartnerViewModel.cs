/*
 * Loads partner outlets around a location and pages them for a map or list view. LoadDataAsync
 * picks a start location (device, camera, or the configured default) and calls LoadPartnersAsync.
 * LoadPartnersAsync fetches one page through the partner manager, wraps each outlet in an
 * AroundMeItemViewModel, merges the page into AroundMeItemViewModels and pushes the merged list
 * through PartnersPageLoadedReverseCommand. CurrentPage is shared state: reset and refresh set it
 * to zero, next-page loads increment it, and page zero records the location that later pages
 * reuse. Messenger messages and search-text changes start reloads or clear the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO.Outlet;
using Veltalix.Mobile.TalviDor.Models.DTO.Partners;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Enums.Outlet;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using static Veltalix.Mobile.TalviDor.Services.Instances;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Partners;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.Helpers;
using Veltalix.Mobile.TalviDor.ViewModels.Messages;
using Veltalix.Mobile.TalviDor.ViewModels.Parameters;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base.Geolocal;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;
using static Veltalix.Mobile.Framework.Core.PatternMatchExtensions;
using static Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base.ViewModelBase;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Partner
{
    public class PartnerViewModel : GeolocalisableSoldViewModelBase
    {
        public const int MaxPoi = 50;
        private readonly IAnalyticsService analyticsService;
        private readonly IPartnerManager _partnerManager;
        private readonly IWalletManager _walletManager;
        private string _searchText;
        private string _merchantName;
        private string _partnerIdSelected;
        private bool _replacePinUser;
        private AsyncCommand<MapState> _mapStateChangedAsyncCommand;
        private AsyncCommand _loadPartnersCommand;
        private PartnerViewType _partnerViewType;
        private Location _currentCameraPosition;
        /// <summary>
        /// Location used for page zero. LoadPartner reuses it for every later page, so paging stays
        /// anchored to it even after the camera moves.
        /// </summary>
        private Location _firstPageLocation;
        /// <summary>
        /// Outlet from the last OpenMapMessage. While it is set, ResumeHandler does not reload, and
        /// OnUniverseChange clears it.
        /// </summary>
        private OutletBE _partnerReceived;
        /// <summary>
        /// When this is non-null, LoadDataAsync skips fetching partners and only clears IsLoading.
        /// </summary>
        private AroundMeItemViewModel _aroundMeItemViewModel;
        private bool shouldDisplayExpiration;
        private ReverseCommand<string> _titleChangeReverseCommand;
        /// <summary>
        /// Carries the whole merged list, not just the new page, plus a flag that is true only when
        /// the load was for page zero.
        /// </summary>
        private ReverseCommand<(List<AroundMeItemViewModel> aroundMeViewModels, bool clear)> _partnersPageLoadedReverseCommand;
        private AsyncCommand _refreshCommand;

        public List<AroundMeItemViewModel> AroundMeItemViewModels { get; } = new List<AroundMeItemViewModel>();

        public PartnerViewModel(ILogoutService logoutService,
            ILocationService locationService,
            IWalletManager walletManager,
            IUniverseManager universeManager,
            IPartnerManager partnerManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService)
            : base(logoutService, locationService, universeManager, walletManager,
                  cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            _partnerManager = partnerManager ?? throw new ArgumentNullException(nameof(partnerManager));
            _walletManager = walletManager ?? throw new ArgumentNullException(nameof(walletManager));
            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            ReadParameterCommand = new SyncCommand<FilterOutletsParameter>(ExecuteReadParameter);
            ResetCommand = new SyncCommand(ExecuteReset);

            Messenger.Default.Register<OpenMapMessage>(this, OpenMapReceived);
            Messenger.Default.Register<FiltersCountMessage>(this, OnFiltersCountMessage);
            Messenger.Default.Register<PartnerViewTypeChangeMessage>(this, ViewTypeChanged);
            Messenger.Default.Register<GeolocationUpdatedMessage>(this, GeolocationChanged);
            MessengerInstance.Register<GalaSoft.MvvmLight.Messaging.GenericMessage<UniverseType>>(this, OnUniverseChange);

            // The view starts in map mode, which is the only mode in which search and merchant
            // changes trigger loads.
            _partnerViewType = PartnerViewType.Map;
        }

        public AsyncCommand<MapState> MapStateChangedAsyncCommand
        {
            get
            {
                // Created on first read, after which the same instance is returned.
                return _mapStateChangedAsyncCommand
                  ?? (_mapStateChangedAsyncCommand = new AsyncCommand<MapState>(MapStateChangedSafeExecute));
            }
        }

        public AsyncCommand LoadNextPartnersAsyncCommand
        {
            get
            {
                // Execution is gated by CanExecuteLoadNextPartners, so no next page is requested
                // while the list is empty or the last page has been reached.
                return _loadPartnersCommand ?? (_loadPartnersCommand = new AsyncCommand(LoadNextPartnerSafeAsync, CanExecuteLoadNextPartners));
            }
        }

        public bool HasChangedUniverse { get; set; }

        public SyncCommand<FilterOutletsParameter> ReadParameterCommand { get; }
        public SyncCommand ResetCommand { get; }

        public Location CameraPosition
        {
            get { return _currentCameraPosition; }
            set { Set(ref _currentCameraPosition, value); }
        }

        public string MerchantName
        {
            get { return _merchantName; }
            set { Set(ref _merchantName, value); }
        }

        public string SearchText
        {
            get { return _searchText; }
            set { Set(ref _searchText, value); }
        }

        public PartnerViewType ViewType
        {
            get { return _partnerViewType; }
            set { Set(ref _partnerViewType, value); }
        }

        public string PartnerIdSelected
        {
            get { return _partnerIdSelected; }
            set {_partnerIdSelected = value;
                this.RaisePropertyChanged(nameof(PartnerIdSelected));
            }
        }

        /// <summary>
        /// Computed from the field and never notified on its own, so ResumeHandler raises it
        /// explicitly.
        /// </summary>
        public bool DoesSelectedPartner => !string.IsNullOrEmpty(_partnerIdSelected);

        public AroundMeItemViewModel AroundMeItemViewModel
        {
            get { return _aroundMeItemViewModel; }
            set { Set(ref _aroundMeItemViewModel, value); }
        }

        public bool ReplacePinUser
        {
            get { return _replacePinUser; }
            set { Set(ref _replacePinUser, value); }
        }

        public bool IsLastPartnersPage { get; private set; }

        /// <summary>
        /// Zero-based page index; zero means the next load replaces the list instead of appending.
        /// </summary>
        public int CurrentPage { get; set; }

        public FilterOutletsParameter Filter { get; set; }

        public bool ShouldDisplayExpiration
        {
            get
            {
                return shouldDisplayExpiration;
            }
            private set
            {
                shouldDisplayExpiration = value;
                RaisePropertyChanged(nameof(ShouldDisplayExpiration));
            }
        }

        public ReverseCommand<string> TitleChangeReverseCommand => _titleChangeReverseCommand ?? (_titleChangeReverseCommand = new ReverseCommand<string>());
        public ReverseCommand<(List<AroundMeItemViewModel> aroundMeViewModels, bool clear)> PartnersPageLoadedReverseCommand => _partnersPageLoadedReverseCommand ?? (_partnersPageLoadedReverseCommand = new ReverseCommand<(List<AroundMeItemViewModel> aroundMeViewModels, bool clear)>());

        private bool CanRefresh()
        {
            return !IsLoading;
        }

        /// <summary>
        /// The command is disabled while IsLoading is true.
        /// </summary>
        public AsyncCommand RefreshAsyncCommand => _refreshCommand ?? (_refreshCommand = new AsyncCommand(RefreshAsync, CanRefresh));

        public void ApplyCategory()
        {
            // With a null Filter the manager's categories are set to null.
            _partnerManager.Categories = this.Filter?.CategoryRefs;
        }

        public void SwitchViewType()
        {
            // Writes the field directly instead of going through ViewType, so no property change
            // is raised here.
            if (_partnerViewType == PartnerViewType.List)
                _partnerViewType = PartnerViewType.Map;
            else if (_partnerViewType == PartnerViewType.Map)
                _partnerViewType = PartnerViewType.List;
        }

        public override void SetNavigationData(object parameter)
        {
            // A null parameter becomes a default filter, so ReadParameterCommand never receives
            // null. Any other type throws InvalidCastException.
            this.Filter = parameter != null ? (FilterOutletsParameter)parameter : new FilterOutletsParameter();

            ApplyCategory();

            // Sets MerchantName from the filter, which in map view can start a load through the
            // overridden RaisePropertyChanged.
            ReadParameterCommand.Execute(this.Filter);
        }

        public override void RaisePropertyChanged(string propertyName = null)
        {
            // Every change notification passes through here, but loads start only in map view for
            // SearchText or MerchantName. Typing "ab" loads nothing and "abc" loads. Clearing the
            // text loads only when a current device location is known.
            if (ViewType == PartnerViewType.Map)
            {
                if (nameof(SearchText) == propertyName)
                {
                    if ((string.IsNullOrEmpty(_searchText) && Location != null && Location.Current != null) ||
                        _searchText?.Length >= 3)
                    {
                        // Runs without awaiting, and errors go to ErrorHandler. It keeps the
                        // current CurrentPage and CameraPosition, so paging is not reset.
                        TaskUtilities.FireAndForgetSafeAsync(LoadPartnerSafeAsync(), ErrorHandler);
                    }
                }

                if (nameof(MerchantName) == propertyName)
                {
                    if ((string.IsNullOrEmpty(_merchantName) && Location != null && Location.Current != null) ||
                        _merchantName?.Length >= 3)
                    {
                        TaskUtilities.FireAndForgetSafeAsync(LoadPartnerSafeAsync(), ErrorHandler);
                    }
                }
            }
            // The base notification is raised in every case, after any load has been started.
            base.RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// IsLoading is cleared here on failure and when no load runs. Otherwise it is cleared by
        /// LoadPartnersAsync.
        /// </summary>
        protected override async Task LoadDataAsync()
        {
            IsLoading = true;
            RaisePropertyChanged("IsLoading");

            try
            {
                await base.LoadDataAsync();
                // One analytics event per page view, tagged with the balance's product code.
                analyticsService.TrackEvent(AnalyticsStrings.PageViewOutletMap(Balance.ProductCode.ToString()));

                // Falls back to the default coordinates parsed from InAppConfig.DefaultLatLng only
                // when neither a device location nor a camera position exists.
                if (Location.Current is null && CameraPosition is null)
                    CameraPosition = new Location(LocationHelper.ExtractLatFromLatLongString(InAppConfig.DefaultLatLng),
                                                    LocationHelper.ExtractLongFromLatLongString(InAppConfig.DefaultLatLng));

                if (AroundMeItemViewModel is null)
                    await LoadPartnersAsync(Location.Current != null ? Location.Current : CameraPosition);
                else
                {
                    IsLoading = false;
                    RaisePropertyChanged("IsLoading");
                }
            }
            catch (Exception ex)
            {
                IsLoading = false;
                RaisePropertyChanged("IsLoading");
                // Clears the flag before rethrowing so the caller's error handling still runs.
                throw ex;
            }
        }

        private Task LoadPartnerSafeAsync()
        {
            return this.SafeExecute(() =>
            {
                return LoadPartnersAsync(CameraPosition);
            });
        }

        private async Task LoadPartnersAsync(Location location, CancellationToken? ct = null)
        {
            var clear = false;
            ct ??= GetCancellationToken();
            // Only the first page records its location for later pages.
            if (CurrentPage == 0)
                _firstPageLocation = location;

            // List view asks for a page of the list, map view for the map's outlets.
            var request = PartnersRequest.Make(
                                        _partnerViewType == PartnerViewType.List ? RequestOutletType.List : RequestOutletType.Map,
                                        CurrentPage,
                                        location,
                                        _searchText,
                                        _merchantName);

            // The search radius is 15 when location is both active and authorized, otherwise 150.
            request.Radius = (double)(Location.IsActive && Location.IsAuthorized ? 15 : 150);

            var partners = await _partnerManager.GetCurrentCardPartnersAsync(request, Balance.ProductCodeAsString);

            var newPartners = partners.Select(x =>
            {
                return new AroundMeItemViewModel(x, _walletManager, NavigationService, Balance.ProductCode);
            }).ToList();

            // Page zero starts from an empty list, and the clear flag tells receivers the result
            // replaces earlier items.
            if (CurrentPage == 0)
            {
                AroundMeItemViewModels.Clear();
                clear = true;
            }

            // Appends the new page to the existing items. With 20 items kept and 20 fetched the
            // list holds 40. On page zero the existing part is empty, so only the new page
            // remains.
            var itemsSource = AroundMeItemViewModels.Count >= 0 ? AroundMeItemViewModels.Concat(newPartners).OfType<AroundMeItemViewModel>().ToList() : new List<AroundMeItemViewModel>();
            // A page counts as the last when its size differs from MaxListPageSize. With a page
            // size of 20, receiving 20 allows another request and receiving 7 stops paging.
            IsLastPartnersPage = !(partners.Count() == _partnerManager.MaxListPageSize);
            AroundMeItemViewModels.Clear();
            // The list is refilled in place because the property is get-only, so the bound
            // instance stays the same.
            AroundMeItemViewModels.AddRange(itemsSource);
            RaisePropertyChanged(nameof(AroundMeItemViewModels));
            // This is where a successful load from LoadDataAsync clears IsLoading.
            IsLoading = false;
            RaisePropertyChanged("IsLoading");

            PartnersPageLoadedReverseCommand.Execute((itemsSource, clear));
        }

        private void ExecuteReadParameter(FilterOutletsParameter filterOutletsParameter)
        {
            // Goes through the property setter, so the change notification, and possibly a
            // map-view load, follows.
            MerchantName = filterOutletsParameter.MerchantName;
            _partnerManager.Categories = filterOutletsParameter.CategoryRefs;
        }

        private void ExecuteReset()
        {
            // Raises no notifications. The next load then starts again from page zero.
            CurrentPage = 0;
            AroundMeItemViewModels.Clear();
        }

        private void OpenMapReceived(OpenMapMessage m)
        {
            _partnerReceived = m.Partner;
            // Centres the camera on the received outlet's address before marking it selected.
            CameraPosition = new Location(_partnerReceived.Address.Latitude, _partnerReceived.Address.Longitude);
            PartnerIdSelected = _partnerReceived?.OutletRef;
            // Loads in the background, and errors go to ErrorHandler.
            TaskUtilities.FireAndForgetSafeAsync(LoadPartnerReceivedViewModel(_partnerReceived, GetCancellationToken()), ErrorHandler);
        }

        private void OnFiltersCountMessage(FiltersCountMessage message)
        {
            // A filter change reloads at the camera position with the current page.
            TaskUtilities.FireAndForgetSafeAsync(this.SafeExecute(() => LoadPartnersAsync(CameraPosition)),
                ErrorHandler);
        }

        private void ViewTypeChanged(PartnerViewTypeChangeMessage m)
        {
            this.ViewType = m.ViewType;
            // Raised explicitly, so it fires even when the view type was already the same.
            this.RaisePropertyChanged(nameof(ViewType));
        }

        private void GeolocationChanged(GeolocationUpdatedMessage m)
        {
            // Set on every geolocation update, while the camera follows the device only when
            // ForceUpdate is true.
            ReplacePinUser = true;
            if (m.ForceUpdate)
            {
                CameraPosition = Location.Current;
            }
        }

        private async Task LoadPartnerReceivedViewModel(OutletBE model, CancellationToken ct)
        {
            // Partners are fetched first only when the list is empty, so an existing list is kept
            // as is.
            if (AroundMeItemViewModels.Count == 0)
            {
                await LoadPartnersAsync(CameraPosition);
            }

            // The selected item is built from the message's outlet, not looked up in the loaded
            // list.
            AroundMeItemViewModel = new AroundMeItemViewModel(model, _walletManager, NavigationService, Balance.ProductCode);
        }

        private void OnUniverseChange(GenericMessage<UniverseType> message)
        {
            _partnerReceived = null;
            PartnerIdSelected = null;
            AroundMeItemViewModel = null;
            // Clears the whole selection and flags the universe change for whoever reads
            // HasChangedUniverse.
            HasChangedUniverse = true;
        }

        private Task MapStateChangedSafeExecute(MapState mapState)
        {
            // The analytics event is tracked before the state is handled, for every map state.
            analyticsService.TrackEvent(AnalyticsStrings.ClickOutletMapReSearchButton(Balance.ProductCode.ToString()));
            return this.SafeExecute(() => MapStateChanged(mapState));
        }

        private async Task MapStateChanged(MapState mapState)
        {
            // ResumeView maps to ResumeHandler and ReloadMarkers to ReloadMarkersHandler. Any
            // other state maps to null, so nothing is invoked.
            await mapState.Match()
                          .With<Func<Task>>(x => x == MapState.ResumeView, x => ResumeHandler)
                          .With(x => x == MapState.ReloadMarkers, x => ReloadMarkersHandler)
                          .Else(x => null)
                          .Do()
                          ?.Invoke();
        }

        private Task LoadNextPartnerSafeAsync()
        {
            // The page is advanced before the load, so LoadPartnersAsync requests the next page
            // and appends it.
            CurrentPage++;
            return this.SafeExecute(LoadPartner, false);
        }

        /// <summary>
        /// Next pages are fetched around the same location as the first page.
        /// </summary>
        private Task LoadPartner()
        {
            return LoadPartnersAsync(_firstPageLocation);
        }

        private bool CanExecuteLoadNextPartners()
        {
            // Next-page loading needs at least one loaded item and a last page that is not yet
            // reached.
            return AroundMeItemViewModels.Count > 0 && !IsLastPartnersPage;
        }

        private async Task ResumeHandler()
        {
            // A full reload happens only when no partner was opened through OpenMapMessage.
            if (_partnerReceived is null)
            {
                await LoadAsync();
                // Raised because DoesSelectedPartner has no notification of its own.
                if (DoesSelectedPartner)
                    RaisePropertyChanged(nameof(DoesSelectedPartner));
            }
        }

        private async Task ReloadMarkersHandler()
        {
            // Reloads at the camera position without resetting the page.
            await LoadPartnersAsync(CameraPosition);
        }

        private async Task RefreshAsync()
        {
            // Resetting the page first makes the reload replace the list and record a new
            // first-page location. If an item is selected, LoadDataAsync fetches nothing.
            CurrentPage = 0;
            await LoadDataAsync();
        }
    }
}
