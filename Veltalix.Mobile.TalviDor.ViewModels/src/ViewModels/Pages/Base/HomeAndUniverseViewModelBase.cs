/*
 * Shared page logic for three feeds: nearby partners, online webshops and blog posts. Each Load
 * method sets its loading flag, checks a precondition (location access, a configured webshop
 * address, or a blog address from the derived class), then fetches data and refills its list in
 * place. Derived classes supply the blog address, the partner items and the webshop-to-item
 * mapping. The constructor subscribes to geolocation messages so the inherited current location
 * follows updates. The blog command opens the item at CurrentBlogIndex.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories.Partners;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;
using GalaSoft.MvvmLight.Messaging;
using static Veltalix.Mobile.TalviDor.Services.Instances;
using Veltalix.Mobile.Framework.Extensions;
using Xamarin.Essentials;
using System;
using Veltalix.Mobile.TalviDor.Models.Enums;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.ViewModels.Messages;
using Veltalix.Mobile.TalviDor.Localization;
using System.Collections.Generic;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.Framework.Error;
using System.Linq;
using Veltalix.Mobile.TalviDor.ViewModels.Extensions;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base
{
    public abstract class HomeAndUniverseViewModelBase : Geolocal.GeolocalizedViewModelBase
    {
        #region Fields

        /// <summary>
        /// Not passed to the base constructor; it is stored here and exposed only to derived
        /// classes.
        /// </summary>
        protected readonly IWalletManager walletManager;
        
        protected readonly PartnersRepository partnersRepository;
        protected readonly ReferentialRepository referentialRepository;
        private readonly IAnalyticsService analyticsService;

        #endregion

        #region Events
        /// <summary>
        /// Raised by LoadWebshopAsync when InAppConfig.Webshop is null or whitespace; the method
        /// then returns before any request is made.
        /// </summary>
        public event EventHandler OnStringIsNullOrWhiteSpaceWebshopUriSet;

        /// <summary>
        /// Raised by LoadRssBlogItemsAsync when GetBlogUrl yields a null or whitespace address; the
        /// method then returns before fetching posts.
        /// </summary>
        public event EventHandler OnStringIsNullOrWhiteSpaceRssBlogUrlSet;

        /// <summary>
        /// Backing fields for the three loading flags, each set to true at the start of its Load
        /// method and back to false at its normal end.
        /// </summary>
        private bool _isAroundMeLoading = false;
        private bool _isOnlinePaymentsLoading = false;
        private bool _isBlogLoading = false;
        #endregion
        #region Constructors
        public HomeAndUniverseViewModelBase(
            ILocationService locationService,
            ILogoutService logoutService,
            IUniverseManager universeManager,
            IWalletManager walletManager,
            CacheRepository cacheRepository,
            PartnersRepository partnersRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService) :
            base(locationService,
                logoutService,
                universeManager,
                cacheRepository,
                referentialRepository,
                errorHandler,
                analyticsService
                )
        {
            this.analyticsService = analyticsService;
            this.walletManager = walletManager;
            this.partnersRepository = partnersRepository;
            this.referentialRepository = referentialRepository;

            // Registers with the default messenger so each GeolocationUpdatedMessage reaches
            // GeolocationChanged.
            Messenger.Default.Register<GeolocationUpdatedMessage>(this, GeolocationChanged);
        }
        #endregion

        #region Around me
        #region Fields
        /// <summary>
        /// The list instance never changes and List&lt;T&gt; raises no collection events, so
        /// bindings refresh only when a change is raised for this property name.
        /// </summary>
        public List<AroundMeItemViewModel> AroundMeItemViewModels { get; } = new List<AroundMeItemViewModel>();
        #endregion
        #region Commands
        private SyncCommand _openBlogWebPageCommand;
        /// <summary>
        /// Created on first access and reused on later reads.
        /// </summary>
        public SyncCommand OpenBlogWebPageCommand => _openBlogWebPageCommand ?? (_openBlogWebPageCommand = new SyncCommand(OpenBlogWebPage));
        #endregion
        #region Properties
        public bool IsAroundMeLoading
        {
            get { return _isAroundMeLoading; }
            protected set { Set(ref _isAroundMeLoading, value); }
        }
        #endregion
        #region Methods
        /// <summary>
        /// The derived class supplies the blog feed address; LoadRssBlogItemsAsync asks for it
        /// again on every load.
        /// </summary>
        protected abstract Task<string> GetBlogUrl();

        /// <summary>
        /// loadMoreItems only affects notification: when true and items come back, the list is
        /// refilled without raising a change for AroundMeItemViewModels.
        /// </summary>
        protected async Task LoadPartnersAsync(bool loadMoreItems = false)
        {
            IsAroundMeLoading = true;

            var geolocationEnabledOnTheDevice =
                locationService.IsLocationEnabledOnTheDevice();
            var isLocationAuthorized =
                await locationService.GetLocationPermissionState() == LocationState.Active;


            // Both the device location setting and the app permission must be active; if either is
            // off, the list is emptied and loading ends without querying partners.
            if (!geolocationEnabledOnTheDevice || !isLocationAuthorized)
            {
                AroundMeItemViewModels.Clear();
                IsAroundMeLoading = false;
                return;
            }

            // The derived class builds the items, typically from CurrentUserLocation and
            // partnersRepository.
            var partnerItems = await GetPartnerItemsCore();

            // Example: 3 items with loadMoreItems true leaves 3 items and no notification; 0 items
            // clears the list and always raises the change, whatever loadMoreItems is.
            if (partnerItems.Count > 0)
            {
                AroundMeItemViewModels.Clear();
                AroundMeItemViewModels.AddRange(partnerItems);

                if (!loadMoreItems)
                { RaisePropertyChanged(nameof(AroundMeItemViewModels)); }
            }
            else
            {
                AroundMeItemViewModels.Clear();
                RaisePropertyChanged(nameof(AroundMeItemViewModels));
            }

            IsAroundMeLoading = false;
        }

        protected abstract Task<List<AroundMeItemViewModel>> GetPartnerItemsCore();


        #endregion

        #endregion

        #region Webshop Summary

        #region Properties

        public List<OnlinePaymentsItemViewModel> OnlinePayments { get; } = new List<OnlinePaymentsItemViewModel>();

        public bool IsOnlinePaymentsLoading
        {
            get { return _isOnlinePaymentsLoading; }
            protected set { Set(ref _isOnlinePaymentsLoading, value); }
        }

        public string OnlinePaymentsWebshopUri { get; private set; }

        #endregion

        #region Methods

        protected async Task LoadWebshopAsync()
        {
            IsOnlinePaymentsLoading = true;

            // Read from configuration on every load, so a changed setting is picked up on the next
            // call.
            OnlinePaymentsWebshopUri = InAppConfig.Webshop;

            if (OnlinePaymentsWebshopUri.IsNullOrWhiteSpace())
            {
                OnStringIsNullOrWhiteSpaceWebshopUriSet?.Invoke(this, EventArgs.Empty);
                return;
            }

            // The stored language preference, or the default given here when none is stored, is
            // passed to WebshopToViewModel.
            string localization = Preferences.Get("language", "fr-BE");

            ResponseContainer<List<Webshop>> response = await referentialRepository.GetOnlinePartners();
            // Both a failed response and a null payload end with an empty list and a raised
            // notification.
            if (!response.HasError && response.Data != null)
            {
                // The mapping may return no items; the list is still cleared and the change still
                // raised.
                List<OnlinePaymentsItemViewModel> webshops = WebshopToViewModel(response.Data, localization);

                OnlinePayments.Clear();
                if (webshops.Count > 0)
                {
                    OnlinePayments.AddRange(webshops);
                }
                RaisePropertyChanged(nameof(OnlinePayments));
            }
            else
            {
                OnlinePayments.Clear();
                RaisePropertyChanged(nameof(OnlinePayments));

            }
            IsOnlinePaymentsLoading = false;
        }

        protected abstract List<OnlinePaymentsItemViewModel> WebshopToViewModel(IEnumerable<Webshop> webshops, string localization);

        #endregion

        #endregion

        #region Blog

        #region Fields

        public List<BlogItemViewModel> Blog { get; } = new List<BlogItemViewModel>();

        #endregion

        #region Properties

        public bool IsBlogLoading
        {
            get => _isBlogLoading;
            protected set { Set(ref _isBlogLoading, value); }
        }

        public string RssBlogUrl { get; private set; }

        /// <summary>
        /// Index into Blog used by OpenBlogWebPage; it has a public setter.
        /// </summary>
        public int CurrentBlogIndex { get; set; }

        #endregion

        #region Methods
        protected async Task LoadRssBlogItemsAsync()
        {
            IsBlogLoading = true;
            RssBlogUrl = await GetBlogUrl();

            if (RssBlogUrl.IsNullOrWhiteSpace())
            {
                OnStringIsNullOrWhiteSpaceRssBlogUrlSet?.Invoke(this, EventArgs.Empty);
                return;
            }

            ResponseContainer<List<BlogPost>> blogPosts = await referentialRepository.GetBlogPosts();
            // On error, Blog keeps its previous items and no change is raised; only the loading
            // flag is cleared.
            if (!blogPosts.HasError)
            {
                List<BlogItemViewModel> blog = new List<BlogItemViewModel>();

                // The count is read once before the loop, and blogIndex walks from 0 to count - 1.
                for (int count = blogPosts.Data.Count,
                     blogIndex = 0;
                     blogIndex < count;
                     blogIndex++)
                {
                    BlogPost blogItem = blogPosts.Data[blogIndex];
                    // A post is kept when its title or its content has visible text and its Link
                    // passes IsUrl. For example, a post with a blank title, some content and a
                    // valid link is kept, while a post with a good title but an invalid link is
                    // dropped.
                    if ((!string.IsNullOrEmpty(blogItem.Title) && !string.IsNullOrWhiteSpace(blogItem.Title)
                        || (!string.IsNullOrEmpty(blogItem.Content) && !string.IsNullOrWhiteSpace(blogItem.Content))))
                        if (blogItem.Link.IsUrl())
                            blog.Add(new BlogItemViewModel(blogItem.Link, blogItem.Title, blogItem.ImageUrl, blogItem.Content, blogItem.PublishedDate));
                }

                // Blog is emptied only after the new list is fully built, so it keeps its old
                // items until the swap.
                Blog.Clear();
                Blog.AddRange(blog);

                RaisePropertyChanged(nameof(Blog));
            }


            IsBlogLoading = false;
        }
        #endregion
        #endregion

        #region Event methods

        private void OpenBlogWebPage()
        {
            // The analytics event is tracked before the page is opened.
            analyticsService.TrackEvent(AnalyticsStrings.ClickAroundMeMoreOutlet(AnalyticsStrings.Mw));
            // CurrentBlogIndex must lie within Blog's range, or the list indexer throws.
            Blog[CurrentBlogIndex].ClickCommand.Execute();
        }

        private void GeolocationChanged(GeolocationUpdatedMessage m)
        {
            // Copies the message's location into the inherited property.
            CurrentUserLocation = m.CurrentUserLocation;
        }
        #endregion
    }
}
