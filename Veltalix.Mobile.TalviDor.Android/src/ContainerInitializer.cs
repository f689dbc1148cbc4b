/*
 * Supplies the Android implementations for the shared dependency-injection setup by overriding two
 * registration hooks of the generic base initializer. Each hook writes interface-to-implementation
 * mappings into the process-wide SimpleIoc.Default container. The base class decides when the
 * hooks run; each override only places its own mappings before or after the base version of the
 * same hook.
 */
using GalaSoft.MvvmLight.Ioc;

namespace Veltalix.Mobile.TalviDor.Android
{
    /// <summary>
    /// Passes itself as the type argument of ContainerInitializerBase, so the base is specialized
    /// for this Android initializer.
    /// </summary>
    public class ContainerInitializer : Veltalix.Mobile.TalviDor.ViewModels.ContainerInitializerBase<ContainerInitializer>
    {   
        /// <summary>
        /// Core registrations run in three stages: seven Android platform mappings, then the shared
        /// base registrations, then further platform mappings.
        /// </summary>
        protected override void RegisterCoreServices()
        {
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Localization.Interfaces.ILocalize, Veltalix.Mobile.TalviDor.Android.Localization.AndroidLocalize>();
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Localization.Interfaces.ICultureResolverFactory, Veltalix.Mobile.TalviDor.Android.Localization.CultureResolverFactory>();
            SimpleIoc.Default.Register<Veltalix.Mobile.Framework.Error.ILogger, Veltalix.Mobile.Framework.Android.Error.AndroidLogger>();
            // Registered through a factory lambda instead of a type mapping, so SimpleIoc calls
            // the lambda when the provider is first resolved rather than resolving constructor
            // arguments itself. The Android ConfigurationStringProvider.Get method group is handed
            // to the shared ConfigurationProvider as a delegate.
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.IConfigurationProvider>(() => new Veltalix.Mobile.TalviDor.Services.ConfigurationProvider(Veltalix.Mobile.TalviDor.Android.Services.ConfigurationStringProvider.Get));
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Android.Interfaces.IDeepLinkService, Veltalix.Mobile.TalviDor.Android.Services.DeepLinkService>();
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.ViewModels.Interfaces.INavigationService, Veltalix.Mobile.TalviDor.Android.Services.NavigationService>();
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.ILocationService, Veltalix.Mobile.TalviDor.Android.Services.DroidLocationService>();

            // Placed after the seven mappings above, so they already exist in the container while
            // the shared core registrations execute. Moving this call first would reverse that
            // order.
            base.RegisterCoreServices();

            //Relaunch register messagehandler Factory vs DefaultMessageHandlerFactory
            SimpleIoc.Default.Register<Veltalix.Mobile.ApiClient.IApiClientMessageHandlerFactory<Veltalix.Mobile.TalviDor.Models.Enums.ApiClientType>, Veltalix.Mobile.TalviDor.Android.Net.HttpMessageHandlerFactory>();
            // This mapping and the ones below are added only after the base core registrations
            // have finished.
            SimpleIoc.Default.Register<Veltalix.Mobile.Tracking.ITrackingService, Veltalix.Mobile.Tracking.Android.AndroidTrackingService>();
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.IOnBoardingManager, Veltalix.Mobile.TalviDor.Android.Services.AndroidOnBoardingManager>();   

            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.IDialogService, Veltalix.Mobile.TalviDor.Android.Services.AndroidDialogService>();

            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.IAnalyticsService, Veltalix.Mobile.TalviDor.Android.Services.AndroidAnalyticsService>();
        }

        /// <summary>
        /// The reverse order to the core hook: shared business services are registered first, then
        /// the Android ones.
        /// </summary>
        protected override void RegisterBusinessServices()
        {
            base.RegisterBusinessServices();
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.User.IAuthenticationService, Veltalix.Mobile.TalviDor.Android.Services.DroidAuthenticationService>();
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.User.ILoginService, Veltalix.Mobile.TalviDor.Android.Services.LoginService>();
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.IDeviceInformations, Veltalix.Mobile.TalviDor.Android.Services.DroidDeviceInfoService>();

            // Créaction de compte connecté
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.User.IWebCreationAccountService, Veltalix.Mobile.TalviDor.Android.Services.DroidWebCreationAccountService>();

            // Rating dialog service
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.IRatingService, Veltalix.Mobile.TalviDor.Android.Services.AndroidRatingService>();
            // Maps the store review abstraction to the plugin's own implementation, next to the
            // Android rating service.
            SimpleIoc.Default.Register<Plugin.StoreReview.Abstractions.IStoreReview, Plugin.StoreReview.StoreReviewImplementation>();

            // Paiement
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.IPaymentFacade, Veltalix.Mobile.TalviDor.Android.Services.GPay.GPayFacade>();
            // The GPay tap-and-pay interface belongs to the Android project itself, and is
            // registered alongside the payment facade.
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Android.Services.GPay.ITapAndPayService, Veltalix.Mobile.TalviDor.Android.Services.GPay.TapAndPayService>();

            // Couchbase
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.ICouchbaseWalletCardRepository, Veltalix.Mobile.TalviDor.Services.Data.Repositories.CouchbaseWalletCardRepository>();

            // Encryption
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.IEncryptService, Veltalix.Mobile.TalviDor.Services.EncryptService>();
            // The Couchbase and encryption mappings use shared Services implementations, not
            // Android-specific ones.
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.Storage.ISecureEncryptorStorage, Veltalix.Mobile.TalviDor.Services.Interfaces.Storage.SecureEncryptorStorage>();
            SimpleIoc.Default.Register<Veltalix.Mobile.TalviDor.Services.Interfaces.IEncryptionJsonSerializer, Veltalix.Mobile.TalviDor.Services.EncryptionJsonSerializer>();
        }
    }
}
