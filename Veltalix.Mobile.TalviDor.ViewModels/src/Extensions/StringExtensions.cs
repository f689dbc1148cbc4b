/*
 * String checks for view models: IsUrl accepts only absolute URIs with an http or https scheme and
 * throws ArgumentNullException on null, so a scheme-less host name or an ftp address returns
 * false; SanitizeForUiDisplay maps null to an empty string and returns anything else unchanged.
 */
using System;

using Veltalix.Mobile.Framework.Core;

namespace Veltalix.Mobile.TalviDor.ViewModels.Extensions
{
    public static class StringExtensions
    {
        public static bool IsUrl(this string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return Uri.TryCreate(source, UriKind.Absolute, out var uriResult)
                && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
        }

        public static string SanitizeForUiDisplay(this string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }

            return source;
        }
    }
}
