using System;

namespace Veltalix.Mobile.Framework.Core
{
    /// <summary>
    /// The start of a fluent match: the first With fixes the result type and gives the PatternMatch to extend.
    /// </summary>
    public class PatternMatchContext<T>
    {
        private readonly T _value;

        internal PatternMatchContext(T value)
        {
            _value = value;
        }

        public PatternMatch<T, TResult> With<TResult>(Predicate<T> condition, Func<T, TResult> result)
            => new PatternMatch<T, TResult>(_value).With(condition, result);
    }
}
