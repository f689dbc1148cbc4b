// The device stand-in's browser, and its other apps. The browser fetches the pages the app opens (custom tabs or
// Browser.OpenAsync: an ACTION_VIEW intent for a web address), asks the user for a name and password on an HTTP Basic
// challenge, follows redirects, and hands a redirect to the app's own scheme back to the app as an ACTION_VIEW
// intent, as Android does. The dialer, maps, settings and store only show what they were asked.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Host;

namespace Veltalix.Device
{
    public sealed class Browser
    {
        private readonly DeviceConsole _console;
        private readonly ConcurrentQueue<OtherApp> _opened = new ConcurrentQueue<OtherApp>();
        private readonly ConcurrentDictionary<OtherApp, string> _pages = new ConcurrentDictionary<OtherApp, string>();
        private readonly Dictionary<string, AuthenticationHeaderValue> _credentials = new Dictionary<string, AuthenticationHeaderValue>();
        private readonly HttpClient _http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = true });

        public Browser(DeviceConsole console)
        {
            _console = console;
        }

        /// <summary>An intent opened one of the phone's other apps (on the phone's main thread).</summary>
        public void Opened(OtherApp app) => _opened.Enqueue(app);

        /// <summary>Loads the pages asked for since the last call; false when there were none.</summary>
        public bool Serve()
        {
            var served = false;
            while (_opened.TryDequeue(out var app))
            {
                served = true;
                if (app.Intent.Data?.Scheme is "http" or "https")
                {
                    Navigate(app, app.Intent.DataString);
                }
            }
            return served;
        }

        public string Describe(OtherApp app)
        {
            var uri = app.Intent.DataString;
            switch (app.Intent.Data?.Scheme)
            {
                case "http":
                case "https":
                    return "== browser ==\n" + (_pages.TryGetValue(app, out var page) ? page : uri);
                case "tel":
                    return "== phone ==\ndialing " + Uri.UnescapeDataString(uri.Substring(4));
                case "geo":
                case "google.navigation":
                    return "== maps ==\n" + uri;
                case "market":
                    return "== store ==\n" + uri;
                default:
                    return "== settings ==\n" + app.Intent.Action + (uri == null ? string.Empty : " " + uri);
            }
        }

        private void Navigate(OtherApp app, string url)
        {
            for (var hops = 0; hops < 10; hops++)
            {
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                var origin = new Uri(url).GetLeftPart(UriPartial.Authority);
                if (_credentials.TryGetValue(origin, out var authorization))
                {
                    request.Headers.Authorization = authorization;
                }
                using var response = _http.SendAsync(request).GetAwaiter().GetResult();
                if (response.StatusCode == HttpStatusCode.Unauthorized && response.Headers.WwwAuthenticate.Any(h => h.Scheme == "Basic"))
                {
                    _console.WriteLine($"browser: {url}");
                    _console.WriteLine($"the page asks for a user name and password ({Realm(response)}); an empty user name cancels");
                    var user = _console.Ask("user: ");
                    if (string.IsNullOrEmpty(user) || user == "cancel")
                    {
                        Close(app);
                        return;
                    }
                    var password = _console.Ask("password: ") ?? string.Empty;
                    _credentials[origin] = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password)));
                    continue;
                }
                if ((int)response.StatusCode is >= 300 and < 400 && response.Headers.Location != null)
                {
                    var next = response.Headers.Location.IsAbsoluteUri ? response.Headers.Location : new Uri(new Uri(url), response.Headers.Location);
                    if (next.Scheme is "http" or "https")
                    {
                        url = next.AbsoluteUri;
                        continue;
                    }
                    // A link to an app: the phone hands it to the app whose intent filter answers it.
                    Phone.OpenFromOutside(new Intent(Intent.ActionView, Android.Net.Uri.Parse(next.OriginalString)));
                    return;
                }
                _pages[app] = Page(url, response);
                return;
            }
        }

        /// <summary>The user leaves the browser (the back key): the app gets back to its screen.</summary>
        private static void Close(OtherApp app) => Phone.Invoke(() => Phone.CloseOtherApp(app, Result.Canceled, null));

        private static string Realm(HttpResponseMessage response)
            => response.Headers.WwwAuthenticate.First(h => h.Scheme == "Basic").Parameter ?? "Basic";

        private static string Page(string url, HttpResponseMessage response)
        {
            var html = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            var title = Regex.Match(html, "<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value;
            var body = Regex.Replace(Regex.Replace(html, "<(title|head|script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase), "<[^>]+>", " ");
            body = WebUtility.HtmlDecode(Regex.Replace(body, "\\s+", " ")).Trim();
            if (body.Length > 400)
            {
                body = body.Substring(0, 400) + "...";
            }
            return $"{url}\n{(int)response.StatusCode} {WebUtility.HtmlDecode(title)}\n{body}";
        }
    }
}
