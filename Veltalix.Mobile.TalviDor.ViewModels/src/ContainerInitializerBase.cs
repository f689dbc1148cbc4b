/*
 * Builds the app's dependency container in one pass. A lazily created instance per derived type
 * exposes Initialize, which clears the shared SimpleIoc default container and replaces the global
 * Json.NET defaults. It then registers core infrastructure, then business services, then view
 * models. Last, it resolves and initializes the cache repository. The two service registration
 * steps are virtual so a derived initializer can change them, while view model registration is
 * fixed. Every registration goes into the static SimpleIoc.Default, so the container is
 * process-wide and a second Initialize call starts it again from empty.
 */
using System;
using Veltalix.Mobile.Cache;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.ApiClient;
using Veltalix.Mobile.TalviDor.Models;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services;
using Veltalix.Mobile.TalviDor.Services.ErrorHandlers;
using Veltalix.Mobile.TalviDor.Services.Http;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Partners;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Storage;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Net;
using Veltalix.Mobile.TalviDor.Services.Storage;
using Veltalix.Mobile.TalviDor.Services.User;
using Veltalix.Mobile.TalviDor.Services.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Partner;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Rating;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using Xamarin.Essentials.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Data.Http;
using Veltalix.Mobile.TalviDor.Services.Partners;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories.Partners;
using Veltalix.Mobile.TalviDor.Services.Data;
using Veltalix.Mobile.TalviDor.Services.Platform;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Category;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Global;

