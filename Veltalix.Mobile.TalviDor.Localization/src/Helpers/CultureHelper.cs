/*
 * Maps culture names such as "nl-BE" to their language and region parts, and turns them into a
 * resource culture, a region or the current thread's culture. Two lookup tables keyed by language
 * code drive the fallbacks, with "fr-BE" as the result when no entry matches. The name parsers
 * treat a name as split only when it has exactly one hyphen.
 */
namespace Veltalix.Mobile.TalviDor.Localization.Helpers
{
    #region Usings
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    #endregion

    public static class CultureHelper
    {
        /// <summary>
        /// Resource culture to use per language code, plus the "default" entry; only French and
        /// Dutch have their own entry.
        /// </summary>
        private static readonly Dictionary<string, string> StringResources = new Dictionary<string, string>()
        {
                { "default", "fr-BE" },
                { "fr", "fr-BE" },
                { "nl", "nl-BE" },
        };

        /// <summary>
        /// Region culture per language code, used only when the culture name gives no region that
        /// RegionInfo accepts.
        /// </summary>
        private static readonly Dictionary<string, string> DefaultRegions = new Dictionary<string, string>()
        {
                { "en", "en-BE" },
                { "fr", "fr-BE" },
                { "nl", "nl-BE" },
        };

        /// <summary>
        /// Gets the locale from culture.
        /// </summary>
        /// <param name="culture">The culture.</param>
        public static string GetLocaleFromCulture(string culture)
        {
            var locale = string.Empty;

            if (!string.IsNullOrEmpty(culture))
            {
                culture = culture.Trim();

                var cultureSplit = culture.Split('-');
                // Names with zero or several hyphens give an empty locale, e.g. "fr" or
                // "zh-Hant-TW" both return "".
                if (cultureSplit.Length == 2)
                {
                    locale = cultureSplit[1];
                }
            }

            return locale;
        }

        /// <summary>
        /// Gets the lang code from culture.
        /// </summary>
        /// <param name="culture">The culture.</param>
        public static string GetLangCodeFromCulture(string culture)
        {
            var langCode = string.Empty;

            if (!string.IsNullOrEmpty(culture))
            {
                culture = culture.Trim();

                var cultureSplit = culture.Split('-');
                if (cultureSplit.Length == 2)
                {
                    langCode = cultureSplit[0];
                }
                else
                {
                    // No single hyphen means the whole trimmed name is kept, so "zh-Hant-TW" is
                    // returned unchanged.
                    langCode = culture;
                }
            }

            return langCode;
        }

        /// <summary>
        /// Gets the resources culture from culture.
        /// </summary>
        /// <param name="culture">The culture.</param>
        public static string GetResourcesCultureFromCulture(string culture)
        {
            var cultureResources = StringResources["default"];

            if (culture != null)
            {
                var cultureLangCode = GetLangCodeFromCulture(culture);
                // A name whose language is already the default's, e.g. "fr-CA", keeps "fr-BE"
                // without any lookup.
                if (cultureLangCode != GetLangCodeFromCulture(cultureResources))
                {
                    string stringResource;
                    if (StringResources.TryGetValue(culture, out stringResource))
                    {
                        cultureResources = stringResource;
                    }
                    else if (StringResources.TryGetValue(cultureLangCode, out stringResource))
                    {
                        cultureResources = stringResource;
                    }
                }
            }

            return cultureResources;
        }

        /// <summary>
        /// Sets the app culture.
        /// </summary>
        /// <param name="culture">The culture.</param>
        public static void SetAppCulture(string culture)
        {
            var tempCulture = new CultureInfo(culture, false);
            Thread.CurrentThread.CurrentCulture = tempCulture;
            // Both formatting and UI resource culture change, and only for the calling thread.
            Thread.CurrentThread.CurrentUICulture = tempCulture;
        }

        /// <summary>
        /// Gets the region from culture.
        /// </summary>
        /// <param name="culture">The culture.</param>
        public static RegionInfo GetRegionFromCulture(string culture)
        {
            // Set before the try so the default region remains when parsing fails and the language
            // has no fallback entry.
            var region = new RegionInfo(StringResources["default"]);

            try
            {
                region = new RegionInfo(GetLocaleFromCulture(culture));
            }
            catch (System.ArgumentException)
            {
                string regionInfo;
                var langCode = GetLangCodeFromCulture(culture);

                // For "en" the locale is empty, RegionInfo throws, and "en" yields the "en-BE"
                // region.
                if (DefaultRegions.TryGetValue(langCode, out regionInfo))
                {
                    region = new RegionInfo(regionInfo);
                }
            }

            return region;
        }
    }
}
