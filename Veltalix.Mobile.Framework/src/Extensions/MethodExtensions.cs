/*
 * Builds deferred delegates. Into pairs a value, or a producer of one, with an operation that runs
 * only when the returned Func is invoked. Catch wraps an operation so that any exception is
 * replaced by a fallback result.
 */
using System;

namespace Veltalix.Mobile.Framework.Extensions
{
    public static class MethodExtensions
    {
        public static Func<TResult> Into<T, TResult>(this T value, Func<T, TResult> operation)
        {
            return () => operation(value);
        }

        public static Func<TResult> Into<T, TResult>(this Func<T> value, Func<T, TResult> operation)
        {
            return () => operation(value());
        }

        public static Func<T, TResult> Catch<T, TResult>(this Func<T, TResult> operation, Func<TResult> orElse)
        {
            return args =>
            {
                try
                {
                    return operation(args);
                }
                catch
                {
                    return orElse();
                }
            };
        }
    }
}
