/*
 * Tuple-returning forms of Dictionary.TryGetValue that report whether the key was found alongside
 * the value.
 */
using System;
using System.Collections.Generic;

namespace Veltalix.Mobile.Framework.Extensions
{
    public static class DictionaryExtensions
    {
        public static (bool HadKey, TValue Value) TryGetValue<TKey, TValue>(
            this Dictionary<TKey, TValue> obj,
            TKey key)
        {
            if(obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // Passing the lambda binds this call to the overload below, whose fallback yields
            // default(TValue).
            return obj.TryGetValue(key, () => default);
        }

        public static (bool HadKey, TValue Value) TryGetValue<TKey, TValue>(
            this Dictionary<TKey, TValue> obj,
            TKey key,
            Func<TValue> orElse)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            if (orElse == null)
            {
                throw new ArgumentNullException("orElse");
            }

            // orElse is invoked only on a miss, so the fallback is not computed for keys that are
            // present. A null key still throws from the dictionary itself.
            var hadKey = obj.TryGetValue(key, out var value);
            return hadKey ? (hadKey, value) : (hadKey, orElse.Invoke());
        }
    }
}
