using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltalix.Mobile.TalviDor.Services.Extentions
{
    public static class DictionaryExtentions
    {
        /// <summary>
        /// Gets a URL encoded string in form of "key1=value1&key2=value2".
        /// </summary>
        /// <param name="formData">Key-value pair to merged into a URL encoded string.</param>
        /// <returns>A URL encoded string.</returns>
        public static string GetFormUrlEncodedString(this Dictionary<string, string> formData)
        {
            if (formData is null)
            {
                throw new ArgumentNullException(nameof(formData));
            }

            // Only values are escaped, not keys. An empty dictionary throws, because Aggregate has
            // no seed value.
            return formData
                .Select(kv => kv.Key + "=" + Uri.EscapeDataString(kv.Value))
                .Aggregate((a, b) => a + "&" + b);
        }

        public static string ToReadable<T, V>(this IDictionary<T, V> d)
        {
            return string.Join(Environment.NewLine, d.Select(a => $"{a.Key}: {a.Value}"));
        }

        /// <summary>
        /// Merges another dictionary to current one.
        /// <para> If a same key is found, it will be overrid with the other one.</para>
        /// </summary>
        /// <param name="me">Base dictionary</param>
        /// <param name="merge">Other dictionary to be merged to base dictionary</param>
        public static IDictionary<TKey, TValue> Merge<TKey, TValue>(this IDictionary<TKey, TValue> me, IDictionary<TKey, TValue> merge)
        {
            // The base dictionary is changed in place and returned; a null merge leaves it
            // unchanged.
            if(merge != null)
            {
                foreach (var item in merge)
                    me[item.Key] = item.Value;
            }
            
            return me;
        }

    }
}