namespace Veltalix.Mobile.TalviDor.ViewModels
{
    /// <summary>
    /// Holds one T per closed generic type, built through its parameterless constructor on first
    /// access to Instance; getting Instance does not register anything, so callers still have to
    /// call Initialize themselves.
    /// </summary>
    public abstract class ContainerInitializerBase<T>
        where T : class, new()
    {
        /// <summary>
        /// PublicationOnly lets threads racing on first access each run new T(), but only one
        /// result is stored and handed to every caller. T's constructor must therefore tolerate
        /// running more than once, and an exception from it is not cached, so the next access tries
        /// again.
        /// </summary>
        private static readonly Lazy<T> _instance = new Lazy<T>(() => new T(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        public static T Instance => _instance.Value;

        /// <summary>
        /// The order is fixed: container and serializer reset, then registrations from lowest to
        /// highest layer, then cache setup, which needs the finished container.
        /// </summary>
        public void Initialize()
        {            
            // Clears all registrations and cached instances, so a repeated Initialize builds a
            // fresh container instead of layering over the previous run's objects.
            SimpleIoc.Default.Reset();
            // Json.NET calls this factory whenever it needs default settings, so each call gets a
            // new settings object with an empty converter list; any global converters or options
            // set earlier are dropped.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings() { Converters = new System.Collections.Generic.List<JsonConverter>() };

            RegisterCoreServices();
            RegisterBusinessServices();
            // View models come after both service steps because some of them are created right
            // away at registration and need their constructor dependencies already in the
            // container.
            RegisterViewModels();

            // This is the first resolve of the cache repository, done after every registration so
            // its dependencies can be found; Initialize is then given the fixed store name as
            // written.
            ICacheRepository cacheRepository = SimpleIoc.Default.GetInstance<ICacheRepository>();
            cacheRepository.Initialize("TalviDor.V2");
        }

        /// <summary>
        /// Maps each interface to the shown class; SimpleIoc hands out one shared instance per type
        /// unless asked for a keyed one. An override that skips the base call loses all of these
        /// mappings.
        /// </summary>
        protected virtual void RegisterCoreServices()
        {
            SimpleIoc.Default.Register<IErrorHandler, TalviDorErrorHandler>();
            SimpleIoc.Default.Register<ISharedClientHandler, AuthenticatedSharedClientHandler>();

            // Two different types share the name CacheRepository: this one from
            // Veltalix.Mobile.Cache backs ICacheRepository, while the one in
            // Services.Data.Repositories is registered separately as a concrete type, so the full
            // names keep them apart.
            SimpleIoc.Default.Register<ICacheRepository, Veltalix.Mobile.Cache.CacheRepository>();
            SimpleIoc.Default.Register<ICustomJsonSerializer, CustomJsonSerializer>();
            SimpleIoc.Default.Register<ISecureDataStorageService, SecureDataStorageService>();
            SimpleIoc.Default.Register<IDataStorageService, DataStorageService>();
            SimpleIoc.Default.Register<ICustomSecureStorage, CustomSecureStorage>();

            // Registered with itself as both key and implementation, so consumers must ask for the
            // concrete class rather than an interface.
            SimpleIoc.Default.Register<AuthenticationHttpService, AuthenticationHttpService>();
            SimpleIoc.Default.Register<PartnersRepository>();
            SimpleIoc.Default.Register<ReferentialRepository>();
            SimpleIoc.Default.Register<IUniverseAssetsProvider, UniverseAssetsProvider>();
            SimpleIoc.Default.Register<IUniverseManager, UniverseManager>();

            // Xamarin.Essentials interfaces are bound to app classes here, so code that depends on
            // the interfaces resolves these implementations from the container.
            SimpleIoc.Default.Register<IConnectivity, ConnectivityService>();
            SimpleIoc.Default.Register<IAppInfo, AppInfoService>();
            SimpleIoc.Default.Register<IBrowser, BrowserService>();
            SimpleIoc.Default.Register<IApiClientFactory<ApiClientType>, ApiClientFactory>();
            SimpleIoc.Default.Register<IPhoneDialer, DialerService>();
            // Fully qualified to select the Xamarin.Essentials ISecureStorage among the interfaces
            // visible through the using directives.
            SimpleIoc.Default.Register<Xamarin.Essentials.Interfaces.ISecureStorage, SecureStorageService>();
            SimpleIoc.Default.Register<IPreferences, PreferencesService>();

            SimpleIoc.Default.Register<ITokenService, TokenService>();
            SimpleIoc.Default.Register<ITokenManager, TokenManager>();
            SimpleIoc.Default.Register<ILogService, LogService>();
            SimpleIoc.Default.Register<ExpiringInstances>();
        }

        /// <summary>
        /// Virtual like the core step; most entries are concrete classes registered to themselves
        /// and are resolved by class type.
        /// </summary>
        protected virtual void RegisterBusinessServices()
        {
            SimpleIoc.Default.Register<UserRepository>();
            SimpleIoc.Default.Register<CardRepository>();
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Data.Repositories.CacheRepository>();
            SimpleIoc.Default.Register<ILogoutService, LogoutService>();
            SimpleIoc.Default.Register<HttpUserService>();
            SimpleIoc.Default.Register<IdentityHttpService>();
            SimpleIoc.Default.Register<HttpCardService>();
            SimpleIoc.Default.Register<PartnersHttpService>();
            SimpleIoc.Default.Register<ReferentialHttpService>();
            SimpleIoc.Default.Register<ILegalService, LegalService>();
            SimpleIoc.Default.Register<IPartnerManager, PartnerManager>();
            SimpleIoc.Default.Register<IWalletManager, WalletManager>();
        }

        /// <summary>
        /// Not virtual, so every Initialize registers the same view model set whatever a derived
        /// class overrides.
        /// </summary>
        protected void RegisterViewModels()
        {
            SimpleIoc.Default.Register<DeleteAccountViewModel>();
            SimpleIoc.Default.Register<DeleteAccountSuccessViewModel>();
            SimpleIoc.Default.Register<RatingViewModel>();
            SimpleIoc.Default.Register<RatingCommentViewModel>();
            SimpleIoc.Default.Register<RatingThanksViewModel>();
            SimpleIoc.Default.Register<HomeViewModel>();
            SimpleIoc.Default.Register<UniverseViewModel>();
            SimpleIoc.Default.Register<CreationAccountViewModel>();
            SimpleIoc.Default.Register<InterstitialLeaveAppForWebStore>();
            SimpleIoc.Default.Register<InterstitialDayBalanceViewModel>();
            SimpleIoc.Default.Register<InterstitialCardBalanceViewModel>();

            // Passing true makes SimpleIoc build the instance during registration instead of on
            // first GetInstance. This works only because both service steps have already run;
            // moving these calls earlier would make construction fail on missing dependencies.
            SimpleIoc.Default.Register<FiltersViewModel>(true);
            SimpleIoc.Default.Register<PartnerViewModel>(true);
            SimpleIoc.Default.Register<InterstitialUnknownErrorViewModel>();
            SimpleIoc.Default.Register<InterstitialProlongDecisionViewModel>();
            SimpleIoc.Default.Register<InterstitialProlongSuccessViewModel>();

            // Also created immediately at registration, with the same requirement that its
            // dependencies are registered before this point.
            SimpleIoc.Default.Register<PartnerDetailViewModel>(true);
            SimpleIoc.Default.Register<PreConnectionViewModel>();
            SimpleIoc.Default.Register<InterstitialSessionExpiredViewModel>();
            SimpleIoc.Default.Register<InterstitialServiceNoServiceViewModel>();
            SimpleIoc.Default.Register<InterstitialCardActivatingViewModel>();
            SimpleIoc.Default.Register<InterstitialInputDataViewModel>();
            SimpleIoc.Default.Register<InterstitialMobileInformation>();
            SimpleIoc.Default.Register<OnBoardingIosPhoneLocationDisabledViewModel>();
            SimpleIoc.Default.Register<OnBoardingAndroidPhoneLocationDisabledViewModel>();
            SimpleIoc.Default.Register<OnBoardingAppLocationDisabledViewModel>();
            SimpleIoc.Default.Register<OnBoardingIosInappprovViewModel>();
            SimpleIoc.Default.Register<OnBoardingAndroidInappprovViewModel>();
            SimpleIoc.Default.Register<OnBoardingStep2TRViewModel>();
            SimpleIoc.Default.Register<OnBoardingStep3TRViewModel>();
            SimpleIoc.Default.Register<OnBoardingMainViewModel>();
            SimpleIoc.Default.Register<InterstitialNotificationsDisabled>();
            SimpleIoc.Default.Register<InterstitialServiceLowNetworkViewModel>();
            SimpleIoc.Default.Register<InterstitialEmailNotRecievedViewModel>();
            SimpleIoc.Default.Register<BurgerMenuViewModel>();
            SimpleIoc.Default.Register<InterstitialErrorForceUpdateViewModel>();
            SimpleIoc.Default.Register<InterstitialErrorMaxNrOfDigitalizationsViewModel>();
            SimpleIoc.Default.Register<InterstitialRootJailbreakWarningViewModel>();
            SimpleIoc.Default.Register<HomeProductsViewModel>();
            // An item view model registered like the pages; without a key, GetInstance returns one
            // shared instance rather than a new one per card.
            SimpleIoc.Default.Register<CardItemViewModel>();
            SimpleIoc.Default.Register<CategoryFilterViewModel>();
            SimpleIoc.Default.Register<HomeTermsAcceptanceViewModel>();
            SimpleIoc.Default.Register<CardTransactionsViewModel>();
            SimpleIoc.Default.Register<CardsListManagerViewModel>();
            SimpleIoc.Default.Register<CardActionManagerViewModel>();
            SimpleIoc.Default.Register<CardResultManagerViewModel>();
            SimpleIoc.Default.Register<AccountIssueForgotPasswordInitViewModel>();
            SimpleIoc.Default.Register<AccountIssueForgotPasswordResultViewModel>();
            SimpleIoc.Default.Register<AccountIssueForgotUsernameInitViewModel>();
            SimpleIoc.Default.Register<AccountIssueForgotUsernameResultViewModel>();
            SimpleIoc.Default.Register<CategoryContentIntermediateViewModel>();
            SimpleIoc.Default.Register<InterstitialFragmentContainerViewModel>();
            SimpleIoc.Default.Register<GenericInterstitialViewModel>();
            SimpleIoc.Default.Register<ApplePayOneTimePasswordViewModel>();
        }
    }
}
