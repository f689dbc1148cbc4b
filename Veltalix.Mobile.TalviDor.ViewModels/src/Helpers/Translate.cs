/*
 * Exposes Get, a lookup function built once when the class is initialized; its dictionary lives in
 * the closure, keys match case-sensitively, and any string without an entry, e.g. "remat", comes
 * back as an empty string.
 */
using System;
using Veltalix.Mobile.Framework.Extensions;

namespace Veltalix.Mobile.TalviDor.ViewModels.Helpers
{
    public static class Translate
    {
        private static Func<string, string> GetCore()
        {
            var dict = new System.Collections.Generic.Dictionary<string, string>()
            {
                ["Remat"] = "Rematérialisation",
                ["Reclaim of expired top-up"] = "Titres périmés"
            };

            return args =>
            {
                var result = dict.TryGetValue(args);

                var found = result.Item1;
                var value = result.Item2;

                if (!found) return string.Empty;

                return value;
            };
        }

        public static Func<string, string> Get = GetCore();
    }
}
