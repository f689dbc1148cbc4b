/*
 * Forwards each IBrowser overload to the static Xamarin.Essentials Browser API, so code that opens
 * links can depend on an injectable instance instead of the static class.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Services.Platform
{
    public class BrowserService : Xamarin.Essentials.Interfaces.IBrowser
    {
        public Task OpenAsync(string uri)
        {
            return Xamarin.Essentials.Browser.OpenAsync(uri);
        }

        public Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            return Xamarin.Essentials.Browser.OpenAsync(uri, launchMode);
        }

        public Task OpenAsync(Uri uri)
        {
            return Xamarin.Essentials.Browser.OpenAsync(uri);
        }

        public Task OpenAsync(string uri, BrowserLaunchOptions options)
        {
            return Browser.OpenAsync(uri, options);
        }

        /// <summary>
        /// Unlike the other overloads, this one returns Task&lt;bool&gt;, which carries through the
        /// result of Browser.OpenAsync.
        /// </summary>
        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            return Browser.OpenAsync(uri, options);
        }

        /// <summary>
        /// Because this is implemented explicitly, it can be called only through an IBrowser
        /// reference.
        /// </summary>
        Task Xamarin.Essentials.Interfaces.IBrowser.OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            return Xamarin.Essentials.Browser.OpenAsync(uri, launchMode);
        }
    }
}
