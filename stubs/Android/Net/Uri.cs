// Stand-in for the Android platform: android.net.Uri, parsed as Android does (scheme, authority, path, query).
using System;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
            var rest = text;
            var colon = rest.IndexOf(':');
            if (colon > 0 && rest.IndexOfAny(new[] { '/', '?', '#' }) is var stop && (stop < 0 || colon < stop))
            {
                Scheme = rest.Substring(0, colon);
                rest = rest.Substring(colon + 1);
            }
            var hash = rest.IndexOf('#');
            if (hash >= 0)
            {
                Fragment = rest.Substring(hash + 1);
                rest = rest.Substring(0, hash);
            }
            var question = rest.IndexOf('?');
            if (question >= 0)
            {
                Query = rest.Substring(question + 1);
                rest = rest.Substring(0, question);
            }
            if (rest.StartsWith("//"))
            {
                var slash = rest.IndexOf('/', 2);
                var authority = slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2);
                rest = slash < 0 ? string.Empty : rest.Substring(slash);
                var at = authority.LastIndexOf('@');
                var hostPort = at >= 0 ? authority.Substring(at + 1) : authority;
                var portColon = hostPort.LastIndexOf(':');
                Host = portColon >= 0 ? hostPort.Substring(0, portColon) : hostPort;
            }
            Path = rest;
        }

        /// <summary>
        /// A null string gives null here, unlike Android, whose Uri.parse throws
        /// NullPointerException.
        /// </summary>
        public static Uri Parse(string uriString) => uriString == null ? null : new Uri(uriString);

        public string Scheme { get; }

        public string Host { get; }

        /// <summary>
        /// Path keeps its percent escapes, unlike Android's getPath, which decodes them.
        /// </summary>
        public string Path { get; }

        public string Query { get; }

        public string Fragment { get; }

        /// <summary>The first value of the parameter, decoded; null when the query lacks it.</summary>
        public string GetQueryParameter(string key)
        {
            if (Query == null)
            {
                return null;
            }
            foreach (var pair in Query.Split('&'))
            {
                var eq = pair.IndexOf('=');
                var name = System.Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                if (name == key)
                {
                    // A plus sign stays a plus here, unlike Android, whose getQueryParameter
                    // decodes it as a space.
                    return eq < 0 ? string.Empty : System.Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            }
            return null;
        }

        public override string ToString() => _text;
    }
}
