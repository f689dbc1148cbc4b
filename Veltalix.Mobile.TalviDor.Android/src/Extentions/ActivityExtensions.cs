using System;
using Android.App;
using Android.Content;
using Android.Provider;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Svg.Platform;
using Veltalix.Mobile.TalviDor.Android.Helpers;

namespace Veltalix.Mobile.TalviDor.Android.Extentions
{
    public static class ActivityExtensions
    {
        /// <summary>
        /// Opens the device's location settings.
        /// </summary>
        public static void OpenGeoLocationSettings(this Activity activity)
            => activity.StartActivity(new Intent(Settings.ActionLocationSourceSettings));

        /// <summary>
        /// Opens the app's page of the device settings, where its permissions are.
        /// </summary>
        public static void OpenAppSettings(this Activity activity)
        {
            var intent = new Intent(Settings.ActionApplicationDetailsSettings);
            intent.SetData(global::Android.Net.Uri.Parse("package:" + activity.PackageName));
            activity.StartActivity(intent);
        }

        /// <summary>
        /// Loads a web image into the view; any other value is taken as the name of one of the app's images.
        /// </summary>
        public static void SetImageFromUrl(this Context context, ImageView imageView, string image, bool isSvg, SvgDataResolver svgDataResolver)
        {
            if (Uri.TryCreate(image, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
            {
                _ = ImageService.Instance.LoadUrl(image).IntoAsync(imageView);
                return;
            }
            UIHelper.SetImageFromResource(imageView, image);
        }
    }
}
