/*
 * Run a delegate against a disposable object and dispose the object afterward, even when the
 * delegate throws. The Func overload returns the delegate's result. Both take ownership, so obj
 * must not be used after the call.
 */
using System;

namespace Veltalix.Mobile.Framework.Extensions
{
    public static class DisposableExtensions
    {
        public static void Use<T>(this T obj, Action<T> action) where T : class, IDisposable
        {
            if(obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            if(action == null)
            {
                throw new ArgumentNullException("action");
            }

            using (obj)
            {
                action(obj);
            }
        }

        public static TResult Use<T, TResult>(this T obj, Func<T, TResult> func) where T : class, IDisposable
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            if (func == null)
            {
                throw new ArgumentNullException("func");
            }

            // The result is returned before obj is disposed, so func must not return anything that
            // still needs obj open, such as a lazy query.
            using (obj)
            {
                return func(obj);
            }
        }
    }
}
