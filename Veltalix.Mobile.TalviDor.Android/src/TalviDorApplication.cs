/*
 * Boots the Android process: OnCreate initializes Xamarin.Essentials, the service container and
 * tracking, and starts loading in-app configuration without waiting for it. The application
 * registers itself for activity lifecycle callbacks, and only the creation callback does anything:
 * it records the new activity as the current one and applies the stored language. The
 * configuration task starts App Center when a key is present and builds the OAuth callback scheme
 * that two services share.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Localization;
using Veltalix.Mobile.TalviDor.Localization.Interfaces;
using Veltalix.Mobile.TalviDor.Services;
using Veltalix.Mobile.TalviDor.Services.User;
using Veltalix.Mobile.TalviDor.Services.User.Base;
using Veltalix.Mobile.TalviDor.ViewModels;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Android
{
    [Application]
    public class TalviDorApplication : Application, Application.IActivityLifecycleCallbacks
    {
        public const string IsFirstRun = "IsFirstRun";
        public const string SharedPreferencesName = "SharedPreferencesName";

        public TalviDorApplication(IntPtr handle, JniHandleOwnership transfer)
          : base(handle, transfer)
        {
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            CrossCurrentActivity.Current.Activity = activity;

            SetLocalization();
        }

        public override void OnCreate()
        {
            Platform.Init(this);

            ContainerInitializer.Instance.Initialize();
            // InitializeApp runs unawaited, so OnCreate continues before configuration arrives; it
            // needs the container from the previous line to resolve the error handler.
            TaskUtilities.FireAndForgetSafeAsync(InitializeApp(), SimpleIoc.Default.GetInstance<IErrorHandler>());

            SimpleIoc.Default.GetInstance<Veltalix.Mobile.Tracking.ITrackingService>().Initialize();

            // From here on, each created activity reaches OnActivityCreated.
            RegisterActivityLifecycleCallbacks(this);
            base.OnCreate();
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }

        void SetLocalization()
        {
            // The default is written only when no language is stored, so an earlier choice
            // survives.
            if (!Preferences.ContainsKey("language"))
            {
                Preferences.Set("language", "fr-BE");
            }

            var localize = SimpleIoc.Default.GetInstance<ILocalize>() as AndroidLocalize;

            // The as cast gives null if the registered ILocalize is another type, and the call is
            // then skipped.
            localize?.SetAppCultureInfoManually(Preferences.Get("language", "fr-BE"));
        }

        async Task InitializeApp()
        {
            await Instances.InitOrRefreshInAppConfig();

            if (!string.IsNullOrWhiteSpace(Instances.InAppConfig.AppCenterKey))
            {
                AppCenter.Start(Instances.InAppConfig.AppCenterKey, typeof(Crashes), typeof(Analytics));
            }

            AuthenticationService.CallBackScheme =
                Instances.InAppConfig.LinkScheme + "://" + Instances.InAppConfig.OAuthCallbackScheme;

            LoginServiceBase.CallBackScheme =
                Instances.InAppConfig.LinkScheme + "://" + Instances.InAppConfig.OAuthCallbackScheme;
        }
    }
}
