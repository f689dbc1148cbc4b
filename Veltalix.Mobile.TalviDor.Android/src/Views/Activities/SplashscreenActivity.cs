/*
 * Serves as the launcher splash screen: it activates Couchbase Lite support, hands any incoming
 * URI to the deep-link service, and on resume opens the pre-login screen unless the service took
 * the link. It finishes itself once stopped.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Interfaces;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Card;
using Veltalix.Mobile.TalviDor.Localization;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;

namespace Veltalix.Mobile.TalviDor.Android.Views.Activities
{
    [Activity(Theme = "@style/SplashTheme", MainLauncher = true, Exported = true, LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait)]
    [IntentFilter(new[] { Intent.ActionView, Intent.ActionView },
        Categories = new[] { Intent.CategoryBrowsable, Intent.CategoryDefault },
        DataScheme = "talvidor-be",
    DataHosts = new string[] {"forgotpassword","forgotusername", "modifypassword", "closeconnection", "firstdevice", "creationconfirmation", "firstdevice" })]
    public class SplashscreenActivity : ActivityBase
    {
        // Resolved in the constructor, so the IoC container must already be set up when Android
        // creates this activity.
        private readonly IDeepLinkService _deepLinkService;
        private bool _loadDeeplink;

        public SplashscreenActivity()
        {
            _deepLinkService = SimpleIoc.Default.GetInstance<IDeepLinkService>();
        }

        protected override int ActivityLayoutId => -1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Couchbase Lite support is activated with this activity before anything else,
            // including base.OnCreate.
            Couchbase.Lite.Support.Droid.Activate(this);
            base.OnCreate(savedInstanceState);
            if (!Intent.DataString.IsNullOrWhiteSpace())
            {
                // True means the deep-link service took over navigation for this URI; OnResume
                // reads the flag.
                _loadDeeplink = _deepLinkService.HandleDeepLink(Intent);
            }

        }

        // Without a link, or with one the deep-link service does not handle, the splash goes
        // straight to the pre-login screen. With a handled link, the deep-link service handles
        // navigation, so only the flag is cleared, and a later resume opens the pre-login screen.
        protected override void OnResume()
        {
            base.OnResume();

            if(!_loadDeeplink)
            {
                StartActivity(typeof(PreConnectionActivity));
                return;
            }

            _loadDeeplink = false;
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Finishing on stop keeps the splash out of the back stack, so Back never returns to
            // it.
            Finish();
        }
    }
}
